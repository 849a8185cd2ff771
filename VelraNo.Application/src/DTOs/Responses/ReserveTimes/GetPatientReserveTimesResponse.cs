/*
 * One reserved time in a patient's list; every link besides the date is nullable, so a reservation
 * can lack a set time, doctor, assistant or service.
 */
namespace VelraNo.Application.DTOs.Responses.ReserveTimes;

public class GetPatientReserveTimesResponse
{
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan? Time { get; set; }
    public int? DoctorId { get; set; }
    public string DoctorFullName { get; set; }
    public int? AssistantId { get; set; }
    public string AssistantFullName { get; set; }
    public int? ServiceDetailId { get; set; }
    public string ServiceTitle { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Comment { get; set; }
    /// <summary>
    /// Three states: null, true or false.
    /// </summary>
    public bool? IsConfirmed { get; set; }
}
