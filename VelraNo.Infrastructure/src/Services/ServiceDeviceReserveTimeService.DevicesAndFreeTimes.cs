/*
 * Answers reservation queries about service devices for the current office and clinic. It finds
 * which devices have shift ranges, which shift start times of one device are still unbooked over
 * the next 90 days, and which consecutive device blocks a service fills from a chosen start. Each
 * public method first reads the center from _centerService and scopes its queries by it. Free
 * times are computed in memory by removing booked times from the loaded shift times.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.ServiceDevice;
using VelraNo.Application.DTOs.Responses.ServiceDevice;
using VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.DTOs;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;
using VelraNo.Domain;

namespace VelraNo.Infrastructure.Services;

public partial class ServiceDeviceReserveTimeService : IServiceDeviceReserveTimeService
{
    /// <summary>
    /// Returns every undeleted device linked to a shift range in a department of the current
    /// center, optionally narrowed by a name substring and a department.
    /// </summary>
    public async Task<List<GetServiceDeviceForReserveTimeResponse>> GetDevicesForReserveTimeAsync(GetDevicesForReserveTimeParams request)
    {
        BaseCenterDto centerInfo = _centerService.GetCenterId();
        var data = _context.ServiceDeviceShiftRangeDevices
            .Where(x =>
                x.ServiceDeviceShiftRange.ServiceDeviceShift.Department.OfficeId == centerInfo.OfficeId &&
                x.ServiceDeviceShiftRange.ServiceDeviceShift.Department.ClinicId == centerInfo.ClinicId &&
                !x.ServiceDevice.IsDelete);

        if (!string.IsNullOrWhiteSpace(request.DeviceName))
        {
            data = data.Where(x => x.ServiceDevice.Name.Contains(request.DeviceName));
        }

        if (request.DepartmentId.HasValue)
        {
            data = data.Where(x => x.ServiceDeviceShiftRange.ServiceDeviceShift.DepartmentId == request.DepartmentId);
        }

        // A device attached to several shift ranges yields repeated id/name pairs, and Distinct
        // collapses them in the query so each device appears once.
        return await data.Select(x => new GetServiceDeviceForReserveTimeResponse()
        {
            Id = x.ServiceDeviceId,
            Name = x.ServiceDevice.Name
        }).Distinct().ToListAsync();
    }

    public async Task<List<GetFreeTimesForReserveTimeDto>> GetServiceDeviceFreeTimesAsync(GetServiceDeviceFreeTimesParams request)
    {
        BaseCenterDto centerInfo = _centerService.GetCenterId();
        // The window runs from the day after today through 90 days ahead, because Date must be
        // strictly after midnight today.
        DateTime toDay = DateTime.Now.Date;
        DateTime upTo = toDay.AddDays(90);
        var serviceDevices = await _context.ServiceDeviceShiftRangeDevices.FilterCenter(centerInfo)
         .Where(x => x.ServiceDeviceId == request.ServiceDeviceId && x.ServiceDeviceShiftRange.Date > toDay && x.ServiceDeviceShiftRange.Date <= upTo &&
                     x.ServiceDeviceShiftRange.Date.Date > toDay
         && !x.ServiceDeviceShiftRange.IsDelete && !x.ServiceDeviceShiftRange.ServiceDeviceShift.IsDelete)
                      .Include(x => x.ServiceDeviceShiftRange)
         .OrderBy(x => x.ServiceDeviceShiftRange.CreateDate)
         .ToListAsync();


        // Ranges are grouped by their Date value. Each group gathers the start time of day of
        // every ShiftTimes entry for the requested device, so two ranges on the same date add both
        // sets of times.
        var groupsOfDevices = serviceDevices.GroupBy(x => x.ServiceDeviceShiftRange.Date)
            .Select(x => new
            {
                Date = x.Key,
                Times = x.SelectMany(y => y.ServiceDeviceShiftRange.GetDevices().Where(v => v.Id == request.ServiceDeviceId).SelectMany(t => t.ShiftTimes).Select(c => (Date: x.Key, Time: (TimeSpan?)c.StartDate.TimeOfDay)))
            })
            .ToList();


        // With no shift times there is nothing to subtract, so the reservation query is skipped.
        if (!groupsOfDevices.Any())
        {
            return new();
        }

        // A reservation blocks a slot only when its patient and user exist and the user is active
        // and not deleted. These reservations are loaded once and matched in memory.
        var serviceDeviceReceptions = await _context.DoctorReserveTimes.FilterCenter(centerInfo)
            .Include(x => x.ServiceDevice)
            .Include(x => x.Patient)
            .ThenInclude(x => x.User)
            .Where(x => x.Date > toDay && x.Date <= upTo && x.ServiceDeviceId == request.ServiceDeviceId &&
                        !x.IsDelete && x.Patient != null && !x.Patient.IsDelete && x.Patient.User != null &&
                        x.Patient.User.IsActive && !x.Patient.User.IsDelete).ToListAsync();

        var currentReceptionTime = DateTime.Now.TimeOfDay;

        // A slot is dropped when any loaded reservation has the same calendar day and exactly the
        // same Time. For example, a 10:00 reservation removes the 10:00 slot, but a 10:05
        // reservation leaves it. Remaining slots are regrouped by calendar day, so ranges whose
        // Date differs only in time of day merge.
        var freeTimes = (from item in groupsOfDevices
                         from currentTime in item.Times
                         where !serviceDeviceReceptions.Any(x => x.Date.Date == item.Date.Date && x.Time == currentTime.Time)
                             && !(currentTime.Time == currentReceptionTime && item.Date.Date == toDay)
                         group currentTime by item.Date.Date into grp
                         select new GetFreeTimesForReserveTimeDto()
                         {
                             Date = grp.Key,
                             Times = grp.Select(y => y.Time)
                         }).ToList();

        return freeTimes;
    }

    /// <summary>
    /// محاسبه مدت زمان مورد نیاز برای یک خدمت بر اساس دستگاه و مدت زمان زمان خدمت
    /// </summary>
    public async Task<CalculateDurationForServiceResponse> CalculateDurationForServiceAsync(GetRequiredDurationForServiceDto request)
    {
        BaseCenterDto centerInfo = _centerService.GetCenterId();

        // دریافت اطلاعات دستگاه
        var device = await _context.ServiceDevices
            .FilterCenter(centerInfo)
            .Where(x => x.Id == request.DeviceId)
            .Select(x => new { x.DeliveryDurationInMinutes })
            .FirstOrDefaultAsync();

        // A missing device, or a zero duration on either side, stops the calculation before any
        // division by zero.
        if (device is null)
        {
            throw new BadRequestException("اطلاعات دستگاه یافت نشد");
        }

        if (device.DeliveryDurationInMinutes == 0)
        {
            throw new WarningException("جهت ثبت نوبت ابتدا مدت زمان ارائه خدمات دستگاه را مشخص نمائید ");
        }

        // دریافت مدت زمان خدمت
        var serviceDetail = await _context.CenterServiceDetails
            .FilterCenter(centerInfo)
            .Where(x => x.ServiceDetailId == request.ServiceDetailId)
            .Select(x => new { x.DeliveryDurationInMinutes })
            .FirstOrDefaultAsync();

        if (serviceDetail is null || serviceDetail.DeliveryDurationInMinutes == 0)
        {
            throw new WarningException("جهت ثبت نوبت ابتدا مدت زمان ارائه خدمت را مشخص نمائید ");
        }

        // The service must last at least one device block and a whole number of blocks, so the
        // division below is exact.
        if (device.DeliveryDurationInMinutes > serviceDetail.DeliveryDurationInMinutes)
        {
            throw new WarningException("مدت زمان پایه ارائه خدمات دستگاه نباید بزرگتر از مدت ارائه خدمت باشد");
        }

        // بررسی اینکه آیا مدت زمان خدمت بر مدت زمان دستگاه بخش پذیر است
        if (serviceDetail.DeliveryDurationInMinutes % device.DeliveryDurationInMinutes != 0)
        {
            throw new WarningException("مدت زمان ارائه خدمت باید بر مدت زمان ارائه خدمات دستگاه بخش پذیر باشد");
        }

        var requiredBlocks = serviceDetail.DeliveryDurationInMinutes / device.DeliveryDurationInMinutes;

        var selectedTime = request.SelectedTime.Value;
        // Starting one block early lets the Select add a block before yielding, so the first time
        // equals the selected time. With a 15-minute device, a 45-minute service and 10:00
        // selected, there are 3 blocks at 10:00, 10:15 and 10:30.
        selectedTime = selectedTime.Add(TimeSpan.FromMinutes(-device.DeliveryDurationInMinutes));

        // The lambda advances the captured selectedTime as it runs, so ToArray fixes the values.
        // Enumerating the query again would continue from the last value.
        var times = Enumerable.Range(1, requiredBlocks)
            .Select(x => selectedTime = selectedTime + TimeSpan.FromMinutes(device.DeliveryDurationInMinutes))
            .ToArray();

        return new CalculateDurationForServiceResponse()
        {
            RequiredBlocks = requiredBlocks,
            RequiredTimes = times,
        };
    }
    /// <summary>
    /// Loads the clinic's settings row when a clinic id is present, otherwise the office's, without
    /// change tracking. When no row exists it returns a new empty CenterSetting instead of null.
    /// </summary>
    private async Task<CenterSetting> GetCenterSettingAsync()
    {
        BaseCenterDto centerInfo = _centerService.GetCenterId();
        return centerInfo.ClinicId.HasValue ?
            await _context.CenterSettings.Include(x => x.Clinic).AsNoTracking()
            .FirstOrDefaultAsync(x => x.ClinicId == centerInfo.ClinicId) ??
            new CenterSetting() :
            await _context.CenterSettings.Include(x => x.Office).AsNoTracking()
            .FirstOrDefaultAsync(x => x.OfficeId == centerInfo.OfficeId) ?? new CenterSetting();
    }
}
