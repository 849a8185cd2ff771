/*
 * Copies one month's doctor salary setting into other months of the same year, converts a new
 * doctor share amount into a service percentage while booking the doctor's manual commissions as
 * deductions or surplusages, and totals deductions, surplusages, assistant-service shares and
 * done-service amounts. Every query is scoped to the current center, either through FilterCenter
 * or by comparing ClinicId and OfficeId directly. All methods share the injected _context. The
 * copy method deletes target rows straight in the database before inserting, while the
 * share-change method stages an update and new rows and then commits them with one
 * SaveChangesAsync at the end.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services;
public partial class DoctorSalarySettingService : IDoctorSalaryService, IScopedDependency
{
    public async Task CopySalarySettingAsync(CopyDoctorSalarySettingDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = _centerService.GetCenterId();

        // The source row is loaded untracked and copied into memory before the delete runs. If the
        // source month is also in TargetMonths, it is deleted and then recreated from these
        // values.
        var salarySetting = await _context.DoctorSalarySettings
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .Include(x => x.MonthSalary)
            .Include(x => x.WorkedShift)
            .FirstOrDefaultAsync(x =>
                x.DoctorId == request.DoctorId
                && x.Year == request.Year
                && x.Month == request.Month);

        if (salarySetting == null)
        {
            throw new BadRequestException("اطلاعات تنظیمات حقوق و دستمزد مرجع یافت نشد");
        }

        // ExecuteDeleteAsync sends its DELETE statement right away as a separate statement, not as
        // part of the SaveChangesAsync call below, so every existing row for the doctor in the
        // target months is gone before the new rows are built.
        await _context.DoctorSalarySettings
            .FilterCenter(centerInfo)
            .Where(x => x.DoctorId == request.DoctorId
                && x.Year == request.Year
                && request.TargetMonths.Contains(x.Month))
            .ExecuteDeleteAsync();

        // One new row is built per entry in TargetMonths. ClinicId and OfficeId come from the
        // current center rather than the source row, and a missing source WorkedShift gives a new
        // shift with all four amounts set to 0.
        var salarySettings = request.TargetMonths
            .Select(x => new DoctorSalarySetting
            {
                Year = request.Year,
                Month = x,
                DoctorId = request.DoctorId,
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
                TotalWorkedDays = salarySetting.TotalWorkedDays,
                TotalOvertimeWorkedHours = salarySetting.TotalOvertimeWorkedHours,
                OvertimeAmountPerHour = salarySetting.OvertimeAmountPerHour,
                HolidaysIncreasePercent = salarySetting.HolidaysIncreasePercent,
                HolidaysAmountPerHour = salarySetting.HolidaysAmountPerHour,
                FixedDailyAmount = salarySetting.FixedDailyAmount,
                WorkedShift = new()
                {
                    MorningAmount = salarySetting.WorkedShift?.MorningAmount ?? 0,
                    EveningAmount = salarySetting.WorkedShift?.EveningAmount ?? 0,
                    NightAmount = salarySetting.WorkedShift?.NightAmount ?? 0,
                    NightAmountPerHour = salarySetting.WorkedShift?.NightAmountPerHour ?? 0,
                },
            }).ToList();

        _context.DoctorSalarySettings.AddRange(salarySettings);
        await _context.SaveChangesAsync();
    }

    public async Task ChangeDoctorShareAmountAsync(ChangeDoctorShareAmountDto request)
    {
        var centerInfo = _centerService.GetCenterId();

        // This row is loaded with tracking, because its DoctorFinancialPercent is changed and
        // saved below.
        var doctorService = await _context.DoctorCenterServices
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.DoctorServiceId);

        if (doctorService == null)
        {
            throw new NullReferenceException("سرویسی یافت نشد");
        }

        // The service's cost and title are the center's row for the doctor's service detail.
        var centerServiceDetail = await _context.CenterServiceDetails.FilterCenter(centerInfo)
            .Include(x => x.ServiceDetail)
            .FirstAsync(x => x.ServiceDetailId == doctorService.ServiceDetailId);

        // The new amount becomes a percentage of the center's service cost; for example, 30000 out
        // of a cost of 200000 gives 30000 / 200000 * 100 = 15. An amount of zero or less gives 0
        // without dividing, while a positive amount with a ServiceCost of 0 throws
        // DivideByZeroException.
        var percent = request.NewInomAmount > 0
            ? (decimal)request.NewInomAmount / centerServiceDetail.ServiceCost * 100
            : 0;

        // Every manual commission of the doctor in this center is read, whatever the service.
        var commissions = await _context.DoctorManualCommissions
            .FilterCenter(centerInfo)
            .Where(x => x.DoctorId == doctorService.DoctorId).ToListAsync();

        doctorService.DoctorFinancialPercent = percent;
        _context.DoctorCenterServices.Update(doctorService);

        var subDescription = $"خدمت پانسمان " +
            $"{centerServiceDetail.ServiceDetail.Title} به " +
            $"میزان {centerServiceDetail.ServiceCost.ToMoney()} تومان";

        // New deduction and surplusage rows are dated to the current Jalali month and year.
        var currentMonth = DateHelpers.GetMonthStartAndEndDates();

        foreach (var commission in commissions)
        {
            // For each commission exactly one row is created: a deduction when IsSign is true, a
            // surplusage when it is false. Its percent is 0, so CalcDoctorSur_DeductionAsync
            // counts it as the fixed SalaryAddition amount.
            DoctorDeduction? deduction = !request.IsSign ? null : new DoctorDeduction
            {
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
                DeductionAmount = commission.SalaryAddition,
                DeductionDescription = commission.Title + ", " + subDescription,
                DeductionTitle = "سایر کسورات",
                DoctorId = commission.DoctorId,
                Enabled = true,
                IsManualFactor = true,
                Month = currentMonth.JalaliMonth,
                Year = currentMonth.JalaliYear,
                DeductionPercent = 0,
            };

            DoctorSurplusage? surplusage = request.IsSign ? null : new DoctorSurplusage
            {
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
                SurplusageAmount = commission.SalaryAddition,
                SurplusageDescription = commission.Title + ", " + subDescription,
                SurplusageTitle = "سایر اضافات",
                DoctorId = commission.DoctorId,
                Enabled = true,
                IsManualFactor = true,
                Month = currentMonth.JalaliMonth,
                Year = currentMonth.JalaliYear,
                SurplusagePercent = 0,
            };

            if(deduction is not null)
                await _context.DoctorDeductions.AddAsync(deduction);

            if(surplusage is not null)
                await _context.DoctorSurplusages.AddAsync(surplusage);
        }
        // Passing a share of 0 makes any percentage-based deduction or surplusage add 0 to the
        // totals, so only fixed amounts are summed.
        await CalcDoctorSur_DeductionAsync(
                   doctorId: doctorService.DoctorId,
                   doctorShareAmount: 0,
                   centerInfo: centerInfo);

        // This one save commits both the percent update and every added deduction or surplusage.
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Totals all deductions and surplusages of the doctor in the center across every year and
    /// month, returned in deduction-then-surplusage order. A row with a positive percent adds that
    /// percent of doctorShareAmount, rounded by ToRoundMoney; for example, 10 percent of 1500000
    /// adds 150000 before rounding. Any other row adds its fixed amount.
    /// </summary>
    private async Task<(long _ded, long _sur)> CalcDoctorSur_DeductionAsync(
        int doctorId,
        long doctorShareAmount,
        BaseCenterDto centerInfo)
    {
        var deductions = await _context.DoctorDeductions
             .AsNoTracking()
             .FilterCenter(centerInfo)
             .Where(x => x.DoctorId == doctorId)
             .ToListAsync();

        var surplusages = await _context.DoctorSurplusages
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .Where(x => x.DoctorId == doctorId)
            .ToListAsync();

        long deductionAmount = 0, surplusageAmount = 0;

        foreach (var item in deductions)
        {
            if (item.DeductionPercent > 0)
            {
                deductionAmount += ((decimal)item.DeductionPercent * (decimal)doctorShareAmount / 100).ToRoundMoney();
            }
            else
            {
                deductionAmount += item.DeductionAmount;
            }
        }

        foreach (var item in surplusages)
        {
            if (item.SurplusagePercent > 0)
            {
                surplusageAmount += ((decimal)item.SurplusagePercent * (decimal)doctorShareAmount / 100).ToRoundMoney();
            }
            else
            {
                surplusageAmount += item.SurplusageAmount;
            }
        }

        return (deductionAmount, surplusageAmount);
    }

    private async Task<long> GetDoctorShareOfAssistantServicesAsync(
        GetDoctorSalarySummaryRequest request,
        int doctorId
        )
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        // Only receptions that have an assistant are counted, and no date filter is applied.
        var doneServices = await _context.DoneServices
            .Include(x => x.CenterServiceDetail)
                .ThenInclude(x => x.ServiceDetail)
            .Include(x => x.Reception)
            .Where(x =>
                x.Reception.DoctorId == doctorId
                && x.Reception.AssistantId != null
                && x.Reception.OfficeId == centerInfo.OfficeId
                && x.Reception.ClinicId == centerInfo.ClinicId)
            .AsNoTracking()
            .AsSplitQuery()
            .ToListAsync();
        // Settings are read once and then matched in memory for each done service.
        var salaries = await GetDoctorShareOfAssistantServicesSettingAsync(doctorId: doctorId, assistantId: null);
        long totalSalary = 0;
        foreach (var item in doneServices)
        {
            // Find returns the first setting whose service detail and assistant both match. Done
            // services with no match add nothing.
            var setting = salaries.Find(x =>
            x.ServiceDetailId == item.CenterServiceDetail.ServiceDetailId
            && x.AssistantId == item.Reception.AssistantId);
            if (setting is null)
            {
                continue;
            }
            long totalAmount = 0;
            // A percentage takes precedence over a fixed amount. For example, a cost of 400000 at
            // 25 gives 100000 through integer division, while a fixed amount is multiplied by the
            // done service's Count. A setting with neither adds 0.
            if (setting.Percentage != null)
            {
                totalAmount = item.ServiceCost * (long)setting.Percentage / 100;
            }
            else if (setting.FixedAmount != null)
            {
                totalAmount = (long)setting.FixedAmount * item.Count;
            }
            totalSalary += totalAmount;
        }
        return totalSalary;
    }

    /// <summary>
    /// Reads only the rows for the given year and month, together with their Surplusage and
    /// Deduction navigations. Note that the tuple order here is surplusages first, the reverse of
    /// CalcDoctorSur_DeductionAsync.
    /// </summary>
    public async Task<(List<DoctorSurplusage> surplusages, List<DoctorDeduction> deductions)> GetDoctorSur_DedAsync(
        BaseCenterDto centerInfo, 
        int doctorId, 
        int year, 
        int month)
    {
        var surplusages = await _context.DoctorSurplusages
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .Include(x => x.Surplusage)
            .Where(x =>
                 x.DoctorId == doctorId
                 && x.Year == year
                 && x.Month == month).ToListAsync();


        var deductions = await _context.DoctorDeductions
          .AsNoTracking()
          .FilterCenter(centerInfo)
          .Include(x => x.Deduction)
          .Where(x =>
              x.DoctorId == doctorId
                 && x.Year == year
                 && x.Month == month).ToListAsync();

        return (surplusages, deductions);
    }

    private async Task<DoctorDoneServiceAmount> GetDoctorSalaryFromProvidingServicesAsync(
        int doctorId,
        JalaliMonthModel month,
        BaseCenterDto centerInfo)
    {
        // Keeps done services in which the doctor is one of the DoneServiceUsers and whose
        // non-deleted reception date falls within the month, with both ends inclusive and the time
        // of day ignored.
        var doneServices = await _context.DoneServices
            .Include(x => x.Reception)
            .Include(x => x.CenterServiceDetail)
            .Include(doneService => doneService.DoneServiceUsers)
            .Where(x =>
                x.DoneServiceUsers.Any(d => d.DoctorId != null && d.DoctorId == doctorId)
                && x.Reception.ClinicId == centerInfo.ClinicId
                && x.Reception.OfficeId == centerInfo.OfficeId
                && x.Reception.ReceptionDate.Date >= month.StartDate
                && x.Reception.ReceptionDate.Date <= month.EndDate
                && !x.Reception.IsDelete)
            .ToListAsync();

        // Only this doctor's user entries are kept, so the share sums below leave out other
        // participants in the same service.
        var users = doneServices.SelectMany(x => x.DoneServiceUsers).Where(x => x.DoctorId == doctorId).ToList();

        long _serviceCost = 0, _discount = 0;

        foreach (var item in doneServices)
        {
            // One query is run per done service. Cost and discount are counted only when the
            // doctor has a DoctorCenterService for that service detail, but the share sums below
            // use every matching user entry regardless of this check.
            var isExist = await _context.DoctorCenterServices
                .FilterCenter(centerInfo)
                .AsNoTracking()
                .FirstOrDefaultAsync(x =>
                    x.DoctorId == doctorId
                    && x.ServiceDetailId == item.CenterServiceDetail.ServiceDetailId);

            if (isExist is not null)
            {
                _serviceCost += item.ServiceCost;
                _discount += item.Discount;
            }
        }

        // Receptions and patients are counted as distinct ids, so a reception with several done
        // services, or a patient seen more than once, counts once.
        return new()
        {
            ServiceCost = _serviceCost,
            DoctorDiscount = _discount,
            DoctorShareAmount = users.Sum(x => x.UserShareAmount ?? 0),
            CenterShareAmount = users.Sum(x => x.CenterShareAmount ?? 0),
            ReceptionCount = doneServices.Select(x => x.ReceptionId).Distinct().Count(),
            PatientCount = doneServices.Select(x => x.Reception.PatientId).Distinct().Count(),
        };
    }
}
