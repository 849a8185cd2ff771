/*
 * Describes one bank account of a clinic or office: its number, Sheba and branch, state and city,
 * owner and owner kind, and its classification. BooleanFlags such as ShowInReception,
 * IsOnlinePayment, IsDefault and IsCash mark how it is used; ReceptionBankForResponse and
 * SingleBankForResponse derive from it.
 */
namespace VelraNo.Application.DTOs.Responses.Bank;

/// <summary>
/// The Bank's own columns, matched by name.
/// </summary>
public class BankForResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Name { get; set; }
    public string AccountNumber { get; set; }
    public string Sheba { get; set; }
    /// <summary>
    /// Despite the Id suffix, this is typed as the BankAccountType enum, not an int.
    /// </summary>
    public BankAccountType AccountTypeId { get; set; }
    public string Branch { get; set; }
    public int? OrganizationId { get; set; }
    public int? StateId { get; set; }
    public int? CityId { get; set; }
    /// <summary>
    /// DoctorId and AssistantId are nullable links next to OwnerType.
    /// </summary>
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public bool IsOnlinePayment { get; set; }
    public bool ShowInReception { get; set; }
    public bool IsActive { get; set; }
    public bool IsDefault { get; set; }
    public BankOwnerType OwnerType { get; set; }
    /// <summary>
    /// Nullable, so an account may have no classification.
    /// </summary>
    public BankAccountClassification? AccountClassification { get; set; }
    public bool IsCash { get; set; }
    public string Comment { get; set; }
}
