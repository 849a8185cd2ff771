/*
 * Booking request that names the doctor and the patient by national code rather than by id, with a
 * department, a day and its requested times.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class IxlaLixReserveTimeDto
{
    public string? SecretKey { get; set; }
    public string DoctorNationalCode { get; set; }
    public string PatientNationalCode { get; set; }
    public int DepartmentId { get; set; }
    public DateTime RequestDate { get; set; }
    /// <summary>
    /// RequestTimes is an array, so one request can name several times on RequestDate.
    /// </summary>
    public TimeSpan[] RequestTimes { get; set; }
    public int? CenterDoctorShiftRangeId { get; set; }
    public string Comment { get; set; }
}
