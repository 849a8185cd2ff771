/*
 * Price calculation request that extends BaseCenterDto's validation with rules on which of the
 * reception, doctor and patient ids may be sent together.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Services.Dto.Requests;


namespace VelraNo.Application.DTOs.Requests.SalamatUi;

public class CalculateServicesPriceDto : BaseCenterDto, IValidatableObject
{
    public int? ReceptionId { get; set; }
    public int? DoctorId { get; set; }
    public int? PatientId { get; set; }

    public override IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // Base errors are yielded first; each rule below adds its own error and none stops the
        // rest.
        var baseValidationResult = base.Validate(validationContext);
        foreach (var result in baseValidationResult)
        {
            yield return result;
        }

        // Allowed shapes are no ids, a reception id alone, or a doctor and patient id together;
        // reception 7 with doctor 2 and no patient yields two errors.
        if (ReceptionId is not null)
            if (DoctorId is not null)
                yield return new ValidationResult("ارسال همزمان کد پزشک و پذیرش مجاز نمی باشد");
        if (ReceptionId is not null)
            if (PatientId is not null)
                yield return new ValidationResult("ارسال همزمان کد بیمار و پذیرش مجاز نمی باشد");
        if (DoctorId is not null)
            if (PatientId is null)
                yield return new ValidationResult("ارسال کد بیمار الزامی می باشد");
        if (PatientId is not null)
            if (DoctorId is null)
                yield return new ValidationResult("ارسال کد پزشک الزامی می باشد");
    }
}
