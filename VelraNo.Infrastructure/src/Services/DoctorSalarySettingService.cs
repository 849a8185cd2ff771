/*
 * Builds doctor pay reports and edits per-month doctor pay settings for the clinic and office
 * returned by the center service. The summary query reads done services in which the doctor has a
 * share and pages them in memory; the Excel export calls it page after page and joins the pages.
 * The update loads the doctor's setting for one year and month, then upserts surplusage and
 * deduction rows and rewrites the doctor's per-service shares. The copy runs that update for each
 * month inside one unit-of-work transaction. The salary report groups a Jalali month's done
 * services by day and attaches the doctor's service settings to each service.
 */
using System.Linq.Expressions;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService : IDoctorSalaryService, IScopedDependency
{
    /// <summary>
    /// Pay entities are changed while tracked by _context and written through
    /// _unitOfWork.SaveChangesAsync, so both are used together in the update path.
    /// </summary>
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IDocumentService _documentService;
    /// <summary>
    /// Turns a year and month into a date range through GetPersianMonth, which the monthly salary
    /// report filters on.
    /// </summary>
    private readonly JalaliCalender _jalaliCalender;
    private readonly ISalaryCalculatorService _salaryCalculatorService;

    public DoctorSalarySettingService(ApplicationDbContext context,
        ICenterService centerService,
        IMapper mapper,
        IUnitOfWork unitOfWork,
        IDocumentService documentService,
        JalaliCalender jalaliCalender,
        ISalaryCalculatorService salaryCalculatorService)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
        _unitOfWork = unitOfWork;
        _documentService = documentService;
        _jalaliCalender = jalaliCalender;
        _salaryCalculatorService = salaryCalculatorService;
    }

    /// <summary>
    /// Returns one page of a doctor's done services between two reception dates in the current
    /// clinic and office, plus the total row count.
    /// </summary>
    public async Task<GetDoctorSalarySummary> GetDoctorSalarySummaryAsync(GetDoctorSalarySummaryRequest request)
    {
        var parameters = new GetDoctorSalarySummaryParameters
        {
            StartDate = request.StartDate,
            EndDate = request.EndDate,
            DoctorId = request.DoctorId,
            Page = request.Page
        };

        var centerInfo = _centerService.GetCenterId();

        // Both date checks require a value, so a request without StartDate or EndDate matches no
        // rows. Every matching row is loaded, and paging happens afterwards in memory.
        var data = await _context.DoneServices
            .Include(x => x.Reception)
            .Include(x => x.CenterServiceDetail).ThenInclude(x => x.ServiceDetail)
            .Include(doneService => doneService.DoneServiceUsers)
            .Where(x => x.DoneServiceUsers.Any(d => d.DoctorId != null && d.DoctorId == parameters.DoctorId) &&
                        x.Reception.ClinicId == centerInfo.ClinicId &&
                        x.Reception.OfficeId == centerInfo.OfficeId &&
                        (parameters.StartDate.HasValue && x.Reception.ReceptionDate.Date >= parameters.StartDate.Value.Date) &&
                        (parameters.EndDate.HasValue && x.Reception.ReceptionDate.Date <= parameters.EndDate.Value.Date)
            ).OrderBy(x => x.CreateDate).Select(x => new GetDoctorSalarySummary.GetDoctorSalarySummaryItem
            {
                PatientFullName = x.Reception.Patient.User.FirstName + " " + x.Reception.Patient.User.LastName,
                ReceptionDate = x.Reception.ReceptionDate.Date,
                Title = x.CenterServiceDetail.ServiceDetail.Title,
                ServiceCost = x.ServiceCost,
                Count = x.Count,
                TotalDiscount = x.Discount + x.CenterDiscount + x.ServiceDiscount + x.InsuranceContractDiscount,
                DiscountPercent = x.Discount,
                SharePercent = x.DoneServiceUsers.FirstOrDefault(d => d.DoctorId != null && d.DoctorId == parameters.DoctorId)!
                    .UserPercent,
                HolidayAmount = 0,
                DoctorShare = x.DoneServiceUsers.FirstOrDefault(d => d.DoctorId != null && d.DoctorId == parameters.DoctorId)!
                    .UserShareAmount,
            }).ToListAsync();

        // The count is taken before paging, so TotalRecords covers the whole period and not just
        // the returned page.
        int totalRecords = data.Count();

        // Apply paging
        var pagedResult = data
            .Skip((parameters.Page - 1) * parameters.PageSize)
            .Take(parameters.PageSize)
            .ToList();

        // Example: Page 3 with a PageSize of 20 skips 40 rows and returns rows 41 to 60, while
        // TotalRecords still holds the full count.
        var result = new GetDoctorSalarySummary
        {
            List = pagedResult,
            TotalRecords = totalRecords,
            PageSize = parameters.PageSize,
            Page = parameters.Page,
        };

        return result;
    }

    /// <summary>
    /// Request.Page is changed on the caller's object and is left at the last page fetched.
    /// </summary>
    public async Task<MemoryStream> GetDoctorSalarySummaryExportToExcelAsync(GetDoctorSalarySummaryRequest request)
    {
        // The export reuses the summary query page by page, so it contains every row in the period.
        request.Page = 1;
        var data = await GetDoctorSalarySummaryAsync(request);
        var items = data.List.ToList();
        // The loop ends when every row has been gathered or a page comes back empty, so a total
        // that changes between calls cannot keep it running.
        while (items.Count < data.TotalRecords && data.List.Any())
        {
            request.Page++;
            data = await GetDoctorSalarySummaryAsync(request);
            items.AddRange(data.List);
        }
        var exportSummaryResponse =
            _mapper.Map<List<GetDoctorSalarySummaryExportResponse>>(items);

        // The collected rows are mapped to export rows and handed to the document service, which
        // builds the Excel stream.
        return _documentService.ExportReportToExcel(new ExportToExcelModel<GetDoctorSalarySummaryExportResponse>
        {
            Items = exportSummaryResponse,
            SheetName = "SalarySummary",
            Title = "گزارش حقوق و دستمزد پزشکان"
        });
    }

    /// <summary>
    /// Needs an existing DoctorSalarySetting for the doctor, year and month in the current center,
    /// and throws NotFoundException when none exists. Monthly salary and the general amounts are
    /// always replaced, even when the request leaves them empty.
    /// </summary>
    public async Task UpdateDoctorSalarySettingAsync(UpdateDoctorSalarySettingDto request)
    {
        var centerInfo = _centerService.GetCenterId();
        var doctorSalarySetting = await _context.DoctorSalarySettings.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.DoctorId == request.DoctorId && x.Year == request.Year &&
                                      x.Month == request.Month);

        if (doctorSalarySetting == null)
        {
            throw new NotFoundException("تنظیمات حقوق و پورسانت پزشک در تاریخ موردنظر ثبت نشده است");
        }

        // Request CenterServices ids are matched against ServiceDetailId. Ids with no
        // DoctorCenterServices row for this doctor are ignored, because only the rows found here
        // are updated later.
        var serviceIds = request.CenterServices.Select(x => x.Id).ToList();
        var centerServiceSalarySettings = await _context.DoctorCenterServices.FilterCenter(centerInfo)
            .Where(x => serviceIds.Contains(x.ServiceDetailId) && x.DoctorId == request.DoctorId)
            .ToListAsync();

        // مقدار دهی تنظیمات کلی پزشک که به خدمات ارائه شده تعلق نگیرد
        doctorSalarySetting.HolidaysIncreasePercent = request.HolidaysIncreasePercent; // محاسبه پورسانت شیفت اضافه کاری
        // The monthly salary list is rebuilt from the request through the mapper, replacing the
        // stored list.
        doctorSalarySetting.HolidaysAmountPerHour = request.HolidaysAmountPerHour;
        doctorSalarySetting.AmountPerHour = request.AmountPerHour;
        doctorSalarySetting.FixedDailyAmount = request.FixedDailyAmount;
        doctorSalarySetting.OvertimeAmountPerHour = request.OvertimeAmountPerHour;
        doctorSalarySetting.MonthSalary = _mapper.Map<List<MonthSalarySetting>>(request.MonthlySalary);

        // WorkedShift is overwritten only when it is supplied. A null value keeps the stored value.
        if (request.WorkedShift != null)
            doctorSalarySetting.WorkedShift = request.WorkedShift;

        // آپدیت کسورات حقوق و یا مزایای حقوق پزشک
        // One row per doctor, month and surplusage (or deduction) kind: an existing row is updated,
        // a missing one is added in the current center.
        foreach (var surplusage in request.Surplusages ?? [])
        {
            // One lookup per request item, filtered by doctor, year, month and surplusage id
            // inside the current center.
            var doctorSalarySurplusage = await _context.DoctorSurplusages.FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.DoctorId == request.DoctorId && x.Year == request.Year &&
                                          x.Month == request.Month && x.SurplusageId == surplusage.SurplusageId);

            if (doctorSalarySurplusage == null)
            {
                doctorSalarySurplusage = new DoctorSurplusage
                {
                    DoctorId = request.DoctorId, Year = request.Year, Month = request.Month,
                    SurplusageId = surplusage.SurplusageId, SurplusagePercent = surplusage.SurplusagePercent,
                    SurplusageAmount = surplusage.SurplusageAmount,
                };
                // SetCenter stamps the new row with the current center so that later FilterCenter
                // queries find it.
                doctorSalarySurplusage.SetCenter(centerInfo);

                // Added rows are saved by the final SaveChangesAsync at the end of the method,
                // while updated rows below are saved straight away.
                _context.DoctorSurplusages.Add(doctorSalarySurplusage);
            }
            else
            {
                doctorSalarySurplusage.SurplusagePercent = surplusage.SurplusagePercent;
                doctorSalarySurplusage.SurplusageAmount = surplusage.SurplusageAmount;
                await _unitOfWork.SaveChangesAsync();
            }
        }

        // Works like the surplusage loop, with rows keyed by DeductionId in place of SurplusageId.
        foreach (var deduction in request.Deductions ?? [])
        {
            var doctorSalaryDeductionValue =
                await _context.DoctorDeductions.FilterCenter(centerInfo)
                    .FirstOrDefaultAsync(x => x.DoctorId == request.DoctorId && x.Year == request.Year &&
                                              x.Month == request.Month && x.DeductionId == deduction.DeductionId);

            if (doctorSalaryDeductionValue == null)
            {
                doctorSalaryDeductionValue = new DoctorDeduction
                {
                    DoctorId = request.DoctorId, Year = request.Year, Month = request.Month,
                    DeductionId = deduction.DeductionId, DeductionPercent = deduction.DeductionPercent,
                    DeductionAmount = deduction.DeductionAmount
                };
                doctorSalaryDeductionValue.SetCenter(centerInfo);

                _context.DoctorDeductions.Add(doctorSalaryDeductionValue);
            }
            else
            {
                doctorSalaryDeductionValue.DeductionPercent = deduction.DeductionPercent;
                doctorSalaryDeductionValue.DeductionAmount = deduction.DeductionAmount;
                await _unitOfWork.SaveChangesAsync();
            }
        }

        // آپدیت تنظیمات خدمات حقوق و پورسانت پزشک
        foreach (var drCenterService in centerServiceSalarySettings)
        {
            // Single throws when the request lists the same id more than once, or when no item
            // matches. The query above only returns ids taken from the request, so a missing match
            // cannot happen here.
            var serviceDetail = request.CenterServices.Single(x => x.Id == drCenterService.ServiceDetailId);
            // A null share or share percent is stored as 0. The holiday values are copied as
            // given, so null stays null.
            drCenterService.DoctorFinancialAmount = serviceDetail.DoctorShare ?? 0;
            drCenterService.DoctorFinancialPercent = serviceDetail.DoctorSharePercent ?? 0;
            drCenterService.HolidayDoctorFinancialPercent = serviceDetail.HolidayDoctorSharePercent;
            drCenterService.HolidayDoctorFinancialAmount = serviceDetail.HolidayDoctorShare;
        }

        // Saves the updated settings, the per-service shares and any newly added surplusage or
        // deduction rows.
        await _unitOfWork.SaveChangesAsync();
    }

    /// <summary>
    /// Applies each month in the request to the target doctor by building an update request and
    /// calling UpdateDoctorSalarySettingAsync.
    /// </summary>
    public async Task CopySettingsToAnotherDoctor(int doctorTargetId, DoctorSalarySettingRequestDto request)
    {
        // The whole copy runs inside one transaction. Saves made by each update, including the
        // early saves in the upsert loops, happen inside it.
        await _unitOfWork.BeginTransactionAsync();

        foreach (var setting in request.Data)
        {
            var updateRequest = new UpdateDoctorSalarySettingDto
            {
                Year = setting.Year,
                Month = setting.Month,
                DoctorId = doctorTargetId,
                HolidaysIncreasePercent = setting.HolidaysIncreasePercent,
                HolidaysAmountPerHour = setting.HolidaysAmountPerHour,
                FixedDailyAmount = setting.FixedDailyAmount,
                OvertimeAmountPerHour = setting.OvertimeAmountPerHour,
                AmountPerHour = setting.AmountPerHour,
                StartDate = setting.StartDate,
                EndDate = setting.EndDate,
                CenterServices = setting.CenterServices,
                Deductions = setting.Deductions,
                Surplusages = setting.Surplusages,
                MonthlySalary = setting.MonthlySalary,
                WorkedShift = setting.WorkedShift
            };

            // If the target doctor has no setting for a month, NotFoundException is thrown here
            // and CommitTransactionAsync is never reached.
            await UpdateDoctorSalarySettingAsync(updateRequest);
        }

        await _unitOfWork.CommitTransactionAsync();
    }

    /// <summary>
    /// Reads one month's setting without tracking, with the doctor's center services and their
    /// service details loaded for the mapper.
    /// </summary>
    public async Task<GetDoctorSalarySettingResponse?> GetDoctorSalarySettingAsync(
        GetDoctorSalarySettingParams request)
    {
        var centerInfo = _centerService.GetCenterId();
        var doctorSalarySetting = await _context.DoctorSalarySettings
            .AsNoTracking().FilterCenter(centerInfo)
            .Include(x => x.Doctor).ThenInclude(x => x.DoctorCenterServices).ThenInclude(x => x.ServiceDetail)
            .FirstOrDefaultAsync(x => x.DoctorId == request.DoctorId && x.Year == request.Year &&
                                      x.Month == request.Month);

        return _mapper.Map<GetDoctorSalarySettingResponse?>(doctorSalarySetting);
    }

    /// <summary>
    /// Builds a per-day breakdown of one doctor's done services for a Jalali month in the current
    /// clinic and office. Receptions flagged as deleted are left out.
    /// </summary>
    public async Task<GetDoctorSalaryResponse> GetDoctorSalaryAsync(GetDoctorSalaryParams parameters)
    {
        Ensure.ArgumentNotNull(parameters);
        var centerInfo = _centerService.GetCenterId();
        // The month's StartDate and EndDate bound the reception dates in the query below.
        var month = _jalaliCalender.GetPersianMonth(parameters.Year, parameters.Month);

        var doneServices = await _context.DoneServices
            .AsNoTracking().AsSplitQuery()
            .OrderByDescending(x => x.CreateDate)
            .Include(x => x.Reception)
            .Include(x => x.CenterServiceDetail).ThenInclude(x => x.ServiceDetail)
            .Include(doneService => doneService.DoneServiceUsers)
            .Where(x => x.DoneServiceUsers.Any(d => d.DoctorId != null && d.DoctorId == parameters.DoctorId) &&
                        x.Reception.ClinicId == centerInfo.ClinicId &&
                        x.Reception.OfficeId == centerInfo.OfficeId &&
                        x.Reception.ReceptionDate.Date >= month.StartDate &&
                        x.Reception.ReceptionDate.Date <= month.EndDate &&
                        !x.Reception.IsDelete
            ).ToListAsync();

        // Days are grouped by the done service's CreateDate, not by the reception date that the
        // month filter used. Because the rows are sorted newest first and GroupBy keeps first-seen
        // order, days come out newest first.
        var groupedServices = doneServices.GroupBy(x => x.CreateDate.Date).ToList();

        var response = new GetDoctorSalaryResponse();

        // All holidays of the center are loaded once, and each day is compared with them by date.
        var centerHolidays = await _context.Holidays.AsNoTracking().FilterCenter(centerInfo).ToListAsync();

        var drSalarySetting = await _context.DoctorSalarySettings.AsNoTracking().FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.DoctorId == parameters.DoctorId && x.Year == parameters.Year &&
                                      x.Month == parameters.Month);
        
        foreach (var item in groupedServices)
        {
            // A day counts as a holiday when any center holiday falls on the group's date.
            var isHoliday = centerHolidays.Any(x => x.Date.Date == item.Key.Date);

            // FixedDailyAmount is 0 when the doctor has no setting for the month. Reception and
            // patient counts are distinct counts over every service of the day, including services
            // skipped below.
            var day = new DoctorSalaryResponsePerDay
            {
                CreateDate = item.Key.Date,
                FixedDailyAmount = drSalarySetting?.FixedDailyAmount ?? 0,
                ReceptionCount = item.Select(x => x.ReceptionId).Distinct().Count(),
                PatientCount = item.Select(x => x.Reception.PatientId).Distinct().Count()
            };

            foreach (var doneService in item)
            {
                // One query per done service looks up the doctor's settings row for that service's
                // ServiceDetailId.
                var centerServices = await _context.DoctorCenterServices
                    .FilterCenter(centerInfo)
                    .AsNoTracking()
                    .FirstOrDefaultAsync(x => x.DoctorId == parameters.DoctorId &&
                                              x.ServiceDetailId ==
                                              doneService.CenterServiceDetail.ServiceDetailId);

                // A done service with no settings row for this doctor is left out of the day's
                // list, but its day is still added to the response.
                if (centerServices != null)
                {
                    // The pair returned is stored as the calculated service amount and the
                    // calculated holiday amount.
                    var (doctorCalculatedServiceAmount, doctorCalculatedHolidayAmount) =
                        CalculateDoneServiceAmount(doneService, centerServices, isHoliday);

                    // The final amount and the center share add up only this doctor's
                    // DoneServiceUsers rows. A null CenterShareAmount is counted as 0.
                    day.DoneServices.Add(new DoctorFinancialAmountService
                    {
                        ServiceName = doneService.CenterServiceDetail.ServiceDetail.Title,
                        ServiceCost = doneService.ServiceCost,
                        CenterServiceId = doneService.CenterServiceDetailId,
                        Count = doneService.Count,
                        PaymentMethod = centerServices.PaymentMethod,
                        DoctorFinancialPercent = centerServices.DoctorFinancialPercent,
                        DoctorFinancialAmount = centerServices.DoctorFinancialAmount,
                        HolidayDoctorFinancialAmount = centerServices.HolidayDoctorFinancialAmount,
                        HolidayDoctorFinancialPercent = centerServices.HolidayDoctorFinancialPercent,
                        DoctorDiscount = doneService.Discount,
                        DoctorCalculatedServiceAmount = doctorCalculatedServiceAmount,
                        DoctorHolidayCalculatedAmount = doctorCalculatedHolidayAmount,
                        DoctorFinalAmount = doneService.DoneServiceUsers
                            .Where(x => x.DoctorId != null && x.DoctorId == parameters.DoctorId)
                            .Sum(x => x.UserShareAmount) ?? 0,
                        CenterShareAmount = doneService.DoneServiceUsers
                            .Where(x => x.DoctorId != null && x.DoctorId == parameters.DoctorId)
                            .Sum(x => x.CenterShareAmount ?? 0)
                    });
                }
            }

            response.Days.Add(day);
        }

        return response;
    }
}
