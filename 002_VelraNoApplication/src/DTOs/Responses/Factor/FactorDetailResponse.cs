namespace VelraNo.Application.DTOs.Responses.Factor;

/// <summary>
/// One priced line of a factor calculation: the tariff's price split, the payable after the
/// coverage coefficient, and the debtor (patient) and creditor (insurers) sides.
/// </summary>
public class FactorDetailResponse
{
    public int MaterialInsuranceAmountId { get; set; }
    public int MaterialId { get; set; }
    public string? MaterialCode { get; set; }
    public string? MaterialName { get; set; }
    public int SaleType { get; set; }
    public decimal Count { get; set; }
    public long Discount { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal InsuranceShareAmount { get; set; }
    public decimal SupplementInsuranceShareAmount { get; set; }
    public decimal UserShareAmount { get; set; }
    public int? InsuranceId { get; set; }
    public int? SupplementId { get; set; }
    public bool IsSupplement { get; set; }
    public decimal ZaribPoshesh { get; set; }
    public decimal BeforeDiscount { get; set; }
    public decimal FinalPayable { get; set; }
    public decimal FinalPayableUser { get; set; }
    public decimal FinalPayableUnitPrice { get; set; }
    public decimal FinalPayableUserUnitPrice { get; set; }
    public decimal DebtorAmount { get; set; }
    public decimal CreditorAmount { get; set; }

    /// <summary>The basic insurer's share of the line.</summary>
    public decimal ActualSp => InsuranceShareAmount;

    /// <summary>The supplementary insurer's share of the line.</summary>
    public decimal ActualSes => SupplementInsuranceShareAmount;
}
