/*
 * Request that saves a list of health-history answers for a done service or a patient, optionally
 * within a category. Validate checks the list for repeated attributes, empty answers and both
 * target ids being set together.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.GeneralHealthInfo;

public class GeneralHealthInfoDto : IValidatableObject
{
    public List<GeneralHealthInfoBodyDto> Values { get; set; } = [];

    public int? DoneServiceId { get; set; }

    public int? PatientId { get; set; }

    public int? CategoryId { get; set; }


    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (Values?.Any() == true)
        {
            // A repeated AttributeId lowers the distinct count, so ids 3, 5, 3 give 3 against 2
            // and fail.
            if (Values.Count != Values.DistinctBy(x => x.AttributeId).Count())
                yield return new ValidationResult("وجود شرح حال تکراری در لیست مجاز نمی باشد");

            // An answer counts as empty only when all four value kinds are unset: not checked, no
            // text, no single option and no multiple options.
            if (Values.Any(x => !x.Checked && string.IsNullOrEmpty(x.Text) && !x.SelectedOptionId.HasValue &&
                                x.MultipleSelectedOptionIds?.Any() != true))
                yield return new ValidationResult("مقادیر شرح حال خالی مجاز به ثبت نمی باشند");

            // This sits inside the non-empty branch, so an empty Values list skips it even when
            // both ids are set.
            if (DoneServiceId.HasValue && PatientId.HasValue)
                yield return new ValidationResult("وارد کردن همزمان کد بیمار و پذیرش در ثبت شرح حال مجاز نمی باشد");
        }
    }
}
