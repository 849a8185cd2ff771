using VelraNo.Domain.Entities.DoctorReasonForReference;

namespace VelraNo.Application.DTOs.Requests.PrescribeGroup;

public class CreatePrescribeGroupDto
{
    public ICollection<PrescribeGroupDrug> Drugs { get; set; }
    public string SalamatParaclinics { get; set; }
    public string TaminParaclinics { get; set; }
}
