/*
 * Records staff shifts (attendances) for the current center and user, and reports on them.
 * StartAsync opens a shift stamped with the current user, user type, center and local time.
 * EndAsync closes a shift after the reception service updates doctor share amounts for it.
 * GetAsync lists the caller's own shifts by creation date, and GetCenterReportAsync builds a
 * filtered, paged report over all users in the center. Every query is first narrowed with
 * FilterCenter, using the center id from ICenterService.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Attendance;
using VelraNo.Application.DTOs.Responses.Attendance;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class AttendanceService : IAttendanceService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IUserService _userService;
    private readonly IReceptionService _receptionService;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;

    public AttendanceService(ApplicationDbContext context, IUserService userService, IReceptionService receptionService, ICenterService centerService, IMapper mapper)
    {
        _context = context;
        _userService = userService;
        _receptionService = receptionService;
        _centerService = centerService;
        _mapper = mapper;
    }

    public async Task<Attendance> StartAsync(StartAttendanceRequestDto request)
    {
        var center = _centerService.GetCenterId();
        var userId = _userService.CurrentUserId();
        var userType = _userService.CurrentUserTypeId();

        // A new shift is blocked only by one for the same user and user type that has no
        // EndDateTime and started on today's local calendar date. An open shift started yesterday
        // does not block a new one.
        var existAttendance = await _context.Attendances.FilterCenter(center)
            .AnyAsync(x =>
                x.UserId == userId &&
                x.UserType == userType &&
                x.EndDateTime == null && x.StartDateTime.Date == DateTime.Now.Date);
        if (existAttendance)
        {
            throw new BadRequestException("شما یک شیفت باز دارید . پس از اتمام آن  مجاز به شروع شیفت جدید می باشید");
        }

        var attendance = new Attendance()
        {
            UserId = userId,
            UserType = userType,
            StartDateTime = DateTime.Now,
            ShiftTimeId = request.ShiftTimeId,
            DoctorIds = request?.DoctorIds,
            AssistantIds = request?.AssistantIds
        };
        attendance.SetCenter(_centerService.GetCenterId());
        _context.Attendances.Add(attendance);
        await _context.SaveChangesAsync();
        return attendance;
    }

    public async Task EndAsync(int id)
    {
        var center = _centerService.GetCenterId();

        var userId = _userService.CurrentUserId();

        // Because the lookup by id runs inside the center filter, an id from another center is
        // reported as not found rather than as not allowed.
        var attendance = await _context.Attendances.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (attendance == null)
        {
            throw new BadRequestException("اطلاعات شیفت یافت نشد");
        }

        if (attendance.UserId != userId)
        {
            throw new BadRequestException("شما مجاز به بستن این شیفت نمی باشید");
        }

        if (attendance.EndDateTime.HasValue)
        {
            throw new BadRequestException("این شیفت  قبلا بسته شده است");
        }
        // The share update runs before EndDateTime is set and saved, so if it throws, the shift
        // stays open and closing it can be tried again.
        await _receptionService.UpdateDoctorShareAmountAsync(id);

        attendance.EndDateTime = DateTime.Now;
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetUserAttendanceResponse>> GetAsync(DateTime from, DateTime upTo, AppUserType? userType = null)
    {
        var center = _centerService.GetCenterId();

        var userId = _userService.CurrentUserId();
        // Filters on the date part of CreateDate rather than StartDateTime, with both bounds
        // inclusive: passing the same day as from and upTo returns that whole day.
        var query = _context.Attendances.FilterCenter(center)
            .Where(x => x.UserId == userId && x.CreateDate.Date >= from.Date && x.CreateDate.Date <= upTo.Date);

        // Without a userType, shifts of every user type the caller has held are returned.
        if (userType.HasValue)
            query = query.Where(x => x.UserType == userType);

        return await query.ProjectTo<GetUserAttendanceResponse>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task<PagedList<GetCenterAttendanceReportResponse>> GetCenterReportAsync(GetCenterAttendanceReportParams request)
    {
        var center = _centerService.GetCenterId();

        // Include with AsSplitQuery loads users in a separate SQL query, and AsNoTracking fits
        // because rows are only read. The descending order survives the Where calls added below.
        var query = _context.Attendances.Include(x => x.User)
            .FilterCenter(center)
            .OrderByDescending(x=>x.CreateDate)
            .AsSplitQuery()
            .AsNoTracking();
        if (request.UserId is not null)
            query = query.Where(x => x.UserId == request.UserId);
        // A From date without FromTime compares whole dates. With FromTime, the server truncates
        // CreateDate to the minute through DateTime2FromParts before comparing, so for FromTime
        // 08:30 a row created at 08:30:45 still passes.
        if (request.From is not null && request.FromTime is null)
            query = query.Where(x => x.CreateDate.Date >= request.From.Value.Date);
        else if (request.From is not null && request.FromTime is not null)
        {
            var from = new DateTime(request.From.Value.Year, request.From.Value.Month, request.From.Value.Day, request.FromTime.Value.Hours, request.FromTime.Value.Minutes, 0);
            query = query
                .Where(x => EF.Functions.DateTime2FromParts(x.CreateDate.Date.Year, x.CreateDate.Month, x.CreateDate.Day, x.CreateDate.Hour, x.CreateDate.Minute, 0, 0, 0) >= from);
        }
        if (request.UpTo is not null && request.UpToTime is null)
            query = query.Where(x => x.CreateDate.Date <= request.UpTo.Value.Date);
        else if (request.UpTo is not null && request.UpToTime is not null)
        {
            // The upper bound takes UpTo's date plus the fixed time, including seconds and
            // milliseconds. When IsFixTime holds, the full CreateDate is compared; otherwise
            // CreateDate is truncated to the minute, as for the lower bound.
            var upTimeFixed = request.UpToTime.Value.ToFixTime();
            var upTime = new DateTime(request.UpTo.Value.Year, request.UpTo.Value.Month, request.UpTo.Value.Day, upTimeFixed.Hours, upTimeFixed.Minutes, upTimeFixed.Seconds, upTimeFixed.Milliseconds);
            if (upTimeFixed.IsFixTime())
                query = query
                    .Where(x => x.CreateDate <= upTime);
            else
                query = query
                    .Where(x =>
                        EF.Functions.DateTime2FromParts(x.CreateDate.Date.Year, x.CreateDate.Month, x.CreateDate.Day, x.CreateDate.Hour, x.CreateDate.Minute, 0, 0, 0) <= upTime);
        }
        // When the range spans different dates and the two times differ, a time-of-day window is
        // also applied on every day. With 08:00 and 16:00, only rows created between those times
        // pass. With 22:00 and 06:00, the window wraps midnight, so rows from 06:00 to 22:00
        // inclusive are excluded.
        var from2 = request.FromTime;
        var upTo2 = request.UpToTime.ToFixTime();
        if (request.From is not null && request.UpTo is not null && request.From.Value.Date != request.UpTo.Value.Date && from2 is not null &&
            upTo2 is not null && from2.Value != upTo2.Value)
        {
            if (from2 <= upTo2)
            {
                query = query.Where(x => EF.Functions.TimeFromParts(x.CreateDate.TimeOfDay.Hours, x.CreateDate.TimeOfDay.Minutes, 0, 0, 0) >= from2);
                if (upTo2.Value.IsFixTime())
                {
                    query = query.Where(x => x.CreateDate.TimeOfDay <= upTo2);
                }
                else
                {
                    query = query.Where(x =>
                        EF.Functions.TimeFromParts(x.CreateDate.TimeOfDay.Hours, x.CreateDate.TimeOfDay.Minutes, 0, 0, 0) <= upTo2);
                }
            }
            else
                query = query.Where(x => !(x.CreateDate.TimeOfDay >= upTo2 && x.CreateDate.TimeOfDay <= from2));
        }

        // ToPagedList handles paging and projection to the response type, using the mapper
        // configuration.
        return await query.ToPagedList<Attendance, GetCenterAttendanceReportResponse>(_mapper.ConfigurationProvider, request.PageNumber,
            request.PageSize);
    }
}
