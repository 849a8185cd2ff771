/*
 * Computes and stores monthly pay for assistants of the current center, which is identified by the
 * clinic and office ids that centerService returns. Writes go through
 * UpdateAssistantSalarySettingAsync. It upserts per-service share rules and the month's salary
 * setting, replaces that month's surplusages and deductions, and then calls SaveChangesAsync once.
 * CopySettingsToAnotherAssistant replays that method for each month inside one unit-of-work
 * transaction. Reads turn a Jalali year and month into a date range and then collect the done
 * services in which the assistant appears. GetSalaryReceiptAsync itemizes those service shares
 * together with the month's setting, surplusages and deductions. GetAssistantSalarySummaryAsync
 * merges the service totals and the receipt totals for each assistant.
 */
using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Requests.AsssistantSalary;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Requests.SalaryService;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// All methods share one ApplicationDbContext. Rows that UpdateAssistantSalarySettingAsync adds or
/// edits stay tracked until its SaveChangesAsync call, and during a copy they stay tracked across
/// its repeated calls.
/// </summary>
public class AssistantSalarySettingService : IAssistantSalaryService, IScopedDependency
{
    private readonly ApplicationDbContext context;
    private readonly IUnitOfWork unitOfWork;
    private readonly IMapper mapper;
    private readonly ICenterService centerService;
    private readonly IDocumentService documentService;
    /// <summary>
    /// GetPersianMonth on this field gives StartDate, EndDate and MonthName for a Jalali year and
    /// month. StartDate and EndDate bound every monthly query here, and MonthName labels the
    /// receipt header.
    /// </summary>
    private readonly JalaliCalender jalaliCalender;
    private readonly ISalaryCalculatorService salaryCalculatorService;
    public AssistantSalarySettingService(ApplicationDbContext context, IUnitOfWork unitOfWork, IMapper mapper,
       ICenterService centerService, IDocumentService documentService,
       JalaliCalender jalaliCalender, ISalaryCalculatorService salaryCalculatorService)
    {
        this.context = context;
        this.unitOfWork = unitOfWork;
        this.mapper = mapper;
        this.centerService = centerService;
        this.documentService = documentService;
        this.jalaliCalender = jalaliCalender;
        this.salaryCalculatorService = salaryCalculatorService;
    }

    /// <summary>
    /// Builds one row per assistant who has at least one done service in the month at the current
    /// center, optionally limited to the requested assistant ids.
    /// </summary>
    public async Task<GetAssistantSalarySummaryResponse> GetAssistantSalarySummaryAsync(GetAssistantSalarySummaryRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var month = jalaliCalender.GetPersianMonth(request.Year, request.Month);
        var centerInfo = centerService.GetCenterId();

        // Keeps only done-service user rows that carry an assistant. It compares date parts, so
        // the range is inclusive of the month's first and last day whatever the time of day.
        var query = context.DoneServiceUsers
            .Where(x => x.AssistantId.HasValue &&
                        x.DoneService.Reception.ClinicId == centerInfo.ClinicId &&
                        x.DoneService.Reception.OfficeId == centerInfo.OfficeId &&
                        x.DoneService.Reception.ReceptionDate.Date >= month.StartDate.Date &&
                        x.DoneService.Reception.ReceptionDate.Date <= month.EndDate.Date);

        // A null AssistantIds array makes the lifted comparison null, which counts as false, so a
        // missing or empty filter means every assistant is included.
        if (request.AssistantIds?.Length > 0)
            query = query.Where(x => request.AssistantIds.Contains(x.AssistantId.Value));

        // Distinct works on the id and full-name pair, so an assistant linked to many services in
        // the month yields a single entry.
        var assistantIds = await query
            .Select(x => new { AssistantId = x.AssistantId.Value, FullName = (x.Assistant.FirstName + " " + x.Assistant.LastName) })
            .Distinct()
            .ToListAsync();

        var response = new GetAssistantSalarySummaryResponse();

        // Each assistant costs two service-total computations, because the receipt below queries
        // the same done services again for its service-share line.
        foreach (var item in assistantIds)
        {
            var assistantSalary = await GetAssistantSalaryFromProvidingServicesAsync(item.AssistantId, month, centerInfo);
            var assistantOtherSalary = await GetSalaryReceiptAsync(item.AssistantId, request.Year, request.Month);
            // When the service share is positive, the receipt lists it as a benefit item.
            // Subtracting AssistantShareAmount takes that share back out of Benefits, so it is
            // reported only in its own column. MonthlyWork and Deductions come straight from the
            // receipt totals.
            response.List.Add(
                new GetAssistantSalarySummaryResponse.Detail
                {
                    AssistantId = item.AssistantId,
                    AssistantFullName = item.FullName,
                    ServiceCost = assistantSalary.ServiceCost,
                    AssistantDiscount = assistantSalary.AssistantDiscount,
                    AssistantShareAmount = assistantSalary.AssistantShareAmount,
                    Benefits = assistantOtherSalary.TotalSummary.Benefits - assistantSalary.AssistantShareAmount,
                    MonthlyWork = assistantOtherSalary.TotalSummary.MonthlyWork,
                    Deductions = assistantOtherSalary.TotalSummary.Deduction,
                    CenterShareAmount = assistantSalary.CenterShareAmount,
                    ReceptionCount = assistantSalary.ReceptionCount,
                    PatientCount = assistantSalary.PatientCount
                });
        }

        return response;
    }

    /// <summary>
    /// Runs the same summary as the JSON endpoint and maps each row to the export shape, so the
    /// Excel rows always match the summary for the same request.
    /// </summary>
    public async Task<MemoryStream> GetAssistantSalarySummaryExportToExcelAsync(
        GetAssistantSalarySummaryRequest request)
    {
        var model = await GetAssistantSalarySummaryAsync(request);
        var exportToExcel =
            mapper.Map<List<GetAssistantSalarySummaryExportResponse>>(model.List);
        return documentService.ExportReportToExcel(new ExportToExcelModel<GetAssistantSalarySummaryExportResponse>()
        {
            Items = exportToExcel,
            SheetName = "SalarySummary",
            Title = "گزارش حقوق و دستمزد منشی ها"
        });
    }

