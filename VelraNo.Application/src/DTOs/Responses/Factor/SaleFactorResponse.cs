namespace VelraNo.Application.DTOs.Responses.Factor;

/// <summary>
/// A sale factor in the list: its amounts, its parties and, for a factor of an accounting person,
/// the person's name, phone and the date of its accounting document.
/// </summary>
public class SaleFactorResponse
{
    public int Id { get; set; }
    public int? CustomId { get; set; }
    public DateTime SaleDate { get; set; }
    public DateTime CreateDate { get; set; }
    public string? Description { get; set; }
    public int WareHouseId { get; set; }
    public long TechnicalAmount { get; set; }
    public long FactorSum { get; set; }
    public long Payable { get; set; }
    public long Discount { get; set; }
    public long Paid { get; set; }
    public long Balance { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long UserShareAmount { get; set; }
    public int? InsuranceId { get; set; }
    public string? InsuranceName { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public string? SupplementInsuranceName { get; set; }
    public int? PatientId { get; set; }
    public int? DoctorId { get; set; }
    public int? SecretaryId { get; set; }
    public int? AssistantId { get; set; }
    public int? AccountingPersonId { get; set; }
    public int? AccountDocumentId { get; set; }
    public DateTime? AccountDocumentCreateDate { get; set; }
    public string? PersonFullName { get; set; }
    public string? AccountingPersonPhoneNumber { get; set; }

    public class CustomerDetail
    {
    }
}
