using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.CenterAssistantShift;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Application.Helpers;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using VelraNo.Application.Exceptions;
using VelraNo.Application.DTOs.Responses.CenterAssistantShift;
using VelraNo.Domain.Repository;
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities.Departments;
using Microsoft.EntityFrameworkCore.Storage;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Manages a department's assistant shift plans: a CenterAssistantShift covers a period from
/// StartDate to EndDate and holds dated Ranges, each with start and end times, a ShiftType and the
/// Persons (assistant ids) on duty. Almost every lookup is limited to the clinic and office
/// returned by ICenterService.GetCenterId, so records of other centers are treated as not found.
/// Changes are staged on the scoped context and written by one SaveChangesAsync per public method,
/// and BulkCopyDailyAsync groups several of those saves in one transaction.
/// </summary>
public class CenterAssistantShiftService : ICenterAssistantShiftService, IScopedDependency
{
    /// <summary>
    /// All methods stage their changes on this context. A method that throws before its own
    /// SaveChangesAsync writes nothing itself.
    /// </summary>
    private readonly ApplicationDbContext _context;
    /// <summary>
    /// Converts between Persian and Gregorian dates and gives Persian month bounds for the copy
    /// methods.
    /// </summary>
    private readonly JalaliCalender _jalaliCalender;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;

    public CenterAssistantShiftService(ApplicationDbContext context, JalaliCalender jalaliCalender,
        IUnitOfWork unitOfWork, IMapper mapper, ICenterService centerService)
    {
        _context = context;
        _jalaliCalender = jalaliCalender;
        _unitOfWork = unitOfWork;
        _mapper = mapper;
        _centerService = centerService;
    }


    /// <summary>
    /// Maps the DTO to a new shift and tracks it. CreateShifts then rebuilds the weekly
    /// AssistantShift rows of the named assistants, and one SaveChangesAsync writes the plan and
    /// those rows together. The returned entity carries its generated Id after the save.
    /// </summary>
    public async Task<CenterAssistantShift> AddAsync(AddCenterAssistantShiftDto addCenterAssistantShiftDto)
    {
        Ensure.ArgumentNotNull(addCenterAssistantShiftDto, nameof(addCenterAssistantShiftDto));

        var centerAssistantShiftEntity = _mapper.Map<CenterAssistantShift>(addCenterAssistantShiftDto);

        await _context.CenterAssistantShifts.AddAsync(centerAssistantShiftEntity);

        // Ranges are read from the DTO, not from the mapped entity. If the department is missing
        // or there are no ranges, CreateShifts does nothing and only the shift is saved.
        await CreateShifts(addCenterAssistantShiftDto.Ranges.ToList(), centerAssistantShiftEntity.DepartmentId,
            addCenterAssistantShiftDto.StartDate, addCenterAssistantShiftDto.EndDate);

        await _context.SaveChangesAsync();
        return centerAssistantShiftEntity;
    }

