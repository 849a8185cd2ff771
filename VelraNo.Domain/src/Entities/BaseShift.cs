/*
 * Fields every shift shares: a day number, input and output times of day, an optional online
 * reserve limit, a validity date span and a shift type; AssistantShift derives from it.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared;

namespace VelraNo.Domain.Entities;

public abstract class BaseShift : BaseCenterEntity
{
    public int DayNumber { get; set; }
    /// <example>13:22:00</example>
    public TimeSpan InputTime { get; set; }
    /// <example>13:22:00</example>
    public TimeSpan OutputTime { get; set; }
    public int? OnlineReserveLimit { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public AppEnums.ShiftType ShiftType { get; set; }
}
