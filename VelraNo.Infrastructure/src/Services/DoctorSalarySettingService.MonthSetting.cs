/*
 * Builds the salary-setting view of one doctor for a given year and month, scoped to the current
 * center. It reads the stored setting with its month items, shift amounts and share participation,
 * then the month's extra payments and deductions. It maps these lists to response DTOs and merges
 * the stored amounts into the full list of monthly salary items. All reads are no-tracking, so
 * nothing is saved.
 */
using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Enums;
using VelraNo.Persistence;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService : IDoctorSalaryService, IScopedDependency
{
    public async Task<GetDoctorSalarySettingResponse> GetDoctorSalarySetting(GetDoctorSalarySettingParams request)
    {
        // Only the request object is checked; its year, month and doctor id are passed on
        // unchecked.
        Ensure.ArgumentNotNull(request, nameof(request));

        // This center id narrows the setting, extra payment and deduction queries through
        // FilterCenter.
        var centerId = _centerService.GetCenterId();

        // Returns null when the doctor has no setting for that year and month; if several match,
        // the first is used. The Includes load the navigations read further down.
        var salarySetting = await _context.DoctorSalarySettings.AsNoTracking()
                                          .Include(x => x.MonthSalary)
                                          .Include(x => x.WorkedShift)
                                          .Include(x => x.ShareParticipation)
                                          .FilterCenter(centerId)
                                          .FirstOrDefaultAsync(x => x.DoctorId == request.DoctorId && x.Year == request.Year && x.Month == request.Month);

        // Extra payments are kept per month, as the update saves them, so only the requested
        // month's rows are read.
        var surplusages = await _context.DoctorSurplusages.AsNoTracking().Include(x => x.Surplusage)
                                        .FilterCenter(centerId)
                                        .Where(x => x.DoctorId == request.DoctorId && !x.IsDelete && x.Year == request.Year && x.Month == request.Month)
                                        .ToListAsync();

        // Unlike the extra payments, the database filter stops at the year; the month is applied
        // after the Persian month lookup below.
        var deductions = await _context.DoctorDeductions.AsNoTracking().Include(x => x.Deduction)
                                       .FilterCenter(centerId)
                                       .Where(x => x.DoctorId == request.DoctorId && !x.IsDelete && x.Year == request.Year)
                                       .ToListAsync();

        // فیلتر کردن جریمه‌های مربوط به ماه در حافظه
        var month = _jalaliCalender.GetPersianMonth(request.Year, request.Month);
        // Deductions are loaded for the whole year and narrowed to one month in memory, by the
        // number of the Persian month. A month outside 1..12 throws in GetPersianMonth above.
        var persianMonth = deductions.Where(d => d.Month == month.MonthNumber)
                                     .ToList();


        // Both lists are mapped to the assistant response types, which the doctor response reuses.
        var surplusageResult = _mapper.Map<List<GetAssistantSurplusageResponse>>(surplusages);
        var deductionsResult = _mapper.Map<List<GetAssistantDeductionResponse>>(persianMonth);
        // Every salary item title is read as a template with Amount 0, so MonthlySalary lists all
        // items even when the doctor has no setting.
        var monthlySalaryItem = await _context.MonthlySalaryItems
                                              .Select(x => new MonthlySalaryItemResponseDto()
                                              {
                                                  Title = x.Title,
                                                  MonthlySalaryItemId = x.Id,
                                                  Amount = 0,
                                              })
                                              .AsNoTracking()
                                              .ToListAsync();

        // When the setting is missing or has no month items, every amount stays 0.
        foreach (var salaryItem in monthlySalaryItem)
        {
            // بررسی امنیت با اضافه کردن یک بررسی برای null
            if (salarySetting?.MonthSalary?.Any() == true)
            {
                // Matches by item id and takes the first stored row. For example, a stored row for
                // item 3 with amount 500 sets item 3 to 500, and items without a row get 0.
                var item = salarySetting.MonthSalary.Find(x => x.MonthlySalaryItemId == salaryItem.MonthlySalaryItemId);
                salaryItem.Amount = item?.Amount ?? 0;
            }
        }

        // With no setting, only the three lists are filled and the remaining fields keep their
        // defaults. With a setting, any missing WorkedShift amounts are reported as 0.
        return salarySetting == null
            ? new GetDoctorSalarySettingResponse
              {
                  Deductions = deductionsResult,
                  Surplusages = surplusageResult,
                  MonthlySalary = monthlySalaryItem
              }
            : new GetDoctorSalarySettingResponse
              {
                  HolidaysIncreasePercent = salarySetting.HolidaysIncreasePercent,
                  HolidaysAmountPerHour = salarySetting.HolidaysAmountPerHour,
                  FixedDailyAmount = salarySetting.FixedDailyAmount,
                  Deductions = deductionsResult,
                  Surplusages = surplusageResult,
                  MonthlySalary = monthlySalaryItem,
                  OvertimeAmountPerHour = salarySetting.OvertimeAmountPerHour,
                  AmountPerHour = salarySetting.AmountPerHour,
                  ShareParticipation = salarySetting.ShareParticipation,
                  WorkedShift = new WorkedShiftAmountDto()
                                {
                                    MorningAmount = salarySetting.WorkedShift?.MorningAmount ?? 0,
                                    EveningAmount = salarySetting.WorkedShift?.EveningAmount ?? 0,
                                    NightAmount = salarySetting.WorkedShift?.NightAmount ?? 0,
                                    NightAmountPerHour = salarySetting.WorkedShift?.NightAmountPerHour ?? 0,
                                    HolidaysAmountPerHour = salarySetting.WorkedShift?.HolidaysAmountPerHour ?? 0
                                }
              };
    }
}
