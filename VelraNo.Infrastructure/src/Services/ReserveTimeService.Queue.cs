using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The center setting, the doctor's visit time and the day of a doctor's queue, which the reserve-time pieces read.
/// </summary>
public partial class ReserveTimeService
{
    /// <summary>
    /// The setting of the center (with its clinic or office for the name); null when the center has none.
    /// </summary>
    private Task<CenterSetting> GetCenterSettingAsync(BaseCenterDto centerInfo) =>
        _context.CenterSettings.AsNoTracking().Include(x => x.Clinic).Include(x => x.Office)
            .FilterCenter(centerInfo).FirstOrDefaultAsync();

    /// <summary>
    /// The doctor's length of one visit, in minutes.
    /// </summary>
    private Task<int> GetDoctorVisitTime(int doctorId) =>
        _context.Doctors.Where(x => x.Id == doctorId).Select(x => x.DurationOfVisit).FirstOrDefaultAsync();

    /// <summary>
    /// Fills the day with the doctor's shift ranges of that date in the center (or the one asked shift
    /// range), each with its slot length (the center's when the range has none), and gives the query of
    /// the center's blocked days matching it: by date or weekday, for the center, the doctor or the range.
    /// </summary>
    private FormattableString GetIsBlockedQueueByDay(CenterDayOfWeekForQueueDto day)
    {
        var centerVisitTime = _context.CenterSettings.AsNoTracking().FilterCenter(new BaseCenterDto(day.ClinicId, day.OfficeId))
            .Select(x => x.TimeBetweenTwoVisit).FirstOrDefault();
        var query = _context.CenterDoctorShiftRanges.AsNoTracking().Where(x => x.Date.Date == day.Date.Date && !x.IsDelete);
        query = day.CenterDoctorShiftRangeId != null
            ? query.Where(x => x.Id == day.CenterDoctorShiftRangeId)
            : query.Where(x => x.CenterDoctorShift.Department.ClinicId == day.ClinicId && x.CenterDoctorShift.Department.OfficeId == day.OfficeId
                               && x.Persons.Any(p => p.DoctorId == day.DoctorId && !p.IsDelete));
        var ranges = query.OrderBy(x => x.StartTime).ToList();

        day.ShiftRanges = ranges.Select((x, i) =>
        {
            var visitTime = x.TimeBetweenTwoAppointments ?? centerVisitTime;
            var capacity = visitTime > TimeSpan.Zero ? (int)((x.EndTime - x.StartTime) / visitTime) : 0;
            return new CenterDayShiftRange
            {
                ShiftRange = i + 1, CenterDoctorShiftRangeId = x.Id, StartTime = x.StartTime, EndTime = x.EndTime,
                TimeBetweenTwoAppointments = visitTime, CapacityPerShift = capacity, DailyCapacity = capacity
            };
        }).ToList();
        day.Day = new CenterDayForQueueDto { TimeBetweenTwoVisit = centerVisitTime };
        if (day.ShiftRanges.Count > 0)
        {
            day.Day.StartTime = day.ShiftRanges[0].StartTime;
            day.Day.EndTime = day.ShiftRanges[^1].EndTime;
        }
        day.CenterDoctorShiftRange = day.CenterDoctorShiftRangeId != null
            ? day.ShiftRanges.FirstOrDefault()
            : new ShiftRange
            {
                StartTime = day.Day.StartTime, EndTime = day.Day.EndTime, TimeBetweenTwoAppointments = centerVisitTime,
                CapacityPerShift = day.ShiftRanges.Sum(x => x.CapacityPerShift), DailyCapacity = day.ShiftRanges.Sum(x => x.DailyCapacity)
            };

        var date = day.Date.Date;
        var dayOfWeek = (int)day.Date.DayOfWeek;
        return $"""
                SELECT * FROM "CenterDayOfWeeks"
                WHERE "IsDelete" = {false} AND ("ClinicId" = {day.ClinicId} OR "OfficeId" = {day.OfficeId})
                AND ("DoctorId" IS NULL OR "DoctorId" = {day.DoctorId})
                AND ("CenterDoctorShiftRangeId" IS NULL OR "CenterDoctorShiftRangeId" = {day.CenterDoctorShiftRangeId})
                AND (CAST("Date" AS date) = {date} OR "DayOfWeek" = {dayOfWeek})
                """;
    }
}
