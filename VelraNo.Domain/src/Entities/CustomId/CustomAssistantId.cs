/*
 * Maps an assistant user to a custom numeric id within an office or clinic.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Entities.CustomId;

public class CustomAssistantId : BaseCenterEntity
{
    public int AssistantId { get; set; }
    public int CustomId { get; set; }

    public User Assistant { get; set; }
}
