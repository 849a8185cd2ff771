/*
 * Per-doctor color settings for four note texts: each of Text1 to Text4 has an optional foreground
 * and background color string of at most 100 characters, and the non-nullable DoctorId ties the
 * settings to one doctor.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;
public class VisitNoteSetting : BaseEntity
{
    [MaxLength(100)]
    public string? Text1ForeColor { get; set; }
    [MaxLength(100)]
    public string? Text1BackColor { get; set; }
    [MaxLength(100)]
    public string? Text2ForeColor { get; set; }
    [MaxLength(100)]
    public string? Text2BackColor { get; set; }
    [MaxLength(100)]
    public string? Text3ForeColor { get; set; }
    [MaxLength(100)]
    public string? Text3BackColor { get; set; }
    [MaxLength(100)]
    public string? Text4ForeColor { get; set; }
    [MaxLength(100)]
    public string? Text4BackColor { get; set; }

    public int DoctorId { get; set; }
    public Doctor Doctor { get; set; }
}
