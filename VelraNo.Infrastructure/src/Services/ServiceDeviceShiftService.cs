/*
 * Creates, reads, updates and deletes device shifts through the EF Core context. A shift owns
 * ranges, and each range owns device link rows and reservation times. AddAsync maps a request to a
 * new entity and saves it. GetAsync returns untracked shifts whose start date, end date and
 * department all match. UpdateAsync loads a tracked shift graph, reconciles the request ranges
 * against the stored ones, deletes ranges left with no devices, and saves once. Removing a device
 * that has a reservation on that range's date throws a WarningException before anything is saved.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.DTOs.Responses.ServiceDeviceShift;
using VelraNo.Application.Helpers;
using VelraNo.Application.Exceptions;
using VelraNo.Persistence.DataContext;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Physiotherapy;
using System;
using VelraNo.Application.DTOs.Requests.ServiceDeviceShift;
using VelraNo.Application.Extensions;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services;

public class ServiceDeviceShiftService : IServiceDeviceShiftService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;

    public ServiceDeviceShiftService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }

    /// <summary>
    /// Maps the DTO to a new entity, inserts it, and returns it after SaveChangesAsync, so any
    /// store-generated key is already set on the returned object.
    /// </summary>
    public async Task<ServiceDeviceShift> AddAsync(CreateServiceDeviceShiftDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var data = _mapper.Map<ServiceDeviceShift>(request);
        _context.ServiceDeviceShifts.Add(data);
        await _context.SaveChangesAsync();
        return data;

    }

    public async Task UpdateAsync(UpdateServiceDeviceShiftDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Reservation times are included because the checks below read DeviceReserveTimes in
        // memory; this query loads nothing else for them.
        var data = await _context.ServiceDeviceShifts
            .Include(x => x.Ranges)
            .ThenInclude(x => x.Devices)
            .Include(x => x.Ranges)
            .ThenInclude(x => x.DeviceReserveTimes)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        foreach (var item in data.Ranges)
        {
            // A stored range matches a request range only when the calendar date and both the
            // start and end times are equal; stored ranges with no match are handled by the
            // removal pass further down.
            var newData = request.Ranges.FirstOrDefault(r =>
                r.Date.Date == item.Date.Date
                && r.StartTime == item.StartTime
                && r.EndTime == item.EndTime);
            if (newData is null)
                continue;

            // Holds the device ids on the stored range that the matching request range no longer
            // lists; each one is removed below unless it has a reservation.
            var newDevices = item.Devices
                .Select(x => x.ServiceDeviceId)
                .Except(newData.Devices.Select(x => x.ServiceDeviceId)).ToList();
            if (newDevices.Any())
            {
                foreach (var serviceDeviceId in newDevices)
                {
                    // Every stored range with the same date and times as item is scanned, so a
                    // reservation for this device on that date in any such range blocks the
                    // removal.
                    var reservesExistsInRange = data.Ranges
                        .Where(x =>
                            x.Date.Date == item.Date.Date
                            && x.StartTime == item.StartTime
                            && x.EndTime == item.EndTime)
                        .SelectMany(x => x.DeviceReserveTimes
                            .Where(d =>
                                d.Date.Date == item.Date.Date &&
                                d.ServiceDeviceId == serviceDeviceId))
                        .ToList();

                    if (reservesExistsInRange.Any())
                    {
                        // The device name is read only for the warning text; if no device row
                        // exists, the name is null and interpolates as empty.
                        var device = await _context.ServiceDevices
                            .Where(x => x.Id == serviceDeviceId)
                            .Select(x => x.Name)
                            .FirstOrDefaultAsync();
                        throw new WarningException(
                            $"برای دستگاه {device} در تاریخ {item.Date.ToJalaliDate()} نوبت ثبت شده است جهت حذف شیفت  ابتدا اقدام به حذف نوبت جاری نمائید");
                    }

                    var Fdevice =
                        item.Devices.FirstOrDefault(x => x.ServiceDeviceId == serviceDeviceId);
                    // The link row's key to its range is Restrict, so it is deleted, not only taken off the range.
                    _context.ServiceDeviceShiftRangeDevices.Remove(Fdevice);
                    item.Devices.Remove(Fdevice);
                }
            }

            // Ids that the request lists but the stored range lacks become new link rows carrying
            // only ServiceDeviceId; EF sets their range key from the parent collection on save.
            var addDevices = newData.Devices
                .Select(x => x.ServiceDeviceId)
                .Except(item.Devices.Select(x => x.ServiceDeviceId))
                .Select(serviceDeviceId => new ServiceDeviceShiftRangeDevice { ServiceDeviceId = serviceDeviceId })
                .ToList();

            item.Devices.AddRange(addDevices);

            // Matching already required equal start and end times, so these two assignments keep
            // the same values and only ShiftType can change.
            item.StartTime = newData.StartTime;
            item.EndTime = newData.EndTime;
            item.ShiftType = newData.ShiftType;
        }

        // Request ranges with no stored counterpart under ServiceDeviceShiftComparer are mapped
        // into entities and appended to the tracked collection, so they are inserted on save.
        var newRanges = _mapper.Map<List<ServiceDeviceShiftRange>>(request.Ranges)
            .Except(data.Ranges, new ServiceDeviceShiftComparer()).ToList();

        data.Ranges.AddRange(_mapper.Map<IEnumerable<ServiceDeviceShiftRange>>(newRanges));

        // Finds stored ranges that have no counterpart in the request under the same comparer;
        // their devices are stripped below, under the same reservation check.
        var removedRanges = data.Ranges.Except(_mapper.Map<List<ServiceDeviceShiftRange>>(request.Ranges),
            new ServiceDeviceShiftComparer()).ToList();
        if (removedRanges.Any())
        {
            foreach (var item in data.Ranges.Where(x =>
                         removedRanges.Any(a => new ServiceDeviceShiftComparer().Equals(a, x))))
            {
                // The ids are copied to a list first because item.Devices is modified inside the
                // loop, and enumerating it directly would throw.
                foreach (var deviceId in item.Devices.Select(x => x.ServiceDeviceId).ToList())
                {
                    var reservesExistsInRange = data.Ranges
                        .Where(x => x.Date.Date == item.Date.Date && x.StartTime == item.StartTime &&
                                    x.EndTime == item.EndTime)
                        .SelectMany(x => x.DeviceReserveTimes.Where(d =>
                            d.Date.Date == item.Date.Date && d.ServiceDeviceId == deviceId))
                        .ToList();

                    if (reservesExistsInRange.Any())
                    {
                        var device = await _context.ServiceDevices
                            .Where(x => x.Id == deviceId)
                            .Select(x => x.Name)
                            .FirstOrDefaultAsync();
                        throw new WarningException(
                            $"برای دستگاه {device} در تاریخ {item.Date.ToJalaliDate()} نوبت ثبت شده است جهت حذف شیفت  ابتدا اقدام به حذف نوبت جاری نمائید");
                    }

                    var Fdevice =
                        item.Devices.FirstOrDefault(x => x.ServiceDeviceId == deviceId);
                    _context.ServiceDeviceShiftRangeDevices.Remove(Fdevice);
                    item.Devices.Remove(Fdevice);
                }
            }
        }

        // Every range left without device links is marked for deletion, whether it was emptied
        // above or added with none. Emptying a range of devices therefore deletes the range.
        _context.ServiceDeviceShiftRanges.RemoveRange(
            data.Ranges.Where(x => x.Devices.Any() == false));

        // A single SaveChangesAsync commits the removals, additions and range deletions together,
        // so a warning thrown earlier leaves the stored data unchanged.
        await _context.SaveChangesAsync();
    }
    public async Task<IEnumerable<ServiceDeviceShiftResponse>> GetAsync(GetCenterServiceShiftParams request)
    {
        // Only the date parts are compared, so times of day are ignored; a shift is returned only
        // if both its start and end dates equal the requested dates exactly, not if they merely
        // overlap.
        var data = await _context.ServiceDeviceShifts
            .Include(x => x.Ranges)
            .ThenInclude(x => x.Devices)
            .ThenInclude(x => x.ServiceDevice)
            .Where(x => x.StartDate.Date == request.StartDate.Date && x.EndDate.Date == request.EndDate.Date && x.DepartmentId == request.DepartmentId)
            .AsNoTracking()
            .ToListAsync();

        return _mapper.Map<IEnumerable<ServiceDeviceShiftResponse>>(data);
    }

    public async Task DeleteAsync(int id)
    {
        // Ranges and their device links are loaded so that each can be marked for removal
        // explicitly.
        var data = await _context.ServiceDeviceShifts
            .Include(x => x.Ranges)
            .ThenInclude(x => x.Devices)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        var removeDevices =
            data.Ranges.SelectMany(x => x.Devices).ToList();

        // Link rows, ranges and the shift are all marked in the same context and deleted by one
        // SaveChangesAsync.
        _context.ServiceDeviceShiftRangeDevices.RemoveRange(removeDevices);
        _context.ServiceDeviceShiftRanges.RemoveRange(data.Ranges);
        _context.ServiceDeviceShifts.RemoveRange(data);

        await _context.SaveChangesAsync();
    }
}
