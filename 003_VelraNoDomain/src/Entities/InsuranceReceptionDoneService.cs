using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A service of a reception as claimed from an insurance: tariffs, shares and VAT, per service count.
/// </summary>
public class InsuranceReceptionDoneService : BaseEntity
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public bool IsDeleted { get; set; }
    public int InsuranceId { get; set; }
    public Insurance Insurance { get; set; }
    public int CenterServiceDetailId { get; set; }
    public CenterService.CenterServiceDetail CenterServiceDetail { get; set; }
    public int ServiceCount { get; set; }
    public long ServiceCost { get; set; }
    public long? InsuranceTariff { get; set; }
    public long? SupplementaryInsuranceTariff { get; set; }
    public long? CenterDiscount { get; set; }
    public long VatAmount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementaryInsuranceShareAmount { get; set; }
    public long PatientShare { get; set; }
}
