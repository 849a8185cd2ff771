/*
 * Keeps the doctor shifts of the request's center: a shift covers a department and a period, and
 * holds dated time ranges, each with its doctors and services. Every query starts from
 * CenterShifts, which limits shifts to the clinic and office that ICenterService reports for the
 * request. The update and range-delete methods reconcile tracked entities against the request and
 * refuse to drop doctors who have bookings. The copy methods duplicate ranges into other months or
 * days through CopyRange, which either adds missing doctors to a matching range or passes a new
 * range to a caller-given add action. Each public method writes with a single SaveChangesAsync,
 * and BulkCopyDailyAsync runs its daily copies between the unit of work's BeginTransactionAsync
 * and CommitTransactionAsync.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;
using VelraNo.Application.DTOs.Responses.CenterAssistantShift;
using VelraNo.Application.DTOs.Responses.CenterDoctorShift;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Doctor shifts of the current center, in the form of the assistant and secretary shift services.
/// Doctors have no weekly shift table of their own, so only the shift, its ranges and persons are
/// written. A doctor with bookings in a range cannot be taken off it.
/// </summary>
public class CenterDoctorShiftService : ICenterDoctorShiftService, IScopedDependency
{
    /// <summary>
    /// All reads and writes; UpdateAsync and the copy methods change loaded entities in place and
    /// rely on this context tracking them until the save.
    /// </summary>
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    /// <summary>
    /// Used only by BulkCopyDailyAsync, for the transaction around its repeated daily copies.
    /// </summary>
    private readonly IUnitOfWork _unitOfWork;
    /// <summary>
    /// Gives Persian month bounds and Persian-to-Gregorian dates, used only by the copy methods.
    /// </summary>
    private readonly JalaliCalender _jalaliCalender;
    /// <summary>
    /// Source of the clinic and office ids that scope every shift query through CenterShifts.
    /// </summary>
    private readonly ICenterService _centerService;

    public CenterDoctorShiftService(ApplicationDbContext context, IMapper mapper, JalaliCalender jalaliCalender, ICenterService centerService, IUnitOfWork unitOfWork)
    {
        _context = context;
        _mapper = mapper;
        _jalaliCalender = jalaliCalender;
        _centerService = centerService;
        _unitOfWork = unitOfWork;
    }

    /// <summary>
    /// Maps the request as given and saves it at once, then returns the entity as saved.
    /// </summary>
    public async Task<CenterDoctorShift> AddAsync(AddCenterDoctorShiftDto addCenterDoctorShiftDto)
    {
        Ensure.ArgumentNotNull(addCenterDoctorShiftDto, nameof(addCenterDoctorShiftDto));

        var data = _mapper.Map<CenterDoctorShift>(addCenterDoctorShiftDto);
        await _context.CenterDoctorShifts.AddAsync(data);
        await _context.SaveChangesAsync();
        return data;
    }

    /// <summary>
    /// Stored ranges are paired with the request's by day, start and end time: a pair takes the
    /// request's doctors, shift type and visit length, a stored range with no pair loses its
    /// doctors, a request range with no pair is added, and a range left without doctors is deleted.
    /// </summary>
    public async Task<CenterDoctorShift> UpdateAsync(UpdateCenterDoctorShiftDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The load goes through CenterShifts, so a shift of another center is reported as not
        // found. Persons and reserve times are loaded for the removal check below.
        var data = await CenterShifts()
            .Include(x => x.Ranges).ThenInclude(x => x.Persons)
            .Include(x => x.Ranges).ThenInclude(x => x.DoctorReserveTimes)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // Example: a stored Saturday 08:00-12:00 range holds doctors 1 and 2, and the request has
        // the same slot with doctors 2 and 3. Doctor 1 is removed if he has no booking in it, and
        // doctor 3 is added.
        foreach (var item in data.Ranges)
        {
            var r = request.Ranges.FirstOrDefault(r => r.Date.Date == item.Date.Date && r.StartTime == item.StartTime && r.EndTime == item.EndTime);
            // A stored range that has no pair in the request yields an empty list, so every one of
            // its doctors becomes a candidate for removal.
            var doctorIds = r?.Persons?.Select(x => x.DoctorId).ToList() ?? [];

            // The list is copied because the loop removes items from item.Persons.
            foreach (var person in item.Persons.Where(x => !doctorIds.Contains(x.DoctorId)).ToList())
            {
                // Only this doctor's bookings in this range block the change. The throw comes
                // before any save, so the whole update writes nothing.
                if (item.DoctorReserveTimes.Any(d => d.DoctorId == person.DoctorId))
                {
                    var doctorName = await _context.Doctors.Where(x => x.Id == person.DoctorId)
                        .Select(x => x.User.FirstName + " " + x.User.LastName)
                        .FirstOrDefaultAsync();
                    throw new WarningException(
                        $"برای پزشک {doctorName} در تاریخ {item.Date.ToJalaliDate()} نوبت ثبت شده است جهت حذف شیفت  ابتدا اقدام به حذف نوبت جاری نمائید");
                }

                item.Persons.Remove(person);
            }

            // Request ranges without a pair are not handled here; they are added after the loop.
            if (r == null)
                continue;

            // Except also drops doctor ids that repeat in the request, so each doctor is added
            // once.
            item.Persons.AddRange(doctorIds.Except(item.Persons.Select(x => x.DoctorId))
                .Select(doctorId => new CenterDoctorShiftRangePeron { DoctorId = doctorId }));
            item.ShiftType = r.ShiftType;
            item.TimeBetweenTwoAppointments = r.TimeBetweenTwoAppointments;
        }

        // The mapped list is built in full before AddRange, so the match test runs against the
        // stored ranges only. Two identical new ranges in the request are both added.
        data.Ranges.AddRange(_mapper.Map<List<CenterDoctorShiftRange>>(request.Ranges.Where(r =>
            !data.Ranges.Any(x => x.Date.Date == r.Date.Date && x.StartTime == r.StartTime && x.EndTime == r.EndTime))));

        // Catches stored ranges emptied above, and request ranges that were sent without doctors.
        _context.CenterDoctorShiftRanges.RemoveRange(data.Ranges.Where(x => !x.Persons.Any()));

        await _context.SaveChangesAsync();
        return data;
    }

    /// <summary>
    /// A shift is returned only when its start date, end date and department all match exactly. The
    /// data is read without tracking because nothing is changed.
    /// </summary>
    public async Task<IEnumerable<GetCenterDoctorShiftResponse>> GetAsync(GetCenterAssistantShiftParams getCenterDoctorShiftParams)
    {
        var data = await CenterShifts()
            .Include(x => x.Ranges).ThenInclude(x => x.Persons).ThenInclude(x => x.Doctor).ThenInclude(x => x.User)
            .Where(x => x.StartDate.Date == getCenterDoctorShiftParams.StartDate.Date && x.EndDate.Date == getCenterDoctorShiftParams.EndDate.Date &&
                        x.DepartmentId == getCenterDoctorShiftParams.DepartmentId)
            .AsNoTracking()
            .ToListAsync();

        return _mapper.Map<IEnumerable<GetCenterDoctorShiftResponse>>(data);
    }

    /// <summary>
    /// The persons and ranges are marked for removal together with the shift, so one save deletes
    /// the whole tree.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        var data = await CenterShifts()
            .Include(x => x.Ranges).ThenInclude(x => x.Persons)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        _context.CenterDoctorShiftRangePersons.RemoveRange(data.Ranges.SelectMany(x => x.Persons));
        _context.CenterDoctorShiftRanges.RemoveRange(data.Ranges);
        _context.CenterDoctorShifts.Remove(data);

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Takes the named doctors off each range; a range that loses all its doctors is deleted. A
    /// range with bookings is refused as a whole.
    /// </summary>
    public async Task DeleteShiftRangesAsync(List<DeleteRangePersonShiftDto> request)
    {
        // Several entries for the same range are merged later, when that range's doctor ids are
        // collected.
        var rangeIds = request.Select(x => x.RangeId).Distinct().ToList();
        // Left as a query so it becomes a subquery. Range ids that belong to another center's
        // shifts are dropped without error.
        var shiftIds = CenterShifts().Select(s => s.Id);

        var ranges = await _context.CenterDoctorShiftRanges
            .Include(x => x.Persons)
            .Include(x => x.DoctorReserveTimes)
            .Where(x => rangeIds.Contains(x.Id) && shiftIds.Contains(x.CenterDoctorShiftId))
            .ToListAsync();

        // Throws only when no id matches; unknown ids sent among known ones are skipped.
        if (!ranges.Any())
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        foreach (var range in ranges)
        {
            // Nothing is saved before this throw, so a single booked range cancels the whole
            // request.
            if (range.DoctorReserveTimes.Any())
                throw new BadRequestException("جهت ویرایش شیفت پزشک ابتدا نوبت های ثبت شده برای این شیفت را حذف نمایید");

            var doctorIds = request.Where(x => x.RangeId == range.Id).SelectMany(x => x.DoctorIds).Distinct().ToList();
            var persons = range.Persons.Where(p => doctorIds.Contains(p.DoctorId)).ToList();
            _context.CenterDoctorShiftRangePersons.RemoveRange(persons);

            // Example: a range holds doctors 4 and 5. If the request names only 4, the counts are
            // 2 and 1 and the range stays. If it names both, the counts are equal and the range is
            // deleted.
            if (range.Persons.Count == persons.Count)
                _context.CenterDoctorShiftRanges.Remove(range);
        }

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Returns ranges rather than shifts: those of the department dated From to UpTo inclusive,
    /// holding the doctor, ordered by date and projected in the database.
    /// </summary>
    public async Task<IEnumerable<GetDoctorShiftResponse>> GetDoctorShiftsAsync(GetDoctorShiftRequest request)
    {
        var shiftIds = CenterShifts().Where(x => x.DepartmentId == request.DepartmentId).Select(s => s.Id);
        return await _context.CenterDoctorShiftRanges
            .Where(x => shiftIds.Contains(x.CenterDoctorShiftId) &&
                        x.Date.Date >= request.From.Date && x.Date.Date <= request.UpTo.Date &&
                        x.Persons.Any(p => p.DoctorId == request.DoctorId))
            .OrderBy(x => x.Date)
            .ProjectTo<GetDoctorShiftResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    /// <summary>
    /// Copies a month's shift into each destination month of the Persian year: each range keeps its
    /// Persian day of month. A month that has a shift already gets the missing ranges, and the
    /// missing doctors of its matching ranges; a month without one gets a new shift.
    /// </summary>
    public async Task CopyAsync(CopyCenterDoctorShiftRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Read without tracking; the copies are built as new objects in CopyRange, so the source
        // graph itself is never saved.
        var sourceShiftQuery = CenterShifts()
            .Include(x => x.Ranges).ThenInclude(x => x.Persons)
            .Include(x => x.Ranges).ThenInclude(x => x.CenterServices)
            .AsNoTracking();

        if (request.SourceShiftId.HasValue)
            sourceShiftQuery = sourceShiftQuery.Where(x => x.Id == request.SourceShiftId.Value);

        // The two filters can both apply. With neither given, any shift of the center may be
        // taken, because FirstOrDefault has no ordering.
        if (request.SourceShiftDate != null)
            sourceShiftQuery = sourceShiftQuery.Where(x => x.StartDate.Date == request.SourceShiftDate.StartDate.Date && x.EndDate.Date == request.SourceShiftDate.EndDate.Date);

        var sourceShift = await sourceShiftQuery.FirstOrDefaultAsync();
        if (sourceShift == null)
            throw new BadRequestException("اطلاعات شیفت اصلی یافت نشد");

        // Month numbers in DestinationMonths that the calendar does not return are dropped without
        // error.
        var persianMonths = _jalaliCalender.GetPersianMonths(request.PersianYear)
            .Where(x => request.DestinationMonths.Contains(x.MonthNumber))
            .ToList();
        var destinationStartDates = persianMonths.Select(x => x.StartDate.Date).ToList();

        // An existing shift is matched only by department and start date. It is loaded with
        // tracking so that the ranges and doctors added to it get saved.
        var existingShifts = await CenterShifts()
            .Include(x => x.Ranges).ThenInclude(x => x.Persons)
            .Where(x => x.DepartmentId == sourceShift.DepartmentId && destinationStartDates.Contains(x.StartDate.Date))
            .ToListAsync();

        foreach (var destination in persianMonths)
        {
            var shift = existingShifts.FirstOrDefault(x => x.StartDate.Date == destination.StartDate.Date);
            if (shift == null)
            {
                // Ranges starts empty so that CopyRange can search it and add to it.
                shift = new CenterDoctorShift { DepartmentId = sourceShift.DepartmentId, StartDate = destination.StartDate, EndDate = destination.EndDate, Ranges = [] };
                await _context.CenterDoctorShifts.AddAsync(shift);
            }

            foreach (var sourceRange in sourceShift.Ranges)
            {
                // Example: a source range on Persian day 5, copied to month 7 of the given year,
                // lands on the Gregorian date of 7/5.
                var day = _jalaliCalender.GetDayOfMonth(sourceRange.Date.ToJalaliDate());
                var newDate = _jalaliCalender.PersianToGregorian(request.PersianYear, destination.MonthNumber, day);
                // The targets and the add action share shift.Ranges, so a later source range with
                // the same day, hours and type merges into a range added a moment earlier.
                CopyRange(sourceRange, newDate, shift.Ranges, x => shift.Ranges.Add(x));
            }
        }

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Copies the ranges of one day, with their doctors, to each destination day, in the source
    /// department's shift whose period holds that day (a new shift of its Persian month if there is
    /// none). A destination range of that shift with the same hours and type only gets the missing doctors.
    /// </summary>
    public async Task CopyDailyAsync(CopyDailyCenterDoctorShiftRequestDto request, CancellationToken ct = default)
    {
        // Ranges match only when their stored Date equals this day at midnight.
        var sourceDate = request.SourceDate.ToDateTime(TimeOnly.MinValue);
        var shiftIds = CenterShifts().Select(s => s.Id);

        var ranges = await _context.CenterDoctorShiftRanges
            .Include(x => x.Persons)
            .Include(x => x.CenterServices)
            .Include(x => x.CenterDoctorShift)
            .Where(x => x.Date == sourceDate && shiftIds.Contains(x.CenterDoctorShiftId))
            .ToListAsync(ct);

        var destinationDates = request.DestinationDate.Select(d => d.ToDateTime(TimeOnly.MinValue)).ToList();

        // Loaded once for all destination days. Ranges added in the loop are appended to this
        // list, so later iterations treat them as targets.
        var existingRanges = await _context.CenterDoctorShiftRanges
            .Include(x => x.Persons)
            .Where(x => destinationDates.Contains(x.Date) && shiftIds.Contains(x.CenterDoctorShiftId))
            .ToListAsync(ct);

        // Shifts are chosen by department, using the department ids of the center-scoped source
        // ranges.
        var departmentIds = ranges.Select(x => x.CenterDoctorShift.DepartmentId).Distinct().ToList();
        var shifts = await _context.CenterDoctorShifts.Where(x => departmentIds.Contains(x.DepartmentId)).ToListAsync(ct);

        foreach (var range in ranges)
            foreach (var destinationDate in destinationDates)
            {
                // The shift's start and end dates both count as inside its period.
                var shift = shifts.FirstOrDefault(x => x.DepartmentId == range.CenterDoctorShift.DepartmentId && x.StartDate.Date <= destinationDate && x.EndDate.Date >= destinationDate);
                if (shift == null)
                {
                    var (year, month, _, _) = destinationDate.ToShamsi();
                    var persianMonth = _jalaliCalender.GetPersianMonth(year, month);
                    // The new shift is not added to the context here; it is saved through the new
                    // range whose CenterDoctorShift points to it.
                    shift = new CenterDoctorShift { DepartmentId = range.CenterDoctorShift.DepartmentId, StartDate = persianMonth.StartDate, EndDate = persianMonth.EndDate };
                    shifts.Add(shift);
                }

                // Targets are limited to ranges of the chosen shift, compared by reference.
                CopyRange(range, destinationDate, existingRanges.Where(x => x.CenterDoctorShift == shift), x =>
                {
                    x.CenterDoctorShift = shift;
                    existingRanges.Add(x);
                    _context.CenterDoctorShiftRanges.Add(x);
                });
            }

        await _context.SaveChangesAsync(ct);
    }

    public async Task BulkCopyDailyAsync(List<CopyDailyCenterDoctorShiftRequestDto> request, CancellationToken ct = default)
    {
        // The daily copies run in order; if one throws, CommitTransactionAsync is never reached.
        await _unitOfWork.BeginTransactionAsync();

        foreach (var item in request)
            await CopyDailyAsync(item, ct);

        await _unitOfWork.CommitTransactionAsync(ct);
    }

    private IQueryable<CenterDoctorShift> CenterShifts()
    {
        // Every query in this service starts here. A department must match both the clinic id and
        // the office id of the request's center.
        var centerInfo = _centerService.GetCenterId();
        return _context.CenterDoctorShifts
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId);
    }

    /// <summary>
    /// Puts the source range on the given day: into the target range of the same day, hours and
    /// type (its missing doctors only), or as a new range with its doctors and services, given to add.
    /// </summary>
    private static void CopyRange(CenterDoctorShiftRange source, DateTime date, IEnumerable<CenterDoctorShiftRange> targets, Action<CenterDoctorShiftRange> add)
    {
        // The date is compared exactly, and ShiftType counts too: the same hours with another type
        // give a second range. TimeBetweenTwoAppointments is not compared, and a matched target
        // keeps its own value.
        var target = targets.FirstOrDefault(x => x.Date == date && x.StartTime == source.StartTime && x.EndTime == source.EndTime && x.ShiftType == source.ShiftType);
        if (target == null)
        {
            add(new CenterDoctorShiftRange
            {
                Date = date,
                StartTime = source.StartTime,
                EndTime = source.EndTime,
                ShiftType = source.ShiftType,
                TimeBetweenTwoAppointments = source.TimeBetweenTwoAppointments,
                Persons = source.Persons.Select(p => new CenterDoctorShiftRangePeron { DoctorId = p.DoctorId }).ToList(),
                CenterServices = source.CenterServices.Select(s => new CenterDoctorShiftCenterService { CenterServiceDetailId = s.CenterServiceDetailId }).ToList()
            });
            return;
        }

        // Doctors already on the target are skipped. The source's services are copied only into
        // new ranges, never merged into a target.
        target.Persons.AddRange(source.Persons.Where(p => target.Persons.All(e => e.DoctorId != p.DoctorId))
            .Select(p => new CenterDoctorShiftRangePeron { DoctorId = p.DoctorId }));
    }
}
