/*
 * A link row pairing one reception with one assistant user. It is the many-to-many set behind
 * Reception.ReceptionAssistantSelected.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ReceptionAssistantSelected : BaseEntity
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public int AssistantId { get; set; }
    public User Assistant { get; set; }
}
