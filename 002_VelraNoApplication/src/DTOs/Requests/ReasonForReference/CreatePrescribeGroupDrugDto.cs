using VelraNo.Domain.Entities.DoctorReasonForReference;

namespace VelraNo.Application.DTOs.Requests.ReasonForReference;

public class CreatePrescribeGroupDrugDto
{
    public int? PrescribeGroupId { get; set; }
    public int? ReasonForReferenceId { get; set; }
    public int DoctorId { get; set; }
    public ICollection<PrescribeGroupDrug> Drugs { get; set; }
}
