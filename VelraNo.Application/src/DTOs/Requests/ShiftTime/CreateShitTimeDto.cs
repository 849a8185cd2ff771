/*
 * Defines a named shift time with its type, time type and a From to UpTo span; UpdateShiftTimeDto
 * adds the Id. Required can never fail on these non-nullable fields, so the Range attributes (1–5
 * and 1–4) are what reject an enum left at zero.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ShiftTime;

public class CreateShiftTimeDto
{
    [Required(ErrorMessage = "وارد کردن نام الزامی می باشد")]
    [MaxLength(100)]
    public string Name { get; set; }

    [Required]
    [Range(1, 5)]
    public ShiftTimeType Type { get; set; }

    [Required]
    [Range(1, 4)]
    public ShiftType TimeType { get; set; }

    [Required]
    public TimeSpan From { get; set; }

    [Required]
    public TimeSpan UpTo { get; set; }
    /// <summary>
    /// Shown in reception by default when the client leaves it out.
    /// </summary>
    public bool DisplayInReception { get; set; } = true;
}

public class UpdateShiftTimeDto : CreateShiftTimeDto
{
    public int Id { get; set; }
}
