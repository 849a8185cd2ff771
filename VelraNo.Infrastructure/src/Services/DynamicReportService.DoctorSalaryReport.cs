/*
 * Builds a one-year doctor salary report from a report template and a chosen setting. First the
 * header tree is built from the template's columns, with titles taken from the matching setting
 * columns. Then the center's done services for the year are loaded once, in memory. For each
 * distinct doctor, a row is filled with one summed amount per leaf column of the setting, computed
 * by CalculateDoctorSalaryLeafSum. Finally AddTotalRow runs over the finished list.
 */
using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Domain.Enums;
using VelraNo.Shared.AppEnums;
using Dapper;
using VelraNo.Services.Dto.Requests;
using System.Linq;
using System.Linq.Expressions;

namespace VelraNo.Infrastructure.Services;
public partial class DynamicReportService : IDynamicReportService, IScopedDependency
{
    /// <summary>
    /// Returns an empty response, with no headers or rows, when either the CalculateDoctorSalaryV2
    /// template or the setting with settingId of that type is not found.
    /// </summary>
    public async Task<DynamicReportResponse> DoctorSalaryReportAsync(int year, int settingId)
    {
        var centerInfo = _centerService.GetCenterId();

        var report = await _context.DynamicReports.AsNoTracking()
            .Include(x => x.Columns)
            .ThenInclude(c => c.Children)
            .FirstOrDefaultAsync(x => x.ReportType == DynamicReportType.CalculateDoctorSalaryV2);

        if (report == null)
            return new DynamicReportResponse();

        var setting = await _context.DynamicReportSettings.AsNoTracking()
            .Include(x => x.Columns)
            .ThenInclude(c => c.Children)
            .FirstOrDefaultAsync(x => x.Id == settingId && x.ReportType == DynamicReportType.CalculateDoctorSalaryV2);

        if (setting == null)
            return new DynamicReportResponse();

        // The setting's title wins unless it is null, empty or whitespace, in which case the
        // template's title is used.
        var result = new DynamicReportResponse
        {
            Title = !string.IsNullOrWhiteSpace(setting.ReportTitle) ? setting.ReportTitle : report.Title,
            Headers = []
        };
        foreach (var head in report.Columns)
        {
            // Setting columns are matched to template columns by Id, and an unmatched column
            // leaves settingHead null.
            var settingHead = setting.Columns.FirstOrDefault(x => x.Id == head.Id);

            // A Preliminary template column shows its own text. Otherwise a setting with two or
            // more Values shows the setting's Text, or empty if Text is null. With zero or one
            // value, or no matching setting column, the title is looked up from the column type
            // and the setting's Values, which may be null.
            var headRow = new DynamicReportHeaderResponse
            {
                Title = head.ColumnType == DynamicReportHeadColumnType.Preliminary
                        ? head.Text
                        : (settingHead?.Values?.Length > 1
                            ? settingHead?.Text ?? string.Empty
                            : await GetHeadColumnTitleAsync(head.ColumnType, settingHead?.Values)),
                Width = head.Width,
                BackgroundColor = head.BackgroundColor,
                Color = head.Color
            };

            if (head.Children?.Any() == true)
            {
                foreach (var child in head.Children)
                {
                    // When the head has no matching setting column, settingHead is null, so
                    // settingChild and every nested setting lookup below are null too.
                    var settingChild = settingHead?.Children.FirstOrDefault(x => x.Id == child.Id);

                    // Here the Preliminary test and the type used for the lookup come from the
                    // setting child first. The lookup falls back to the template child's type only
                    // when no setting child matches.
                    var childTitle = settingChild?.ColumnType == DynamicReportChildColumnType.Preliminary
                            ? settingChild.Text
                            : (settingChild?.Values?.Length > 1 ? settingChild?.Text ?? string.Empty
                                : await GetChildColumnTitleAsync(settingChild?.ColumnType ?? child.ColumnType, settingChild?.Values));

                    var childHeadRow = new DynamicReportChildHeaderResponse
                    {
                        Title = childTitle,
                        Width = child.Width,
                        BackgroundColor = child.BackgroundColor,
                        Color = child.Color
                    };

                    // nested children
                    if (child.Children?.Any() == true)
                    {
                        foreach (var nested in child.Children)
                        {
                            var settingNested = settingChild?.Children.FirstOrDefault(x => x.Id == nested.Id);

                            var nestedChildHeadRow = new DynamicReportChildHeaderResponse
                            {
                                Title = settingNested?.Values?.Length > 1 ? settingNested.Text
                                            : await GetChildColumnTitleAsync(nested.ColumnType, settingNested?.Values),
                                Width = nested.Width,
                                BackgroundColor = nested.BackgroundColor,
                                Color = nested.Color
                            };

                            childHeadRow.Children.Add(nestedChildHeadRow);
                        }
                    }

                    headRow.Children.Add(childHeadRow);
                }
            }

            result.Headers.Add(headRow);
        }

        var cal = new JalaliCalender();
        // Only the first and twelfth entries are read, so the list must hold at least twelve
        // months for the year.
        var months = cal.GetPersianMonths(year).ToList();
        var farvardinStartDate = months[0].StartDate;
        var esfandEndDate = months[11].EndDate;

        // Loads the current office's and clinic's non-deleted services whose reception date falls
        // inclusively in the year, newest first. AsSplitQuery sends the many includes as separate
        // SQL queries instead of one large join.
        var doneServices = await _context.DoneServices
            .AsNoTracking()
            .OrderByDescending(x => x.CreateDate)
            .Include(x => x.CenterServiceDetail.InsuranceContract)
            .Include(x => x.CenterServiceDetail.ServiceDetail)
            .Include(x => x.Reception)
            .ThenInclude(x => x.Patient)
            .ThenInclude(x => x.CenterPatients)
            .Include(d => d.Reception)
            .ThenInclude(r => r.ReceptionPayments)
            .Include(d => d.DoneServiceUsers)
            .ThenInclude(du => du.Doctor)
            .ThenInclude(x => x.User)
            .AsSplitQuery()
            .Where(x =>
                !x.IsDelete
                && x.Reception.OfficeId == centerInfo.OfficeId
                && x.Reception.ClinicId == centerInfo.ClinicId
                && x.Reception.ReceptionDate >= farvardinStartDate
                && x.Reception.ReceptionDate <= esfandEndDate)
            .ToListAsync();

        // collect distinct doctors referenced by doneServices
        var doctors = doneServices
            .SelectMany(x => x.DoneServiceUsers.Where(d => d.DoctorId.HasValue))
            .Select(x =>
            {
                // The null-forgiving operators rely on the HasValue filter above and on Doctor
                // being loaded by the Include chain.
                return new IdNamePair<int, string>(x.DoctorId!.Value, x.Doctor!.GetFullName());
            })
            .DistinctBy(x => x.Id)
            .ToList();

        foreach (var doctor in doctors)
        {
            // Row keys are positional: c-1 holds the doctor's name and c-2 onward hold one amount
            // per leaf. For example, a head with one plain child and one child with three nested
            // columns yields c-2 through c-5.
            int index = 1;
            long rowSum = 0;
            var row = new Dictionary<string, string> { { $"c-{index}", doctor.FullName } };
            index++;
            // Leaf columns follow the setting's column order, and heads without children add no
            // cells.
            foreach (var head in setting.Columns)
            {
                if (!head.HasChildren)
                    continue;

                foreach (var child in head.Children)
                {
                    // A child with no nested columns is treated as its own single leaf.
                    var targetChildren = child.HasChildren ? child.Children : [child];

                    foreach (var ch in targetChildren)
                    {
                        // Only services where this doctor is among the service users are passed
                        // in, filtered lazily from the already loaded list.
                        var sum = await CalculateDoctorSalaryLeafSum(ch, head, doneServices.Where(doneService =>
                                    doneService.DoneServiceUsers.Any(x => x.DoctorId == doctor.Id)), doctor.Id);

                        rowSum += sum;
                        // The format groups thousands with no decimals, so 1234567 becomes
                        // "1,234,567" before the digits are converted to Persian numerals.
                        row.Add($"c-{index}", PersianNumbersUtils.ToPersianNumbers(sum.ToString("#,0")));
                        index++;
                    }
                }
            }
            // rowSum is the raw total of every leaf amount in this row, formatted the same way.
            row.Add("row-sum", PersianNumbersUtils.ToPersianNumbers(rowSum.ToString("#,0")));
            result.List.Add(row);
        }

        // Runs once, after every doctor row has been added.
        AddTotalRow(result.List);

        return result;
    }
}
