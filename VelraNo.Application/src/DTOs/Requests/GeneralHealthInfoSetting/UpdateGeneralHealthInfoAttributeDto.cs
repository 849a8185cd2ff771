using System.ComponentModel.DataAnnotations;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.GeneralHealthInfoSetting;

public class UpdateGeneralHealthInfoAttributeDto
{
    public int GroupId { get; set; }

    public List<UpdateGeneralHealthInfoAttributeBodyDto> Properties { get; set; }

    /// <summary>
    /// Nested groups form a tree; Child defaults to empty, so leaves need not send it.
    /// </summary>
    public List<UpdateGeneralHealthInfoAttributeDto> Child { get; set; } = [];
}


/// <summary>
/// Null MaxLength or scale values skip their Range checks; set values must be at least 1 for
/// MaxLength and 0 for the scales.
/// </summary>
public class UpdateGeneralHealthInfoAttributeBodyDto : IValidatableObject
{
    public int? Id { get; set; }

    public GeneralHealthInfoAttributeType AttributeType { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// به عنوان آی دی برای میدی استفاده خواهد شد که نام فیلد بانک با آی دی ان ساخته می شود
    /// </summary>
    public int Order { get; set; }

    public int? Width { get; set; }

    public bool IsRequired { get; set; }

    /// <summary>
    /// حرف
    /// تلفن
    /// </summary>
    [Range(1, int.MaxValue)]
    public int? MaxLength { get; set; }

    /// <summary>
    /// حرف
    /// </summary>
    public bool IsRTL { get; set; }

    /// <summary>
    /// عدد
    /// اعشاری
    /// </summary>
    [Range(0, int.MaxValue)]
    public int? DecimalScale { get; set; }

    /// <summary>
    /// عدد
    /// اعشاری
    /// </summary>
    [Range(0, int.MaxValue)]
    public int? IntegerScale { get; set; }

    public List<GeneralHealthInfoAttributeOption> Options { get; set; } = [];

    public bool DuplicateValueNotAllowed { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // Options are accepted only for Select, SelectMultiple and RadioButton; any other type must
        // send none.
        if (AttributeType is not (GeneralHealthInfoAttributeType.Select or GeneralHealthInfoAttributeType.SelectMultiple or
            GeneralHealthInfoAttributeType.RadioButton) && Options?.Any() == true)
            yield return new ValidationResult(
                "ارسال مقدار options در حالت های غیر رادیو باتن و سلکت مجاز نمی باشد");

        // RadioButton and Select need at least one option; SelectMultiple may have none.
        if (AttributeType is GeneralHealthInfoAttributeType.RadioButton or GeneralHealthInfoAttributeType.Select && Options?.Any() != true)
            yield return new ValidationResult("مقدار options نمی تواند خالی باشد");

        if ((DecimalScale.HasValue || IntegerScale.HasValue) && AttributeType is not (GeneralHealthInfoAttributeType.Number or GeneralHealthInfoAttributeType.Price))
            yield return new ValidationResult(
                $"وارد کردن تعداد ارقام صحیح و اعشار برای نوع {AttributeType.GetDisplayName()} مجاز نمی باشد");
    }
}
