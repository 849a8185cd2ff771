/*
 * Cost-calculation request that requires message text and, through Validate, at least one mobile
 * number.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Sms;

public class CalculateVelranoSmsCostRequest : IValidatableObject
{
    [Required(ErrorMessage = "وارد کردن متن پیام الزامی می باشد")]
    public string Text { get; set; }

    public string[] Mobiles { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // An array length cannot be negative, so <= 0 means empty; a null array and an empty one
        // get the same error.
        if (Mobiles is null || Mobiles.Length <= 0)
        {
            yield return new ValidationResult("لیست شماره ها نمی تواند خالی باشد");
        }
    }
}
