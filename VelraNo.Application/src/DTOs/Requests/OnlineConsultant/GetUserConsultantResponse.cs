namespace VelraNo.Application.DTOs.Requests.OnlineConsultant;

/// <summary>
/// An online consultation of the user: its reception's doctor and patient and its payment.
/// </summary>
public class GetUserConsultantResponse
{
    public int Id { get; set; }
    public int ReceptionId { get; set; }
    public bool IsClosed { get; set; }
    public bool IsPaid { get; set; }
    public long? PaidAmount { get; set; }
    public string DoctorFullName { get; set; }
    public string PatientFullName { get; set; }
    public DateTime CreateDate { get; set; }
}
