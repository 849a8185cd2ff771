/*
 * Describes a shift time: two enum kinds with their display names, a From to UpTo window and a
 * reception flag.
 */
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.ShiftTime;

public class GetShiftTimeResponseDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Range 1 to 4 rejects an unset enum at its default value 0, so validation reports the
    /// attached message; TimeType below uses the same rule.
    /// </summary>
    [Range(1, 4, ErrorMessage = "نوع زمان باید انتخاب شود")]
    public ShiftTimeType Type { get; set; }
    public string TypeName => Type.GetDisplayName();
    [Range(1, 4, ErrorMessage = "نوع نوبت باید انتخاب شود")]
    public ShiftType TimeType { get; set; }
    public string TimeTypeName => TimeType.GetDisplayName();
    public TimeSpan From { get; set; }
    public TimeSpan UpTo { get; set; }
    public bool DisplayInReception { get; set; }
}
