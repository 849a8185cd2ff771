using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A tooth treated in a reception, with the services done on it.
/// </summary>
public class ToothDetail : BaseEntity
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public ICollection<ToothService> ToothServices { get; set; } = new List<ToothService>();
}

/// <summary>
/// A service done on one tooth.
/// </summary>
public class ToothService : BaseEntity
{
    public int ToothDetailId { get; set; }
    public ToothDetail ToothDetail { get; set; }
    public int ServiceId { get; set; }
}
