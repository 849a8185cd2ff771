/*
 * Accounting object in an office or clinic. Through nullable foreign keys it can point at a user,
 * an insurance, a supplementary insurance, a bank or an administrative cost, and it carries a Type
 * value and an AutoAdded flag.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities.RecentlyAdded;

public class AccountingObject : BaseCenterEntity
{
    /// <summary>
    /// A new Guid is assigned on construction. When the entity is loaded from the database, the
    /// stored value replaces it.
    /// </summary>
    public Guid UniqueId { get; set; } = Guid.NewGuid();
    /// <summary>
    /// Name and SubsidiaryAccounts are NotMapped, so they are never stored and must be filled in
    /// code after loading.
    /// </summary>
    [NotMapped]
    public string Name { get; set; }


    public User User
    {
        get;
        set;
    }
    public int? UserId
    {
        get;
        set;
    }
    public Insurance Insurance
    {
        get;
        set;
    }
    public int? InsuranceId
    {
        get;
        set;
    }
    public SupplementaryInsurance SupplementInsurance
    {
        get;
        set;
    }
    public int? SupplementInsuranceId
    {
        get;
        set;
    }
    public Bank Bank
    {
        get;
        set;
    }
    public int? BankId
    {
        get;
        set;
    }
    public AdministrativeCost AdministrativeCost
    {
        get;
        set;
    }
    public int? AdministrativeCostId
    {
        get;
        set;
    }
    public bool AutoAdded
    {
        get;
        set;
    }
    public int AccountingObjectId { get; set; }
    public AccountingObjectType Type { get; set; }
    public int? AccountingPersonId { get; set; }
    /// <summary>
    /// Starts as an empty array, so callers can enumerate it without a null check.
    /// </summary>
    [NotMapped]
    public int[] SubsidiaryAccounts { get; set; } = [];
}
