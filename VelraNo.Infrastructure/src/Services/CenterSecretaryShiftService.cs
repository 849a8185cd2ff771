/*
 * Manages a department's secretary schedule for the current center. The schedule is held as a
 * shift covering a date period, with dated ranges that each list their assigned secretaries. Add
 * and update rebuild the ranges and then, through CreateShifts, regenerate each affected
 * secretary's weekly SecretaryShift rows from them. Delete removes the shift tree together with
 * the matching SecretaryShift rows. Copy and daily copy clone ranges into other months or days,
 * merging secretaries into ranges that already exist. Most center shift lookups are limited to the
 * clinic and office from ICenterService, and each single-item public method stages its changes and
 * saves them once at its end.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;
using VelraNo.Application.DTOs.Requests.CenterSecretaryShift;
using VelraNo.Application.DTOs.Responses.CenterAssistantShift;
using VelraNo.Application.DTOs.Responses.CenterSecretaryShift;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public class CenterSecretaryShiftService : ICenterSecretaryShiftService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    /// <summary>
    /// Used only by BulkCopyDailyAsync to wrap several daily copies in one transaction.
    /// </summary>
    private readonly IUnitOfWork unitOfWork;
    /// <summary>
    /// Converts between Persian calendar months and Gregorian dates for the copy methods.
    /// </summary>
    private readonly JalaliCalender _jalaliCalender;
    /// <summary>
    /// Supplies the ClinicId and OfficeId that limit which shifts most queries here can see.
    /// </summary>
    private readonly ICenterService _centerService;

    public CenterSecretaryShiftService(ApplicationDbContext context, IMapper mapper, JalaliCalender jalaliCalender, ICenterService centerService, IUnitOfWork unitOfWork)
    {
        _context = context;
        _mapper = mapper;
        _jalaliCalender = jalaliCalender;
        _centerService = centerService;
        this.unitOfWork = unitOfWork;
    }

    /// <summary>
    /// Maps the DTO into a new shift, stages it, and generates SecretaryShift rows from the DTO's
    /// ranges over the DTO's period; both are written by one SaveChanges call.
    /// </summary>
    public async Task<CenterSecretaryShift> AddAsync(AddCenterSecretaryShiftDto addCenterSecretaryShiftDto)
    {
        Ensure.ArgumentNotNull(addCenterSecretaryShiftDto, nameof(addCenterSecretaryShiftDto));
        var data = _mapper.Map<CenterSecretaryShift>(addCenterSecretaryShiftDto);

        await _context.CenterSecretaryShifts.AddAsync(data);

        // CreateShifts runs before saving so its removals and inserts join the same save;
        // DepartmentId here comes from the mapped entity.
        await CreateShifts(addCenterSecretaryShiftDto.Ranges.ToList(), data.DepartmentId, addCenterSecretaryShiftDto.StartDate, addCenterSecretaryShiftDto.EndDate);

        await _context.SaveChangesAsync();
        return data;
    }

    public async Task<CenterSecretaryShift> UpdateAsync(UpdateSecretaryCenterShiftDto updateCenterSecretaryShiftDto)
    {
        Ensure.ArgumentNotNull(updateCenterSecretaryShiftDto, nameof(updateCenterSecretaryShiftDto));

        // Loaded through CenterShifts, so an id belonging to another center's shift is treated as
        // not found.
        var data = await CenterShifts()
                         .Include(x => x.Ranges).ThenInclude(x => x.Persons)
                         .FirstOrDefaultAsync(x => x.Id == updateCenterSecretaryShiftDto.Id);

        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // Existing ranges are not diffed against the DTO: every range and its persons is dropped
        // and rebuilt, with the persons removed explicitly alongside their ranges.
        _context.CenterSecretaryShiftRangePersons.RemoveRange(data.Ranges.SelectMany(x => x.Persons));

        _context.CenterSecretaryShiftRanges.RemoveRange(data.Ranges);

        // Copies the DTO onto the tracked entity after its old ranges are staged for removal.
        _mapper.Map(updateCenterSecretaryShiftDto, data);

        // Passes the entity's dates after mapping, so the period is whatever the mapping left on
        // it.
        await CreateShifts(updateCenterSecretaryShiftDto.Ranges.ToList(), data.DepartmentId, data.StartDate, data.EndDate);

        await _context.SaveChangesAsync();
        return data;
    }

    /// <summary>
    /// Returns one department's shifts whose period matches the requested start and end days
    /// exactly, comparing date parts only; the data is read without tracking because nothing is
    /// changed.
    /// </summary>
    public async Task<IEnumerable<GetCenterSecretaryShiftResponse>> GetAsync(GetCenterAssistantShiftParams request)
    {
        var data = await CenterShifts()
            .Include(x => x.Ranges).ThenInclude(x => x.Persons).ThenInclude(x => x.Secretary)
            .Where(x => x.StartDate.Date == request.StartDate.Date && x.EndDate.Date == request.EndDate.Date && x.DepartmentId == request.DepartmentId).AsNoTracking()
            .ToListAsync();

        return _mapper.Map<IEnumerable<GetCenterSecretaryShiftResponse>>(data);
    }

    public async Task DeleteAsync(int id)
    {
        var data = await CenterShifts()
                         .Include(x => x.Ranges).ThenInclude(x => x.Persons)
                         .FirstOrDefaultAsync(x => x.Id == id);

        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // Persons are materialized before removal so their secretary ids can drive the
        // SecretaryShift cleanup below.
        var persons = data.Ranges.SelectMany(x => x.Persons).ToList();
        _context.CenterSecretaryShiftRangePersons.RemoveRange(persons);
        _context.CenterSecretaryShiftRanges.RemoveRange(data.Ranges);
        _context.CenterSecretaryShifts.RemoveRange([data]);


        // A SecretaryShift row is removed only if it matches the person's secretary, the current
        // clinic and office, and the deleted shift's exact start and end days; rows for other
        // periods remain.
        var centerInfo = _centerService.GetCenterId();
        foreach (var item in persons)
        {
            var removedDoctors = await _context.SecretaryShifts
                 .Where(x => x.SecretaryId == item.SecretaryId &&
                             x.ClinicId == centerInfo.ClinicId &&
                             x.OfficeId == centerInfo.OfficeId &&
                             x.StartDate.Date == data.StartDate.Date &&
                             x.EndDate.Date == data.EndDate.Date)
                 .ToListAsync();

            _context.SecretaryShifts.RemoveRange(removedDoctors);
        }

        // One save commits the shift tree removal and the SecretaryShift removals together.
        await _context.SaveChangesAsync();
    }

    public async Task DeleteShiftRangesAsync(List<DeleteSecretaryRangePersonShiftDto> request)
    {
        var rangeIds = request.Select(x => x.RangeId).Distinct().ToList();
        // shiftIds stays an IQueryable, so Contains becomes a subquery that confines the ranges to
        // the current center's shifts.
        var shiftIds = CenterShifts().Select(s => s.Id);

        var ranges = await _context.CenterSecretaryShiftRanges
            .Include(x => x.Persons)
            .Where(x => rangeIds.Contains(x.Id) && shiftIds.Contains(x.CenterSecretaryShiftId))
            .ToListAsync();

        // Throws only when none of the requested ranges exist in this center; requested ids that
        // are not found are ignored.
        if (!ranges.Any())
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");


        foreach (var range in ranges)
        {
            // Several request items may name the same range, so their secretary ids are merged.
            var SecretaryIds = request.Where(x => x.RangeId == range.Id).SelectMany(x => x.SecretaryIds).Distinct().ToList();

            var deletablePersons = range.Persons
                .Where(p => SecretaryIds.Contains(p.SecretaryId)).ToList();

            _context.CenterSecretaryShiftRangePersons.RemoveRange(deletablePersons);

            // The range itself goes when every person in it is deleted. Example: for a range with
            // secretaries 3 and 5, a request for 5 removes only that person, while a request for 3
            // and 5 also removes the range.
            if (range.Persons.Count == deletablePersons.Count)
            {
                _context.CenterSecretaryShiftRanges.Remove(range);
            }
        }

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Base query for shifts whose department belongs to the current clinic and office. Callers add
    /// includes and filters on top, and nothing runs until they enumerate it.
    /// </summary>
    private IQueryable<CenterSecretaryShift> CenterShifts()
    {
        var centerInfo = _centerService.GetCenterId();
        return _context.CenterSecretaryShifts
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId);
    }

    private async Task CreateShifts(List<CenterSecretaryShiftRangeDto> ranges, int departmentId, DateTime startDate, DateTime endDate)
    {
        var department = await _context.Departments.AsNoTracking().FirstOrDefaultAsync(x => x.Id == departmentId);

        // Returns without touching SecretaryShifts when the department is missing or no ranges are
        // given, so old weekly rows stay in place.
        if (department == null || ranges?.Any() != true) return;

        var secretaryIds = ranges.SelectMany(x => x.Persons).Select(x => x.SecretaryId).Distinct().ToList();

        // Every existing SecretaryShift row of each listed secretary is staged for removal before
        // the new set is added; this query has no clinic, office or date filter.
        foreach (var item in secretaryIds)
        {
            var secretaryShifts = await _context.SecretaryShifts.Where(x => x.SecretaryId == item).ToListAsync();
            _context.SecretaryShifts.RemoveRange(secretaryShifts);
        }

        // Tracks the rows added in this call so a repeated weekday slot is inserted only once.
        var addedShifts = new List<SecretaryShift>();

        foreach (var item in ranges)
        {
            // DistinctBy drops a secretary listed twice within one range; the check below handles
            // repeats across ranges.
            foreach (var person in item.Persons.DistinctBy(x => x.SecretaryId))
            {
                // Ranges collapse to weekly slots keyed by secretary, weekday and times. Example:
                // secretary 4 on two Saturdays at 08:00–12:00 yields one row with DayNumber 6
                // (DayOfWeek.Saturday) spanning the whole shift period.
                if (addedShifts.Any(x => x.SecretaryId == person.SecretaryId && x.DayNumber == (int)item.Date.DayOfWeek && x.InputTime == item.StartTime && x.OutputTime == item.EndTime))
                    continue;

                var secretaryShift = new SecretaryShift
                {
                    ClinicId = department.ClinicId,
                    DayNumber = (int)item.Date.DayOfWeek,
                    OfficeId = department.OfficeId,
                    SecretaryId = person.SecretaryId,
                    InputTime = item.StartTime,
                    OutputTime = item.EndTime,
                    StartDate = startDate,
                    EndDate = endDate
                };
                addedShifts.Add(secretaryShift);
                // Only staged here; the caller's SaveChanges writes it.
                await _context.SecretaryShifts.AddAsync(secretaryShift);
            }
        }
    }

    public async Task CopyAsync(CopyCenterSecretaryShiftRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        // The source is read without tracking, so the copy mapped from it below is not tied to a
        // tracked entity.
        var sourceShiftQuery = _context.CenterSecretaryShifts
            .Include(x => x.Ranges)
                .ThenInclude(x => x.Persons)
            .AsNoTracking()
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId);

        // Both filters are optional and combine; with neither, the first center shift the query
        // returns is used.
        if (request.SourceShiftId.HasValue)
        {
            sourceShiftQuery = sourceShiftQuery.Where(x => x.Id == request.SourceShiftId.Value);
        }

        if (request.SourceShiftDate != null)
        {
            sourceShiftQuery = sourceShiftQuery.Where(x => x.StartDate.Date == request.SourceShiftDate.StartDate.Date && x.EndDate.Date == request.SourceShiftDate.EndDate.Date);
        }

        var sourceShift = await sourceShiftQuery.FirstOrDefaultAsync();

        if (sourceShift == null)
            throw new BadRequestException("اطلاعات شیفت اصلی یافت نشد");


        // Keeps only the requested month numbers of the given Persian year, each with its
        // Gregorian start and end.
        var persianMonths = _jalaliCalender.GetPersianMonths(request.PersianYear)
            .Where(x => request.DestinationMonths.Contains(x.MonthNumber))
            .ToList();

        var destinationStartDates = persianMonths.Select(x => x.StartDate.Date).ToList();

        // Loads the same department's shifts that start on a destination month's first day; they
        // are tracked so that persons added to them below get saved.
        var existingShifts = await _context.CenterSecretaryShifts
            .Include(x => x.Ranges)
                .ThenInclude(x => x.Persons)
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId &&  x.Department.OfficeId == centerInfo.OfficeId && x.DepartmentId == sourceShift.DepartmentId && destinationStartDates.Contains(x.StartDate.Date))
            .ToListAsync();


        var newShifts = new List<CenterSecretaryShift>();
        var newRanges = new List<CenterSecretaryShiftRange>();

        foreach (var destination in persianMonths)
        {
            var existingShift = existingShifts.FirstOrDefault(x => x.StartDate.Date == destination.StartDate.Date);

            if (existingShift == null)
            {
                // No shift exists for that month, so a fresh copy is mapped and its Id and each
                // range Id are set to 0 so they are inserted rather than updated.
                var newShift = _mapper.Map<CenterSecretaryShift>(sourceShift);

                newShift.Id = 0;
                newShift.StartDate = destination.StartDate;
                newShift.EndDate = destination.EndDate;

                foreach (var range in newShift.Ranges)
                {
                    // Moves each range to the same Persian day number in the destination month.
                    // Example: a range on day 15 of its month copied to month 7 lands on
                    // PersianToGregorian(year, 7, 15).
                    var dayPersianOfMonth = _jalaliCalender.GetDayOfMonth(range.Date.ToJalaliDate());
                    var newDate = _jalaliCalender.PersianToGregorian(request.PersianYear, destination.MonthNumber, dayPersianOfMonth);
                    range.Date = newDate;

                    range.Id = 0;
                }
                newShifts.Add(newShift);
            }
            else
            {
                foreach (var sourceRange in sourceShift.Ranges)
                {
                    var dayPersianOfMonth = _jalaliCalender.GetDayOfMonth(sourceRange.Date.ToJalaliDate());
                    var newDate = _jalaliCalender.PersianToGregorian(request.PersianYear, destination.MonthNumber, dayPersianOfMonth);

                    // A range counts as existing when its date, times and shift type all match;
                    // then only the missing secretaries are added to it.
                    var existingRange = existingShift.Ranges.FirstOrDefault(x => x.Date == newDate && x.StartTime == sourceRange.StartTime &&  x.EndTime == sourceRange.EndTime && x.ShiftType == sourceRange.ShiftType);

                    if (existingRange == null)
                    {
                        // New ranges point at the existing shift by id and copy only secretary ids
                        // from the source persons.
                        var newRange = new CenterSecretaryShiftRange { CenterSecretaryShiftId = existingShift.Id, Date = newDate, StartTime = sourceRange.StartTime, EndTime = sourceRange.EndTime, ShiftType = sourceRange.ShiftType, CreateDate = DateTime.Now, Persons = sourceRange.Persons.Select(p => new CenterSecretaryShiftRangePerson { SecretaryId = p.SecretaryId }).ToList() };
                        newRanges.Add(newRange);
                    }
                    else
                    {
                        foreach (var person in sourceRange.Persons)
                        {
                            if (!existingRange.Persons.Any(p => p.SecretaryId == person.SecretaryId))
                            {
                                existingRange.Persons.Add(new CenterSecretaryShiftRangePerson { SecretaryId = person.SecretaryId });
                            }
                        }
                    }
                }
            }
        }

        if (newShifts.Any())
        {
            await _context.CenterSecretaryShifts.AddRangeAsync(newShifts);
        }

        if (newRanges.Any())
        {
            await _context.CenterSecretaryShiftRanges.AddRangeAsync(newRanges);
        }

        // New shifts, new ranges and persons added to tracked ranges all go out in this single
        // save.
        await _context.SaveChangesAsync();
    }
    public async Task CopyDailyAsync(CopyDailyCenterSecretaryShiftRequestDto request, CancellationToken ct = default)
    {
        // DateOnly becomes midnight, so a range matches only when its stored Date equals that
        // midnight exactly.
        var sourceDate = request.SourceDate.ToDateTime(TimeOnly.MinValue);
        var shiftIds = CenterShifts().Select(s => s.Id);

        var ranges = await _context.CenterSecretaryShiftRanges
            .Include(x => x.Persons)
            .Include(x => x.CenterSecretaryShift)
            .Where(x => x.Date == sourceDate && shiftIds.Contains(x.CenterSecretaryShiftId)).ToListAsync(ct);

        var destinationDates = request.DestinationDate.Select(d => d.ToDateTime(TimeOnly.MinValue)).ToList();

        // Loads ranges already on any destination date in this center, so copies can merge into
        // them.
        var existingRanges = await _context.CenterSecretaryShiftRanges
            .Include(x => x.Persons)
            .Where(x => destinationDates.Contains(x.Date) && shiftIds.Contains(x.CenterSecretaryShiftId)).ToListAsync(ct);

        // A copy belongs to its department's shift whose period holds the destination date, which
        // for a date in another month is not the source shift; a month without one gets its shift.
        var departmentIds = ranges.Select(x => x.CenterSecretaryShift.DepartmentId).Distinct().ToList();
        // Loaded by department alone and tracked; shifts created below are appended to this list.
        var shifts = await _context.CenterSecretaryShifts.Where(x => departmentIds.Contains(x.DepartmentId)).ToListAsync(ct);

        var newRanges = new List<CenterSecretaryShiftRange>();

        foreach (var range in ranges)
        {
            foreach (var destinationDate in destinationDates)
            {
                // Bounds are inclusive on date parts, so a destination equal to a shift's end day
                // still falls within that shift.
                var destinationShift = shifts.FirstOrDefault(x => x.DepartmentId == range.CenterSecretaryShift.DepartmentId && x.StartDate.Date <= destinationDate && x.EndDate.Date >= destinationDate);
                if (destinationShift == null)
                {
                    var (year, month, _, _) = destinationDate.ToShamsi();
                    var persianMonth = _jalaliCalender.GetPersianMonth(year, month);
                    // The new shift is kept in shifts so later destination dates in the same month
                    // reuse it; two days in one such month create one shift, not two.
                    destinationShift = new CenterSecretaryShift { DepartmentId = range.CenterSecretaryShift.DepartmentId, StartDate = persianMonth.StartDate, EndDate = persianMonth.EndDate };
                    shifts.Add(destinationShift);
                }

                // A shift created above is unsaved and its Id is still unset, so it matches none
                // of the loaded ranges and a new range is added.
                var existingRange = existingRanges.FirstOrDefault(x => x.CenterSecretaryShiftId == destinationShift.Id && x.Date == destinationDate && x.StartTime == range.StartTime && x.EndTime == range.EndTime && x.ShiftType == range.ShiftType);

                if (existingRange == null)
                {
                    newRanges.Add(new CenterSecretaryShiftRange
                    {
                        CenterSecretaryShift = destinationShift,
                        Date = destinationDate,
                        StartTime = range.StartTime,
                        EndTime = range.EndTime,
                        ShiftType = range.ShiftType,
                        CreateDate = DateTime.Now,
                        Persons = range.Persons.Select(p => new CenterSecretaryShiftRangePerson
                        {
                            SecretaryId = p.SecretaryId
                        }).ToList()
                    });
                }
                else
                {
                    // Only secretaries not already in the range are appended; ToList builds the
                    // list before AddRange changes the collection that the filter reads.
                    existingRange.Persons.AddRange(range.Persons
                        .Where(p => !existingRange.Persons.Any(e => e.SecretaryId == p.SecretaryId))
                        .Select(p => new CenterSecretaryShiftRangePerson
                        {
                            SecretaryId = p.SecretaryId
                        }).ToList());
                }
            }
        }

        if (newRanges.Any())
        {
            await _context.CenterSecretaryShiftRanges.AddRangeAsync(newRanges, ct);
        }

        await _context.SaveChangesAsync(ct);
    }

    public async Task BulkCopyDailyAsync(List<CopyDailyCenterSecretaryShiftRequestDto> request, CancellationToken ct = default)
    {
        // All daily copies share one transaction. Each CopyDailyAsync saves its own changes, so
        // later items see rows inserted by earlier ones, and an exception skips the commit.
        await unitOfWork.BeginTransactionAsync();

        foreach (var item in request)
        {
            await CopyDailyAsync(item, ct);
        }

        await unitOfWork.CommitTransactionAsync(ct);
    }
}
