namespace VelraNo.Application.DTOs.Requests.VitalSign;

public class UpdateVitalSignDto
{
    public int Id { get; set; }
    public DateTime? VitalSignDate { get; set; }
    public int PatientId { get; set; }
    public int DrId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
