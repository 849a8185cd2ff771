using VelraNo.Domain.Entities.AccountingObjects;

namespace VelraNo.Application.DTOs.Requests.Accounting;

public class AddReceptionAccountingObjectDto
{
    public int[] AssistantIds { get; set; }
    public int[] DoctorIds { get; set; }
    public List<int> InsuranceIds { get; set; }
    public int[] PatientIds { get; set; }
    public List<int> SupplementInsuranceIds { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.Bank> Banks { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.AccountingObjects.AdministrativeCost> AdministrativeCosts { get; set; }
    public List<int> SecretaryIds { get; set; }
}
