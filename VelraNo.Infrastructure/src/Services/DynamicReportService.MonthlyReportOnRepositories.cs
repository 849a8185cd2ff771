/*
 * Builds a monthly dynamic report for one report setting. It loads the setting, reuses or creates
 * the stored report for the given Jalali year and month, and runs generation only while that
 * report is not marked completed. It returns the report with its column headers and, for financial
 * settings, a sales total. Header building and result generation both walk the setting's
 * DataHeadTypes and then its DataChildTypes in the same order.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Constants;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Utils;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DynamicReport;
using System.Text.Json;

namespace VelraNo.Infrastructure.Services;
public partial class DynamicReportService(
    IReceptionRepository _receptionRepository,
    IDynamicReportRepository _dynamicReportRepository,
    IDynamicReportSettingRepository _dynamicReportSettingRepository) : IDynamicReportService, IScopedDependency
{
    public async Task<DynamicReportResponse> ConstructDynamicReportAsync(int settingId, int year, int month)
    {
        var settingResult = await _dynamicReportSettingRepository.GetByIdAsync(settingId);

        // A missing setting is treated as a client error and surfaces as a 400 with the
        // setting-not-exist message.
        var setting = settingResult ?? throw new ClientSideException(AppMessageConstant.DynamicReportSettingNotExist, StatusCodes.Status400BadRequest);

        var report = await GetOrCreateReportAsync(setting, year, month);

        await EnsureResultsAreGeneratedAsync(setting, report);

        return new DynamicReportResponse()
        {
            DynamicReport = report,
            DynamicReportHeaders = BuildHeaders(setting),
            Total = setting.Type switch
            {
                DynamicReportType.Financial => await GetTotal(setting),
                _ => 0
            }
        };
    }

    private async Task<DynamicReport> GetOrCreateReportAsync(DynamicReportSetting setting, int year, int month)
    {
        // The lookup uses the setting id plus year and month, so repeated calls for the same month
        // reuse one stored report.
        var report = await _dynamicReportRepository.GetByMonthAsync(setting.Id, year, month);
        if (report is not null)
        {
            return report;
        }

        var newReport = new DynamicReport
        {
            DynamicReportSettingId = setting.Id,
            JalaliYear = year,
            JalaliMonth = month,
            CreatedAt = DateTime.UtcNow
        };

        // The new report is saved at once, so it exists as a stored row before any results are
        // generated for it.
        _dynamicReportRepository.Add(newReport);
        await _dynamicReportRepository.SaveChangesAsync();
        return newReport;
    }

    private async Task EnsureResultsAreGeneratedAsync(DynamicReportSetting setting, DynamicReport report)
    {
        // Generation is skipped for a report whose id is still 0 or one already marked completed,
        // so a finished month is not generated again.
        if (report.Id == 0 || report.IsCompleted)
        {
            return;
        }
        await GenerateResultAsync(setting, report);
        // If GenerateResultAsync throws, this line is never reached and the report stays
        // incomplete, so a later call runs generation again.
        report.IsCompleted = true; // فقط وقتی که تولید موفقیت آمیز بود
        _dynamicReportRepository.Add(report);
        await _dynamicReportRepository.SaveChangesAsync();
    }


    private async Task GenerateResultAsync(DynamicReportSetting setting, DynamicReport report)
    {
        // The Jalali year and month are turned into a start and end date, which limit the
        // receptions read for this report.
        var timeRange = DynamicReportUtils.GetTimeRange(report.JalaliYear, report.JalaliMonth);

        var receptions = _receptionRepository.GetFiltredByDate(timeRange.StartDate, timeRange.EndDate);

        int rowNumber = 0;
        int columnNumber = 0;

        foreach (var rosource in setting.DataHeadTypes)
        {

            // A header entry produces no cells; it only resets the column counter and moves to the
            // next row.
            if (rosource.Type == DynamicReportSettingDataHeadTypeEnum.Header)
            {
                columnNumber = 0;
                rowNumber++;
                continue;
            }


            foreach (var child in setting.DataChildTypes)
            {
                columnNumber = 0;
                columnNumber++;

                // Each cell applies the row's conditions and then the child column's conditions,
                // so a reception is counted only when it matches both.
                var condition = DynamicReportUtils.GetPredicate<Reception>(rosource.Conditions);
                var rc = receptions.Where(condition).AsQueryable();

                long q;
                var condition2 = DynamicReportUtils.GetPredicate<Reception>(child.Conditions);
                q = await rc.Where(condition2).LongCountAsync();
            }
            rowNumber++;
        }
    }

    private static List<DynamicReportHeaderResponse> BuildHeaders(DynamicReportSetting setting)
    {
        var headers = new List<DynamicReportHeaderResponse>();

        foreach (var headType in setting.DataHeadTypes)
        {
            DynamicReportHeaderResponse header;

            // A header entry gets a single child header that repeats its own title.
            if (headType.Type == DynamicReportSettingDataHeadTypeEnum.Header)
            {
                header = new DynamicReportHeaderResponse
                {
                    Title = headType.Title,
                    ChildHeaders = [new DynamicReportChildHeaderResponse
                {
                    Title = headType.Title,
                }],
                };


                headers.Add(header);

                continue;
            }

            header = new DynamicReportHeaderResponse
            {
                Title = headType.Title,
                ChildHeaders = [],
            };

            // Any other entry gets one child header per child type, in setting order; for example,
            // two child types titled A and B give two child headers under that row's title.
            foreach (var childType in setting.DataChildTypes)
            {
                header.ChildHeaders.Add(new DynamicReportChildHeaderResponse
                {
                    Title = childType.Title,
                });
            }
            headers.Add(header);
        }

        return headers;
    }

    private async Task<long> GetTotal(DynamicReportSetting setting)
    {
        // A slug such as "x,y" becomes the list ["x","y"]; a null slug gives a null list.
        var channel = setting.ChannelSlug?.Split(",")?.ToList();

        List<int>? centerId = null;

        // Dividing by 1000 uses integer division, which truncates: 12,345,678 becomes 12,345. The
        // center filter is always passed as null.
        return await _receptionRepository.GetSaleAmountBySlugAsync(setting.JalaliFromYear, setting.JalaliToYear,
            setting.JalaliFromMonth, setting.JalaliToMonth, null, centerId, channel, setting.ExcludedServices?.Split(",")?.ToList()) / 1000;
    }
}
