using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Shared.AppEnums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.Physiotherapy;
/// <summary>
/// A device used to perform services, owned by one department.
/// </summary>
public class ServiceDevice : BaseCenterEntity
{
    /// <summary>
    /// نام
    /// </summary>
    [MaxLength(100)]
    public string Name { get; set; }

    /// <summary>
    /// شرح
    /// </summary>
    [MaxLength(200)]
    public string Description { get; set; }
    /// <summary>
    /// زیر مجموعه
    /// </summary>
    public int DepartmentId { get; set; }
    /// <summary>
    /// واحد مصرف
    /// </summary>
    public ServiceDeviceConsumptionUnitType ConsumptionUnitType { get; set; }
    /// <summary>
    /// نوع دستگاه
    /// خودمرکز
    /// کرایه ای
    /// </summary>
    public ServiceDeviceType DeviceType { get; set; }
    /// <summary>
    /// قیمت دستگاه
    /// فقط در صورتی که از نوع کرایه ای باشد پر می گردد
    /// </summary>
    public long? Price { get; set; }
    /// <summary>
    /// مدت زمان تحویل دستگاه بر حسب دقیقه
    /// </summary>
    public int DeliveryDurationInMinutes { get; set; }
    /// <summary>
    /// نحوه محاسبه هزینه دستگاه کرایه ای
    /// </summary>
    public RentalDeviceCalculationType? CalculationType { get; set; }

    public Department Department { get; set; }
    /// <summary>
    /// Devices are referenced from done services, reception rentals and reserve times, so removing
    /// one affects all three.
    /// </summary>
    public ICollection<DoneServiceUsedDevice> DoneServiceUsedDevices { get; set; }
    public ICollection<ReceptionRentalDevice> ReceptionRentalDevices { get; set; }
    public ICollection<DoctorReserveTime> DoctorReserveTimes { get; set; }
    /// <summary>
    /// Reservations open only between FromPreScheduleDate and ToPreScheduleDate, and each day's
    /// visits run between their times of day.
    /// </summary>
    public bool HasPreSchedule { get; set; }
    public DateTime FromPreScheduleDate { get; set; }
    public DateTime ToPreScheduleDate { get; set; }
    /// <summary>
    /// Reservations one visit time may hold at once.
    /// </summary>
    public int MaxConcurrentCapacity { get; set; }
    public int VisitCountPerInterval { get; set; }
    public VisitIntervalType VisitIntervalType { get; set; }
    public int PreScheduleDays { get; set; }
    public MaxFutureSchedulingType MaxFutureSchedulingType { get; set; }
    public bool ShowTimeOnline { get; set; }
}
