/*
 * Builds one Jalali month's report for a saved setting by merging a fixed layout report with the
 * user's setting. Header titles come from the layout columns, combined with the matching setting
 * columns. Each doctor listed in the setting gets one data row: "c-1" holds the doctor's name,
 * then one cell per child of each setting column, each cell a sum over that doctor's receptions in
 * the center for the month. A "row-sum" cell closes each row, and AddTotalRow runs last over the
 * finished list. A missing layout or setting gives an empty response.
 */
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class DynamicReportService : IDynamicReportService
{
    public async Task<DynamicReportResponse> SecondServiceSendToQuadruple(int settingId,int year, int month)
    {
        var centerId = _centerService.GetCenterId();

        var report = await _context.DynamicReports
            .AsNoTracking()
            .Include(x => x.Columns).ThenInclude(c => c.Children)
            .FirstOrDefaultAsync(x => x.ReportType == DynamicReportType.SecondServiceSendToQuadruple);

        if (report is null)
            return new DynamicReportResponse();

        var setting = await _context.DynamicReportSettings
            .AsNoTracking()
            .Include(x => x.Columns).ThenInclude(c => c.Children)
            .FirstOrDefaultAsync(x => x.Id == settingId && x.ReportType == DynamicReportType.SecondServiceSendToQuadruple);

        if (setting is null)
            return new DynamicReportResponse();

        // A setting title that is blank or only whitespace falls back to the layout's title.
        var response = new DynamicReportResponse
        {
            Title = !string.IsNullOrWhiteSpace(setting.ReportTitle) ? setting.ReportTitle : report.Title
        };

        var headers = new List<DynamicReportHeaderResponse>();

        foreach (var head in report.Columns)
        {
            // Setting columns are matched to layout columns by Id, the 1-based position both are
            // saved with.
            var matchHead = setting.Columns.FirstOrDefault(x => x.Id == head.Id);

            // Title-type layout columns keep their layout text. A setting column with more than
            // one selected value uses its own Text, or an empty string. Otherwise, with zero or
            // one value, the title is resolved from the column type and those values.
            var headerResponse = new DynamicReportHeaderResponse
            {
                Title = head.ColumnType == DynamicReportHeadColumnType.Title ? head.Text : matchHead?.Values?.Length > 1
                ? matchHead?.Text ?? string.Empty : await GetHeadColumnTitleAsync(head.ColumnType, matchHead?.Values),
                Width = head.Width,
                BackgroundColor = head.BackgroundColor,
                Color = head.Color
            };

            foreach (var c in head.Children)
            {
                // When no setting child matches, matchChild is null, so the title is resolved from
                // the layout child's type with null values.
                var matchChild = matchHead?.Children.FirstOrDefault(x => x.Id == c.Id);

                var childResponse = new DynamicReportChildHeaderResponse
                {
                    Title = matchChild?.ColumnType == DynamicReportChildColumnType.Title ? matchChild.Text : matchChild?.Values?.Length > 1
                    ? matchChild?.Text ?? string.Empty : await GetChildColumnTitleAsync(matchChild?.ColumnType ?? c.ColumnType, matchChild?.Values),
                    Width = c.Width,
                    BackgroundColor = c.BackgroundColor,
                    Color = c.Color,
                };

                headerResponse.Children.Add(childResponse);
            }
            headers.Add(headerResponse);
        }

        response.Headers = headers;

        var jalalCalender = new JalaliCalender();

        // First throws if the month is not among that year's months, for example month 13.
        var targetMonth = jalalCalender.GetPersianMonths(year).First(x => x.MonthNumber == month);

        // Nothing is queried yet; each cell composes this query further and runs its own sum. Both
        // month bounds are inclusive and compared against the date part only.
        var monthReceptions = _context
            .Receptions.FilterCenter(centerId)
            .Where(x =>
                x.ReceptionDate.Date >= targetMonth.StartDate &&
                x.ReceptionDate.Date <= targetMonth.EndDate);

        foreach (var id in setting.DoctorIds)
        {
            var row = new Dictionary<string, string>();

            int d = 1;
            long sum = 0;

            // A doctor id with no matching record shows its number as the name, for example "42".
            row.Add($"c-{d}", await _context.Doctors.Where(x => x.Id == id).Select(x => x.User.FirstName + " " + x.User.LastName).FirstOrDefaultAsync() ?? id.ToString());

            d++;

            var monthDoctorData = monthReceptions.Where(r => r.DoctorId == id);

            // Cells follow the order of the setting columns, and columns without children add
            // none. The counter d carries across columns, so two columns with 2 and 3 children
            // fill c-2 to c-6.
            foreach (var column in setting.Columns)
            {
                if (!column.HasChildren)
                    continue;

                foreach (var c in column.Children)
                {
                    long result = 0;

                    // The Insurance, SupplementInsurance and SewaServiceType types narrow
                    // receptions by the column's selected ids. SupplementInsurance also passes
                    // true to CalculateChildSumAsync. Title sums every reception of the doctor,
                    // and any other type adds 0.
                    result += column.ColumnType switch
                    {
                        DynamicReportHeadColumnType.Insurance =>
                            await CalculateChildSumAsync(
                            monthDoctorData.Where(x => x.InsuranceShare > 0 && x.InsuranceId.HasValue && column.Values.Contains(x.InsuranceId.Value)),
                            c),

                        DynamicReportHeadColumnType.SupplementInsurance =>
                            await CalculateChildSumAsync(
                            monthDoctorData.Where(x => x.SupplemetInuranceShareAmount > 0 && x.SupplementInsuranceId.HasValue &&
                            column.Values.Contains(x.SupplementInsuranceId.Value)),
                            c, true),

                        DynamicReportHeadColumnType.Title =>
                            await CalculateChildSumAsync(monthDoctorData, c),

                        DynamicReportHeadColumnType.SewaServiceType =>
                            await CalculateChildSumAsync(
                                monthDoctorData.Where(x => column.Values.Any(sId => x.DoneServices.Any(ds => ds.CenterServiceDetail.ServiceDetailId == sId))),
                            c),

                        _ => 0
                    };

                    sum += result;

                    // "#,0" inserts thousand separators before the digits are turned into Persian
                    // digits.
                    row.Add($"c-{d}", (result).ToString("#,0").ToPersianNumbers());

                    d++;
                }
            }

            row.Add("row-sum", (sum).ToString("#,0").ToPersianNumbers());

            response.List.Add(row);
        }

        // Runs only after every doctor row is in the list.
        AddTotalRow(response.List);

        return response;
    }
}
