/*
 * One appointment with center, doctor and patient names plus visit and payment flags. Date is a
 * DateOnly, and the time of day is kept apart as a nullable TimeSpan.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetPatientAppointmentResponse
{
    public int AppointmentId { get; set; }
    public string CenterName { get; set; }
    public string DoctorFullName { get; set; }
    public DateOnly Date { get; set; }
    public TimeSpan? Time { get; set; }
    public string PatientFullName { get; set; }
    public bool IsVisited { get; set; }
    public Guid? GroupId { get; set; }
    public bool IsPaid { get; set; }
    public DateTime CreateDate { get; set; }
}
