/*
 * Pairs a Title with a DateTime Date, which is stored exactly as given, time part included.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class Holiday : BaseCenterEntity
{
    public string Title { get; set; }
    public DateTime Date { get; set; }
}
