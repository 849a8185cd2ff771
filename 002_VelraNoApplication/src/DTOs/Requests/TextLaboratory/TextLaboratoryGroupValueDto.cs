namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class TextLaboratoryGroupValueDto
{
    public int PatientId { get; set; }
    public int DoctorId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int Id { get; set; }
    public int LaboratoryGroupId { get; set; }
    public DateTime LaboratoryDate { get; set; }
    public int? ReceptionId { get; set; }
    public string Parameter1Value { get; set; }
}
