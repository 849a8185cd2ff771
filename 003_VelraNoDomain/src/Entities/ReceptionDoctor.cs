using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A reception a part belongs to, so the reports can filter the part by the reception's secretary.
/// </summary>
public interface IReceptionPart
{
    Reception Reception { get; }
}

/// <summary>
/// An assistant who took part in a reception.
/// </summary>
public class ReceptionAssistant : BaseCenterEntity, IReceptionPart
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public int AssistantId { get; set; }
    public User Assistant { get; set; }
}
