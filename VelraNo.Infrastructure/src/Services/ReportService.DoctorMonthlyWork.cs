/*
 * Builds one doctor's day-by-day work report for a Jalali month at the current clinic and office.
 * It resolves the month's date range and the doctor's name, then loads the done services from
 * non-deleted receptions that this doctor took part in. Each day's visit total is then paired with
 * check-in and check-out times from completed attendance records. If no services match, the
 * response carries only the month and doctor names.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office2010.ExcelAc;
using HtmlAgilityPack;
using HtmlToOpenXml;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using System.Data;
using System.Numerics;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService
{
    public async Task<GetDoctorMonthlyWorkReportResponse> GetDoctorMonthlyWorkReportAsync(
        GetDoctorSalaryParams parameters)
    {
        Ensure.ArgumentNotNull(parameters, nameof(parameters));

        var centerInfo = _centerService.GetCenterId();
        var month = _jalaliCalender.GetPersianMonth(parameters.Year, parameters.Month);

        // Only the user id and a "First Last" name are projected; the user id is needed later
        // because attendance rows are keyed by user, not by doctor.
        var doctor = await _context.Doctors
            .Where(x => x.Id == parameters.DoctorId)
            .Select(x => new { UserId = x.UserId, FullName = x.User.FirstName + " " + x.User.LastName })
            .FirstOrDefaultAsync();

        var res = new GetDoctorMonthlyWorkReportResponse()
        {
            MonthName=month.MonthName,
            DoctorFullName=doctor.FullName
        };
        // The filtered Include trims each service's DoneServiceUsers to this doctor's rows, while
        // Any selects the services he appears on. Comparing Date parts keeps the whole last day of
        // the month in range.
        var doneService = await _context.DoneServices
            .Include(x => x.Reception)
            .Include(x => x.DoneServiceUsers.Where(d => d.DoctorId == parameters.DoctorId))
            .Where(x =>
               x.DoneServiceUsers.Any(d => d.DoctorId != null && d.DoctorId == parameters.DoctorId) &&
            x.Reception.ClinicId == centerInfo.ClinicId &&
            x.Reception.OfficeId == centerInfo.OfficeId &&
            x.Reception.ReceptionDate.Date >= month.StartDate &&
            x.Reception.ReceptionDate.Date <= month.EndDate &&
            !x.Reception.IsDelete)
            .OrderByDescending(x => x.CreateDate)
            .AsNoTracking()
            .AsSplitQuery()
            .ToListAsync();
        if (!doneService.Any())
        {
            return res;
        }

        // Only attendances with an EndDateTime count, so an open check-in adds no times for its
        // day.
        var attendances = await _context.Attendances.FilterCenter(centerInfo)
            .Where(x =>
                x.UserId == doctor.UserId &&
                x.CreateDate.Date >= month.StartDate &&
                x.CreateDate.Date <= month.EndDate &&
                x.EndDateTime.HasValue)
            .ToListAsync();

        var attendancesGroup = attendances.GroupBy(x => x.CreateDate.Date).ToList();

        // Groups by the date part of ReceptionDate, matching the attendances grouping by date only.
        var data = doneService.GroupBy(x => x.Reception.ReceptionDate.Date).Select(d =>
        {
            // A visit day with no attendance group gets null for both times.
            var inTime = attendancesGroup.FirstOrDefault(x => x.Key == d.Key)?.FirstOrDefault()
                ?.CreateDate.TimeOfDay;
            var outTime = attendancesGroup.FirstOrDefault(x => x.Key == d.Key)?.LastOrDefault()?.EndDateTime;
            var outTimeResult = outTime.HasValue ? outTime.Value.TimeOfDay : (TimeSpan?)null;

            // VisitCount sums each service's Count, so two services with Count 3 and 1 give 4;
            // VisitPrice is always 0 here.
            return new GetDoctorMonthlyWorkReportResponse.ListDto
            {
                Date = d.Key.ToPersianDateWithFormat(),
                WeekDay = d.Key.GetPersianDayOfWeekLong(),
                VisitCount = d.Sum(x => x.Count),
                VisitPrice = 0,
                InTime = inTime,
                OutTime = outTimeResult,
            };
        }).ToList();

        // Days keep the order of their first service in the list sorted by CreateDate descending.
        res.List = data;

        return res;
    }
}
