/*
 * A typed note template with two texts and an optional code; a null DoctorId leaves the template
 * without a doctor.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;
public class VisitNoteTemplate : BaseEntity
{
    public string Text { get; set; }
    public string Text2 { get; set; }
    public string? Code { get; set; }
    public VisitNoteType Type { get; set; }

    public int? DoctorId { get; set; }
    public Doctor? Doctor { get; set; }
}
