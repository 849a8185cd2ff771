namespace VelraNo.Application.DTOs.Requests.IxlaLix;

/// <summary>
/// One reserve time of a center, with its doctor and patient.
/// </summary>
public class IxlaLixGetCenterAppointmentResponse
{
    public int AppointmentId { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan? Time { get; set; }
    public string DoctorFullName { get; set; }
    public string DoctorNationalCode { get; set; }
    public string PatientFullName { get; set; }
    public string PatientNationalCode { get; set; }
    public bool IsPaid { get; set; }
}
