/*
 * New supplementary insurance contract: the center tariff and insurer it ties, an optional patient
 * group, a title, start and end dates and an active flag, the calculation type and order, an
 * unlimited payment flag, an optional discount percent and amount, and a supplement insurance
 * discount percent.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;

public class AddSupplementaryInsuranceContractDto
{
    public int MainCenterTariffId { get; set; }
    public int SupplementaryInsuranceId { get; set; }
    public ICollection<SupplementaryInsuranceContractServiceDto>? Services { get; set; }
    public int? PatientGroupId { get; set; }
    public string Title { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public bool IsActive { get; set; }
    public string? Comment { get; set; }
    public SupplementaryInsuranceContractType CalculationType { get; set; }
    public SupplementInsuranceCalculationOrderType CalculationOrderType { get; set; }
    public bool UnlimitedPayment { get; set; }
    public int? DiscountPercent { get; set; }
    public long? DiscountAmount { get; set; }
    public int DiscountPercentForSupplementInsurance { get; set; }
}
