using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.RecentlyAdded;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.SupplementaryInsurances;
/// <summary>
/// An insurer. Receptions, patients, contracts, accounting objects and sale factors all refer back
/// to it.
/// </summary>
public class SupplementaryInsurance : BaseEntity
{
    [MaxLength(100)]
    public string Title { get; set; }

    public virtual ICollection<Reception> Receptions { get; set; }

    public virtual ICollection<SupplementaryInsuranceContract> SupplementaryInsuranceContracts { get; set; }

    public virtual ICollection<Patient> Patients { get; set; }

    /// <summary>
    ///تنظیمات اشخاصی که بیمه تکمیلی آن ها هستند
    /// </summary>
    public virtual ICollection<AccountingObject> AccountingObjects { get; set; }

    /// <summary>
    /// تخصیص مبلغ به صورت دستی به موارد ذیل 
    /// ولی
    /// برای حساب هایی که بیمه تکمیلی نیستند
    /// تمدید دارو
    /// داروخانه
    /// انبار
    /// </summary>
    public ICollection<MaterialInsuranceAmount>? MaterialInsuranceAmounts { get; set; }

    /// <summary>
    /// Declared nullable, unlike the collections above, so callers must handle null when it is not
    /// loaded.
    /// </summary>
    public ICollection<SaleFactor>? SaleFactors { get; set; }
}
