/*
 * Builds a doctor's salary receipt for one year and month at the current center. A header is
 * filled from the doctor's user record, the doctor's info for this center and the center name.
 * Earning lines come next, all flagged IsMonthlyWork: monthly salary items, then daily, hourly,
 * shift and overtime pay. Surplusages follow, flagged IsBenefit. Deductions come last, because a
 * percentage deduction is taken from the benefit and monthly-work totals as they stand once every
 * earning line has been added.
 */
using DNTPersianUtils.Core;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService
    : IDoctorSalaryService, IScopedDependency
{
    public async Task<GetSalaryReceiptResponse> GetSalaryReceiptAsync(int doctorId, int year, int month)
    {
        var centerInfo = _centerService.GetCenterId();
        var persianMonth = _jalaliCalender.GetPersianMonth(year, month);
        // CenterInfo is the first center record matching both the clinic and the office of the
        // current center; it is null when none matches, which is why the header reads its fields
        // with ?.
        var doctorInfo = await _context.Doctors
        .Where(x => x.Id == doctorId).
        Select(x => new
        {
            FullName = x.User.FirstName + " " + x.User.LastName,
            x.User.NationalCode,
            CenterInfo = x.DoctorCenterInfos.FirstOrDefault(i =>
                            i.ClinicId == centerInfo.ClinicId && i.OfficeId == centerInfo.OfficeId)
        })
        .FirstOrDefaultAsync();

        var centerName = await _centerService.GetCenterName(centerInfo);

        var response = new GetSalaryReceiptResponse
        {
            Header = new GetSalaryReceiptResponse.HeaderModel
            {
                Title = "صورت حساب حقوق",
                PersianYear = year.ToPersianNumbers(),
                PersianMonth = persianMonth.MonthName,
                FullName = doctorInfo.FullName,
                NationalCode = doctorInfo.NationalCode,
                EmploymentType = doctorInfo.CenterInfo?.EmploymentType,
                InsuranceNumber = doctorInfo.CenterInfo?.InsuranceNumber,
                PersonnelNumber = doctorInfo.CenterInfo?.PersonnelNumber,
                CenterName = centerName,
            },
            Items = []
        };

        // Picks the first salary setting for this doctor, year and month within the current
        // center's scope. It is loaded read-only with its monthly items and worked shifts.
        var doctorSalary = await _context.DoctorSalarySettings
        .Include(x => x.MonthSalary)
        .ThenInclude(x => x.MonthlySalaryItem)
        .Include(x => x.WorkedShift)
        .FilterCenter(centerInfo)
        .AsNoTracking()
       .Where(x => x.DoctorId == doctorId && x.Year == year && x.Month == month)
        .Select(x => new
        {
            x.FixedDailyAmount,
            x.OvertimeAmountPerHour,
            x.TotalOvertimeWorkedHours,
            x.TotalWorkedDays,
            x.MonthSalary,
            x.TotalWorkedHours,
            x.AmountPerHour,
            x.WorkedShift
        })
        .FirstOrDefaultAsync();

        // With no salary setting the receipt has only its header; surplusages and deductions are
        // not added either.
        if (doctorSalary == null)
            return response;

        // A null MonthSalary counts as empty, and items with zero or negative amounts are skipped.
        foreach (var item in doctorSalary.MonthSalary ?? [])
        {
            if (item.Amount > 0)
                response.Items.Add(new GetSalaryReceiptResponse.DetailModel
                {
                    Title = item.MonthlySalaryItem.Title,
                    Amount = item.Amount,
                    IsMonthlyWork = true
                });
        }

        // Both the day count and the daily rate must be positive, e.g. 20 days × 1,000,000 =
        // 20,000,000.
        if (doctorSalary.TotalWorkedDays > 0 && doctorSalary.FixedDailyAmount > 0)
        {
            response.Items.Add(new GetSalaryReceiptResponse.DetailModel
            {
                Title = $"بابت {doctorSalary.TotalWorkedDays} روز کارکرد".ToPersianNumbers(),
                Amount = doctorSalary.TotalWorkedDays * doctorSalary.FixedDailyAmount,
                IsMonthlyWork = true,
            });
        }

        // The title shows the hours through AwayFromZero, while the amount comes from ToRoundMoney
        // applied to the exact product, so the two are derived separately.
        if (doctorSalary.TotalWorkedHours > 0 && doctorSalary.AmountPerHour > 0)
        {
            response.Items.Add(new GetSalaryReceiptResponse.DetailModel
            {
                Title = $"بابت {doctorSalary.TotalWorkedHours.AwayFromZero()} ساعت کارکرد".ToPersianNumbers(),
                Amount = (doctorSalary.TotalWorkedHours * doctorSalary.AmountPerHour).ToRoundMoney(),
                IsMonthlyWork = true,
            });
        }

        if (doctorSalary.WorkedShift is { } workedShift)
        {
            // Each shift type adds a line only when both its count and its rate are positive.
            if (workedShift.MorningShiftCount > 0 && workedShift.MorningAmount > 0)
            {
                response.Items.Add(new GetSalaryReceiptResponse.DetailModel
                {
                    Title = $"بابت {workedShift.MorningShiftCount} شیفت صبح".ToPersianNumbers(),
                    Amount = workedShift.MorningShiftCount * workedShift.MorningAmount,
                    IsMonthlyWork = true,
                });
            }

            if (workedShift.EveningShiftCount > 0 && workedShift.EveningAmount > 0)
            {
                response.Items.Add(new GetSalaryReceiptResponse.DetailModel
                {
                    Title = $"بابت {workedShift.EveningShiftCount} شیفت عصر".ToPersianNumbers(),
                    Amount = workedShift.EveningShiftCount * workedShift.EveningAmount,
                    IsMonthlyWork = true,
                });
            }

            // && binds tighter than ||, so either a positive count and rate or positive hours and
            // hourly rate is enough. The amount sums both parts, e.g. 2 × 500,000 + 3 × 100,000 =
            // 1,300,000 before rounding. The title shows only the shift count, which can be 0 when
            // only hours apply.
            if (workedShift.NightShiftCount > 0 && workedShift.NightAmount > 0 || workedShift.NightShiftHour > 0 && workedShift.NightAmountPerHour > 0)
            {
                response.Items.Add(new GetSalaryReceiptResponse.DetailModel
                {
                    Title = $"بابت {workedShift.NightShiftCount} شیفت شب".ToPersianNumbers(),
                    Amount = ((workedShift.NightShiftCount * workedShift.NightAmount) + (workedShift.NightShiftHour * workedShift.NightAmountPerHour)).ToRoundMoney(),
                    IsMonthlyWork = true,
                });
            }
        }

        if (doctorSalary.TotalOvertimeWorkedHours > 0 && doctorSalary.OvertimeAmountPerHour > 0)
        {
            response.Items.Add(new GetSalaryReceiptResponse.DetailModel
            {
                Title = $"بابت {doctorSalary.TotalOvertimeWorkedHours.AwayFromZero()} ساعت اضافه کار".ToPersianNumbers(),
                Amount = (doctorSalary.TotalOvertimeWorkedHours * doctorSalary.OvertimeAmountPerHour).ToRoundMoney(),
                IsMonthlyWork = true,
            });
        }

        // Surplusages and deductions are fetched for the same center, doctor, year and month.
        var (surplusages, deductions) = await GetDoctorSur_DedAsync(centerInfo, doctorId, year, month);

        foreach (var item in surplusages)
        {
            if (item.SurplusageAmount > 0)
            {
                response.Items.Add(new GetSalaryReceiptResponse.DetailModel
                {
                    Title = item.Surplusage.Name,
                    Amount = item.SurplusageAmount,
                    IsBenefit = true
                });
            }
        }

        // Read once, after all earning and surplusage lines are in, and used as the base for every
        // percentage deduction.
        var totalBenefit = response.TotalSummary.Benefits + response.TotalSummary.MonthlyWork;

        foreach (var dd in deductions)
        {
            // A positive fixed amount takes precedence. Otherwise the percent is applied to the
            // base, e.g. 10 percent of 50,000,000 is 5,000,000 before ToRoundMoney.
            var deductionAmount = dd.DeductionAmount > 0
                            ? dd.DeductionAmount
                            : (totalBenefit * (decimal)dd.DeductionPercent / 100).ToRoundMoney();

            if (deductionAmount > 0)
            {
                // Deduction lines set neither IsMonthlyWork nor IsBenefit, which keeps them apart
                // from earnings in the summary.
                response.Items.Add(new GetSalaryReceiptResponse.DetailModel
                {
                    Title = dd.Deduction.Name,
                    Amount = deductionAmount,
                });
            }
        }

        return response;
    }
}
