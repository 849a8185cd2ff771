/*
 * Carries a doctor's bank account with length and enum range limits; Validate checks the Sheba
 * number against the account type and then its format.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorBank;
public class CreateDoctorBankDto : IValidatableObject
{
    public int DoctorId { get; set; }
    [MaxLength(100)]
    public string Name { get; set; }
    [MaxLength(100)]
    public string AccountNumber { get; set; }
    [Required(ErrorMessage = "وارد کردن شماره شبا الزامی می باشد"), MaxLength(150)]
    public string? Sheba { get; set; }
    /// <summary>
    /// Range 1..3 rejects the enum's default 0.
    /// </summary>
    [Range(1, 3)]
    public BankAccountType AccountTypeId { get; set; }
    [MaxLength(100)]
    public string Branch { get; set; }
    public bool IsOnlinePayment { get; set; }
    public bool ShowInReception { get; set; }
    [Range(1, 2)]
    public BankAccountClassification? AccountClassification { get; set; }

    /// <summary>
    /// A blank Sheba on a Sharing account yields one error and stops, so the format error
    /// is not added on top.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (AccountTypeId == BankAccountType.Sharing)
        {
            if (string.IsNullOrWhiteSpace(Sheba))
            {
                yield return new ValidationResult("وارد کردن شمار شبا در نوع حساب تسهیمی الزامی می باشد");
                yield break;
            }
        }

        // Because && binds before ||, this reads as (non-null and not starting with IR) or length
        // not 26; a null Sheba makes the length null, which is unequal to 26, so it also fails. IR
        // followed by 24 digits passes, while IR123 fails on length.
        if (Sheba != null && !Sheba.StartsWith("IR") || Sheba?.Length != 26)
            yield return new ValidationResult("شماره شبا وارد شده معتبر نمی باشد");
    }
}
