/*
 * Computes monthly pay for clinic secretaries in the current center, and reads and writes their
 * monthly salary settings. The center comes from ICenterService on each call and scopes the
 * secretary, setting and reception queries. GetReceiptAsync builds a line-item receipt. It starts
 * with a share of the cost of services on receptions the secretary created, then adds monthly-work
 * lines from the stored setting and extra benefits. Last come deductions, which may be a
 * percentage of the lines before them. GetSummaryAsync repeats the receipt and the service-share
 * calculation for each secretary found, and the Excel export maps that summary, while
 * UpdateSettingAsync validates referenced ids before inserting or updating one setting per
 * secretary, year and month.
 */
using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.SecretarySalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Registered as a scoped dependency, so one instance shares the scoped DbContext and unit of work
/// for the duration of a scope.
/// </summary>
public class SecretarySalaryService : ISecretarySalaryService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ICenterService _centerService;
    private readonly IDocumentService _documentService;
    private readonly IMapper _mapper;
    private readonly JalaliCalender _jalaliCalender;

    public SecretarySalaryService(ApplicationDbContext context,
        IUnitOfWork unitOfWork,
        ICenterService centerService,
        IDocumentService documentService,
        IMapper mapper,
        JalaliCalender jalaliCalender)
    {
        _context = context;
        _unitOfWork = unitOfWork;
        _centerService = centerService;
        _documentService = documentService;
        _mapper = mapper;
        _jalaliCalender = jalaliCalender;
    }

    /// <summary>
    /// Totals for one secretary and month of services. ServiceCost is the gross cost of all
    /// matching done services. The two share amounts cover only services that have a configured
    /// share. ReceptionCount and PatientCount are distinct counts.
    /// </summary>
    public record SecretaryDoneServiceAmount(long ServiceCost, long SecretaryShareAmount, long CenterShareAmount,
        int ReceptionCount, int PatientCount);

    /// <summary>
    /// Lists the secretaries attached to departments of the current center. Each must hold the
    /// Secretary user type, and the list can be narrowed to request.SecretaryIds. Each row is then
    /// filled from that secretary's receipt and service-share totals for the requested month.
    /// </summary>
    public async Task<GetSecretarySalarySummaryResponse> GetSummaryAsync(GetSecretarySalarySummaryRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var month = _jalaliCalender.GetPersianMonth(request.Year, request.Month);

        var centerInfo = _centerService.GetCenterId();

        var query = _context.SecretaryDepartments
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId &&
                        x.Department.OfficeId == centerInfo.OfficeId &&
                        x.Secretary.UserTypes.Any(c => c.UserTypeId == AppUserType.Secretary));

        // A null or empty id list means no filter, so every secretary of the center is returned.
        if (request.SecretaryIds is { Count: > 0 })
        {
            query = query.Where(x => request.SecretaryIds.Contains(x.SecretaryId));
        }

        // Distinct collapses duplicate id/name rows, so a secretary attached to several
        // departments of the center appears once.
        var result = await query
            .Select(x => new GetSecretarySalarySummaryResponse.Detail()
            {
                SecretaryId = x.SecretaryId,
                SecretaryFullName = x.Secretary.FirstName + " " + x.Secretary.LastName
            }).Distinct().ToListAsync();

        foreach (var item in result)
        {
            // Called once per secretary in sequence. GetReceiptAsync throws BadRequestException if
            // the secretary no longer matches a department of the center.
            var receipt = await GetReceiptAsync(item.SecretaryId, month.Year, month.MonthNumber);


            var m = await GetSecretarySalaryFromProvidingServicesAsync(item.SecretaryId, month, centerInfo);
            // The receipt's benefits already include the service-share line when that share is
            // positive. Subtracting it keeps Benefits to the other benefit items, because the
            // share is reported separately in SecretaryShareAmount.
            item.Benefits = receipt.TotalSummary.Benefits - (decimal)m.SecretaryShareAmount;
            item.Deductions = receipt.TotalSummary.Deduction;
            item.MonthlyWork = receipt.TotalSummary.MonthlyWork;
            item.ServiceCost = m.ServiceCost;
            item.CenterShareAmount = m.CenterShareAmount;
            item.ReceptionCount = m.ReceptionCount;
            item.PatientCount = m.PatientCount;
            item.SecretaryShareAmount = (decimal)m.SecretaryShareAmount;
        }

        return new GetSecretarySalarySummaryResponse() { List = result };
    }

    public async Task<MemoryStream> GetSecretarySalarySummaryExportToExcelAsync(
        GetSecretarySalarySummaryRequest request)
    {
        // Uses the same filters as the summary endpoint, so the sheet matches what GetSummaryAsync
        // returns for this request.
        var result = await GetSummaryAsync(request);

        var model = _mapper.Map<List<GetSecretarySalarySummaryExportResponse>>(result.List);

        return _documentService.ExportReportToExcel(new ExportToExcelModel<GetSecretarySalarySummaryExportResponse>()
        {
            Items = model,
            SheetName = "SalarySummary",
            Title = "گزارش حقوق و دستمزد دستیاران",
        });
    }

    /// <summary>
    /// Builds the salary receipt in a fixed order: header, service share, monthly-work lines,
    /// benefit items, then deductions. Deductions go last because percentage deductions are
    /// computed from the lines already added.
    /// </summary>
    public async Task<GetSalaryReceiptResponse> GetReceiptAsync(int secretaryId, int year, int month)
    {
        var centerInfo = _centerService.GetCenterId();

        var persianMonth = _jalaliCalender.GetPersianMonth(year, month);

        var secretaryInfo = await _context.SecretaryDepartments
            .Where(x => x.SecretaryId == secretaryId &&
                        x.Department.ClinicId == centerInfo.ClinicId &&
                        x.Department.OfficeId == centerInfo.OfficeId)
            .Select(x => new
            {
                FullName = x.Secretary.FirstName + " " + x.Secretary.LastName,
                NationalCode = x.Secretary.NationalCode
            }).FirstOrDefaultAsync();

        // A secretary with no department in the current center is rejected rather than given an
        // empty receipt.
        if (secretaryInfo is null)
        {
            throw new BadRequestException("کد " + secretaryId + " در لیست منشی ها صحیح نمی \u200Cباشد");
        }

        var centerName = await _centerService.GetCenterName(centerInfo);

        var items = new GetSalaryReceiptResponse()
        {
            Header = new GetSalaryReceiptResponse.HeaderModel()
            {
                Title = "صورت حساب حقوق",
                PersianYear = year.ToPersianNumbers(),
                PersianMonth = persianMonth.MonthName,
                FullName = secretaryInfo.FullName,
                NationalCode = secretaryInfo.NationalCode,
                CenterName = centerName
            },
            Items = new List<GetSalaryReceiptResponse.DetailModel>()
        };

        // بخش خدمات
        var secretaryDoneService =
            await GetSecretarySalaryFromProvidingServicesAsync(secretaryId, persianMonth, centerInfo);

        // A zero share, for example when no service settings exist for the month, adds no line.
        if (secretaryDoneService.SecretaryShareAmount > 0)
        {
            items.Items.Add(new GetSalaryReceiptResponse.DetailModel()
            {
                Title = "بابت ارائه خدمات",
                Amount = secretaryDoneService.SecretaryShareAmount,
                IsBenefit = true,
            });
        }

        // بخش حقوق ماهانه
        var monthlySalary = await _context.SecretarySalarySettings
            .Include(x => x.MonthSalary)
            .ThenInclude(x => x.MonthlySalaryItem)
            .Include(x => x.WorkedShift)
            .Include(x => x.Deductions)
            .ThenInclude(x => x.Deduction)
            .Include(x => x.Surplusages)
            .ThenInclude(x => x.Surplusage)
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .Where(x => x.SecretaryId == secretaryId && x.Year == year && x.Month == month)
            .FirstOrDefaultAsync();
        // Without a stored setting for this year and month, the receipt holds only the header and
        // any service-share line.
        if (monthlySalary is null) return items;

        // Only items with a positive amount are printed; zero entries in the stored setting are
        // skipped.
        foreach (var salary in monthlySalary.MonthSalary ?? new List<MonthSalarySetting>())
        {
            if (salary.Amount > 0)
            {
                items.Items.Add(new GetSalaryReceiptResponse.DetailModel()
                {
                    Title = salary.MonthlySalaryItem.Title,
                    Amount = salary.Amount,
                    IsMonthlyWork = true,
                });
            }
        }

        // Pay by days is days times the daily rate, for example 22 days at 500,000 gives
        // 11,000,000. Both must be positive for the line to appear.
        if (monthlySalary.TotalWorkedDays > 0 && monthlySalary.FixedDailyAmount > 0)
        {
            items.Items.Add(new GetSalaryReceiptResponse.DetailModel()
            {
                Title = $"بابت {monthlySalary.TotalWorkedDays} روز کارکرد".ToPersianNumbers(),
                Amount = monthlySalary.TotalWorkedDays * monthlySalary.FixedDailyAmount,
                IsMonthlyWork = true,
            });
        }

        // Hourly pay rounds the product with ToRoundMoney. The title shows the hours passed
        // through AwayFromZero, so a fractional hour count is displayed as a whole number.
        if (monthlySalary.TotalWorkedHours > 0 && monthlySalary.AmountPerHour > 0)
        {
            items.Items.Add(new GetSalaryReceiptResponse.DetailModel()
            {
                Title = $"بابت {monthlySalary.TotalWorkedHours.AwayFromZero()} ساعت کارکرد".ToPersianNumbers(),
                Amount = (monthlySalary.TotalWorkedHours * monthlySalary.AmountPerHour).ToRoundMoney(),
                IsMonthlyWork = true,
            });
        }

        // Shift pay appears only when a shift record exists. Morning and evening lines are count
        // times per-shift amount, for example 4 morning shifts at 300,000 give 1,200,000.
        var workedShift = monthlySalary.WorkedShift;
        if (workedShift is not null)
        {
            if (workedShift.MorningShiftCount > 0 && workedShift.MorningAmount > 0)
            {
                items.Items.Add(new GetSalaryReceiptResponse.DetailModel()
                {
                    Title = $"بابت {workedShift.MorningShiftCount} شیفت صبح".ToPersianNumbers(),
                    Amount = workedShift.MorningShiftCount * workedShift.MorningAmount,
                    IsMonthlyWork = true,
                });
            }

            if (workedShift.EveningShiftCount > 0 && workedShift.EveningAmount > 0)
            {
                items.Items.Add(new GetSalaryReceiptResponse.DetailModel()
                {
                    Title = $"بابت {workedShift.EveningShiftCount} شیفت عصر".ToPersianNumbers(),
                    Amount = (workedShift.EveningShiftCount * workedShift.EveningAmount),
                    IsMonthlyWork = true
                });
            }

            // The night line is shown if either whole night shifts or night hours are paid. Its
            // amount adds both parts, so 2 shifts at 400,000 plus 5 hours at 50,000 gives
            // 1,050,000. The title shows only the shift count.
            if ((workedShift.NightShiftCount > 0 && workedShift.NightAmount > 0) ||
                (workedShift.NightShiftHour > 0 && workedShift.NightAmountPerHour > 0))
            {
                items.Items.Add(new GetSalaryReceiptResponse.DetailModel()
                {
                    Title = $"بابت {workedShift.NightShiftCount} شیفت شب".ToPersianNumbers(),
                    Amount = ((workedShift.NightShiftCount * workedShift.NightAmount) +
                             (workedShift.NightShiftHour * workedShift.NightAmountPerHour)).ToRoundMoney(),
                    IsMonthlyWork = true,
                });
            }
        }

        // Overtime works like the hourly line: hours times the overtime rate, rounded with
        // ToRoundMoney, with the title hours passed through AwayFromZero.
        if (monthlySalary?.TotalOvertimeWorkedHours > 0 && monthlySalary?.OvertimeAmountPerHour > 0)
        {
            items.Items.Add(new GetSalaryReceiptResponse.DetailModel()
            {
                Title = $"بابت {monthlySalary.TotalOvertimeWorkedHours.AwayFromZero()} ساعت اضافه کار".ToPersianNumbers(),
                Amount = (monthlySalary.TotalOvertimeWorkedHours * monthlySalary.OvertimeAmountPerHour).ToRoundMoney(),
                IsMonthlyWork = true,
            });
        }

        // Extra benefit items are marked IsBenefit, so they count toward benefits rather than
        // monthly work.
        foreach (var surplus in monthlySalary?.Surplusages ?? new List<SecretarySurplusage>())
        {
            if (surplus.SurplusageAmount > 0)
            {
                items.Items.Add(new GetSalaryReceiptResponse.DetailModel()
                {
                    Title = surplus.Surplusage.Name,
                    Amount = surplus.SurplusageAmount,
                    IsBenefit = true
                });
            }
        }

        // بخش کسورات
        var calcAmount = items.TotalSummary.Benefits + items.TotalSummary.MonthlyWork;
        // calcAmount is read here, after every benefit and monthly-work line is added and before
        // any deduction line, so deductions never compound on each other.
        foreach (var deduction in monthlySalary?.Deductions ?? new List<SecretaryDeduction>())
        {
            // A fixed amount wins when positive; otherwise the percentage applies to calcAmount.
            // For example, 7 percent of 10,000,000 gives 700,000 after ToRoundMoney.
            var deductionAmount =
                deduction.DeductionAmount > 0
                    ? deduction.DeductionAmount
                    : (calcAmount * (decimal)deduction.DeductionPercent / 100m).ToRoundMoney();
            if (deductionAmount > 0)
            {
                items.Items.Add(new GetSalaryReceiptResponse.DetailModel()
                {
                    Title = deduction.Deduction.Name,
                    Amount = deductionAmount
                });
            }
        }

        return items;
    }

    /// <summary>
    /// Creates or updates the single salary setting for a secretary, year and month in the current
    /// center. Every monthly-salary item id and service detail id in the request is checked first,
    /// so an unknown id throws BadRequestException before anything is saved.
    /// </summary>
    public async Task UpdateSettingAsync(UpdateSecretarySalarySettingRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        // Loaded with its child collections and tracked, so values mapped onto it later are
        // persisted by SaveChangesAsync.
        var salarySetting = await _context.SecretarySalarySettings
            .Include(x => x.Surplusages)
            .Include(x => x.Deductions)
            .Include(x => x.MonthSalary)
            .Include(x => x.WorkedShift)
            .Include(x => x.Services)
            .FilterCenter(centerInfo)
            .Where(x => x.SecretaryId == request.SecretaryId && x.Year == request.Year && x.Month == request.Month)
            .FirstOrDefaultAsync();
        // تست مقدار درخواست شده مقدار حقوق ماهانه

        if (request.MonthlySalary?.Any() == true)
        {
            var requestIds = request.MonthlySalary.Select(x => x.MonthlySalaryItemId).Distinct().ToList();
            var salaries = await _context.MonthlySalaryItems.Where(x => requestIds.Contains(x.Id))
                .Select(x => x.Id)
                .ToListAsync();

            // Except yields the requested ids that no row matched, and all of them are listed in
            // the error message.
            var exceptIds = requestIds.Except(salaries).ToList();
            if (exceptIds.Any())
            {
                throw new BadRequestException("کد " + string.Join(',', exceptIds) +
                                              " در لیست حقوق ماهانه صحیح نمی \u200Cباشد");
            }
        }

        if (request.Services?.Any() == true)
        {
            // Duplicates are not removed here, but Except returns a distinct set, so the error
            // message still lists each unknown id once.
            var requestIds = request.Services.Select(x => x.ServiceDetailId).ToList();
            var salaries = await _context.ServiceDetails
                .Where(x => requestIds.Contains(x.Id))
                .Select(x => x.Id)
                .ToListAsync();

            var exceptIds = requestIds.Except(salaries).ToList();
            if (exceptIds.Any())
            {
                throw new BadRequestException("کد " + string.Join(',', exceptIds) +
                                              " در لیست خدمات صحیح نمی \u200Cباشد");
            }
        }

        if (salarySetting != null)
        {
            _mapper.Map(request, salarySetting);
        }
        else
        {
            // A new setting must be stamped with the current center so that FilterCenter finds it
            // on later reads.
            salarySetting = _mapper.Map<SecretarySalarySetting>(request);
            salarySetting.SetCenter(centerInfo);
            _context.SecretarySalarySettings.Add(salarySetting);
        }

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Writes each month in request.Data as the target secretary's setting, through
    /// UpdateSettingAsync, between BeginTransactionAsync and CommitTransactionAsync. Each month
    /// saves on its own, and the commit is reached only if every month passes validation and saves.
    /// </summary>
    public async Task CopySettingToAnotherSecretary(int secretaryTargetId,
        SecretarySalarySettingRequestDto request)
    {
        await _unitOfWork.BeginTransactionAsync();
        foreach (var item in request.Data)
        {
            await UpdateSettingAsync(new UpdateSecretarySalarySettingRequest()
            {
                Year = item.Year,
                Month = item.Month,
                SecretaryId = secretaryTargetId,
                FixedDailyAmount = item.FixedDailyAmount,
                TotalWorkedDays = item.TotalWorkedDays,
                TotalOvertimeWorkedHours = item.TotalOvertimeWorkedHours,
                OvertimeAmountPerHour = item.OvertimeAmountPerHour,
                TotalWorkedHours = item.TotalWorkedHours,
                AmountPerHour = item.AmountPerHour,
                Deductions = item.Deductions,
                Surplusages = item.Surplusages,
                Services = item.Services,
                MonthlySalary = item.MonthlySalary,
                WorkedShift = item.WorkedShift
            });
        }

        await _unitOfWork.CommitTransactionAsync();
    }

    /// <summary>
    /// Returns the stored setting for a secretary and month. MonthlySalary always lists every
    /// monthly-salary item, with the stored amount or 0, so the caller sees all items even when no
    /// setting exists.
    /// </summary>
    public async Task<GetSecretarySalarySettingResponse> GetSettingAsync(GetSecretarySalarySettingRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        var secretarySetting = await _context.SecretarySalarySettings
            .Include(x => x.Surplusages)
            .Include(x => x.Deductions)
            .Include(x => x.MonthSalary)
            .Include(x => x.WorkedShift)
            .Include(x => x.Services).ThenInclude(x => x.ServiceDetail)
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .Where(x => x.SecretaryId == request.SecretaryId && x.Year == request.Year && x.Month == request.Month)
            .FirstOrDefaultAsync();

        var salaryItems = await _context.MonthlySalaryItems
            .AsNoTracking()
            .Select(x => new MonthlySalaryItemResponseDto()
            {
                Title = x.Title,
                MonthlySalaryItemId = x.Id,
                Amount = 0
            }).ToListAsync();


        foreach (var salaryItem in salaryItems)
        {
            // Items not found in the setting, or when the setting has no monthly salary entries,
            // keep the 0 set in the projection.
            if (secretarySetting?.MonthSalary?.Any() == true)
            {
                var monthSalary =
                    secretarySetting.MonthSalary.Find(x => x.MonthlySalaryItemId == salaryItem.MonthlySalaryItemId);
                salaryItem.Amount = monthSalary?.Amount ?? 0;
            }
        }

        // When nothing is stored, only the zero-filled item list is returned and every other field
        // keeps its default.
        if (secretarySetting is null)
        {
            return new GetSecretarySalarySettingResponse()
            {
                MonthlySalary = salaryItems,
            };
        }

        var result = _mapper.Map<GetSecretarySalarySettingResponse>(secretarySetting);
        // Replaces whatever the mapper produced for MonthlySalary with the full item list built
        // above.
        result.MonthlySalary = salaryItems;
        return result;
    }

    /// <summary>
    /// Computes the service-based pay for one secretary and month. It reads the done services on
    /// non-deleted receptions the secretary created in the current center, with reception dates
    /// inside the month's start and end dates inclusive. It then splits their cost using the
    /// per-service settings stored for that month.
    /// </summary>
    private async Task<SecretaryDoneServiceAmount> GetSecretarySalaryFromProvidingServicesAsync(int secretaryId,
        JalaliMonthModel month,
        BaseCenterDto centerInfo)
    {
        var doneService = await _context.DoneServices
            .Include(x => x.Reception)
            .Include(x => x.CenterServiceDetail)
            .Where(x => x.Reception.CreatorId == secretaryId &&
                        x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId &&
                        x.Reception.ReceptionDate.Date >= month.StartDate &&
                        x.Reception.ReceptionDate.Date <= month.EndDate && !x.Reception.IsDelete)
            .ToListAsync();

        var serviceSetting = await _context.SecretarySalarySetting
            .AsNoTracking()
            .Include(x => x.Services)
            .FilterCenter(centerInfo)
            .Where(x => x.SecretaryId == secretaryId &&
                        x.Year == month.Year && x.Month == month.MonthNumber)
            .FirstOrDefaultAsync();

        // With no service settings for the month, the gross cost and counts are still reported,
        // and both shares are zero.
        if (serviceSetting?.Services?.Any() != true)
        {
            return new SecretaryDoneServiceAmount(doneService.Sum(x => x.ServiceCost),
                0,
                0,
                doneService.Select(x => x.ReceptionId).Distinct().Count(),
                doneService.Select(x => x.Reception.PatientId).Distinct().Count()
            );
        }

        long secretaryServiceAmount = 0, totalCenterShareAmount = 0;

        // ToDictionary throws if a ServiceDetailId appears twice among the setting's services, so
        // each service detail must be configured once per month.
        var dic = serviceSetting.Services.ToDictionary(x => x.ServiceDetailId, x => (x.Percentage, x.FixedAmount));

        foreach (var secretaryCenterService in doneService)
        {
            // Done services whose ServiceDetailId has no setting add nothing to either share; they
            // still count in the gross cost and the reception and patient counts.
            if (dic.TryGetValue(secretaryCenterService.CenterServiceDetail.ServiceDetailId, out var setting))
            {
                var serviceCost = secretaryCenterService.ServiceCost;
                long centerAmount = 0;
                // A positive percentage takes precedence. For example, 20 percent of a 1,000,000
                // cost gives 200,000. Otherwise the share is the done service's Count times
                // FixedAmount, so 3 at 50,000 gives 150,000.
                if (setting.Percentage > 0)
                {
                    centerAmount = ((decimal)serviceCost * (decimal)setting.Percentage / 100).ToRoundMoney();
                }
                else
                {
                    centerAmount = secretaryCenterService.Count * setting.FixedAmount;
                }

                // The amount computed above goes to the secretary and the rest of the cost goes to
                // the center. With 1,000,000 and 20 percent, that is 200,000 to the secretary and
                // 800,000 to the center.
                totalCenterShareAmount += (serviceCost -= centerAmount);
                secretaryServiceAmount += centerAmount;
            }
        }

        return new SecretaryDoneServiceAmount(doneService.Sum(x => x.ServiceCost),
            secretaryServiceAmount,
            totalCenterShareAmount,
            doneService.Select(x => x.ReceptionId).Distinct().Count(),
            doneService.Select(x => x.Reception.PatientId).Distinct().Count()
        );
    }
}
