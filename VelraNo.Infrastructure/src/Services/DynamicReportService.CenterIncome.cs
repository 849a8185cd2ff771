/*
 * Builds the center-income dynamic report for one settings record and one Persian year. It loads
 * the report template and the chosen setting, then merges their column trees into up to three
 * levels of headers. Next it loads the year's done services for the office and clinic that
 * _centerService.GetCenterId returns. Each distinct service detail becomes one row keyed "c-1",
 * "c-2" and so on: the first cell holds the service name, the later cells hold leaf sums from
 * CalculateCenterIncomeDetailLeafSum, and a "row-sum" cell closes the row. AddTotalRow then runs
 * over the finished list.
 */
using DNTCommon.Web.Core;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class DynamicReportService : IDynamicReportService, IScopedDependency
{
    #region ==> DynamicReportCenterIncomeAsync

    /// <summary>
    /// An empty response comes back when the template or the setting is missing. A settingId that
    /// belongs to another report type also yields an empty response.
    /// </summary>
    public async Task<DynamicReportResponse> DynamicReportCenterIncomeAsync(int settingId, int year)
    {
        var centerInfo = _centerService.GetCenterId();

        // Only the first CenterIncome template is used, and nothing here is saved, so both loads
        // skip tracking.
        var report = await _context.DynamicReports
            .Include(x => x.Columns).ThenInclude(c => c.Children)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.ReportType == DynamicReportType.CenterIncome);

        if (report is null)
            return new DynamicReportResponse();

        var setting = await _context.DynamicReportSettings
            .Include(x => x.Columns).ThenInclude(c => c.Children)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == settingId && x.ReportType == DynamicReportType.CenterIncome);

        if (setting is null)
            return new DynamicReportResponse();



        var dto = new DynamicReportResponse();
        // A null or whitespace-only setting title falls back to the template title.
        dto.Title = !string.IsNullOrWhiteSpace(setting.ReportTitle)
            ? setting.ReportTitle
            : report.Title;

        var headers = new List<DynamicReportHeaderResponse>();
        // Header order follows the template columns. Setting columns are matched by ColumnType
        // with the first match winning, and when nothing matches, data is null.
        foreach (var head in report.Columns)
        {
            var data = setting.Columns.FirstOrDefault(x => x.ColumnType == head.ColumnType);

            // The service column keeps the template text. With two or more selected values, the
            // setting's own Text is used. Otherwise GetHeadColumnTitleAsync resolves the title
            // from one value or from null.
            var newColumn = new DynamicReportHeaderResponse
            {
                Title = head.ColumnType == DynamicReportHeadColumnType.CenterIncomeService
                    ? head.Text
                    : data?.Values?.Length > 1
                        ? data.Text ?? string.Empty
                        : await GetHeadColumnTitleAsync(head.ColumnType, data?.Values),
                Width = head.Width,
                BackgroundColor = head.BackgroundColor,
                Color = head.Color,
            };

            if (head.Children?.Any() == true)
            {
                foreach (var child in head.Children)
                {
                    // When data is null, childData is also null, so the title is resolved with
                    // null values.
                    var childData = data?.Children.FirstOrDefault(x => x.ColumnType == child.ColumnType);

                    var newColumnChild = new DynamicReportChildHeaderResponse
                    {
                        Title = child.ColumnType == DynamicReportChildColumnType.CenterIncomeDetails
                            ? childData?.Text
                            : childData?.Values?.Length > 1
                                ? childData.Text ?? string.Empty
                                : await GetChildColumnTitleAsync(child.ColumnType, childData?.Values),
                        Width = child.Width,
                        BackgroundColor = child.BackgroundColor,
                        Color = child.Color,
                    };
                    newColumn.Children.Add(newColumnChild);
                    if (child.Children?.Any() == true)
                    {
                        foreach (var nested in child.Children)
                        {
                            var nestedData = childData?.Children.FirstOrDefault(x => x.ColumnType == nested.ColumnType);

                            var newColumnChildNested = new DynamicReportChildHeaderResponse
                            {
                                Title = nested.ColumnType == DynamicReportChildColumnType.CenterIncomeDetails
                                    ? nestedData?.Text
                                    : nestedData?.Values?.Length > 1
                                        ? nestedData.Text ?? string.Empty
                                        : await GetChildColumnTitleAsync(nested.ColumnType, nestedData?.Values),
                                Width = nested.Width,
                                BackgroundColor = nested.BackgroundColor,
                                Color = nested.Color,
                            };
                            newColumnChild.Children.Add(newColumnChildNested);
                        }
                    }
                }
            }
            headers.Add(newColumn);
        }

        dto.Headers = headers;

        // Index 0 is Farvardin and index 11 is Esfand, so the date range spans the whole year;
        // this needs twelve months back.
        List<JalaliMonthModel>? months = new JalaliCalender().GetPersianMonths(year).ToList();
        var farvardinStartDate = months[0].StartDate;
        var esfandEndDate = months[11].EndDate;

        // The list is loaded once into memory, and each per-row sum below filters it instead of
        // querying again.
        var doneServices = await _context.DoneServices
            .Include(x => x.CenterServiceDetail.InsuranceContract)
            .Include(x => x.CenterServiceDetail.ServiceDetail)
            .Include(x => x.Reception).ThenInclude(x=>x.Patient).ThenInclude(x=>x.CenterPatients)
            .Include(d => d.Reception).ThenInclude(r => r.ReceptionPayments)
            .AsNoTracking()
            .AsSplitQuery()
            .OrderByDescending(x => x.CreateDate)
            .Where(x => x.IsDelete == false &&
                        x.Reception.OfficeId == centerInfo.OfficeId &&
                        x.Reception.ClinicId == centerInfo.ClinicId &&
                        x.Reception.ReceptionDate >= farvardinStartDate &&
                        x.Reception.ReceptionDate <= esfandEndDate)
            .ToListAsync();


        // DistinctBy keeps the first item per ServiceDetailId, so with the descending CreateDate
        // order, the newest done service supplies the row's name.
        foreach (var doneService in doneServices.DistinctBy(x=>x.CenterServiceDetail.ServiceDetailId).ToList())
        {
            // The counter restarts on every row, so each key lines up with the same header leaf
            // across all rows.
            int cIndex = 1;
            long total = 0;
            Dictionary<string, string> items = new();

            items.Add($"c-{cIndex}", doneService.CenterServiceDetail.ServiceDetail.GetName());
            cIndex++;

            // Only columns with children produce cells; a childless top column adds none.
            foreach (var column in setting.Columns)
            {
                if (column.HasChildren)
                {
                    foreach (var child in column.Children)
                    {
                        // A child without nested children counts as its own leaf. For example, a
                        // child with two nested children adds two cells, while a plain child adds
                        // one.
                        var leaves = child.HasChildren ? child.Children : new List<DynamicReportSettingDataChildType> { child };
                        foreach (var leafChild in leaves)
                        {
                            // Each sum covers every done service sharing this row's service
                            // detail, not only the distinct one.
                            var sum = CalculateCenterIncomeDetailLeafSum(leafChild, column,
                                doneServices.Where(s => s.CenterServiceDetail.ServiceDetailId ==
                                                        doneService.CenterServiceDetail.ServiceDetailId));
                            total += sum;
                            // The value 1234567 becomes "1,234,567" before its digits turn
                            // Persian.
                            items.Add($"c-{cIndex}", sum.ToString("#,0").ToPersianNumbers());
                            cIndex++;
                        }
                    }
                }
            }

            // The total adds up the raw long sums, not the formatted strings.
            items.Add("row-sum", total.ToString("#,0").ToPersianNumbers());
            
            dto.List.Add(items);
        }

        // This runs only after every row exists; with no done services, the list it receives is
        // empty.
        AddTotalRow(dto.List);

        return dto;
    }
    #endregion
}