    /// <summary>
    /// Returns the editable settings of one assistant for one month. It still returns a usable
    /// response when no setting row exists.
    /// </summary>
    public async Task<GetAssistantSalarySettingResponse> GetAssistantSalarySettingAsync(
        GetAssistantSalarySettingParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = centerService.GetCenterId();

        // Reads the assistant's setting row for the year and month without tracking, loading the
        // monthly salary amounts and the worked-shift values with it.
        var setting = await context.AssistantSalarySetting.FilterCenter(centerInfo).AsNoTracking()
            .Include(x => x.MonthSalary).Include(x => x.WorkedShift)
            .FirstOrDefaultAsync(x =>
                x.AssistantId == request.AssistantId && x.Year == request.Year && x.Month == request.Month);

        // Surplusages and deductions are stored per assistant, year and month in their own tables.
        // They are therefore returned even when no salary setting row exists.
        var (surplusages, deductions) =
            await GetAssistantSur_DedAsync(centerInfo, request.AssistantId, request.Year, request.Month);


        var surplusagesResponse =
            mapper.Map<List<GetAssistantSurplusageResponse>>(surplusages);
        var deductionsResponse =
            mapper.Map<List<GetAssistantDeductionResponse>>(deductions);

        // Lists every monthly salary item in the catalog with a zero amount. The editor therefore
        // sees all items, including those never set for this assistant.
        var monthItems = await context.MonthlySalaryItems.Select(x =>
            new MonthlySalaryItemResponseDto()
            {
                Title = x.Title,
                MonthlySalaryItemId = x.Id,
                Amount = 0
            }).AsNoTracking().ToListAsync();

        foreach (var salaryItem in monthItems)
        {
            // Copies the stored amount onto each catalog item that has a match. Items with no
            // stored amount keep 0.
            if (setting?.MonthSalary?.Any() == true)
            {
                var find = setting.MonthSalary.Find(x => x.MonthlySalaryItemId == salaryItem.MonthlySalaryItemId);
                salaryItem.Amount = find?.Amount ?? 0;
            }
        }

        // With no setting row, the numeric fields keep their response defaults and only the lists
        // are filled.
        if (setting is null)
        {
            return new GetAssistantSalarySettingResponse()
            {
                Deductions = deductionsResponse,
                Surplusages = surplusagesResponse,
                MonthlySalary = monthItems
            };
        }

        // The WorkedShift amounts fall back to 0 when the row has no WorkedShift. Shift counts and
        // hours are not part of this response.
        return new GetAssistantSalarySettingResponse
        {
            HolidaysIncreasePercent = setting.HolidaysIncreasePercent,
            HolidaysAmountPerHour = setting.HolidaysAmountPerHour,
            FixedDailyAmount = setting.FixedDailyAmount,
            Deductions = deductionsResponse,
            Surplusages = surplusagesResponse,
            MonthlySalary = monthItems,
            OvertimeAmountPerHour = setting.OvertimeAmountPerHour,
            AmountPerHour = setting.AmountPerHour,
            ShareParticipation = mapper.Map<AssistantSalaryShareParticipationDto>(setting.ShareParticipation),
            WorkedShift = new WorkedShiftAmountDto()
            {
                MorningAmount = setting.WorkedShift?.MorningAmount ?? 0,
                EveningAmount = setting.WorkedShift?.EveningAmount ?? 0,
                NightAmount = setting.WorkedShift?.NightAmount ?? 0,
                NightAmountPerHour = setting.WorkedShift?.NightAmountPerHour ?? 0,
                HolidaysAmountPerHour = setting.WorkedShift?.HolidaysAmountPerHour ?? 0
            }
        };
    }

    /// <summary>
    /// Copies each month's settings from the request onto the target assistant by reusing the
    /// normal update path. All months are written inside one unit-of-work transaction.
    /// </summary>
    public async Task CopySettingsToAnotherAssistant(int assistantTargetId, AssistantSalarySettingRequestDto request)
    {
        await unitOfWork.BeginTransactionAsync();
        foreach (var assistantSalarySettingDto in request.Data)
        {
            // Every field is taken from the source entry except AssistantId, which is replaced by
            // the target, so the same validation and upsert rules apply as for a direct edit.
            var date = new UpdateAssistantSalarySettingDto()
            {
                Year = assistantSalarySettingDto.Year,
                Month = assistantSalarySettingDto.Month,
                AssistantId = assistantTargetId,
                HolidaysIncreasePercent = assistantSalarySettingDto.HolidaysIncreasePercent,
                HolidaysAmountPerHour = assistantSalarySettingDto.HolidaysAmountPerHour,
                FixedDailyAmount = assistantSalarySettingDto.FixedDailyAmount,
                OvertimeAmountPerHour = assistantSalarySettingDto.OvertimeAmountPerHour,
                AmountPerHour = assistantSalarySettingDto.AmountPerHour,
                CenterServices = assistantSalarySettingDto.CenterServices,
                Deductions = assistantSalarySettingDto.Deductions,
                Surplusages = assistantSalarySettingDto.Surplusages,
                MonthlySalary = assistantSalarySettingDto.MonthlySalary,
                WorkedShift = assistantSalarySettingDto.WorkedShift,
                ShareParticipation = assistantSalarySettingDto.ShareParticipation
            };
            // Each call runs its own ExecuteDeleteAsync and SaveChangesAsync. Those writes join
            // the open transaction, so earlier months become durable only together with the later
            // ones.
            await UpdateAssistantSalarySettingAsync(date);
        }
        // An exception from any month leaves this commit unreached, so the transaction is never
        // committed.
        await unitOfWork.CommitTransactionAsync();
    }

