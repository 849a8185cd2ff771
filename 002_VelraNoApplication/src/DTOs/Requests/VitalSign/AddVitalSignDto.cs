namespace VelraNo.Application.DTOs.Requests.VitalSign;

public class AddVitalSignDto
{
    public DateTime? VitalSignDate { get; set; }
    public int PatientId { get; set; }
    public int DoctorId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
