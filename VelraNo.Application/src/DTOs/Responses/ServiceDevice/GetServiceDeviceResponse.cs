/*
 * Carries one service device's details for a response: its department and center names,
 * consumption and pricing enums, and its pre-scheduling and capacity settings. Every member except
 * DeviceTypeName and CalculationTypeName is a plain settable property; those two are read-only and
 * recompute their text from their enums through the GetDisplayName extension on each read.
 */
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.ServiceDevice;

public class GetServiceDeviceResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string? Description { get; set; }
    public int DepartmentId { get; set; }
    public int DeliveryDurationInMinutes { get; set; }
    public ServiceDeviceConsumptionUnitType ConsumptionUnitType { get; set; }
    public ServiceDeviceType DeviceType { get; set; }
    public long? Price { get; set; }
    public RentalDeviceCalculationType? CalculationType { get; set; }
    public string? CenterName { get; set; }
    public string? DepartmentName { get; set; }
    public bool HasPreSchedule { get; set; }
    /// <summary>
    /// Non-nullable, so this date and the next one still hold a value (DateTime default unless
    /// assigned) even when HasPreSchedule is false.
    /// </summary>
    public DateTime FromPreScheduleDate { get; set; }
    public DateTime ToPreScheduleDate { get; set; }
    public int MaxConcurrentCapacity { get; set; }
    public int VisitCountPerInterval { get; set; }
    public VisitIntervalType VisitIntervalType { get; set; }
    public int PreScheduleDays { get; set; }
    public MaxFutureSchedulingType MaxFutureSchedulingType { get; set; }
    public bool ShowTimeOnline { get; set; }
    /// <summary>
    /// Settable, unlike DeviceTypeName, so it stays null unless filled.
    /// </summary>
    public string? ConsumptionUnitTypeName { get; set; }
    /// <summary>
    /// No null check is needed here because DeviceType is a non-nullable enum and always has a
    /// value.
    /// </summary>
    public string DeviceTypeName => DeviceType.GetDisplayName();
    /// <summary>
    /// Computed on read; null when CalculationType is null, via the ?. operator.
    /// </summary>
    public string? CalculationTypeName => CalculationType?.GetDisplayName();
}