    /// <summary>
    /// Reconciles stored ranges with request.Ranges, matching on the date's day plus StartTime and
    /// EndTime. Matched ranges drop persons missing from the request and gain new ones. Unmatched
    /// request ranges are added, stored ranges absent from the request lose all persons, and any
    /// range left empty is deleted. Removing an assistant who has a reserve time on that date
    /// throws WarningException before anything is saved.
    /// </summary>
    public async Task<CenterAssistantShift> UpdateAsync(UpdateCenterAssistantShiftDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        // Ranges, their persons and their reserve times are all loaded, within the caller's center
        // only. The reserve times feed the booking checks below.
        var doctorShiftEntity = await _context.CenterAssistantShifts
            .Include(x => x.Ranges)
                .ThenInclude(x => x.Persons)
            .Include(x => x.Ranges)
                .ThenInclude(x => x.AssistantReserveTimes)
            .FirstOrDefaultAsync(x => x.Id == request.Id &&
                                      x.Department.ClinicId == centerInfo.ClinicId &&
                                      x.Department.OfficeId == centerInfo.OfficeId);
        if (doctorShiftEntity == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        foreach (var item in doctorShiftEntity.Ranges)
        {
            // StartTime and EndTime are part of this match, so copying them from r later assigns
            // equal values. Only ShiftType can actually change on a matched range.
            var r = request.Ranges.FirstOrDefault(r => r.Date.Date == item.Date.Date &&
                                                       r.StartTime == item.StartTime && r.EndTime == item.EndTime);
            if (r == null)
                continue;


            // These are assistants on the stored range but not on the request's range. For
            // example, stored {3,5,7} and requested {5,8} give {3,7} to remove.
            var persons = item.Persons.Select(x => x.AssistantId).Except(r.Persons.Select(x => x.AssistantId))
                .ToList();
            if (persons.Any())
            {
                foreach (var assistantId in persons)
                {
                    // A reserve time for this assistant on the same date, on any stored range with
                    // the same date and times, blocks the removal. The user's full name is queried
                    // only to build the warning text.
                    if (doctorShiftEntity.Ranges
                        .Where(x => x.Date.Date == item.Date.Date &&
                                    x.StartTime == item.StartTime && x.EndTime == item.EndTime)
                        .SelectMany(x => x.AssistantReserveTimes
                            .Where(d => d.Date.Date == item.Date.Date && d.AssistantId == assistantId))
                        .Any())
                    {
                        var assistantName = await _context.Users.Where(x => x.Id == assistantId)
                            .Select(x => x.FirstName + " " + x.LastName)
                            .FirstOrDefaultAsync();
                        throw new WarningException(
                            $"برای پرستار/دستیار {assistantName} در تاریخ {item.Date.ToJalaliDate()} نوبت ثبت شده است جهت حذف شیفت  ابتدا اقدام به حذف نوبت جاری نمائید");
                    }

                    // Removal from the tracked collection is detected by change tracking when the
                    // context saves.
                    var person = item.Persons.FirstOrDefault(x => x.AssistantId == assistantId);
                    item.Persons.Remove(person);
                }
            }

            // This runs after the removals above. Continuing the example, stored {5} against
            // requested {5,8} yields only 8 as a new person.
            var newPersons = r.Persons.Select(x => x.AssistantId).Except(item.Persons.Select(x => x.AssistantId))
                                 .Select(assistantId => new CenterAssistantShiftRangePerson
                                     {AssistantId = assistantId})
                                 .ToList();

            item.Persons.AddRange(newPersons);

            item.StartTime = r.StartTime;
            item.EndTime = r.EndTime;
            item.ShiftType = r.ShiftType;
        }

        // Request ranges that have no stored equal under AssistantShiftComparer become new ranges.
        // The Except is lazy and is enumerated when mapped on the next line, before AddRange runs.
        var newItems = _mapper.Map<List<CenterAssistantShiftRange>>(request.Ranges)
            .Except(doctorShiftEntity.Ranges, new AssistantShiftComparer());

        doctorShiftEntity.Ranges.AddRange(_mapper.Map<IEnumerable<CenterAssistantShiftRange>>(newItems));

        // This runs after the new ranges were appended, so it collects the stored ranges that have
        // no equal in the request, that is, the ranges the request dropped.
        var removedRanges = doctorShiftEntity.Ranges
            .Except(_mapper.Map<List<CenterAssistantShiftRange>>(request.Ranges), new AssistantShiftComparer())
            .ToList();

        if (removedRanges.Any())
        {
            // Every person on a dropped range is removed, with the same reserve-time check as
            // above. A dropped range therefore ends with no persons and is deleted below.
            foreach (var item in doctorShiftEntity.Ranges.Where(x =>
                         removedRanges.Any(a => new AssistantShiftComparer().Equals(a, x))))
            {
                // The ids are copied to a list first because the inner loop removes from
                // item.Persons.
                var persons = item.Persons.Select(x => x.AssistantId).ToList();
                foreach (var assistantId in persons)
                {
                    if (doctorShiftEntity.Ranges
                        .Where(x => x.Date.Date == item.Date.Date &&
                                    x.StartTime == item.StartTime && x.EndTime == item.EndTime)
                        .SelectMany(x => x.AssistantReserveTimes
                            .Where(d => d.Date.Date == item.Date.Date && d.AssistantId == assistantId))
                        .Any())
                    {
                        var assistantName = await _context.Users.Where(x => x.Id == assistantId)
                            .Select(x => x.FirstName + " " + x.LastName)
                            .FirstOrDefaultAsync();
                        throw new WarningException(
                            $"برای پرستار/دستیار {assistantName} در تاریخ {item.Date.ToJalaliDate()} نوبت ثبت شده است جهت حذف شیفت  ابتدا اقدام به حذف نوبت جاری نمائید");
                    }

                    var person = item.Persons.FirstOrDefault(x => x.AssistantId == assistantId);
                    item.Persons.Remove(person);
                }
            }
        }

        // Deletes every range whose person list is now empty. This covers dropped ranges and
        // matched ranges whose assistants were all removed.
        _context.CenterAssistantShiftRanges.RemoveRange(doctorShiftEntity.Ranges.Where(x =>
            !x.Persons.Any()));

        await _context.SaveChangesAsync();

        return doctorShiftEntity;
    }

    /// <summary>
    /// Returns the given department's shifts whose period starts and ends on exactly the requested
    /// days. Ranges, persons and assistant users are loaded without tracking and mapped to response
    /// DTOs. A period that matches nothing yields an empty list.
    /// </summary>
    public async Task<IEnumerable<GetCenterAssistantShiftResponse>> GetAsync(GetCenterAssistantShiftParams request)
    {
        var centerInfo = _centerService.GetCenterId();
        var doctorShifts = await _context.CenterAssistantShifts
            .Include(x => x.Ranges)
                .ThenInclude(x => x.Persons)
                    .ThenInclude(x => x.Assistant)
            .Where(x => x.StartDate.Date == request.StartDate.Date && x.EndDate.Date == request.EndDate.Date &&
                        x.DepartmentId == request.DepartmentId &&
                        x.Department.ClinicId == centerInfo.ClinicId &&
                        x.Department.OfficeId == centerInfo.OfficeId)
            .AsNoTracking()
            .ToListAsync();

        return _mapper.Map<IEnumerable<GetCenterAssistantShiftResponse>>(doctorShifts);
    }

    /// <summary>
    /// Deletes a shift of the caller's center with all its ranges and range persons. For each
    /// person it also deletes that assistant's AssistantShift rows in the same clinic and office
    /// whose period equals the shift's period.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var doctorShift = await _context.CenterAssistantShifts.Include(x => x.Ranges)
            .ThenInclude(x => x.Persons)
            .FirstOrDefaultAsync(x => x.Id == id &&
                                      x.Department.ClinicId == centerInfo.ClinicId &&
                                      x.Department.OfficeId == centerInfo.OfficeId);
        if (doctorShift == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // The persons are collected before removal so the loop below can read their assistant ids.
        // An assistant on several ranges is queried once per occurrence.
        var persons = doctorShift.Ranges.SelectMany(x => x.Persons).ToList();
        _context.CenterAssistantShiftRangePersons.RemoveRange(persons);
        _context.CenterAssistantShiftRanges.RemoveRange(doctorShift.Ranges);
        _context.CenterAssistantShifts.RemoveRange(doctorShift);

        foreach (var item in persons)
            _context.AssistantShifts.RemoveRange(await _context.AssistantShifts
                .Where(x => x.AssistantId == item.AssistantId &&
                            x.ClinicId == centerInfo.ClinicId &&
                            x.OfficeId == centerInfo.OfficeId &&
                            x.StartDate.Date == doctorShift.StartDate.Date &&
                            x.EndDate.Date == doctorShift.EndDate.Date)
                .ToListAsync());


        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Removes selected assistants from selected ranges. Request entries are grouped by RangeId, so
    /// two entries for one range combine their AssistantIds. A range whose persons are all selected
    /// is deleted too. Unknown ids and ids from other centers are skipped.
    /// </summary>
    public async Task DeleteShiftRangesAsync(List<DeleteAssistantRangePersonShiftDto> request)
    {
        var rangeIds = request.Select(x => x.RangeId).Distinct().ToList();
        var centerInfo = _centerService.GetCenterId();
        var ranges = await _context.CenterAssistantShiftRanges
            .Include(x => x.Persons)
            .Include(x => x.AssistantReserveTimes)
            .Where(x => rangeIds.Contains(x.Id) &&
                        x.CenterAssistantShift.Department.ClinicId == centerInfo.ClinicId &&
                        x.CenterAssistantShift.Department.OfficeId == centerInfo.OfficeId)
            .ToListAsync();

        // Thrown only when none of the requested range ids exist within the caller's center.
        if (!ranges.Any())
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        foreach (var range in ranges)
        {
            // Any reserve time on a loaded range rejects the whole request, even when it belongs
            // to an assistant who is not being removed.
            if (range.AssistantReserveTimes.Any())
                throw new BadRequestException("جهت ویرایش شیفت پزشک ابتدا نوبت های ثبت شده برای این شیفت را حذف نمایید");

            var AssistantIds = request.Where(x => x.RangeId == range.Id).SelectMany(x => x.AssistantIds).Distinct()
                .ToList();

            var persons = range.Persons.Where(p => AssistantIds.Contains(p.AssistantId)).ToList();
            _context.CenterAssistantShiftRangePersons.RemoveRange(persons);

            // Equal counts mean every person of the range was selected. For example, 2 persons
            // with both ids requested gives 2 == 2, so the range itself is removed.
            if (range.Persons.Count == persons.Count)
                _context.CenterAssistantShiftRanges.Remove(range);
        }

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Lists, ordered by date, the ranges of one department in the caller's center whose day falls
    /// between From and UpTo inclusive and that include the given assistant. The query is projected
    /// in the database into GetDoctorShiftResponse through the mapper configuration.
    /// </summary>
    public async Task<IEnumerable<GetDoctorShiftResponse>> GetAssistantShiftsAsync(
        GetAssistantShiftRequest request)
    {
        var centerInfo = _centerService.GetCenterId();
        return await _context.CenterAssistantShiftRanges
            .Where(x =>
                x.CenterAssistantShift.Department.ClinicId == centerInfo.ClinicId &&
                x.CenterAssistantShift.Department.OfficeId == centerInfo.OfficeId &&
                x.CenterAssistantShift.DepartmentId == request.DepartmentId &&
                x.Date.Date >= request.From.Date &&
                x.Date.Date <= request.UpTo.Date &&
                x.Persons.Any(p => p.AssistantId == request.AssistantId)
            )
            .OrderBy(x => x.Date)
            .ProjectTo<GetDoctorShiftResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    /// <summary>
    /// Builds weekly AssistantShift rows from dated ranges. Each range date is reduced to its
    /// weekday number (Sunday is 0), so two Monday ranges with the same times and type for one
    /// assistant collapse into one row with DayNumber 1. Rows carry the department's clinic and
    /// office and the plan's dates. Changes are only staged; the caller saves.
    /// </summary>
    private async Task CreateShifts(List<CenterAssistantShiftRangeDto> ranges, int departmentId, DateTime startDate,
        DateTime endDate)
    {
        var department = await _context.Departments.AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == departmentId);
        // Returns without changes when the department is missing or ranges is null or empty.
        if (department == null || ranges?.Any() != true) return;

        // Every existing AssistantShift of each assistant named in the ranges is deleted first,
        // with no filter on clinic, office or dates. Those rows are then rebuilt from these
        // ranges.
        var removeItems = ranges.SelectMany(x => x.Persons).Select(x => x.AssistantId).Distinct().ToList();

        foreach (var item in removeItems)
        {
            var shifts = await _context.AssistantShifts.Where(x => x.AssistantId == item).ToListAsync();
            _context.AssistantShifts.RemoveRange(shifts);
        }

        foreach (var range in ranges)
        {
            foreach (var person in range.Persons)
            {
                // Local holds the entities the context tracks, so this skips a row equal to one
                // added earlier in this same loop.
                if (_context.AssistantShifts.Local.Any(x => x.AssistantId == person.AssistantId && x.DayNumber == (int) range.Date.DayOfWeek && x.InputTime == range.StartTime && x.OutputTime == range.EndTime && x.ShiftType == range.ShiftType))
                    continue;

                await _context.AssistantShifts.AddAsync(new AssistantShift
                {
                    ClinicId = department.ClinicId,
                    OfficeId = department.OfficeId,
                    DayNumber = (int) range.Date.DayOfWeek,
                    AssistantId = person.AssistantId,
                    InputTime = range.StartTime,
                    OutputTime = range.EndTime,
                    StartDate = startDate,
                    EndDate = endDate,
                    ShiftType = range.ShiftType
                });
            }
        }
    }

    /// <summary>
    /// Copies the center's shift whose period matches SourceShiftDate into each chosen month of
    /// PersianYear, keeping every range's Persian day of month. A month with no shift for that
    /// department gets a full clone. An existing shift gets missing ranges added and missing
    /// persons merged into matching ranges. All changes are saved together.
    /// </summary>
    public async Task CopyAsync(CopyCenterAssistantShiftRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        // 1. Fetch Source Shift with Ranges and Persons
        var sourceShift = await _context.CenterAssistantShifts
            .AsNoTracking()
            .Include(x => x.Ranges)
            .ThenInclude(x => x.Persons)
            .FirstOrDefaultAsync(x => x.Department.ClinicId == centerInfo.ClinicId &&
                                     x.Department.OfficeId == centerInfo.OfficeId &&
                                     x.StartDate.Date == request.SourceShiftDate.StartDate.Date &&
                                     x.EndDate.Date == request.SourceShiftDate.EndDate.Date);

        if (sourceShift == null)
            throw new BadRequestException("اطلاعات شیفت اصلی یافت نشد");

        // 2. Prepare Persian Months and Mapping
        var persianMonths = _jalaliCalender
            .GetPersianMonths(request.PersianYear)
            .Where(x => request.DestinationMonths.Contains(x.MonthNumber))
            .ToList();
        
        // Destination shifts are looked up by start day only, so any shift of the department
        // beginning on a chosen month's first day is reused, whatever its end date.
        var destinationStartDates = persianMonths.Select(x => x.StartDate.Date).ToList();

        // 3. Fetch Existing Destination Shifts to Update or Create
        var existingDestinationShifts = await _context.CenterAssistantShifts
            .Include(x => x.Ranges)
            .ThenInclude(x => x.Persons)
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId && 
                        x.Department.OfficeId == centerInfo.OfficeId &&
                        x.DepartmentId == sourceShift.DepartmentId &&
                        destinationStartDates.Contains(x.StartDate.Date))
            .ToListAsync();

        var newShiftsToAdd = new List<CenterAssistantShift>();
        var newRangesToAdd = new List<CenterAssistantShiftRange>();

        foreach (var destination in persianMonths)
        {
            var destShift = existingDestinationShifts.FirstOrDefault(x => x.StartDate.Date == destination.StartDate.Date);

            if (destShift == null)
            {
                // Clone everything
                var newShift = _mapper.Map<CenterAssistantShift>(sourceShift);
                // Resetting Id to zero makes EF Core insert the clone as a new shift. Its ranges
                // get the same reset below.
                newShift.Id = 0;
                newShift.StartDate = destination.StartDate;
                newShift.EndDate = destination.EndDate;

                foreach (var r in newShift.Ranges)
                {
                    // The Persian day of month is kept. For example, a source range on day 12
                    // moves to day 12 of the destination month in PersianYear.
                    var day = _jalaliCalender.GetDayOfMonth(r.Date.ToJalaliDate());
                    var newDate = _jalaliCalender.PersianToGregorian(request.PersianYear, destination.MonthNumber, day);
                    r.Date = newDate;
                    r.Id = 0;
                }

                newShiftsToAdd.Add(newShift);
            }
            else
            {
                // Merge logic
                foreach (var sourceRange in sourceShift.Ranges)
                {
                    var day = _jalaliCalender.GetDayOfMonth(sourceRange.Date.ToJalaliDate());
                    var newDate = _jalaliCalender.PersianToGregorian(request.PersianYear, destination.MonthNumber, day);

                    // The new date is compared in full, time of day included, unlike the day-only
                    // matches in UpdateAsync.
                    var matchingRange = destShift.Ranges.FirstOrDefault(x => 
                        x.Date == newDate && 
                        x.StartTime == sourceRange.StartTime && 
                        x.EndTime == sourceRange.EndTime && 
                        x.ShiftType == sourceRange.ShiftType);

                    if (matchingRange == null)
                    {
                        // The new range is added through the context with its foreign key set to
                        // the existing shift's Id, not through destShift.Ranges.
                        newRangesToAdd.Add(new CenterAssistantShiftRange
                        {
                            CenterAssistantShiftId = destShift.Id,
                            Date = newDate,
                            StartTime = sourceRange.StartTime,
                            EndTime = sourceRange.EndTime,
                            ShiftType = sourceRange.ShiftType,
                            CreateDate = DateTime.Now,
                            UniqueId = Guid.NewGuid(),
                            Persons = sourceRange.Persons.Select(p => new CenterAssistantShiftRangePerson
                            {
                                AssistantId = p.AssistantId
                            }).ToList()
                        });
                    }
                    else
                    {
                        // Merge persons if not exists
                        foreach (var person in sourceRange.Persons)
                        {
                            if (!matchingRange.Persons.Any(p => p.AssistantId == person.AssistantId))
                            {
                                // The person is added to a tracked range, so change tracking
                                // inserts it on save.
                                matchingRange.Persons.Add(new CenterAssistantShiftRangePerson
                                {
                                    AssistantId = person.AssistantId
                                });
                            }
                        }
                    }
                }
            }
        }

        // New shifts are added with their cloned ranges and persons as one graph.
        if (newShiftsToAdd.Any())
        {
            await _context.CenterAssistantShifts.AddRangeAsync(newShiftsToAdd);
        }
        if (newRangesToAdd.Any())
        {
            await _context.CenterAssistantShiftRanges.AddRangeAsync(newRangesToAdd);
        }

        // One save writes the clones, the new ranges and the merged persons together.
        await _context.SaveChangesAsync();
    }
    
    /// <summary>
    /// Copies every range of the caller's center dated SourceDate to each destination date, keeping
    /// times, type and persons. A range already present with the same shift, date, times and type
    /// only gains missing persons. Otherwise a new range goes under the department's shift covering
    /// that date.
    /// </summary>
    public async Task CopyDailyAsync(CopyDailyCenterAssistantShiftRequestDto request, CancellationToken ct = default)
    {
        // The DateOnly becomes midnight, and range dates are compared exactly against it.
        var sourceDate = request.SourceDate.ToDateTime(TimeOnly.MinValue);
        var centerInfo = _centerService.GetCenterId();
        
        var ranges = await _context.CenterAssistantShiftRanges
            .Include(x => x.Persons)
            .Include(x => x.CenterAssistantShift)
            .Where(x => x.Date == sourceDate &&
                        x.CenterAssistantShift.Department.ClinicId == centerInfo.ClinicId &&
                        x.CenterAssistantShift.Department.OfficeId == centerInfo.OfficeId)
            .ToListAsync(ct);

        var destinationDates = request.DestinationDate.Select(d => d.ToDateTime(TimeOnly.MinValue)).ToList();

        var existingDestRanges = await _context.CenterAssistantShiftRanges
            .Include(x => x.Persons)
            .Where(x => destinationDates.Contains(x.Date) &&
                        x.CenterAssistantShift.Department.ClinicId == centerInfo.ClinicId &&
                        x.CenterAssistantShift.Department.OfficeId == centerInfo.OfficeId)
            .ToListAsync(ct);

        // A copy belongs to its department's shift whose period holds the destination date, which
        // for a date in another month is not the source shift; a month without one gets its shift.
        var departmentIds = ranges.Select(x => x.CenterAssistantShift.DepartmentId).Distinct().ToList();
        // Loads every shift of these departments, of any period. The loop below picks the one
        // whose period holds each destination date.
        var shifts = await _context.CenterAssistantShifts.Where(x => departmentIds.Contains(x.DepartmentId)).ToListAsync(ct);

        var newRangesToAdd = new List<CenterAssistantShiftRange>();

        foreach (var range in ranges)
        {
            foreach (var destinationDate in destinationDates)
            {
                // Both period bounds are compared by day, so the period includes its first and
                // last days.
                var destinationShift = shifts.FirstOrDefault(x => x.DepartmentId == range.CenterAssistantShift.DepartmentId &&
                                                                  x.StartDate.Date <= destinationDate && x.EndDate.Date >= destinationDate);
                if (destinationShift == null)
                {
                    var (year, month, _, _) = destinationDate.ToShamsi();
                    var persianMonth = _jalaliCalender.GetPersianMonth(year, month);
                    destinationShift = new CenterAssistantShift
                    {
                        DepartmentId = range.CenterAssistantShift.DepartmentId,
                        StartDate = persianMonth.StartDate,
                        EndDate = persianMonth.EndDate
                    };
                    // Added to the local list so later ranges of the same department and month
                    // reuse this shift. It is inserted as part of the graph when the new range
                    // that points to it is added.
                    shifts.Add(destinationShift);
                }

                // A freshly created shift has Id 0, which matches no stored range, so its ranges
                // are always new.
                var matchingRange = existingDestRanges.FirstOrDefault(x => 
                    x.CenterAssistantShiftId == destinationShift.Id &&
                    x.Date == destinationDate && 
                    x.StartTime == range.StartTime && 
                    x.EndTime == range.EndTime && 
                    x.ShiftType == range.ShiftType);

                if (matchingRange == null)
                {
                    newRangesToAdd.Add(new CenterAssistantShiftRange
                    {
                        CenterAssistantShift = destinationShift,
                        Date = destinationDate,
                        StartTime = range.StartTime,
                        EndTime = range.EndTime,
                        ShiftType = range.ShiftType,
                        CreateDate = DateTime.Now,
                        UniqueId = Guid.NewGuid(),
                        Persons = range.Persons.Select(p => new CenterAssistantShiftRangePerson
                        {
                            AssistantId = p.AssistantId
                        }).ToList()
                    });
                }
                else
                {
                    // Only assistants not already on the matched range are added, so repeating a
                    // copy does not duplicate persons.
                    matchingRange.Persons.AddRange(range.Persons.Where(p => !matchingRange.Persons.Any(e => e.AssistantId == p.AssistantId))
                        .Select(p => new CenterAssistantShiftRangePerson
                    {
                        AssistantId = p.AssistantId
                    }));
                }
            }
        }

        if (newRangesToAdd.Any())
        {
            // Adding the ranges also tracks any new shift they reference, so both are inserted by
            // the save below.
            await _context.CenterAssistantShiftRanges.AddRangeAsync(newRangesToAdd);
        }

        await _context.SaveChangesAsync(ct);
    }

    /// <summary>
    /// Runs CopyDailyAsync for each request in order inside one unit-of-work transaction. Each call
    /// saves on its own, and the commit makes all of those saves final together. The commit is not
    /// reached if any call throws.
    /// </summary>
    public async Task BulkCopyDailyAsync(List<CopyDailyCenterAssistantShiftRequestDto> request,
        CancellationToken ct = default)
    {
        await _unitOfWork.BeginTransactionAsync();

        foreach (var item in request)
            await CopyDailyAsync(item, ct);

        await _unitOfWork.CommitTransactionAsync(ct);
    }
}
