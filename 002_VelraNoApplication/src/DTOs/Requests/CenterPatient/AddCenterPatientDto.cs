namespace VelraNo.Application.DTOs.Requests.CenterPatient;

public class AddCenterPatientDto
{
    public int PatientId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int? GroupId { get; set; }
}
