/*
 * Builds chart series summarising one center's activity over a range of Persian calendar months
 * within one year. Three queries load, for the whole range at once, the receptions, the
 * done-service counts and the new center-patient records. These rows are then grouped in memory by
 * day when the range is a single month, or by month otherwise. Each group adds a point to six
 * series on one response: receptions, service count, service amount, materials amount, patients by
 * gender and e-prescriptions.
 */
using System.Linq.Expressions;
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Charts;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure;

public class ChartService(ApplicationDbContext context, ICenterService centerService, JalaliCalender jalaliCalender)
    : IChartService, IScopedDependency
{
    private ApplicationDbContext _context = context;
    private ICenterService _centerService = centerService;
    private JalaliCalender _jalaliCalender = jalaliCalender;

    public async Task<GetSystemSummaryChartResponse> GetSystemSummaryChartAsync(
        GetSystemSummaryChartRequest request)
    {
        // centerInfo supplies the ClinicId and OfficeId that scope all three queries below.
        var centerInfo = _centerService.GetCenterId();

        var fromMonth = request.FromMonth;
        // A null ToMonth turns the request into a single-month request, which selects the daily
        // breakdown further down.
        var toMonth = request.ToMonth ?? fromMonth;

        // The range runs from the first day of fromMonth to the last day of toMonth in
        // request.Year, so it cannot cross a year. For example, Year 1402 with months 3 to 5
        // covers the start of month 3 through the end of month 5. Only the .Date parts are
        // compared, so both ends are inclusive.
        var fromDate = _jalaliCalender.GetPersianMonth(request.Year, fromMonth).StartDate;
        var toDate = _jalaliCalender.GetPersianMonth(request.Year, toMonth).EndDate;

        // The projection fetches only the columns the aggregation needs, and the rows are
        // materialised here so the grouping below runs in memory.
        var receptions = await _context.Receptions
            .FilterCenter(centerInfo)
            .Where(r => !r.IsDelete && r.ReceptionDate.Date >= fromDate && r.ReceptionDate.Date <= toDate)
            .Select(r => new
            {
                r.ReceptionDate,
                r.EprscId,
                r.SalamatTrackingCode,
                r.ParaClinicEprscId,
                r.ServicesCost,
                r.UsedMaterialCost
            })
            .ToListAsync();

        // Done services are scoped through their reception, matching its ClinicId and OfficeId
        // directly. A reception with several done services yields several rows, and their Count
        // values are summed later.
        var services = await _context.DoneServices
            .Where(ds => !ds.Reception.IsDelete &&
                         ds.Reception.ClinicId == centerInfo.ClinicId &&
                         ds.Reception.OfficeId == centerInfo.OfficeId &&
                         ds.Reception.ReceptionDate.Date >= fromDate &&
                         ds.Reception.ReceptionDate.Date <= toDate)
            .Select(ds => new
            {
                ds.Reception.ReceptionDate,
                ds.Count
            })
            .ToListAsync();

        // Patients are bucketed by the CreateDate of the center-patient record, with gender read
        // from the linked user.
        var patients = await _context.CenterPatients
            .FilterCenter(centerInfo)
            .Where(p => p.CreateDate.Date >= fromDate && p.CreateDate.Date <= toDate)
            .Select(p => new
            {
                p.CreateDate,
                p.Patient.User.Gender
            })
            .ToListAsync();

        var response = new GetSystemSummaryChartResponse();

        // Single month — show daily breakdown
        if (fromMonth == toMonth)
        {
            var persianMonth = _jalaliCalender.GetPersianMonth(request.Year, fromMonth);
            // daysInMonth drives both the labels and the order of the daily points.
            var daysInMonth = _jalaliCalender.GetDayOfMonths(persianMonth);

            foreach (var day in daysInMonth)
            {
                // Skip days not in the month
                if (fromMonth > 6 && day.DayNumberInMonth > 30) continue;
                if (fromMonth <= 6 && day.DayNumberInMonth > 31) continue;

                // Each day rescans the full in-memory lists, so the cost grows with days times
                // rows.
                var dayReceptions = receptions.Where(r => r.ReceptionDate.Date == day.Date).ToList();
                var dayServices = services.Where(ds => ds.ReceptionDate.Date == day.Date).ToList();
                var dayPatients = patients.Where(p => p.CreateDate.Date == day.Date).ToList();

                var label = day.FriendlyName;

                var receptionCount = dayReceptions.Count;
                var serviceCount = dayServices.Sum(d => d.Count);
                var serviceAmount = dayReceptions.Sum(ds => ds.ServicesCost);
                dayReceptions.Sum(ds => ds.UsedMaterialCost);
                // A reception counts once if any of the three prescription identifiers is set,
                // even when several are set.
                var ePrescribed = dayReceptions.Count(r =>
                    r.EprscId != null || r.SalamatTrackingCode != null || r.ParaClinicEprscId != null);
                var patientItem = new PatientChartItemResponse
                {
                    Male = dayPatients.Count(p => p.Gender == Gender.Male),
                    Female = dayPatients.Count(p => p.Gender == Gender.Female)
                };

                // Every day gets a point even when its value is zero, so all six daily series have
                // the same length and label order.
                response.ReceptionsCount.Add(new ChartItemResponse<int>
                {
                    Label = label, Value = receptionCount
                });

                response.DoneServicesCount.Add(new ChartItemResponse<int>
                {
                    Label = label, Value = serviceCount
                });

                response.DoneServicesAmount.Add(new ChartItemResponse<long>
                {
                    Label = label, Value = serviceAmount
                });

                response.SalesMaterialsAmount.Add(new ChartItemResponse<long>
                {
                    Label = label, Value = dayReceptions.Sum(ds => ds.UsedMaterialCost)
                });

                response.PatientsCount.Add(new ChartItemResponse<PatientChartItemResponse>
                {
                    Label = label, Value = patientItem
                });

                response.EPrescribes.Add(new ChartItemResponse<int>
                {
                    Label = label, Value = ePrescribed
                });
            }

            return response;
        }

        // Multiple months — show monthly breakdown
        for (var month = fromMonth; month <= toMonth; month++)
        {
            // If ToMonth is below FromMonth, this loop never runs and all series come back empty.
            var persianMonth = _jalaliCalender.GetPersianMonth(request.Year, month);

            // Month bounds are inclusive, matching the outer range, so every loaded row falls into
            // exactly one month of the loop.
            var monthReceptions = receptions.Where(r =>
                r.ReceptionDate.Date >= persianMonth.StartDate &&
                r.ReceptionDate.Date <= persianMonth.EndDate).ToList();

            var monthServices = services.Where(d =>
                d.ReceptionDate.Date >= persianMonth.StartDate &&
                d.ReceptionDate.Date <= persianMonth.EndDate).ToList();

            var monthPatients = patients.Where(d =>
                d.CreateDate.Date >= persianMonth.StartDate &&
                d.CreateDate.Date <= persianMonth.EndDate).ToList();

            var label = persianMonth.MonthName;
            var receptionCount = monthReceptions.Count;
            var serviceCount = monthServices.Sum(d => d.Count);
            var serviceAmount = monthReceptions.Sum(ds => ds.ServicesCost);
            monthReceptions.Sum(ds => ds.UsedMaterialCost);
            var ePrescribed = monthReceptions.Count(r =>
                r.EprscId != null || r.SalamatTrackingCode != null || r.ParaClinicEprscId != null);
            var patientItem = new PatientChartItemResponse
            {
                Male = monthPatients.Count(p => p.Gender == Gender.Male),
                Female = monthPatients.Count(p => p.Gender == Gender.Female)
            };

            // Unlike the daily branch, months with a zero value are left out of each series. The
            // series can therefore differ in length, and readers must match points by label rather
            // than by position.
            if (receptionCount > 0)
                response.ReceptionsCount.Add(new ChartItemResponse<int>
                {
                    Label = label, Value = receptionCount
                });

            if (serviceCount > 0)
                response.DoneServicesCount.Add(new ChartItemResponse<int>
                {
                    Label = label, Value = serviceCount
                });

            if (serviceAmount > 0)
                response.DoneServicesAmount.Add(new ChartItemResponse<long>
                {
                    Label = label, Value = serviceAmount
                });

            // The materials sum is computed here for the test and again for the value.
            if (monthReceptions.Sum(ds => ds.UsedMaterialCost) > 0)
                response.SalesMaterialsAmount.Add(new ChartItemResponse<long>
                {
                    Label = label, Value = monthReceptions.Sum(ds => ds.UsedMaterialCost)
                });

            // A month is added when either gender count is positive. Patients whose gender is
            // neither Male nor Female do not make a month appear.
            if (patientItem.Female > 0 || patientItem.Male > 0)
                response.PatientsCount.Add(new ChartItemResponse<PatientChartItemResponse>
                {
                    Label = label, Value = patientItem
                });

            if (ePrescribed > 0)
                response.EPrescribes.Add(new ChartItemResponse<int>
                {
                    Label = label, Value = ePrescribed
                });
        }

        return response;
    }
}
