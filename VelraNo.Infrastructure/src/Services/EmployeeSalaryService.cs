/*
 * Builds monthly salary receipts, per-employee salary summaries and the stored salary settings for
 * the current center. Every method takes the center id from the center service, and a setting is
 * looked up by employee, year and month within that center. GetSummaryAsync finds the matching
 * employees and then calls GetReceiptAsync once for each of them, taking its totals from the
 * receipt. UpdateSettingAsync checks the monthly salary item ids before mapping the request onto a
 * new or existing setting, and GetSettingAsync sends back the full monthly item list together with
 * the stored values.
 */
using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.EmployeeSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class EmployeeSalaryService : IEmployeeSalaryService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;
    private readonly JalaliCalender _jalaliCalender;

    public EmployeeSalaryService(ApplicationDbContext context, ICenterService centerService, IMapper mapper, JalaliCalender jalaliCalender)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
        _jalaliCalender = jalaliCalender;
    }

    public async Task<GetEmployeeSalarySummaryResponse> GetSummaryAsync(GetEmployeeSalarySummaryRequest request)
    {
        Ensure.ArgumentNotNull(request);

        // The month is resolved here, and its Year and MonthNumber are what each receipt is later
        // queried with.
        var model = _jalaliCalender.GetPersianMonth(request.Year, request.Month);
        var centerId = _centerService.GetCenterId();

        var query = _context.EmployeeCenters
            .FilterCenter(centerId);

        // A null or empty EmployeeIds array leaves the query open to every employee of the center.
        if (request.EmployeeIds is { Length: > 0 })
        {
            query = query.Where(x => request.EmployeeIds.Contains(x.EmployeeId));
        }

        if (request.EmployeeType.HasValue)
        {
            // Both sides are cast to int so the request's EmployeeType can be matched against
            // UserTypeId by numeric value.
            query = query.Where(x => x.Employee.UserTypes.Any(ut => (int)ut.UserTypeId == (int)request.EmployeeType.Value));
        }

        // DistinctBy runs in memory after ToListAsync and keeps the first row for each EmployeeId,
        // so an employee matched by several rows is listed only once.
        var result = (await query
            .Select(x => new GetEmployeeSalarySummaryResponse.Detail
            {
                EmployeeId = x.EmployeeId,
                EmployeeFullName = x.Employee.FirstName + " " + x.Employee.LastName,
                EmployeeTypes = x.Employee.UserTypes.Select(ut => ut.UserTypeId)
            })
            .ToListAsync())
            .DistinctBy(x => x.EmployeeId).ToList();

        // Receipts are awaited one at a time because each call runs its own queries on the same
        // DbContext, which does not allow concurrent operations. N employees therefore means N
        // full receipt builds.
        foreach (var item in result)
        {
            var s = await GetReceiptAsync(item.EmployeeId, model.Year, model.MonthNumber);
            // The three totals are copied from the receipt's TotalSummary, so a month with no
            // setting gives whatever that summary yields for an empty item list.
            item.Benefits = s.TotalSummary.Benefits;
            item.Deductions = s.TotalSummary.Deduction;
            item.MonthlyWork = s.TotalSummary.MonthlyWork;
        }

        return new GetEmployeeSalarySummaryResponse
        {
            List = result
        };
    }

    public async Task<GetSalaryReceiptResponse> GetReceiptAsync(int employeeId, int year, int month)
    {
        var centerId = _centerService.GetCenterId();

        var model = _jalaliCalender.GetPersianMonth(year, month);

        var employee = await _context.EmployeeCenters
                        .FilterCenter(centerId)
                        .Where(x => x.EmployeeId == employeeId)
                        .Select(x => new { FullName = x.Employee.FirstName + " " + x.Employee.LastName, x.Employee.NationalCode })
                        .FirstOrDefaultAsync();

        var centerName = await _centerService.GetCenterName(centerId);

        // The header is filled before the setting is looked up, so even a month with no setting
        // returns a header with an empty Items list.
        var result = new GetSalaryReceiptResponse
        {
            Header = new GetSalaryReceiptResponse.HeaderModel
            {
                Title = "صورت حساب حقوق",
                PersianYear = year.ToPersianNumbers(),
                PersianMonth = model.MonthName,
                FullName = employee.FullName,
                NationalCode = employee.NationalCode,
                CenterName = centerName
            },
            Items = new List<GetSalaryReceiptResponse.DetailModel>()
        };

        // AsNoTracking fits because the entity is only read, and the Include chains load the item,
        // deduction and surplusage names used as line titles.
        var item = await _context.EmployeeSalarySettings
            .Include(x => x.MonthSalary)
            .ThenInclude(x => x.MonthlySalaryItem)
            .Include(x => x.WorkedShift)
            .Include(x => x.Deductions)
            .ThenInclude(x => x.Deduction)
            .Include(x => x.Surplusages)
            .ThenInclude(x => x.Surplusage)
            .AsNoTracking()
            .FilterCenter(centerId)
            .Where(x => x.EmployeeId == employeeId &&
                        x.Year == year &&
                        x.Month == month)
            .FirstOrDefaultAsync();

        if (item is null) return result;

        // A null collection is treated as empty. Lines with a zero or negative amount are skipped,
        // and the same rule applies to every line below.
        foreach (var monthly in (item.MonthSalary ?? []))
        {
            if(monthly.Amount <= 0) continue;
            result.Items.Add(new GetSalaryReceiptResponse.DetailModel
            {
                Title = monthly.MonthlySalaryItem.Title,
                Amount = monthly.Amount,
                IsMonthlyWork = true
            });
        }

        // The amount is days times the daily rate, for example 22 days at 500,000 gives
        // 11,000,000.
        if (item.TotalWorkedDays > 0 && item.FixedDailyAmount > 0)
        {
            result.Items.Add(new GetSalaryReceiptResponse.DetailModel
            {
                Title = $"بابت {item.TotalWorkedDays} روز کارکرد".ToPersianNumbers(),
                Amount = item.TotalWorkedDays * item.FixedDailyAmount,
                IsMonthlyWork = true
            });
        }

        // The title shows the hours passed through AwayFromZero, but the amount uses the unrounded
        // hours and is then rounded with ToRoundMoney. For example, 10.5 hours at 200,000 gives
        // 2,100,000.
        if (item.TotalWorkedHours > 0 && item.AmountPerHour > 0)
        {
            result.Items.Add(new GetSalaryReceiptResponse.DetailModel
            {
                Title = $"بابت {item.TotalWorkedHours.AwayFromZero()} ساعت کارکرد".ToPersianNumbers(),
                Amount = (item.TotalWorkedHours * item.AmountPerHour).ToRoundMoney(),
                IsMonthlyWork = true
            });
        }

        var workedShift = item.WorkedShift;
        if (workedShift is not null)
        {
            if (workedShift.MorningShiftCount > 0 && workedShift.MorningAmount > 0)
                result.Items.Add(new GetSalaryReceiptResponse.DetailModel
                {
                    Title = $"بابت {workedShift.MorningShiftCount} شیفت صبح".ToPersianNumbers(),
                    Amount = workedShift.MorningShiftCount * workedShift.MorningAmount,
                    IsMonthlyWork = true
                });

            if (workedShift.EveningShiftCount > 0 && workedShift.EveningAmount > 0)
                result.Items.Add(new GetSalaryReceiptResponse.DetailModel
                {
                    Title = $"بابت {workedShift.EveningShiftCount} شیفت عصر".ToPersianNumbers(),
                    Amount = workedShift.EveningShiftCount * workedShift.EveningAmount,
                    IsMonthlyWork = true
                });

            // A single night line is added when either count-based or hour-based night pay
            // applies, and its amount sums both parts. The title shows only NightShiftCount, so
            // hour-only pay, such as 0 shifts plus 8 hours at 100,000 = 800,000, appears with a
            // count of 0.
            if ((workedShift.NightShiftCount > 0 && workedShift.NightAmount > 0) ||
                (workedShift.NightShiftHour > 0 && workedShift.NightAmountPerHour > 0))
                result.Items.Add(new GetSalaryReceiptResponse.DetailModel
                {
                    Title = $"بابت {workedShift.NightShiftCount} شیفت شب".ToPersianNumbers(),
                    Amount =
                        (workedShift.NightShiftCount * workedShift.NightAmount +
                        workedShift.NightShiftHour * workedShift.NightAmountPerHour).ToRoundMoney(),
                    IsMonthlyWork = true
                });
        }

        if (item.TotalOvertimeWorkedHours > 0 && item.OvertimeAmountPerHour > 0)
        {
            result.Items.Add(new GetSalaryReceiptResponse.DetailModel
            {
                Title = $"بابت {item.TotalOvertimeWorkedHours.AwayFromZero()} ساعت اضافه کار".ToPersianNumbers(),
                Amount = (item.TotalOvertimeWorkedHours * item.OvertimeAmountPerHour).ToRoundMoney(),
                IsMonthlyWork = true
            });
        }

        // Surplusage lines are flagged IsBenefit, while the work lines above are flagged
        // IsMonthlyWork. Deduction lines below carry neither flag.
        foreach (var surplusage in (item.Surplusages ?? []))
        {
            if(surplusage.SurplusageAmount <= 0) continue;
            result.Items.Add(new GetSalaryReceiptResponse.DetailModel
            {
                Title = surplusage.Surplusage.Name,
                Amount = surplusage.SurplusageAmount,
                IsBenefit = true,
            });
        }

        // The base is taken after every work and benefit line is added and before any deduction,
        // so percent deductions are all computed on the same base and never on each other. Moving
        // this line would change those amounts.
        var baseAmountForPercent = result.TotalSummary.Benefits + result.TotalSummary.MonthlyWork;

        foreach (var deduction in (item.Deductions ?? []))
        {
            // A positive fixed DeductionAmount wins. Otherwise the percent is applied to the base,
            // for example 7% of 20,000,000 gives 1,400,000, and the result is rounded with
            // ToRoundMoney.
            var amount =
                deduction.DeductionAmount > 0 ?
                deduction.DeductionAmount :
                (baseAmountForPercent * (decimal)deduction.DeductionPercent / 100).ToRoundMoney();

            // A deduction with no fixed amount and a zero percent comes out as zero and is left
            // off the receipt.
            if(amount <= 0) continue;

            result.Items.Add(new GetSalaryReceiptResponse.DetailModel
            {
                Title = deduction.Deduction.Name,
                Amount = amount,
            });
        }

        return result;
    }

    public async Task UpdateSettingAsync(UpdateEmployeeSalarySettingRequest request)
    {
        Ensure.ArgumentNotNull(request);
        var centerId = _centerService.GetCenterId();

        // The setting is loaded tracked and with its child collections, so the mapper can change
        // them in place and SaveChangesAsync can persist the changes.
        var salarySetting = await _context.EmployeeSalarySettings
            .Include(x => x.Deductions)
            .Include(x => x.Surplusages)
            .Include(x => x.MonthSalary)
            .Include(x => x.WorkedShift)
            .FilterCenter(centerId)
            .FirstOrDefaultAsync(x => x.EmployeeId == request.EmployeeId &&
                                      x.Year == request.Year &&
                                      x.Month == request.Month);

        // Ids are checked only when the list has entries. Duplicates are removed so that each id
        // is looked up and reported once.
        if (request.MonthlySalary?.Any() == true)
        {
            var requestIds = request.MonthlySalary
                .Select(x => x.MonthlySalaryItemId)
                .Distinct()
                .ToList();

            var dbIds = await _context.MonthlySalaryItems
                .Where(x => requestIds.Contains(x.Id))
                .Select(x => x.Id)
                .ToListAsync();

            // Except leaves the requested ids that have no MonthlySalaryItems row. If any remain,
            // the request is rejected before anything is mapped or saved.
            var invalidIds = requestIds.Except(dbIds).ToList();

            if (invalidIds.Any())
            {
                throw new BadRequestException("کد " + string.Join(',', invalidIds) + " در لیست حقوق ماهانه صحیح نمی \u200Cباشد");
            }
        }

        // An existing setting for the same employee, year and month is overwritten from the
        // request. Otherwise a new entity is mapped and added, so each key has at most one setting
        // created through this path.
        if (salarySetting is not null)
        {
            _mapper.Map(request,salarySetting);
        }
        else
        {
            salarySetting = _mapper.Map<EmployeeSalarySetting>(request);
            _context.EmployeeSalarySettings.Add(salarySetting);
        }

        // All changes, whether an update or an insert, are written in one SaveChangesAsync call.
        await _context.SaveChangesAsync();
    }

    public async Task<GetEmployeeSalarySettingResponse> GetSettingAsync(GetEmployeeSalarySettingRequest request)
    {
        Ensure.ArgumentNotNull(request);

        var centerId = _centerService.GetCenterId();

        var salarySetting = await _context.EmployeeSalarySettings
            .Include(x => x.MonthSalary)
            .Include(x => x.WorkedShift)
            .Include(x => x.Deductions)
            .Include(x => x.Surplusages)
            .AsNoTracking()
            .FilterCenter(centerId)
            .FirstOrDefaultAsync(x => x.EmployeeId == request.EmployeeId &&
                                      x.Year == request.Year &&
                                      x.Month == request.Month);

        // Every monthly salary item is listed with Amount 0, and this query has no center filter.
        // The list serves as the template shown whether or not a setting exists.
        var monthlySalaryList = await _context.MonthlySalaryItems
            .Select(x=> new MonthlySalaryItemResponseDto
            {
                Title = x.Title,
                MonthlySalaryItemId = x.Id,
                Amount = 0,
            }).ToListAsync();

        // With no stored setting, the caller gets only the zero-amount item list and no other
        // setting values.
        if (salarySetting is null)
        {
            return new GetEmployeeSalarySettingResponse
            {
                MonthlySalary = monthlySalaryList
            };
        }

        // The item list is passed under the key "MonthSalary" so the mapping can use it. Any code
        // that reads it must use the same key string.
        return _mapper.Map<GetEmployeeSalarySettingResponse>(salarySetting, opt =>
        {
            opt.Items["MonthSalary"] = monthlySalaryList;
        });
    }
}
