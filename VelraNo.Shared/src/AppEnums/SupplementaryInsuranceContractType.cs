/*
 * How a supplementary insurance contract sets its share: a percentage, a fixed amount, or both.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum SupplementaryInsuranceContractType
{
    [Display(Name = "درصدی")] Percentage = 1,

    [Display(Name = "مبلغ ثابت")] FixAmount = 2,

    /// <summary>
    /// Value 3 pairs a percentage with a fixed ceiling amount.
    /// </summary>
    [Display(Name = "درصدی با سقف بیمه")] PercentageWithFixAmount = 3
}
