/*
 * Builds a yearly report response from one stored report setting: header cells from its mapped
 * head columns, child header cells from its mapped child columns, and one list of content cells
 * per head row. Head rows of the reception-info type become one cell per month of the requested
 * Jalali year. Each month cell holds values that CalculateFinalResult computes over the receptions
 * whose service date falls in that month, plus their total. CalculateFinalResult sums reception
 * items grouped by service, and CalculateValue then reads a stored JSON rule to choose the count
 * or the price sum. Queries run through the injected context and are awaited one after another.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Domain.Enums;
using VelraNo.Persistence.Context;
using System.Text.Json;

namespace VelraNo.Infrastructure.Services;

public partial class DynamicReportService(
    ApplicationDbContext dbContext) : IDynamicReportService, IScopedDependency
{
    private readonly ApplicationDbContext dbContext = dbContext;

    /// <summary>
    /// The setting is used without a null check, so settingId must name an existing setting. The
    /// report row, the first by SortId for the year, is only tested for presence, which decides
    /// whether header images are filled.
    /// </summary>
    public async Task<DynamicReportResponse> GetAsync(int year, int settingId)
    {
        var response = new DynamicReportResponse();

        var report = await dbContext.DynamicReport
            .OrderBy(r => r.SortId)
            .FirstOrDefaultAsync(r => r.Year == year);

        var setting = await dbContext.DynamicReportSetting.FirstOrDefaultAsync(s => s.Id == settingId);

        response.Year = year;

        #region set headrs

        var headers = new List<DynamicReportHeaderResponse>();

        // A head column is paired with the head row whose SortId equals the column's Id, and
        // columns with no such row produce no header. The monthlySum and sumYear suffixes use the
        // current Jalali date, not the requested year.
        foreach (var item in setting.HeadColumnsForMapping.OrderBy(p => p.SortId))
        {
            var headDataItem = setting.HeadRows.FirstOrDefault(p => p.SortId == item.Id);
            if (headDataItem == null)
                continue;

            var header = new DynamicReportHeaderResponse
            {
                Title = item.FieldId == "monthlySum"
                    ? $"{item.Title} - {JalaliDate.Now.Year}/{JalaliDate.Now.Month}"
                    : item.FieldId == "sumYear" ? $"{item.Title} - {JalaliDate.Now.Year}" : item.Title,
                Color = item.Color,
                Width = item.Width,
                Position = "center",
                Sortable = true
            };

            // With no report for the year, Image is left at its default for every header.
            if (report != null)
            {
                HtmlToOpenXml.HtmlConverter tt = new();

                switch (headDataItem.Type)
                {
                    case DynamicReportSettingDataHeadType.Html:
                        // The HTML is run through the converter, and the data of the first image
                        // it yields becomes the header image; a null HtmlData is converted as
                        // empty text, and with no image the header gets null.
                        var htmlColor = await tt.ConvertHTML(headDataItem.HtmlData ?? "");
                        header.Image = htmlColor.Images.FirstOrDefault()?.ImageData;
                        break;

                    case DynamicReportSettingDataHeadType.Image:
                        header.Image = headDataItem.ImageData;
                        break;

                    default:
                        header.Image = null;
                        break;
                }
            }
            headers.Add(header);
        }

        // OrderBy is stable, so headers with equal SortId keep the head-column order built by the
        // loop above.
        response.Headers = [.. headers.OrderBy(h => h.SortId)];

        #endregion


        #region set child header

        // Child headers pair columns with child rows by the same SortId-to-Id rule as the headers.
        // Only monthlySum gets a date suffix here. A tooltip header is visible only when
        // ShowOnRoles is not blank and the current role is ADMIN or appears as a substring of
        // ShowOnRoles, so a blank ShowOnRoles hides it even from ADMIN.
        var childHeaders = (from childHeaderItem in setting.ChildColumnsForMapping.OrderBy(p => p.SortId)
                            let childHeader = setting.ChildRow.FirstOrDefault(p => p.SortId == childHeaderItem.Id)
                            where childHeader != null
                            select new DynamicReportChildHeaderResponse
                            {
                                Title = childHeaderItem.FieldId == "monthlySum" ? $"{childHeaderItem.Title} - {JalaliDate.Now.Year}/{JalaliDate.Now.Month}" : childHeaderItem.Title,
                                Width = childHeaderItem.Width,
                                Sortable = false,
                                ShowTooltip = childHeaderItem.ShowTooltip,
                                TooltipHeaders = childHeaderItem.TooltipHeaders.Select(t => new DynamicReportTitleResponse
                                {
                                    Text = t.Text,
                                    FieldId = t.FieldId,
                                    Expression = t.Expression,
                                    Visible = !string.IsNullOrWhiteSpace(t.ShowOnRoles) && (Permission.CurrentRole == "ADMIN" || t.ShowOnRoles.Contains(Permission.CurrentRole)),
                                    ShowOnRoles = t.ShowOnRoles
                                }).ToList(),
                            }).ToList();

        response.ChildHeaders = [.. childHeaders.OrderBy(h => h.SortId)];

        #endregion

        #region set Data

        var contentList = new List<List<DynamicReportItemResponse>>();
        // The query is deferred: it matches receptions whose Shamsi date text starts with the
        // year's digits, each month narrows it further, and it only runs inside
        // CalculateFinalResult.
        var contents = dbContext.Reception.Where(r => r.ProvidingServicesDate.Shamsi.StartsWith(year.ToString()));

        // Head rows are taken in stored order, unlike the headers, and each one adds exactly one
        // inner list to Contents.
        foreach (var item in setting.HeadRows)
        {
            var contentResponse = new List<DynamicReportItemResponse>();

            if (item.Type == DynamicReportSettingDataHeadType.ReceptionInfo)
            {
                foreach (var month in JalaliDate.GetMonths(year))
                {
                    var monthList = new Dictionary<long, string>();

                    // The month bounds become Shamsi strings with the slashes removed, so a
                    // yyyy/mm/dd date turns into the number yyyymmdd and can be compared with
                    // ShamsiNo; both bounds are inclusive.
                    var from = JalaliDateFormatter.GetShamsiDate(month.CalcDateFrom).Replace("/", "").ToLong();
                    var to = JalaliDateFormatter.GetShamsiDate(month.CalcDateTo).Replace("/", "").ToLong();

                    var childContents = contents.Where(r => r.ProvidingServicesDate.ShamsiNo >= from && r.ProvidingServicesDate.ShamsiNo <= to);

                    foreach (var childItem in setting.ChildRow.OrderBy(r => r.SortId))
                    {
                        foreach (var childData in childItem.Data.OrderBy(r => r.SortId))
                        {
                            // Every child data item of every month makes a separate call, each
                            // with its own pattern lookup and two aggregate queries.
                            var reportFecthData = await CalculateFinalResult(dbContext, childContents, childData.Code);

                            // The value under the highest key of Results is taken; if Results is
                            // empty, LastOrDefault yields 0.
                            decimal result = reportFecthData.Results.OrderBy(r => r.Key).Select(r => r.Value).LastOrDefault();

                            // Each child data item of every child row is added under its own
                            // key, month.CalcDateFrom offset by the number of values already
                            // stored, so a month holds one calculated value per item in order.
                            monthList.Add(month.CalcDateFrom + monthList.Count, result.ToString());
                        }
                    }

                    // The month total is parsed back from the stored strings and kept under
                    // long.MaxValue, which sorts after every date-based key.
                    var tt = monthList.Sum(r => r.Value.FixNumber().ToDecimal());
                    monthList.Add(long.MaxValue, tt.ToString());
                    // The month cell takes width, position and color from the row's first item,
                    // falling back to the row width and a centered position, and its Data holds
                    // only the item with the lowest Id.
                    contentResponse.Add(new DynamicReportItemResponse
                    {
                        Type = DynamicReportSettingDataChildType.CalculatedItem,
                        Title = JalaliDateFormatter.GetMonthName(month.Month),
                        Width = item.Items.FirstOrDefault()?.Width ?? item.Width,
                        Position = item.Items.FirstOrDefault()?.Position?.ToString() ?? AttributeHelper.GetDisplayName(CellPosition.Center),
                        Color = item.Items.FirstOrDefault()?.Color,
                        MonthItems = monthList,
                        Data = item.Items.OrderBy(val => val.Id).Take(1).Select(val => new DynamicReportItemDataResponse
                        {
                            Value = val,
                            ShowAverage = val.ShowAverage,
                            ShowToolTip = val.ShowToolTip
                        }).ToList()
                    });
                }
            }
            else
            {
                // Rows of other types yield a single cell whose Title carries HtmlData, ImageData
                // or Text by type, and whose Data lists all items by Id.
                switch (item.Type)
                {
                    case DynamicReportSettingDataHeadType.Html:
                        {
                            contentResponse.Add(new DynamicReportItemResponse
                            {
                                Type = item.Type,
                                Title = item.HtmlData,
                                Width = item.Items.FirstOrDefault()?.Width ?? item.Width,
                                Position = item.Items.FirstOrDefault()?.Position?.ToString() ?? AttributeHelper.GetDisplayName(CellPosition.Center),
                                Color = item.Items.FirstOrDefault()?.Color,
                                Data = item.Items.OrderBy(val => val.Id).Select(val =>
                                {
                                    return new DynamicReportItemDataResponse
                                    {
                                        Value = val,
                                        ShowAverage = val.ShowAverage,
                                        ShowToolTip = val.ShowToolTip
                                    };
                                }).ToList()
                            });

                            break;
                        }
                    case DynamicReportSettingDataHeadType.Image:
                        {
                            contentResponse.Add(new DynamicReportItemResponse
                            {
                                Type = item.Type,
                                Title = item.ImageData,
                                Width = item.Items.FirstOrDefault()?.Width ?? item.Width,
                                Position = item.Items.FirstOrDefault()?.Position?.ToString() ?? AttributeHelper.GetDisplayName(CellPosition.Center),
                                Color = item.Items.FirstOrDefault()?.Color,
                                Data = item.Items.OrderBy(val => val.Id).Select(val => new DynamicReportItemDataResponse
                                {
                                    Value = val,
                                    ShowAverage = val.ShowAverage,
                                    ShowToolTip = val.ShowToolTip
                                }).ToList()
                            });

                            break;
                        }
                    default:
                        {
                            contentResponse.Add(new DynamicReportItemResponse
                            {
                                Type = item.Type,
                                Title = item.Text,
                                Width = item.Items.FirstOrDefault()?.Width ?? item.Width,
                                Position = item.Items.FirstOrDefault()?.Position?.ToString() ?? AttributeHelper.GetDisplayName(CellPosition.Center),
                                Color = item.Items.FirstOrDefault()?.Color,
                                Data = item.Items.OrderBy(val => val.Id).Select(val => new DynamicReportItemDataResponse
                                {
                                    Value = val,
                                    ShowAverage = val.ShowAverage,
                                    ShowToolTip = val.ShowToolTip
                                }).ToList()
                            });

                            break;
                        }
                }
            }
            contentList.Add(contentResponse);
        }

        response.Contents = contentList;

        #endregion

        return response;
    }

    /// <summary>
    /// Computes a count and a price sum over the given receptions, then stores the pattern's chosen
    /// value under key 0 of Results when a pattern with this code exists. With no pattern, Results
    /// keeps whatever the DTO starts with.
    /// </summary>
    private static async Task<ReportSummaryDto> CalculateFinalResult(
       ApplicationDbContext context,
       IQueryable<Reception> contents,
       string code)
    {
        var pattern = await context.FinalReportResultPattern.FirstOrDefaultAsync(r => r.Code == code);
        var result = new ReportSummaryDto();

        // Items are grouped by their service so each group contributes the service price once with
        // the summed count; for example, counts 2 and 3 of a service priced 50 give a count of 5
        // and a price of 250.
        var groupedData = contents.SelectMany(r => r.Items)
            .GroupBy(i => i.Service)
            .Select(g => new
            {
                Price = g.Key.Price,
                TotalCount = g.Sum(x => x.Count)
            });

        // The two sums are separate database queries over the same grouped query.
        result.TotalCount = groupedData.Sum(g => g.TotalCount);
        result.TotalPrice = groupedData.Sum(g => g.TotalCount * g.Price);

        if (pattern != null)
        {
            var calcValue = CalculateValue(pattern.CalculationRules, result);
            result.Results[0] = calcValue;
        }

        return result ?? new ReportSummaryDto
        {
            TotalCount = 0,
            TotalPrice = 0,
            Results = new Dictionary<int, decimal>
            {
                [0] = 0
            }
        };
    }

    /// <summary>
    /// Deserializes the pattern's rule JSON and returns the total count, using 0 when it is null,
    /// for sum_count, or the total price for sum_price. Any other calculation type throws, and that
    /// exception propagates out of GetAsync.
    /// </summary>
    private static decimal CalculateValue(string calcJson, ReportSummaryDto result)
    {
        var calc = JsonSerializer.Deserialize<CalcRule>(calcJson);
        if (calc == null || result == null)
            return 0;

        switch (calc.CalculationType)
        {
            case "sum_count":
                return result.TotalCount ?? 0;

            case "sum_price":
                return result.TotalPrice;

            default:
                throw new InvalidOperationException($"Unknown calculation type: {calc.CalculationType}");
        }
    }
}
