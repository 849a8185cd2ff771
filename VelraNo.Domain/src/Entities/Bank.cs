/*
 * Describes a center's bank or cash account: name, account number, Sheba, branch, state, city and
 * organization. It has an owner type with optional doctor and assistant links, and flags for
 * online payment, reception display, active, default and cash. It links to receptions, payments,
 * POS devices, accounting objects and wallet transactions.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class Bank : BaseCenterEntity
{
    /// <summary>
    /// MaxLength sets the column size and the validation limit for each string it marks.
    /// </summary>
    [MaxLength(100)]
    public string Name { get; set; }
    [MaxLength(300)]
    public string AccountNumber { get; set; }
    [MaxLength(500)]
    public string Sheba { get; set; }
    /// <summary>
    /// Holds the BankAccountType enum value itself, not a key to another table.
    /// </summary>
    public BankAccountType AccountTypeId { get; set; }
    [MaxLength(100)]
    public string Branch { get; set; }
    /// <summary>
    /// These ids are optional and back the nullable State, City and Organization navigations below.
    /// </summary>
    public int? OrganizationId { get; set; }
    public int? StateId { get; set; }
    public int? CityId { get; set; }

    public int? DoctorId { get; set; }

    /// <summary>
    /// کد کاربر
    /// </summary>
    public int? AssistantId { get; set; }

    public bool IsOnlinePayment { get; set; }

    public bool ShowInReception { get; set; }

    /// <summary>
    /// The first account of an owner in a center becomes its default.
    /// </summary>
    public bool IsActive { get; set; }
    public bool IsDefault { get; set; }

    public BankOwnerType OwnerType { get; set; }
    
    /// <summary>
    /// This is nullable, so an account may have no classification at all.
    /// </summary>
    public BankAccountClassification? AccountClassification { get; set; }
    
    public bool IsCash { get; set; }
    public State? State { get; set; }
    public City? City { get; set; }
    public Organization? Organization { get; set; }
    public ICollection<ReceptionPayment> ReceptionPayments { get; set; }
    public ICollection<PosDevice> PosDevices { get; set; }
    public string? Comment { get; set; }
    public ICollection<AccountingObject>? AccountingObjects { get; set; }
    public ICollection<WalletTransaction>? WalletTransactions { get; set; }
    public Doctor? Doctor { get; set; }
    public User? Assistant { get; set; }
}
