/*
 * Filters a shared folder's services for reception by title, service detail, custom service, and
 * either an insurance or an insurance contract. Validate makes sure exactly one of InsuranceId and
 * InsuranceContractId is sent. Sending both gives one error, and sending neither gives another.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VelraNo.Application.DTOs.Requests.SharedFolderService;

public class GetSharedFolderServiceForReceptionParams : IValidatableObject
{
    /// <summary>
    /// JsonIgnore means a JSON body cannot supply SharedFolderId; it stays null unless code assigns
    /// it.
    /// </summary>
    [JsonIgnore]
    public int? SharedFolderId { get; set; }

    public string Title { get; set; }

    public int? ServiceDetailId { get; set; }

    public int? InsuranceId { get; set; }

    public int? CustomCenterServiceId { get; set; }

    /// <summary>
    /// ContractType may be null; when it is sent, its value must be 1 or 2.
    /// </summary>
    [Range(1, 2)]
    public InsuranceContractType? ContractType { get; set; }

    public int? InsuranceContractId { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (InsuranceContractId.HasValue)
        {
            if (InsuranceId != null)
            {
                yield return new ValidationResult("ارسال همزمان کد قرارداد و بیمه مجاز نمی باشد");
            }
        }
        if ((InsuranceContractId == null))
        {
            if (InsuranceId == null)
            {
                yield return new ValidationResult("ارسال کد قراداد یا بیمه الزامی می باشد");
            }
        }
    }
}
