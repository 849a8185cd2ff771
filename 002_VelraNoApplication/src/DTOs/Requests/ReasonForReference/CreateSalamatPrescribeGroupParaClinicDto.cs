namespace VelraNo.Application.DTOs.Requests.ReasonForReference;

public class CreateSalamatPrescribeGroupParaClinicDto
{
    public int DoctorId { get; set; }
    public int? PrescribeGroupId { get; set; }
    public string Paraclinics { get; set; }
    public int? ReasonForReferenceId { get; set; }
}
