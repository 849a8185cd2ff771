/*
 * Carries a center service as offered at reception: count, name and code, execution time,
 * supplementary cost, flags for materials, limits and assessment, material insurance amounts and
 * center materials. Child holds nested services of the same shape, so one entry can form a tree of
 * any depth.
 */
using VelraNo.Domain.Entities.AccountingObjects;

namespace VelraNo.Application.DTOs.Responses.DoctorCenterService;

public class GetDoctorCenterServiceResponseForReception
{
    public int Count { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public DateTime ExecutionTime { get; set; }
    public long InsuranceSupplementaryCost { get; set; }
    public bool HasCenterServiceMaterial { get; set; }
    public bool HasSupplementaryCost { get; set; }
    public bool HasPrescribedLimit { get; set; }
    public bool HasAssessing { get; set; }
    public string GroupsOfServices { get; set; }
    public bool HasV2 { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.AccountingObjects.MaterialInsuranceAmount> MaterialInsuranceAmounts { get; set; }
    public int ServiceDetailId { get; set; }
    public List<GetCenterServiceMaterialResponse> CenterServiceMaterials { get; set; }
    /// <summary>
    /// Child has no default, so a leaf may carry either null or an empty list; code that walks the
    /// tree has to handle both.
    /// </summary>
    public List<GetDoctorCenterServiceResponseForReception> Child { get; set; }
    public bool NotAllowed { get; set; }
    public bool AutoAdd { get; set; }
}
