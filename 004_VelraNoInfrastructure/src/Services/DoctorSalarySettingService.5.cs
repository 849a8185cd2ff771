using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.DoctorDeductions;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.DoctorSurplusage;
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
        // A null request throws before anything is queried.
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerId = _centerProvider.GetCenterId();

        var salarySetting = await _context.DoctorSalarySettings.AsNoTracking()
                                          .Include(x => x.MonthSalary)
                                          .Include(x => x.WorkedShift)
                                          .Include(x => x.ShareParticipation)
                                          .FilterCenter(centerId)
                                          .FirstOrDefaultAsync(x => x.DoctorId == request.DoctorId && x.Year == request.Year && x.Month == request.Month);

        // Unlike deductions, extra payments are kept for the whole year and are not narrowed to
        // the requested month.
        var surplusages = await _context.DoctorSurplusages.AsNoTracking().Include(x => x.Surplusage)
                                        .FilterCenter(centerId)
                                        .Where(x => x.DoctorId == request.DoctorId && !x.IsDelete && x.Year == request.Year)
                                        .ToListAsync();

        var deductions = await _context.DoctorDeductions.AsNoTracking().Include(x => x.Deduction)
                                       .FilterCenter(centerId)
                                       .Where(x => x.DoctorId == request.DoctorId && !x.IsDelete && x.Year == request.Year)
                                       .ToListAsync();

        // فیلتر کردن جریمه‌های مربوط به ماه در حافظه
        var month = _generalService.GetPersianMonth(request.Year, request.Month);
        // Deductions are loaded for the whole year and narrowed to one month in memory, because
        // the stored Month is compared against a name from PersianMonthConverter.PersianMonths
        // rather than the request's month number. A month the general service returns that is not
        // a key of that dictionary throws here.
        var persianMonth = deductions.Where(d => d.Month == PersianMonthConverter.PersianMonths[month])
                                     .ToList();


        var surplusageResult = _mapper.Map<List<GetDoctorSurplusageResponse>>(surplusages);
        var deductionsResult = _mapper.Map<List<GetDoctorDeductionResponse>>(persianMonth);
        // This query has no FilterCenter, so the pay item titles are shared across all centers.
        var monthlySalaryItem = await _context.MonthlySalaryItems
                                              .Select(x => new MonthlySalaryItemResponseDto()
                                              {
                                                  Title = x.Title,
                                                  MonthlySalaryItemId = x.Id,
                                                  Amount = 0,
                                              })
                                              .AsNoTracking()
                                              .ToListAsync();

        // Every pay item defined in the table is returned, with Amount 0 unless the doctor's
        // setting has a matching row. The UI therefore always gets the full list, even for a
        // doctor with no stored setting.
        foreach (var salaryItem in monthlySalaryItem)
        {
            // بررسی امنیت با اضافه کردن یک بررسی برای null
            if (salarySetting?.MonthSalary?.Any() == true)
            {
                // Find is a linear search per item, so this loop costs items × settings. If two
                // setting rows share an item id, only the first one counts.
                var item = salarySetting.MonthSalary.Find(x => x.MonthlySalaryItemId == salaryItem.MonthlySalaryItemId);
                salaryItem.Amount = item?.Amount ?? 0;
            }
        }

        // When no setting exists for this doctor, year and month, the rates stay at their
        // defaults, and WorkedShift and ShareParticipation are left unset rather than zeroed.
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
                  ShareParticipation = _mapper.Map<SalaryShareParticipationDto>(salarySetting.ShareParticipation),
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

    public async Task<GetDoctorSalarySummary> GetDoctorSalarySummary(GetDoctorSalarySummaryRequest request)
    {
        // Only executive doctors are summarised, and this query is not filtered by center.
        var doctors = await _context.Doctors.Where(x => x.DoctorType == EmployeeStatus.Executive)
                                    .Select(x => new { x.Id, Name = x.FirstName + " " + x.LastName })
                                    .ToListAsync();

        // Each doctor makes two awaited calls one after another, so the time grows with the number
        // of executive doctors.
        foreach (var doc in doctors)
        {
            var summary = new GetDoctorSalarySummary
                          {
                              DoctorName = doc.Name,
                          };

            // The receipt and the service amount are computed per doctor, but neither they nor the
            // summary are put into the result.
            var salaryReceiptResponse = await GetSalaryReceipt(request, doc.Id);

            var doctorDoneServiceAmount = await GetDoctorDoneServiceAmount(new Application.DTOs.Requests.Doctor.PagingRecurrenceUserRequest()
                                                                           {
                                                                               CenterId = request.CenterId,
                                                                               DoctorId = doc.Id,
                                                                               PersianDate = new global::VelraNo.Application.DTOs.Requests.Doctor.PersianDateRequest()
                                                                                             {
                                                                                                 ShamsiMonth = request.ShamsiMonth,
                                                                                                 ShamsiYear = request.ShamsiYear
                                                                                             }
                                                                           });
        }
        // Whatever the loop does, the caller always receives a new, empty summary.
        return new GetDoctorSalarySummary();
    }
}
