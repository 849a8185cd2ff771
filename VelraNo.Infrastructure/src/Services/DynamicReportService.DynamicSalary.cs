/*
 * Builds a yearly per-doctor salary report from the DynamicSalary report template and one chosen
 * setting. The template's column tree drives header order and styling, and titles come from the
 * setting column matched by Id when one exists. Services done for the current office and clinic
 * within the Jalali year are loaded once, distinct doctors are drawn from them, and each doctor
 * gets one row of leaf-column amounts from CalculateDoctorSalaryLeafSum plus a row total.
 * AddTotalRow runs only after every doctor row is in the list.
 */
using DNTPersianUtils.Core;
using HtmlAgilityPack;
using HtmlToOpenXml;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.EntityFrameworkCore;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class DynamicReportService : IDynamicReportService, IScopedDependency
{
    public async Task<DynamicReportResponse> GetDynamicSalaryReportAsync(byte settingId, int year = 1404)
    {
        // The office and clinic ids read here scope the service query further down.
        var centerInfo = _centerService.GetCenterId();

        var dynamicReport = await _context.DynamicReports
            .AsNoTracking()
            .Include(x => x.Columns)
            .ThenInclude(c => c.Children)
            .FirstOrDefaultAsync(x => x.ReportType == DynamicReportType.DynamicSalary);

        // A missing template or setting returns an empty response instead of throwing.
        if (dynamicReport is null)
            return new DynamicReportResponse();

        // انتخاب الگوی گزارش موردنظر از جدول DynamicReportSetting
        var dynamicReportSetting = await _context.DynamicReportSettings
            .AsNoTracking()
            .Include(x => x.Columns)
            .ThenInclude(c => c.Children)
            .FirstOrDefaultAsync(x => x.Id == settingId && x.ReportType == DynamicReportType.DynamicSalary);

        if (dynamicReportSetting is null)
            return new DynamicReportResponse();

        // تبدیل شده‌ی گزارش پویا (DynamicReport) به فرمت مورد نیاز خروجی
        var result = new DynamicReportResponse
        {
            Title = !string.IsNullOrWhiteSpace(dynamicReportSetting.ReportTitle)
                ? dynamicReportSetting.ReportTitle
                : dynamicReport.Title,
            Headers = []
        };
        // Headers follow the template's columns. A matching setting column may be absent, so every
        // setting lookup below tolerates null.
        foreach (var head in dynamicReport.Columns)
        {
            // پیدا کردن ستون مربوط به سطر اول سربرگ
            var settingDataHead = dynamicReportSetting.Columns.FirstOrDefault(x => x.Id == head.Id);

            // Title precedence is as follows. A Custom template column keeps its own text. A
            // setting column with more than one value uses the setting's text. Otherwise the title
            // is resolved from the column type and the setting's values, which may be null.
            var headerResponse = new DynamicReportHeaderResponse
            {
                // پیدا کردن عنوان ستون
                Title = head.ColumnType == DynamicReportHeadColumnType.Custom ? head.Text :
                    settingDataHead is { Values.Length: > 1 } ?
                        settingDataHead?.Text ?? string.Empty :
                        await GetHeadColumnTitleAsync(head.ColumnType, settingDataHead?.Values),
                Width = head.Width,
                BackgroundColor = head.BackgroundColor,
                Color = head.Color
            };

            if (head.Children?.Any() is true)
                foreach (var c in head.Children)
                {
                    var settingDataChild = settingDataHead?.Children.FirstOrDefault(x => x.Id == c.Id);

                    // For children, the Custom check reads the setting column's type. When the
                    // setting has no match, the template child's type is passed to the title
                    // resolver instead.
                    var childHeaderResponse = new DynamicReportChildHeaderResponse()
                    {
                        // پیدا کردن عنوان ستون
                        Title = settingDataChild?.ColumnType == DynamicReportChildColumnType.Custom ? settingDataChild.Text :
                            settingDataChild is { Values.Length: > 1 } ?
                                settingDataChild?.Text ?? string.Empty :
                                await GetChildColumnTitleAsync(settingDataChild?.ColumnType ?? c.ColumnType, settingDataChild?.Values),
                        Width = c.Width,
                        BackgroundColor = c.BackgroundColor,
                        Color = c.Color
                    };

                    headerResponse.Children.Add(childHeaderResponse);

                    if (c.Children?.Any() is true)
                        foreach (var nested in c.Children)
                        {
                            var settingDataNestedChild =
                                settingDataChild?.Children.FirstOrDefault(x => x.Id == nested.Id);

                            // Nested columns have no Custom check. Their title is resolved from
                            // the template column's type unless the setting column has more than
                            // one value.
                            var nestedHeaderResponse = new DynamicReportChildHeaderResponse()
                            {
                                Title = settingDataNestedChild is { Values.Length: > 1 } ?
                                        settingDataNestedChild.Text :
                                        await GetChildColumnTitleAsync(nested.ColumnType, settingDataNestedChild?.Values),
                                Width = nested.Width,
                                BackgroundColor = nested.BackgroundColor,
                                Color = nested.Color
                            };

                            childHeaderResponse.Children.Add(nestedHeaderResponse);
                        }
                }
            result.Headers.Add(headerResponse);
        }

        // The date range runs from the start of the first Jalali month to the end of the twelfth
        // month of the given year, inclusive at both ends.
        var months = new JalaliCalender().GetPersianMonths(year).ToList();
        var farvardinStartDate = months[0].StartDate;
        var esfandEndDate = months[11].EndDate;

        // دریافت لیست ارائه خدمت‌ها در بازه زمانی سال مالی
        var doneServices = await _context
            .DoneServices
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
            .OrderByDescending(x => x.CreateDate)
            .AsNoTracking()
            .AsSplitQuery()
            .Where(x => !x.IsDelete && x.Reception.OfficeId == centerInfo.OfficeId &&
                        x.Reception.ClinicId == centerInfo.ClinicId &&
                        x.Reception.ReceptionDate >= farvardinStartDate &&
                        x.Reception.ReceptionDate <= esfandEndDate)
            .ToListAsync();

        // استخراج لیست پزشکان
        var doctorList = doneServices.SelectMany(x => x.DoneServiceUsers.Where(d => d.DoctorId is not null))
            .Select(x => new { Id = x.DoctorId!.Value, FullName = x.Doctor!.GetFullName() })
            .DistinctBy(x => x.Id)
            .ToList();

        // Doctors are distinct by Id, so a doctor gets one row however many services list them.
        foreach (var doctor in doctorList)
        {
            // Column keys are positional. c-1 holds the name and each leaf takes the next number
            // in the setting's column order. For example, a head with child A (no children) and
            // child B (nested B1, B2) gives c-2 for A, c-3 for B1 and c-4 for B2.
            var c = 1;
            long doctorTotal = 0;
            var doctorValues = new Dictionary<string, string> { { $"c-{c}", doctor.FullName } };
            c++;

            foreach (var head in dynamicReportSetting.Columns)
            {
                // Heads without children contribute no value columns.
                if (!head.HasChildren)
                    continue;

                foreach (var child in head.Children)
                {
                    // A child with no nested columns is treated as its own single leaf.
                    var leaves = child.HasChildren ? child.Children : [child];
                    foreach (var ch in leaves)
                    {
                        // The Where is deferred, so the doctor filter over the loaded services
                        // runs again for each leaf. Only services whose users include this doctor
                        // are passed.
                        var doctorSalary =
                            await CalculateDoctorSalaryLeafSum(ch, head,
                                doneServices.Where(x => x.DoneServiceUsers.Any(du => du.DoctorId == doctor.Id)),
                                doctor.Id);
                        doctorTotal += doctorSalary;
                        // Amounts get thousands separators and Persian digits. For example,
                        // 1250000 becomes 1,250,000 written in Persian numerals.
                        doctorValues.Add($"c-{c}", (doctorSalary).ToString("#,0").ToPersianNumbers());
                        c++;
                    }
                }
            }
            // row-sum is the total of this doctor's leaf amounts, summed as a long before
            // formatting.
            doctorValues.Add("row-sum", doctorTotal.ToString("#,0").ToPersianNumbers());
            result.List.Add(doctorValues);
        }

        // This runs after the doctor loop, so it sees the complete list of doctor rows.
        AddTotalRow(result.List);

        return result;
    }
}
