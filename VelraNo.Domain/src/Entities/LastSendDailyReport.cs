using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// When the daily report was last sent; a single row, inserted by the first send and overwritten
/// by the later ones.
/// </summary>
public class LastSendDailyReport : BaseEntity
{
    public DateTime LastSendDate { get; set; }
}
