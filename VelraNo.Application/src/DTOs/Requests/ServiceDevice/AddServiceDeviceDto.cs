/*
 * Carries the fields for creating a service device, including rental pricing and the pre-schedule
 * settings for reservations. Attributes bound the consumption unit type and delivery duration, and
 * Validate adds the rules for rental devices only: a price and a calculation type must be given.
 * Devices of any other type pass Validate with no checks.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ServiceDevice;

public class AddServiceDeviceDto : IValidatableObject
{
    public string Name { get; set; }
    public string Description { get; set; }
    public int DepartmentId { get; set; }

    [Range(1, 4)]
    public ServiceDeviceConsumptionUnitType ConsumptionUnitType { get; set; }

    public ServiceDeviceType DeviceType { get; set; }

    public long? Price { get; set; }

    /// <summary>
    /// Limits delivery to 0 through 360 minutes, which is at most six hours.
    /// </summary>
    [Range(0, 360)]
    public int DeliveryDurationInMinutes { get; set; }

    public RentalDeviceCalculationType? CalculationType { get; set; }
    /// <summary>
    /// The device's reservation settings its reserve times are listed by (the pre-schedule's days
    /// and hours, the reservations one visit time holds).
    /// </summary>
    public bool HasPreSchedule { get; set; }
    public DateTime FromPreScheduleDate { get; set; }
    public DateTime ToPreScheduleDate { get; set; }
    public int MaxConcurrentCapacity { get; set; }
    public int VisitCountPerInterval { get; set; }
    public VisitIntervalType VisitIntervalType { get; set; }
    public int PreScheduleDays { get; set; }
    public MaxFutureSchedulingType MaxFutureSchedulingType { get; set; }
    public bool ShowTimeOnline { get; set; }

    /// <summary>
    /// The two rental checks run one after the other, so a rental with Price 0 and no
    /// CalculationType gets two errors.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (DeviceType == ServiceDeviceType.Rental)
        {
            // A null price and a price of zero both count as missing.
            if (Price is null or 0)
            {
                yield return new ValidationResult("وارد کردن هزینه اجاره دستگاه الزامی می باشد");
            }
            // Compared by underlying value, so CalculationType must fall between PerDay and PerHour
            // inclusive.
            if (CalculationType is null or < RentalDeviceCalculationType.PerDay or > RentalDeviceCalculationType.PerHour)
            {
                yield return new ValidationResult("نوع محاسبه مبلغ دستگاه به درستی وارد نشده است");
            }
        }
    }
}
