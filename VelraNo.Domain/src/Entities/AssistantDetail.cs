using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// An assistant's settings in one center; an assistant has at most one row per center.
/// </summary>
public class AssistantDetail : BaseCenterEntity
{
    public int AssistantId { get; set; }
    /// <summary>
    /// How long the assistant takes to deliver one service.
    /// </summary>
    public int? ServiceDeliveryDurationInMinutes { get; set; }
    /// <summary>
    /// True for an assistant who is kept on record but does not sign in, so does not count
    /// against the licence's user limit.
    /// </summary>
    public bool WithoutLogin { get; set; }
    /// <summary>
    /// The assistant's personnel number in this center; salary imports find the assistant by it.
    /// </summary>
    [MaxLength(150)] public string? PersonnelNumber { get; set; }
    public User Assistant { get; set; }
}