    /// <summary>
    /// Builds a per-day breakdown of the services an assistant took part in during the month,
    /// pricing each one from the assistant's current per-service rules.
    /// </summary>
    public async Task<GetAssistantSalaryResponse> GetAssistantSalaryAsync(GetAssistantSalaryParams parameters)
    {
        Ensure.ArgumentNotNull(parameters, nameof(parameters));
        var centerInfo = centerService.GetCenterId();
        var month = jalaliCalender.GetPersianMonth(parameters.Year, parameters.Month);
        // Loads the done services of the center in the month's reception-date range, excluding
        // deleted receptions, with the service detail needed for titles and rule lookup. A split
        // query keeps the three includes from multiplying rows.
        var doneServices = await context.DoneServices
            .Include(x => x.Reception)
            .Include(x => x.CenterServiceDetail).ThenInclude(x => x.ServiceDetail)
            .Include(doneService => doneService.DoneServiceUsers)
            .Where(x => x.DoneServiceUsers.Any(d => d.AssistantId != null && d.AssistantId == parameters.AssistantId) &&
                        x.Reception.ClinicId == centerInfo.ClinicId &&
                        x.Reception.OfficeId == centerInfo.OfficeId &&
                        x.Reception.ReceptionDate.Date >= month.StartDate &&
                        x.Reception.ReceptionDate.Date <= month.EndDate && !x.Reception.IsDelete)
            .AsNoTracking()
            .AsSplitQuery()
            .OrderByDescending(x => x.CreateDate)
            .ToListAsync();


        // Days are grouped by the done service's CreateDate, not by reception date. Because of the
        // descending sort above, the newest day comes first.
        var groupedServices = doneServices.GroupBy(x => x.CreateDate.Date).ToList();

        var response = new GetAssistantSalaryResponse();
        // Holidays are loaded once and matched by date for each day.
        var centerHolidays = await context.Holidays
             .FilterCenter(centerInfo)
             .AsNoTracking()
             .ToListAsync();

        // The month's setting supplies only FixedDailyAmount here. When no row exists, that amount
        // is 0 for every day.
        var assistantSalarySetting = await context.AssistantSalarySetting
            .FilterCenter(centerInfo)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.AssistantId == parameters.AssistantId && x.Year == parameters.Year && x.Month == parameters.Month);

        foreach (var item in groupedServices)
        {
            // A day counts as a holiday when any center holiday falls on the same calendar date,
            // and that decides whether holiday shares are added for every service of the day.
            var isHoliday = centerHolidays.Any(x => x.Date.Date == item.Key.Date);
            // The reception and patient counts include every service of the day, including
            // services later skipped because the assistant has no rule for them.
            var day = new AssistantSalaryResponsePerDay
            {
                CreateDate = item.Key.Date,
                FixedDailyAmount = assistantSalarySetting?.FixedDailyAmount ?? 0,
                ReceptionCount = item.Select(x => x.ReceptionId).Distinct().Count(),
                PatientCount = item.Select(x => x.Reception.PatientId).Distinct().Count()
            };
            foreach (var doneService in item)
            {
                // Looks up the assistant's rule for this service's ServiceDetailId with one
                // database query per done service. A service with no rule is left out of the day's
                // list.
                var asService = await context.AssistantCenterServices.FilterCenter(centerInfo)
                    .AsNoTracking().FirstOrDefaultAsync(x => x.AssistantId == parameters.AssistantId && x.ServiceDetailId == doneService.CenterServiceDetail.ServiceDetailId);
                if (asService != null)
                {
                    // For example, with the Percentage method, a 20 percent share on a cost of
                    // 1,000,000 and a 5 percent holiday share on a holiday, amount is 200,000 and
                    // holidayAmount is 50,000.
                    var (amount, holidayAmount) =
                        CalculateDoneServiceAmount(doneService, asService, isHoliday);

                    // AssistantFinalAmount subtracts the done service's Discount from both shares.
                    // In the example above, a discount of 30,000 gives 220,000. CenterShareAmount
                    // instead sums the stored center shares on this assistant's user rows.
                    day.DoneServices.Add(new()
                    {
                        ServiceName = doneService.CenterServiceDetail.ServiceDetail.Title,
                        ServiceCost = doneService.ServiceCost,
                        CenterServiceId = doneService.CenterServiceDetailId,
                        Count = doneService.Count,
                        PaymentMethod = asService.PaymentMethod,
                        AssistantFinancialPercent = asService.AssistantFinancialPercent,
                        AssistantFinancialAmount = asService.AssistantFinancialAmount,
                        HolidayAssistantFinancialAmount = asService.HolidayAssistantFinancialAmount,
                        HolidayAssistantFinancialPercent = asService.HolidayAssistantFinancialPercent,
                        AssistantDiscount = doneService.Discount,

                        AssistantCalculatedServiceAmount = amount,
                        AssistantHolidayCalculatedAmount = holidayAmount,
                        AssistantFinalAmount = amount + holidayAmount - doneService.Discount,
                        CenterShareAmount = doneService.DoneServiceUsers.Where(x => x.AssistantId == parameters.AssistantId).Sum(x => x.CenterShareAmount ?? 0)
                    });
                }
            }

            response.Days.Add(day);
        }

