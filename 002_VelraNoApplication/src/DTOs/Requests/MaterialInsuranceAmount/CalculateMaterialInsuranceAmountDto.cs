namespace VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;

public class CalculateMaterialInsuranceAmountDto
{
    public int Count { get; set; }
    public int MaterialId { get; set; }
    public string PaymentMethod { get; set; }
    public float InsurancePercent { get; set; }
    public long InsurancePaymentCeiling { get; set; }
    public long InsuranceFixedAmount { get; set; }
    public string SupplementInsurancePaymentMethod { get; set; }
    public float SupplementInsurancePercent { get; set; }
    public long SupplementInsurancePaymentCeiling { get; set; }
    public long SupplementInsuranceFixedAmount { get; set; }
}
