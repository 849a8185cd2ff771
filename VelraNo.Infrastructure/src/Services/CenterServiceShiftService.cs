/*
 * Keeps the current center's service shifts: a shift holds ranges, and each range holds services
 * (a service detail with a device) and reserve times. Reads, updates and deletes start from
 * CenterShifts, so a shift of another center's department is reported as not found. AddAsync maps
 * and stores a new shift without that filter. UpdateAsync merges the request's ranges into the
 * stored ones, and DeleteAsync removes services, ranges and the shift in one save.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.DTOs.Responses.CenterServiceShift;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Service shifts of the current center, in the form of the device shift service: each range
/// lists the service details (and their devices) given in it. A service with bookings in a range
/// cannot be taken off it.
/// </summary>
public class CenterServiceShiftService : ICenterServiceShiftService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;

    public CenterServiceShiftService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
    }

    public async Task<CenterServiceShift> AddAsync(CreateCenterServiceShiftDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The entity that was saved is returned, with whatever values SaveChangesAsync wrote back
        // to it.
        var data = _mapper.Map<CenterServiceShift>(request);
        _context.CenterServiceShifts.Add(data);
        await _context.SaveChangesAsync();
        return data;
    }

    /// <summary>
    /// Stored ranges are paired with the request's by day, start and end time: a pair takes the
    /// request's services and shift type, a stored range with no pair loses its services, a request
    /// range with no pair is added, and a range left without services is deleted.
    /// </summary>
    public async Task UpdateAsync(UpdateCenterServiceShiftDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The reserve times are loaded beside the services because the removal check below reads
        // them for each range.
        var data = await CenterShifts()
            .Include(x => x.Ranges).ThenInclude(x => x.Services)
            .Include(x => x.Ranges).ThenInclude(x => x.ServiceReserveTimes)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        foreach (var item in data.Ranges)
        {
            // Date.Date drops the time of day; a stored range pairs only with a request range on
            // the same day with the same start and the same end, so a changed end time counts as
            // no pair.
            var r = request.Ranges.FirstOrDefault(r => r.Date.Date == item.Date.Date && r.StartTime == item.StartTime && r.EndTime == item.EndTime);
            // An unpaired stored range gets an empty list, so each of its services is treated as
            // removed below.
            var services = r?.Services ?? [];

            // A service stays only when the request range has the same detail and the same device;
            // ToList takes a copy because the loop removes from item.Services.
            foreach (var service in item.Services.Where(x => !services.Any(s => s.ServiceDetailId == x.ServiceDetailId && s.ServiceDeviceId == x.ServiceDeviceId)).ToList())
            {
                // Bookings are matched by service detail only, so a booking blocks removal
                // whatever device the service used; the exception ends the call before
                // SaveChangesAsync.
                if (item.ServiceReserveTimes.Any(d => d.ServiceDetailId == service.ServiceDetailId))
                {
                    var title = await _context.ServiceDetails.Where(x => x.Id == service.ServiceDetailId).Select(x => x.Title).FirstOrDefaultAsync();
                    throw new WarningException(
                        $"برای خدمت {title} در تاریخ {item.Date.ToJalaliDate()} نوبت ثبت شده است جهت حذف شیفت  ابتدا اقدام به حذف نوبت جاری نمائید");
                }

                item.Services.Remove(service);
            }

            // An unpaired range reaching here has no services left and is deleted further down.
            if (r == null)
                continue;

            // Only request services not already on the range are added, so sending the same list
            // again adds no duplicates.
            item.Services.AddRange(_mapper.Map<List<CenterServiceShiftRangeService>>(services.Where(s =>
                !item.Services.Any(x => x.ServiceDetailId == s.ServiceDetailId && x.ServiceDeviceId == s.ServiceDeviceId))));
            item.ShiftType = r.ShiftType;
        }

        // Request ranges with no stored pair become new ranges with their mapped services.
        data.Ranges.AddRange(_mapper.Map<List<CenterServiceShiftRange>>(request.Ranges.Where(r =>
            !data.Ranges.Any(x => x.Date.Date == r.Date.Date && x.StartTime == r.StartTime && x.EndTime == r.EndTime))));

        // Any range now without services, emptied above or sent without any, is deleted.
        _context.CenterServiceShiftRanges.RemoveRange(data.Ranges.Where(x => !x.Services.Any()));

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Start and end days must equal the request's exactly, so an overlapping period is not
    /// returned.
    /// </summary>
    public async Task<IEnumerable<CenterServiceShiftResponse>> GetAsync(GetCenterServiceShiftParams request)
    {
        var data = await CenterShifts()
            .Include(x => x.Ranges).ThenInclude(x => x.Services).ThenInclude(x => x.ServiceDetail)
            .Include(x => x.Ranges).ThenInclude(x => x.Services).ThenInclude(x => x.ServiceDevice)
            .Where(x => x.StartDate.Date == request.StartDate.Date && x.EndDate.Date == request.EndDate.Date && x.DepartmentId == request.DepartmentId)
            .AsNoTracking()
            .ToListAsync();

        return _mapper.Map<IEnumerable<CenterServiceShiftResponse>>(data);
    }

    public async Task DeleteAsync(int id)
    {
        var data = await CenterShifts()
            .Include(x => x.Ranges).ThenInclude(x => x.Services)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // Services, ranges and the shift are removed explicitly and saved together in one
        // SaveChangesAsync.
        _context.CenterServiceShiftRangeServices.RemoveRange(data.Ranges.SelectMany(x => x.Services));
        _context.CenterServiceShiftRanges.RemoveRange(data.Ranges);
        _context.CenterServiceShifts.Remove(data);

        await _context.SaveChangesAsync();
    }

    private IQueryable<CenterServiceShift> CenterShifts()
    {
        var centerInfo = _centerService.GetCenterId();
        // Both ids must match the center's, so a null ClinicId or OfficeId only matches
        // departments where that id is also null.
        return _context.CenterServiceShifts
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId);
    }
}