        return response;
    }

    /// <summary>
    /// Holds service totals for one assistant and month. The summary and the receipt read it, and
    /// both service-total methods fill it.
    /// </summary>
    public class AssistantDoneServiceAmount
    {
        public long ServiceCost { get; set; }
        public long AssistantDiscount { get; set; }
        public long AssistantShareAmount { get; set; }
        public long CenterShareAmount { get; set; }
        public int ReceptionCount { get; set; }

        public int PatientCount { get; set; }
    }

    /// <summary>
    /// Upserts the assistant's per-service share rules and month setting, then replaces that
    /// month's surplusages and deductions. Only the final SaveChangesAsync persists the tracked
    /// changes.
    /// </summary>
    public async Task UpdateAssistantSalarySettingAsync(UpdateAssistantSalarySettingDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = centerService.GetCenterId();

        // A null CenterServices list is treated as empty, so month settings can be saved without
        // touching service rules.
        foreach (var item in request.CenterServices ?? [])
        {
            // Resolves the center's service detail to get its ServiceCost, which caps fixed-amount
            // shares. An unknown ServiceDetailId stops the whole update with BadRequestException
            // before anything is saved.
            var service = await context.CenterServiceDetails.FilterCenter(centerInfo)
                 .Where(x => x.ServiceDetailId == item.ServiceDetailId)
                 .Select(x => new { x.Id, x.ServiceCost })
                 .FirstOrDefaultAsync();

            if (service is null)
                throw new BadRequestException($"کد خدمت مرکز {item.ServiceDetailId} صحیح نمی باشد");

            // The chosen payment method decides which field is required. The other field is
            // cleared on the request item so that only one kind of share is stored.
            if (item.PaymentMethod == CenterServicePaymentMethodForProvider.Percentage)
            {
                // A missing or negative percent is rejected. There is no upper bound on the
                // percent here.
                if (item.AssistantFinancialPercent is null or < 0)
                    throw new BadRequestException("درصد سهم دستیار مشخص نشده است");

                item.AssistantFinancialAmount = null;
            }
            else
            {
                // The Amount branch covers every method other than Percentage. It requires a
                // non-negative fixed amount.
                if (item.AssistantFinancialAmount is null or < 0)
                    throw new BadRequestException("مبلغ سهم دستیار مشخص نشده است");

                item.AssistantFinancialPercent = null;

                // For example, with a service costing 400,000, an assistant amount of 450,000 is
                // rejected while 400,000 is accepted.
                if (item.AssistantFinancialAmount > service.ServiceCost)
                    throw new BadRequestException("مبلغ سهم دستیار نمی تواند بیشتر از هزینه خدمت باشد");
            }

            // Looks up the tracked rule for this assistant and service, which decides between
            // editing an existing rule and adding a new one.
            var asSetting =
                 await context.AssistantCenterServices.FilterCenter(centerInfo)
                 .Where(x => x.AssistantId == request.AssistantId && x.ServiceDetailId == item.ServiceDetailId).FirstOrDefaultAsync();
            if (asSetting is not null)
            {
                // The caps use the basis percent stored before this update. For example, with a
                // stored basis of 80, a holiday percent of 85 is rejected even if the same request
                // raises the basis to 90. A null percent compares as false and passes.
                if (item.HolidayAssistantFinancialPercent > asSetting.CalculationBasisPercent)
                    throw new BadRequestException($"درصد روز تعطیل نمیتواند از {asSetting.CalculationBasisPercent} بیشتر باشد ");
                if (item.MorningAssistantFinancialPercent > asSetting.CalculationBasisPercent)
                    throw new BadRequestException($"درصد شیفت صبح نمیتواند از {asSetting.CalculationBasisPercent} بیشتر باشد ");
                if (item.EveningAssistantFinancialPercent > asSetting.CalculationBasisPercent)
                    throw new BadRequestException($"درصد شیفت عصر نمیتواند از {asSetting.CalculationBasisPercent} بیشتر باشد ");
                if (item.NightAssistantFinancialPercent > asSetting.CalculationBasisPercent)
                    throw new BadRequestException($"درصد شیفت شب نمیتواند از {asSetting.CalculationBasisPercent} بیشتر باشد ");

                // The existing rule is overwritten field by field, so a value left null in the
                // request clears the stored value.
                asSetting.PaymentMethod = item.PaymentMethod;
                asSetting.AssistantFinancialPercent = item.AssistantFinancialPercent;
                asSetting.AssistantFinancialAmount = item.AssistantFinancialAmount;
                asSetting.HolidayAssistantFinancialAmount = item.HolidayAssistantFinancialAmount;
                asSetting.HolidayAssistantFinancialPercent = item.HolidayAssistantFinancialPercent;
                asSetting.MorningAssistantFinancialPercent = item.MorningAssistantFinancialPercent;
                asSetting.MorningAssistantFinancialAmount = item.MorningAssistantFinancialAmount;
                asSetting.EveningAssistantFinancialPercent = item.EveningAssistantFinancialPercent;
                asSetting.EveningAssistantFinancialAmount = item.EveningAssistantFinancialAmount;
                asSetting.NightAssistantFinancialPercent = item.NightAssistantFinancialPercent;
                asSetting.NightAssistantFinancialAmount = item.NightAssistantFinancialAmount;
                // A missing basis percent is stored as 100.
                asSetting.CalculationBasisPercent = item.CalculationBasisPercent ?? 100;
            }
            else
            {
                // New rules skip the basis-percent caps applied to existing rules and take the
                // same basis default of 100.
                context.AssistantCenterServices.Add(new()
                {
                    OfficeId = centerInfo.OfficeId,
                    ClinicId = centerInfo.ClinicId,
                    AssistantId = request.AssistantId,
                    ServiceDetailId = item.ServiceDetailId,
                    PaymentMethod = item.PaymentMethod,
                    AssistantFinancialPercent = item.AssistantFinancialPercent,
                    AssistantFinancialAmount = item.AssistantFinancialAmount,
                    HolidayAssistantFinancialAmount = item.HolidayAssistantFinancialAmount,
                    HolidayAssistantFinancialPercent = item.HolidayAssistantFinancialPercent,
                    MorningAssistantFinancialPercent = item.MorningAssistantFinancialPercent,
                    MorningAssistantFinancialAmount = item.MorningAssistantFinancialAmount,
                    EveningAssistantFinancialPercent = item.EveningAssistantFinancialPercent,
                    EveningAssistantFinancialAmount = item.EveningAssistantFinancialAmount,
                    NightAssistantFinancialPercent = item.NightAssistantFinancialPercent,
                    NightAssistantFinancialAmount = item.NightAssistantFinancialAmount,
                    CalculationBasisPercent = item.CalculationBasisPercent ?? 100
                });
            }
        }

        // Tracked query, so changes to the returned row are saved by the final SaveChangesAsync.
        // The monthly amounts and shift values are included because both are replaced below.
        var monthSalarySetting = await context.AssistantSalarySetting
            .FilterCenter(centerInfo).Include(x => x.MonthSalary).Include(x => x.WorkedShift)
            .FirstOrDefaultAsync(x =>
                x.AssistantId == request.AssistantId && x.Year == request.Year && x.Month == request.Month);


        // Every referenced monthly salary item must exist. For example, request ids 3, 5 and 9
        // against stored 3 and 5 throw an error listing 9.
        if (request.MonthlySalary?.Any() == true)
        {
            var ids = request.MonthlySalary.Select(x => x.MonthlySalaryItemId).Distinct().ToList();
            var finditemId = await context.MonthlySalaryItems.Where(x => ids.Contains(x.Id)).Select(x => x.Id)
                .ToListAsync();

            var error = ids.Except(finditemId).ToList();
            if (error.Any())
                throw new BadRequestException($"کد {string.Join(',', error)} در لیست حقوق ماهانه صحیح نمی \u200Cباشد");
        }

        // A null MonthlySalary gives null here, which clears the stored monthly amounts on an
        // existing row.
        var monthItems = request.MonthlySalary?.Select(x => new MonthSalarySetting()
        {
            MonthlySalaryItemId = x.MonthlySalaryItemId,
            Amount = x.Amount
        }).ToList();


        // Existing row: the plain setting fields are overwritten. Monthly amounts, worked-shift
        // values and share participation are replaced by new objects.
        if (monthSalarySetting is not null)
        {
            monthSalarySetting.HolidaysIncreasePercent = request.HolidaysIncreasePercent;
            monthSalarySetting.HolidaysAmountPerHour = request.HolidaysAmountPerHour;
            monthSalarySetting.FixedDailyAmount = request.FixedDailyAmount;
            // Assigning a new list replaces the whole monthly collection rather than merging with
            // it, so items absent from the request disappear.
            monthSalarySetting.MonthSalary = monthItems;
            monthSalarySetting.Year = request.Year;
            monthSalarySetting.Month = request.Month;
            monthSalarySetting.OvertimeAmountPerHour = request.OvertimeAmountPerHour;
            monthSalarySetting.OvertimeAmountPerHour = request.OvertimeAmountPerHour;
            monthSalarySetting.AmountPerHour = request.AmountPerHour;

            // Shift counts, night and holiday hours are carried over from the stored row, and only the
            // per-shift amounts come from the request. Counts recorded elsewhere therefore survive
            // a settings update.
            monthSalarySetting.WorkedShift = new WorkedShiftModel()
            {
                MorningShiftCount = monthSalarySetting.WorkedShift?.MorningShiftCount ?? 0,
                EveningShiftCount = monthSalarySetting.WorkedShift?.EveningShiftCount ?? 0,
                NightShiftCount = monthSalarySetting.WorkedShift?.NightShiftCount ?? 0,
                NightShiftHour = monthSalarySetting.WorkedShift?.NightShiftHour ?? 0,
                HolidayHour = monthSalarySetting.WorkedShift?.HolidayHour ?? 0,
                MorningAmount = request.WorkedShift.MorningAmount,
                EveningAmount = request.WorkedShift.EveningAmount,
                NightAmount = request.WorkedShift.NightAmount,
                NightAmountPerHour = request.WorkedShift.NightAmountPerHour,
                HolidaysAmountPerHour = request.WorkedShift.HolidaysAmountPerHour
            };

            // Share participation is rebuilt from the request. A null ShareParticipation stores an
            // object whose percentages are all null.
            monthSalarySetting.ShareParticipation = new AssistantSalaryShareParticipation()
            {
                PercentagePerEveningShift = request.ShareParticipation?.PercentagePerEveningShift,
                PercentagePerMorningShift = request.ShareParticipation?.PercentagePerMorningShift,
                PercentagePerNightShift = request.ShareParticipation?.PercentagePerNightShift,
                SecondPercentagePerEveningShift = request.ShareParticipation?.SecondPercentagePerEveningShift,
                SecondPercentagePerMorningShift = request.ShareParticipation?.SecondPercentagePerMorningShift,
                SecondPercentagePerNightShift = request.ShareParticipation?.SecondPercentagePerNightShift
            };
        }
        else
        {
            // New row: the center ids come from centerInfo. WorkedShift dereferences
            // request.WorkedShift directly, so the request must carry it, and shift counts and
            // hours start at their defaults.
            context.AssistantSalarySetting.Add(new()
            {
                OfficeId = centerInfo.OfficeId,
                ClinicId = centerInfo.ClinicId,
                AssistantId = request.AssistantId,
                HolidaysIncreasePercent = request.HolidaysIncreasePercent,
                HolidaysAmountPerHour = request.HolidaysAmountPerHour,
                FixedDailyAmount = request.FixedDailyAmount,
                MonthSalary = monthItems,
                Year = request.Year,
                Month = request.Month,
                OvertimeAmountPerHour = request.OvertimeAmountPerHour,
                AmountPerHour = request.AmountPerHour,

                WorkedShift = new WorkedShiftModel
                {
                    MorningAmount = request.WorkedShift.MorningAmount,
                    EveningAmount = request.WorkedShift.EveningAmount,
                    NightAmount = request.WorkedShift.NightAmount,
                    NightAmountPerHour = request.WorkedShift.NightAmountPerHour,
                    HolidaysAmountPerHour = request.WorkedShift.HolidaysAmountPerHour
                },
                ShareParticipation = new()
                {
                    PercentagePerEveningShift = request.ShareParticipation?.PercentagePerEveningShift,
                    PercentagePerMorningShift = request.ShareParticipation?.PercentagePerMorningShift,
                    PercentagePerNightShift = request.ShareParticipation?.PercentagePerNightShift,
                    SecondPercentagePerEveningShift = request.ShareParticipation?.SecondPercentagePerEveningShift,
                    SecondPercentagePerMorningShift = request.ShareParticipation?.SecondPercentagePerMorningShift,
                    SecondPercentagePerNightShift = request.ShareParticipation?.SecondPercentagePerNightShift
                }
            });
        }

        // ExecuteDeleteAsync runs against the database at once and does not wait for
        // SaveChangesAsync. The month's old surplusages and deductions are therefore gone before
        // the new ones are saved.
        await context.AssistantSurplusages.FilterCenter(centerInfo)
            .Where(x => x.AssistantId == request.AssistantId && x.Year == request.Year && x.Month == request.Month)
            .ExecuteDeleteAsync();
        await context.AssistantDeductions.FilterCenter(centerInfo)
            .Where(x => x.AssistantId == request.AssistantId && x.Year == request.Year && x.Month == request.Month)
            .ExecuteDeleteAsync();

        // Mapped deductions get the assistant, year, month and center from the request context,
        // overriding anything the mapping produced.
        if (request.Deductions?.Any() == true)
        {
            var mapped = mapper.Map<List<AssistantDeduction>>(request.Deductions);
            mapped.ForEach(x =>
            {
                x.AssistantId = request.AssistantId;
                x.Year = request.Year;
                x.Month = request.Month;
                x.SetCenter(centerInfo);
            });
            context.AssistantDeductions.AddRange(mapped);
        }


        // Surplusages follow the same replace-all rule as deductions, so sending an empty list
        // leaves the month with none.
        if (request.Surplusages?.Any() == true)
        {
            var mapped = mapper.Map<List<AssistantSurplusage>>(request.Surplusages);
            mapped.ForEach(x =>
            {
                x.AssistantId = request.AssistantId;
                x.Year = request.Year;
                x.Month = request.Month;
                x.SetCenter(centerInfo);
            });
            context.AssistantSurplusages.AddRange(mapped);
        }

        // Persists the rule upserts, the month setting and the new surplusages and deductions
        // together.
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Builds an itemized pay receipt. The order is: service share, monthly salary items, worked
    /// days, worked hours, shifts, overtime, surplusages, and then deductions, which are priced
    /// from the earlier items.
    /// </summary>
    public async Task<GetSalaryReceiptResponse> GetSalaryReceiptAsync(int assistantId, int year, int month)
    {
        var centerInfo = centerService.GetCenterId();
        var persianMonth = jalaliCalender.GetPersianMonth(year, month);
        // The assistant must exist as a user. A missing user leaves this null and the header
        // assignment below throws.
        var doctorInfo = await context.Users.Where(x => x.Id == assistantId)
            .Select(x => new { FullName = (x.FirstName + " " + x.LastName), x.NationalCode }).FirstOrDefaultAsync();

        var centerName = await centerService.GetCenterName(centerInfo);

        var response = new GetSalaryReceiptResponse()
        {
            Header = new GetSalaryReceiptResponse.HeaderModel()
            {
                Title = "صورت حساب حقوق",
                PersianYear = year.ToPersianNumbers(),
                PersianMonth = persianMonth.MonthName,
                FullName = doctorInfo.FullName,
                NationalCode = doctorInfo.NationalCode,
                CenterName = centerName
            },
            Items = [],
        };

        // Uses the stored per-user shares of the month's done services, the same totals the
        // summary shows.
        var doctorSalary =
            await GetAssistantSalaryFromProvidingServicesAsync(assistantId, persianMonth, centerInfo);

        // Items are added only for positive amounts, here and below, so the receipt never lists
        // zero lines.
        if (doctorSalary.AssistantShareAmount > 0)
        {
            response.Items.Add(new()
            {
                Title = "بابت ارائه خدمات",
                Amount = doctorSalary.AssistantShareAmount,
                IsBenefit = true,
            });
        }

        // Projects only the fields the receipt needs from the month's setting row, without
        // tracking.
        var setting = await context.AssistantSalarySetting
                                .Include(x => x.MonthSalary).ThenInclude(x => x.MonthlySalaryItem)
                                .Include(x => x.WorkedShift)
                                .FilterCenter(centerInfo)
                                .Where(x => x.AssistantId == assistantId && x.Year == year && x.Month == month)
                                .AsNoTracking()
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

        // With no setting row, the receipt contains only the header and any service-share line.
        // Surplusages and deductions are not read in that case.
        if (setting is null)
            return response;

        foreach (var item in setting.MonthSalary ?? [])
        {
            if (item.Amount > 0)
            {
                response.Items.Add(new()
                {
                    Title = item.MonthlySalaryItem.Title,
                    Amount = item.Amount,
                    IsMonthlyWork = true,
                });
            }
        }

        // For example, 22 worked days at a fixed daily amount of 500,000 gives a line of
        // 11,000,000.
        if (setting.TotalWorkedDays > 0 && setting.FixedDailyAmount > 0)
        {
            response.Items.Add(new()
            {
                Title = ($"بابت {setting.TotalWorkedDays} روز کارکرد").ToPersianNumbers(),
                Amount = setting.TotalWorkedDays * setting.FixedDailyAmount,
                IsMonthlyWork = true,
            });
        }

        // The title shows the hours rounded away from zero, while the amount multiplies the
        // unrounded hours and then applies ToRoundMoney.
        if (setting.TotalWorkedHours > 0 && setting.AmountPerHour > 0)
        {
            response.Items.Add(new()
            {
                Title = ($"بابت {setting.TotalWorkedHours.AwayFromZero()} ساعت کارکرد").ToPersianNumbers(),
                Amount = (setting.TotalWorkedHours * setting.AmountPerHour).ToRoundMoney(),
                IsMonthlyWork = true
            });
        }

        // Shift lines are priced from the counts and per-shift amounts stored on the setting's
        // WorkedShift.
        var workedShift = setting.WorkedShift;
        if (workedShift is not null)
        {
            if (workedShift.MorningShiftCount > 0 && workedShift.MorningAmount > 0)
            {
                response.Items.Add(new()
                {
                    Title = ($"بابت {workedShift.MorningShiftCount} شیفت صبح").ToPersianNumbers(),
                    Amount = workedShift.MorningShiftCount * workedShift.MorningAmount,
                    IsMonthlyWork = true,
                });
            }

            if (workedShift.EveningShiftCount > 0 && workedShift.EveningAmount > 0)
            {
                response.Items.Add(new()
                {
                    Title = ($"بابت {workedShift.EveningShiftCount} شیفت عصر").ToPersianNumbers(),
                    Amount = workedShift.EveningShiftCount * workedShift.EveningAmount,
                    IsMonthlyWork = true,
                });
            }
            // Night pay combines counted shifts and hourly night work, and the title shows only
            // the count. For example, 3 shifts at 800,000 plus 10.5 hours at 100,000 gives
            // 3,450,000.
            if ((workedShift.NightShiftCount > 0 && workedShift.NightAmount > 0) ||
                (workedShift.NightShiftHour > 0 && workedShift.NightAmountPerHour > 0))
            {
                response.Items.Add(new()
                {
                    Title = ($"بابت {workedShift.NightShiftCount} شیفت شب").ToPersianNumbers(),
                    Amount = ((workedShift.NightShiftCount * workedShift.NightAmount) + (workedShift.NightShiftHour * workedShift.NightAmountPerHour)).ToRoundMoney(),
                    IsMonthlyWork = true,
                });
            }
        }

        // Overtime is priced like worked hours: the title shows rounded hours and the amount
        // rounds the product.
        if (setting.TotalOvertimeWorkedHours > 0 && setting.OvertimeAmountPerHour > 0)
        {
            response.Items.Add(new()
            {
                Title =
                    ($"بابت {setting.TotalOvertimeWorkedHours.AwayFromZero()} ساعت اضافه کار").ToPersianNumbers(),
                Amount = (setting.TotalOvertimeWorkedHours * setting.OvertimeAmountPerHour).ToRoundMoney(),
                IsMonthlyWork = true
            });
        }

        // Surplusages load with their Surplusage so each line can take its Name as title.
        var (surplusages, deductions) =
            await GetAssistantSur_DedAsync(centerInfo, assistantId, year, month);

        foreach (var surplusage in surplusages)
        {
            if (surplusage.SurplusageAmount > 0)
            {
                response.Items.Add(new()
                {
                    Title = surplusage.Surplusage.Name,
                    Amount = surplusage.SurplusageAmount,
                    IsBenefit = true,
                });
            }
        }

        // Taken after all benefit and monthly-work lines are added but before any deduction, so
        // percentage deductions are based on gross pay and not on one another.
        var benefit = response.TotalSummary.Benefits + response.TotalSummary.MonthlyWork;

        foreach (var deduction in deductions)
        {
            // A positive fixed amount wins. Otherwise the percent applies to the gross figure. For
            // example, 7 percent of 10,000,000 deducts 700,000.
            var amount = deduction.DeductionAmount > 0
                        ? deduction.DeductionAmount
                        : (benefit * (decimal)deduction.DeductionPercent / 100).ToRoundMoney();
            if (amount > 0)
            {
                response.Items.Add(new()
                {
                    Title = deduction.Deduction.Name,
                    Amount = amount,
                });
            }
        }

        return response;
    }

    /// <summary>
    /// Prices one done service for the per-day view. It returns the base share and the holiday
    /// extra separately so the caller can show both.
    /// </summary>
    private (long amount, long holidayAmount) CalculateDoneServiceAmount(DoneService doneService, AssistantCenterService asService,
        bool isDeliveredInHoliday)
    {
        var serviceCost = doneService.ServiceCost;
        var paymentMethod = asService.PaymentMethod;
        var financialAmount = asService.AssistantFinancialAmount;
        var financialPercent = asService.AssistantFinancialPercent;
        var holidayFinancialAmount = asService.HolidayAssistantFinancialAmount;
        var holidayFinancialPercent = asService.HolidayAssistantFinancialPercent;

        long amount = 0;
        long holidayAmount = 0;

        // Amount method: the fixed share is used whatever the service cost. A null amount yields
        // 0.
        if (paymentMethod == CenterServicePaymentMethodForProvider.Amount)
        {
            amount = financialAmount ?? 0;
        }
        else
        {
            // Percentage method: for example, a cost of 1,000,000 at 15 percent gives 150,000
            // before ToRoundMoney.
            amount = (serviceCost * (financialPercent ?? 0) / 100).ToRoundMoney();
        }

        // On a holiday, the fixed and percentage holiday shares add up when both are set. For
        // example, 20,000 plus 10 percent of 500,000 gives 70,000.
        if (isDeliveredInHoliday && holidayFinancialAmount.HasValue)
        {
            holidayAmount += holidayFinancialAmount.Value;
        }

        if (isDeliveredInHoliday && holidayFinancialPercent.HasValue)
        {
            holidayAmount += serviceCost * holidayFinancialPercent.Value / 100;
        }

        return (amount, holidayAmount);
    }

    /// <summary>
    /// Totals the month's done services in which the assistant appears, using the share amounts
    /// already stored on the assistant's user rows instead of recalculating them.
    /// </summary>
    private async Task<AssistantDoneServiceAmount> GetAssistantSalaryFromProvidingServicesAsync(int assistantId, JalaliMonthModel month, BaseCenterDto centerInfo)
    {

        var doneServices = await context.DoneServices
            .Include(x => x.Reception)
            .Include(x => x.DoneServiceUsers)
            .Where(x => x.DoneServiceUsers.Any(d => d.AssistantId != null && d.AssistantId == assistantId) &&
                        x.Reception.ClinicId == centerInfo.ClinicId &&
                        x.Reception.OfficeId == centerInfo.OfficeId &&
                        x.Reception.ReceptionDate.Date >= month.StartDate &&
                        x.Reception.ReceptionDate.Date <= month.EndDate && !x.Reception.IsDelete)
            .ToListAsync();

        // Only this assistant's user rows feed the share sums. Other participants on the same
        // service are excluded.
        var jsons = doneServices.SelectMany(x => x.DoneServiceUsers).Where(x => x.AssistantId == assistantId).ToList();

        // ServiceCost and Discount are summed over whole done services, while the share sums use
        // only this assistant's rows. A null share counts as 0.
        return new AssistantDoneServiceAmount()
        {
            ServiceCost = doneServices.Sum(x => x.ServiceCost),
            AssistantDiscount = doneServices.Sum(x => x.Discount),
            AssistantShareAmount = jsons.Sum(x => x.UserShareAmount ?? 0),
            CenterShareAmount = jsons.Sum(x => x.CenterShareAmount ?? 0),
            ReceptionCount = doneServices.Select(x => x.ReceptionId).Distinct().Count(),
            PatientCount = doneServices.Select(x => x.Reception.PatientId).Distinct().Count()
        };
    }

    /// <summary>
    /// Recalculates the month's shares through salaryCalculatorService from the assistant's current
    /// rules instead of reading only the stored shares.
    /// </summary>
    private async Task<AssistantDoneServiceAmount> GetAssistantSalaryFromProvidingServicesV2Async(int assistantId, JalaliMonthModel month, BaseCenterDto centerInfo)
    {
        var assistantServices = await context.AssistantCenterServices
            .FilterCenter(centerInfo)
            .AsNoTracking()
            .Where(x => x.AssistantId == assistantId)
            .ToListAsync();

        // DistinctBy keeps the first rule for each ServiceDetailId, so ToDictionary cannot fail on
        // duplicate keys.
        var servicesSetting = assistantServices
            .DistinctBy(x => x.ServiceDetailId)
            .ToDictionary(x => x.ServiceDetailId, s => s);

        var result = new AssistantDoneServiceAmount();

        var doneServices = await context.DoneServices
            .Include(x => x.Reception)
            .Include(x => x.DoneServiceUsers)
            .Include(doneService => doneService.CenterServiceDetail)
            .AsNoTracking()
            .Where(x => x.DoneServiceUsers.Any(d => d.AssistantId != null && d.AssistantId == assistantId) &&
                        x.Reception.ClinicId == centerInfo.ClinicId &&
                        x.Reception.OfficeId == centerInfo.OfficeId &&
                        x.Reception.ReceptionDate.Date >= month.StartDate &&
                        x.Reception.ReceptionDate.Date <= month.EndDate && !x.Reception.IsDelete)
            .ToListAsync();

        foreach (var doneService in doneServices)
        {
            result.ServiceCost += doneServices.Sum(x => x.ServiceCost);
            result.AssistantDiscount += doneServices.Sum(x => x.Discount);
            result.ReceptionCount += doneServices.Select(x => x.ReceptionId).Distinct().Count();
            result.PatientCount += doneServices.Select(x => x.Reception.PatientId).Distinct().Count();

            // Services with a rule are priced by the calculator. Services without one fall back to
            // the shares stored on the done service's user rows.
            if (servicesSetting.TryGetValue(doneService.CenterServiceDetail.ServiceDetailId, out var setting))
            {
                // Passes a fresh copy of the rule tagged with the assistant id, plus the payment,
                // discounts, count and DentalKCost of the service. The provision time is the
                // reception date, or CreateDate when there is no reception, and DoNotUseShift is
                // false.
                var percent = await salaryCalculatorService.CalculateUserAndCenterIncome(new(
                    new AssistantCenterService
                    {
                        PaymentMethod = setting.PaymentMethod,
                        AssistantFinancialPercent = setting.AssistantFinancialPercent,
                        AssistantFinancialAmount = setting.AssistantFinancialAmount,
                        HolidayAssistantFinancialPercent = setting.HolidayAssistantFinancialPercent,
                        HolidayAssistantFinancialAmount = setting.HolidayAssistantFinancialAmount,
                        MorningAssistantFinancialPercent = setting.MorningAssistantFinancialPercent,
                        MorningAssistantFinancialAmount = setting.MorningAssistantFinancialAmount,
                        EveningAssistantFinancialPercent = setting.EveningAssistantFinancialPercent,
                        EveningAssistantFinancialAmount = setting.EveningAssistantFinancialAmount,
                        NightAssistantFinancialPercent = setting.NightAssistantFinancialPercent,
                        NightAssistantFinancialAmount = setting.NightAssistantFinancialAmount,
                        CalculationBasisPercent = setting.CalculationBasisPercent,
                        AssistantId = assistantId
                    })
                {
                    Paid = doneService.ServiceCost,
                    CenterDiscount = doneService.CenterDiscount,
                    ServiceCount = doneService.Count,
                    ServiceDiscount = doneService.ServiceDiscount,
                    UserDiscount = doneService.Discount,
                    DentalKCost = doneService.CenterServiceDetail.DentalKCost,
                    ProvidingDateTime = doneService.Reception?.ReceptionDate ?? doneService.CreateDate,
                    DoNotUseShift = false
                });

                // A null user share from the calculator counts as 0, while the center share is
                // added as returned.
                result.AssistantShareAmount += percent.UserShareAmount ?? 0;
                result.CenterShareAmount += percent.CenterShareAmount;
            }
            else
            {
                // Falls back to the stored share amounts on the done service's user rows.
                var services = doneService.DoneServiceUsers.ToList();
                result.AssistantShareAmount += services.Sum(x => x.UserShareAmount ?? 0);
                result.CenterShareAmount += services.Sum(x => x.CenterShareAmount ?? 0);
            }
        }
        return result;
    }

    /// <summary>
    /// Prices each shift type the assistant's center shift schedule has on one date, optionally
    /// raised by the holiday increase percent.
    /// </summary>
    private async Task<IEnumerable<AssistantShiftSalaryResponsePerDay>> CalculateShiftSalaryAmount(AssistantSalarySetting salarySetting, DateTime dateTime,
        bool calcInHoliday)
    {
        Ensure.ArgumentNotNull(salarySetting, nameof(salarySetting));
        var centerInfo = centerService.GetCenterId();
        // Finds a schedule of the current center whose date range covers the day and whose ranges
        // list this assistant. Only the first match is used.
        var shift = await context.CenterAssistantShifts
            .Include(x => x.Ranges)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => dateTime.Date >= x.StartDate.Date && dateTime.Date <= x.EndDate.Date
             && x.Department.OfficeId == centerInfo.OfficeId
              && x.Department.ClinicId == centerInfo.ClinicId
             && x.Ranges.Any(p => p.Persons.Any(c => c.AssistantId == salarySetting.AssistantId)));

        if (shift is null)
            return Array.Empty<AssistantShiftSalaryResponsePerDay>();

        var shifts = new List<AssistantShiftSalaryResponsePerDay>();

        // No schedule, or no range on that exact date, gives an empty result.
        var list = shift.Ranges.Where(x => x.Date.Date == dateTime.Date).ToList();
        if (!list.Any())
        {
            return Array.Empty<AssistantShiftSalaryResponsePerDay>();
        }

        foreach (var item in list)
        {
            // Morning and Evening map to their amounts, and any other shift type is priced as
            // Night. salarySetting.WorkedShift must be loaded.
            var shiftSalaryAmount =
                 item.ShiftType == ShiftType.Morning
                     ? salarySetting.WorkedShift.MorningAmount
                     : item.ShiftType == ShiftType.Evening
                         ? salarySetting.WorkedShift.EveningAmount
                         : salarySetting.WorkedShift.NightAmount;

            // For example, a shift amount of 1,000,000 with a 20 percent holiday increase becomes
            // 1,200,000. A percent of 0 skips the increase.
            if (calcInHoliday && salarySetting.HolidaysIncreasePercent != 0)
            {
                shiftSalaryAmount += ((decimal)shiftSalaryAmount * (decimal)salarySetting.HolidaysIncreasePercent / 100).ToRoundMoney();
            }

            shifts.Add(new AssistantShiftSalaryResponsePerDay
            {
                ShiftType = item.ShiftType,
                Amount = shiftSalaryAmount
            });
        }

        // Keeps one entry per shift type, the first one added.
        return shifts.DistinctBy(x => x.ShiftType);
    }

    /// <summary>
    /// Reads one assistant's surplusages and deductions for a year and month at the given center,
    /// untracked, with their definitions loaded for names. Both the settings view and the receipt
    /// use it.
    /// </summary>
    public async Task<(List<AssistantSurplusage> surplusages, List<AssistantDeduction> deductions)> GetAssistantSur_DedAsync(
        BaseCenterDto centerInfo, int assistantId, int year, int month)
    {
        var surplusages = await context.AssistantSurplusages
            .FilterCenter(centerInfo)
            .Include(x => x.Surplusage)
            .AsNoTracking().Where(x => x.AssistantId == assistantId && x.Year == year && x.Month == month).ToListAsync();

        var deductions = await context.AssistantDeductions
            .FilterCenter(centerInfo)
            .Include(x => x.Deduction)
            .AsNoTracking().Where(x => x.AssistantId == assistantId && x.Year == year && x.Month == month).ToListAsync();

        return (surplusages, deductions);
    }
}
