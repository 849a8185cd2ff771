/*
 * Filter parameters for a doctor's center services by title, service detail ids, group, custom
 * service and lab flag. Validate requires exactly one of an insurance id or an insurance contract
 * id, and a second small class carries only a DoctorId.
 */
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorCenterService;
public class GetDoctorCenterServicesParameters : IValidatableObject
{
    public string? Title { get; set; }
    public int? ServiceDetailId { get; set; }
    public int? ParentServiceDetailId { get; set; }
    public int? ServiceDetailGroupId { get; set; }

    public int DoctorId { get; set; }
    public int? InsuranceId { get; set; }
    public int? CustomCenterServiceId { get; set; }
    [Range(1, 2)]
    public InsuranceContractType? ContractType { get; set; }
    public int? InsuranceContractId { get; set; }
    public bool? ShowInLabReception { get; set; }

    /// <summary>
    /// Both ids set yields one error and neither set yields another; with exactly one set there is
    /// no error, and the two checks never fire together.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (InsuranceContractId != null)
        {
            if (InsuranceId != null)
                yield return new ValidationResult("ارسال همزمان کد قرارداد و بیمه مجاز نمی باشد");
        }

        if (InsuranceContractId == null)
        {
            if (InsuranceId == null)
                yield return new ValidationResult("ارسال کد قراداد یا بیمه الزامی می باشد");
        }
    }

    /// <summary>
    /// Both arrays start empty, so an omitted value reads as no codes rather than null.
    /// </summary>
    public string[] TaminSrvCodes { get; set; } = Array.Empty<string>();
    public string[] NationalCodes { get; set; } = Array.Empty<string>();
}



public class GetDoctorCenterServicesParams
{
    public int DoctorId { get; set; }
}
