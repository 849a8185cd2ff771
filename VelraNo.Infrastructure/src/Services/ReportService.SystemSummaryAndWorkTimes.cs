/*
 * Builds the center-scoped data behind several reports: system summaries by period, staff work
 * times and one doctor's financial share. The period summaries split a date range into whole
 * months or single days. They then await one summary per period in turn, passing that period's
 * first and last tick. The query builder returns unexecuted, untracked queries over receptions,
 * done services and center patients for such a window. The work-time reports turn each loaded
 * reception into one row. The financial report sums one doctor's done services per service, and
 * the Excel export reuses it.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Contracts;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using AutoMapper;
using DNTPersianUtils.Core;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    #region System Payment Summary

    /// <summary>
    /// Returns three queries that are composed but not yet run, so callers decide how to execute
    /// them. Both date bounds are inclusive, so passing a period's last tick as the end covers the
    /// whole period without reaching the next one. Note that the end parameter comes before the
    /// start.
    /// </summary>
    public SystemSummaryQueries GetQuerySystemSummary(
        GetMonthlySystemSummaryParams request,
        DateTime end,
        DateTime start)
    {
        var centerInfo = _centerService.GetCenterId();

        var receptionsQuery = _context.Receptions
            .FilterCenter(centerInfo)
            .Where(x => !x.IsDelete && x.CreateDate >= start && x.CreateDate <= end)
            .AsNoTracking();

        // Applied only when a doctor is given; otherwise receptions of every doctor in the window
        // are kept.
        if (request.DoctorId.HasValue)
            receptionsQuery = receptionsQuery.Where(x => x.DoctorId == request.DoctorId.Value);

        // Scoped through the parent reception's clinic and office and dated by the reception's
        // creation date, not by anything on the done service itself.
        var doneServicesQuery = _context
            .DoneServices.Where(x =>
                x.Reception.ClinicId == centerInfo.ClinicId
                && x.Reception.OfficeId == centerInfo.OfficeId
                && !x.Reception.IsDelete
                && x.Reception.CreateDate >= start
                && x.Reception.CreateDate <= end
            )
            .AsNoTracking();

        // A done service matches when any of its user rows names the doctor, so a service shared
        // by several doctors counts for each of them.
        if (request.DoctorId.HasValue)
            doneServicesQuery = doneServicesQuery.Where(x =>
                x.DoneServiceUsers.Any(d => d.DoctorId == request.DoctorId)
            );

        // Patients are dated by their own creation date and get no doctor filter, so DoctorId does
        // not narrow this query.
        var patientsQuery = _context
            .CenterPatients.FilterCenter(centerInfo)
            .Where(cp => cp.CreateDate >= start && cp.CreateDate <= end);

        return new SystemSummaryQueries(
            receptionsQuery: receptionsQuery,
            doneServicesQuery: doneServicesQuery,
            patientsQuery: patientsQuery
        );
    }

    public async Task<Dictionary<DateTime, CustomSystemSummaryResponse>>
        GetMonthlySystemSummaryAsync(GetMonthlySystemSummaryParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();
        // Missing bounds default to the year ending today in UTC; times are dropped so that whole
        // days are compared.
        var startDate = request.StartDate?.Date ?? DateTime.UtcNow.Date.AddYears(-1);
        var endDate = request.EndDate?.Date ?? DateTime.UtcNow.Date;

        // Generate list of all months in the range
        var monthsInRange = GenerateYearMonthRange(startDate, endDate).ToList();
        var result = new Dictionary<DateTime, CustomSystemSummaryResponse>();

        // Periods are awaited one after another, and each result is stored under its month start.
        foreach (var monthStart in monthsInRange)
        {
            // For a month starting on the 1st, AddMonths(1) gives the 1st of the next month, and
            // removing one tick gives the last instant of this month, which matches the inclusive
            // upper bound.
            var monthEnd = monthStart.AddMonths(1).AddTicks(-1);
            CustomSystemSummaryResponse monthlyData = await GetMonthlySystemSummary(request, monthEnd, monthStart);
            result[monthStart] = monthlyData;
        }

        // Holds one entry per generated month in ascending order; when the start month is after
        // the end month, no months are generated and the dictionary is empty.
        return result;
    }

    public async Task<Dictionary<DateTime, CustomSystemSummaryResponse>> GetDailySystemSummaryAsync(
        GetMonthlySystemSummaryParams request
    )
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();
        // Without explicit bounds the window runs from thirty days ago to today, which is exactly
        // the largest range the check below accepts.
        var startDate = request.StartDate?.Date ?? DateTime.UtcNow.Date.AddDays(-30);
        var endDate = request.EndDate?.Date ?? DateTime.UtcNow.Date;

        // Ensure the range is not too large (prevent performance issues)
        var daysDifference = (endDate - startDate).Days;
        // A difference of exactly 30 passes and, with both ends inclusive, yields 31 daily
        // entries. A start after the end gives a negative difference, passes the check, and
        // produces an empty result.
        if (daysDifference > 30)
        {
            throw new BadRequestException("بازه تاریخ باید کمتر از 30 روز باشد");
        }

        // Generate list of all days in the range
        var daysInRange = GenerateDayMonthRange(startDate, endDate).ToList();
        var result = new Dictionary<DateTime, CustomSystemSummaryResponse>();

        foreach (var dayStart in daysInRange)
        {
            // The last tick of the day, so the inclusive comparisons cover the full day.
            var dayEnd = dayStart.AddDays(1).AddTicks(-1);
            // Each day uses the same per-period summary as the monthly report, only with a one-day
            // window.
            CustomSystemSummaryResponse monthlyData = await GetMonthlySystemSummary(request, dayEnd, dayStart);
            result[dayStart] = monthlyData;
        }

        return result;
    }

    // Helper method to generate months range
    private static IEnumerable<DateTime> GenerateYearMonthRange(DateTime start, DateTime end)
    {
        // Both ends are snapped to the first of their month. A range from the 15th of one month to
        // the 2nd of the month two later therefore yields three month starts.
        var current = new DateTime(start.Year, start.Month, 1);
        var endMonth = new DateTime(end.Year, end.Month, 1);

        while (current <= endMonth)
        {
            yield return current;
            current = current.AddMonths(1);
        }
    }

    private static IEnumerable<DateTime> GenerateDayMonthRange(DateTime start, DateTime end)
    {
        // Drops the time of day; with both ends inclusive, equal start and end dates yield exactly
        // one day.
        var current = new DateTime(start.Year, start.Month, start.Day);
        var endMonth = new DateTime(end.Year, end.Month, end.Day);

        while (current <= endMonth)
        {
            yield return current;
            current = current.AddDays(1);
        }
    }

    #endregion System Payment Summary

    #region Work Times

    /// <summary>
    /// Lists one row per reception in this center that has at least one done service, filtered by
    /// the request's date range on ReceptionDate.
    /// </summary>
    public async Task<GetSecretaryWorkTimeResponse> GetSecretaryWorkTimeReportAsync(
        GetSecretaryWorkTimeParams request
    )
    {
        var centerInfo = _centerService.GetCenterId();
        var response = new GetSecretaryWorkTimeResponse();

        var receptions = _context
            .Receptions.Include(x => x.DoneServices)
            .ThenInclude(x => x.DoneServiceUsers)
            .Include(x => x.Creator)
            .Where(x => x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId)
            .Where(x => x.DoneServices.Any())
            .FilterByDateTime(request, f => f.ReceptionDate, true)
            .AsNoTracking();

        // When IsDelete is null, both deleted and active receptions are reported.
        if (request.IsDelete.HasValue)
            receptions = receptions.Where(x => x.IsDelete == request.IsDelete.Value);

        // The query runs here, grouping receptions by the user who created them.
        var receptionList = await receptions.GroupBy(x => x.CreatorId).ToListAsync();

        foreach (var rec in receptionList)
        {
            foreach (var workTime in rec)
            {
                // Each reception becomes its own row with Count 1. Grouping only sets the order in
                // which rows are added and supplies SecretaryId from the group key; Time is the
                // time-of-day part of ReceptionDate.
                response.SecretaryWork.Add(
                    new GetSecretaryWorkTimeInfoResponse
                    {
                        Count = 1,
                        Date = workTime.ReceptionDate,
                        SecretaryId = rec.Key,
                        SecretaryName = workTime.Creator?.GetFullName(),
                        Time = workTime.ReceptionDate.TimeOfDay,
                    }
                );
            }
        }

        return response;
    }

    /// <summary>
    /// Lists the receptions created by one staff member that have any done service or consultation,
    /// one row per reception.
    /// </summary>
    public async Task<GetSecretaryRollCallReportResponse> GetSecretaryRollCallReportAsync(
        int secretaryId,
        GetSecretaryWorkTimeParams request
    )
    {
        var centerInfo = _centerService.GetCenterId();
        var response = new GetSecretaryRollCallReportResponse();

        // The includes load the creator, the patient's user, consultations and done services with
        // their users and service details, so building the rows below needs no further queries.
        var receptions = _context
            .Receptions.Include(x => x.Consultations)
            .Include(x => x.Creator)
            .Include(x => x.Patient.User)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.DoneServiceUsers)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.CenterServiceDetail)
            .ThenInclude(x => x.ServiceDetail)
            .Where(x =>
                x.ClinicId == centerInfo.ClinicId
                && x.OfficeId == centerInfo.OfficeId
                && x.CreatorId == secretaryId
            )
            .Where(x => x.DoneServices.Any() || x.Consultations.Any())
            .FilterByDateTime(request, f => f.ReceptionDate, true)
            .AsNoTracking();

        if (request.IsDelete.HasValue)
            receptions = receptions.Where(x => x.IsDelete == request.IsDelete.Value);

        var receptionList = await receptions.ToListAsync();

        foreach (var rec in receptionList)
        {
            // Service lists each distinct service title once, joined with ", " through grouping by
            // title; two done services titled A and one titled B give "A, B". Consultation titles
            // are joined the same way. Amount is the reception's payable value.
            response.SecretaryWork.Add(
                new GetSecretaryRollCallInfoResponse
                {
                    Count = rec.DoneServices.Count + rec.Consultations?.Count ?? 0,
                    Date = rec.ReceptionDate,
                    SecretaryId = rec.CreatorId,
                    Amount = rec.PayAble,
                    SecretaryName = rec.Creator?.GetFullName(),
                    Time = rec.ReceptionDate.TimeOfDay,
                    PatientName = rec.Patient?.GetFullName(),
                    Service = string.Join(
                        ", ",
                        rec.DoneServices.GroupBy(g => g.CenterServiceDetail.ServiceDetail.Title)
                            .Select(m => $"{m.Key}")
                    ),
                    Consultation = string.Join(
                        ", ",
                        rec.Consultations?.GroupBy(g => g.Title).Select(m => $"{m.Key}")
                    ),
                }
            );
        }

        return response;
    }

    #endregion Work Times

    #region Doctor Financial Amount

    /// <summary>
    /// Sums the requested doctor's done services in this center into one row per service, combining
    /// totals with the service's K coefficients.
    /// </summary>
    public async Task<GetDoctorFinancialAmountWorkTimeResponse> GetDoctorFinancialAmountReportAsync(
        GetDoctorFinancialAmountWorkTimeParams request
    )
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();
        var response = new GetDoctorFinancialAmountWorkTimeResponse();

        // Keeps only done services in which the requested doctor appears among the user rows,
        // dated by the parent reception's ReceptionDate.
        var doneServiceData = _context
            .DoneServices.Include(x => x.CenterServiceDetail)
            .ThenInclude(x => x.ServiceDetail)
            .Include(x => x.Reception)
            .Include(x => x.DoneServiceUsers)
            .Where(x =>
                x.Reception.ClinicId == centerInfo.ClinicId
                && x.Reception.OfficeId == centerInfo.OfficeId
                && x.DoneServiceUsers.Any(u => u.DoctorId == request.DoctorId)
            )
            .FilterByDateTime(request, s => s.Reception.ReceptionDate)
            .AsNoTracking();

        if (request.IsDelete.HasValue)
            doneServiceData = doneServiceData.Where(x => x.Reception.IsDelete == request.IsDelete.Value);

        // Loaded first and then grouped in memory by service detail id and dental K cost, so the
        // same service at two different dental K costs gives two rows.
        var groupedByService = (await doneServiceData.ToListAsync()).GroupBy(x => new
        {
            x.CenterServiceDetail.ServiceDetailId,
            x.CenterServiceDetail.DentalKCost,
        });

        foreach (var serviceGroup in groupedByService.ToList())
        {
            var cost = 0L;
            var discount = 0L;
            var centerDiscount = 0L;
            var duty = 0L;
            var count = 0;
            var centerShare = 0L;
            var userShare = 0L;

            // Cost, discounts and counts come from the whole done service, while the center and
            // doctor shares come only from this doctor's user rows, with missing amounts counted
            // as zero.
            foreach (var item in serviceGroup)
            {
                cost += item.ServiceCost;
                discount += item.ServiceDiscount;
                centerDiscount += item.CenterDiscount;
                // The done service's Discount is accumulated separately and reported as Discount,
                // apart from ServiceDiscount and CenterDiscount.
                duty += item.Discount;
                count += item.Count;
                var doctorUserData = item.DoneServiceUsers.Where(x => x.DoctorId == request.DoctorId).ToList();
                centerShare += doctorUserData.Sum(x => x.CenterShareAmount.GetValueOrDefault());
                userShare += doctorUserData.Sum(x => x.UserShareAmount.GetValueOrDefault());
            }

            // Groups from GroupBy always hold at least one item, so First does not throw here; the
            // title, coefficients and center service id are taken from that first item.
            var serviceDetail = serviceGroup.First().CenterServiceDetail.ServiceDetail;

            response.Services.Add(
                new DoctorFinancialAmountServiceResponseDto
                {
                    ServiceName = serviceDetail.Title,
                    CenterAmount = centerShare,
                    DoctorAmount = userShare,
                    ServiceCost = cost,
                    ProfessionalKCoefficient = serviceDetail.ProfessionalKCoefficient,
                    TechnicalKCoefficient = serviceDetail.TechnicalKCoefficient,
                    AnesthesiologistKCoefficient = serviceDetail.AnesthesiologistKCoefficient,
                    DentalKCoefficient = serviceDetail.DentalKCoefficient,
                    Count = count,
                    CenterServiceId = serviceGroup.First().CenterServiceDetailId,
                    InsuranceAmount = serviceGroup.Sum(x => x.Reception.InsuranceShare),
                    SupplementInsuranceAmount = serviceGroup.Sum(x =>
                        x.Reception.SupplemetInuranceShareAmount
                    ) ?? 0,
                    Discount = duty,
                    ServiceDiscount = discount,
                    CenterDiscount = centerDiscount,
                }
            );
        }

        return response;
    }

    public async Task<MemoryStream> GetDoctorFinancialAmountReportExportToExcelAsync(
        GetDoctorFinancialAmountWorkTimeParams request
    )
    {
        // Reuses the report so the exported rows match the returned data; the null check on the
        // request happens there.
        var data = await GetDoctorFinancialAmountReportAsync(request);

        // AutoMapper converts each service row into the export DTO shape.
        var exportData = _mapper.Map<List<GetDoctorFinancialAmountExportToExcelResponseDto>>(
            data.Services
        );

        // Returns the stream built by the document service for a single sheet named Sheet1 with a
        // fixed report title.
        return _documentService.ExportReportToExcel(
            new ExportToExcelModel<GetDoctorFinancialAmountExportToExcelResponseDto>
            {
                Items = exportData,
                Title = "گزارش سهم کارکنان ",
                SheetName = "Sheet1",
            }
        );
    }

    #endregion Doctor Financial Amount
}
