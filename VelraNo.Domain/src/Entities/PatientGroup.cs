using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.SupplementaryInsurances;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A named group of the center's patients; insurance contracts can be limited to one group.
/// </summary>
public class PatientGroup : BaseCenterEntity
{
    [MaxLength(200)]
    public string Title { get; set; }
    public ICollection<CenterPatient> CenterPatients { get; set; }
    public ICollection<InsuranceContract> InsuranceContracts { get; set; }
    public ICollection<SupplementaryInsuranceContract> SupplementaryInsuranceContracts { get; set; }
}
