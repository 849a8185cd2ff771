using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A consultation given in a reception, by its title.
/// </summary>
public class Consultation : BaseEntity
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public string Title { get; set; }
}
