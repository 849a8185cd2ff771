/*
 * A typed text note attached to exactly one reception through the non-nullable ReceptionId.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;
public class VisitNote : BaseEntity
{
    public string Text { get; set; }
    public VisitNoteType Type { get; set; }

    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
}
