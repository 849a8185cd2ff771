/*
 * Works out a doctor's pay for one Jalali month from the done services they took part in, grouped
 * by day, and also prices shift pay, saves and reads the doctor's share of assistants' services,
 * and exports that share report to Excel. Every query is limited to the clinic and office from
 * _centerService.GetCenterId(), through FilterCenter or explicit ClinicId/OfficeId checks on
 * _context. GetDoctorSalaryV2Async loads the month's services, then calls
 * CalculateDoneServiceAmount for each one that has a doctor tariff. Saving the assistant share
 * begins a transaction, deletes the old rows, inserts the new ones, saves and commits.
 */
using System.Web;
using DNTCommon.Web.Core;
using DNTPersianUtils.Core;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.DTOs.Responses.Salaries;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using DoctorCenterServiceEntity = VelraNo.Domain.Entities.DoctorCenterService;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService : IDoctorSalaryService, IScopedDependency
{
    public async Task<GetDoctorSalaryResponse> GetDoctorSalaryV2Async(GetDoctorSalaryParams parameters)
    {
        Ensure.ArgumentNotNull(parameters, nameof(parameters));

        var centerInfo = _centerService.GetCenterId();

        // The month's StartDate and EndDate bound ReceptionDate.Date inclusively in the query
        // below.
        var month = _jalaliCalender.GetPersianMonth(parameters.Year, parameters.Month);
        // Keeps done services where the doctor appears among DoneServiceUsers and the reception is
        // not deleted. The includes supply the Title, PatientId and per-user CenterShareAmount
        // read later, and AsSplitQuery loads them in separate SQL queries.
        var doneServices = await _context.DoneServices
           .Include(x => x.Reception)
           .Include(x => x.CenterServiceDetail)
           .ThenInclude(x => x.ServiceDetail)
           .Include(doneService => doneService.DoneServiceUsers)
           .Where(x =>
                x.DoneServiceUsers.Any(d => d.DoctorId != null && d.DoctorId == parameters.DoctorId)
                && x.Reception.ClinicId == centerInfo.ClinicId
                && x.Reception.OfficeId == centerInfo.OfficeId
                && x.Reception.ReceptionDate.Date >= month.StartDate
                && x.Reception.ReceptionDate.Date <= month.EndDate
                && !x.Reception.IsDelete)
           .AsNoTracking()
           .AsSplitQuery()
           .OrderByDescending(x => x.CreateDate)
           .ToListAsync();

        // Days are keyed by the done service's CreateDate, not the reception date used in the
        // filter. Because the list is sorted newest first and GroupBy keeps first-seen key order,
        // the days come out newest first.
        var groupedServices = doneServices.GroupBy(x => x.CreateDate.Date).ToList();

        var response = new GetDoctorSalaryResponse();
        // All holidays of the center are loaded once and matched in memory by date for each day.
        var centerHolidays = await _context.Holidays.AsNoTracking().FilterCenter(centerInfo)
           .ToListAsync();

        // With no setting for this doctor, year and month, FixedDailyAmount falls back to 0.
        var drSalarySetting = await _context.DoctorSalarySettings.AsNoTracking().FilterCenter(centerInfo)
           .FirstOrDefaultAsync(x => x.DoctorId == parameters.DoctorId && x.Year == parameters.Year && x.Month == parameters.Month);

        foreach (var item in groupedServices)
        {
            var isHoliday = centerHolidays.Any(x => x.Date.Date == item.Key.Date);
            var day = new DoctorSalaryResponsePerDay
            {
                CreateDate = item.Key.Date,
                FixedDailyAmount = drSalarySetting?.FixedDailyAmount ?? 0,
                ReceptionCount = item.Select(x => x.ReceptionId).Distinct().Count(),
                PatientCount = item.Select(x => x.Reception.PatientId).Distinct().Count(),
            };

            foreach (var doneService in item)
            {
                // One database query runs per done service to find the doctor's tariff for its
                // ServiceDetailId. Services without a tariff are left out of DoneServices but
                // still count toward ReceptionCount and PatientCount.
                var doctorService = await _context.DoctorCenterServices.AsNoTracking().FilterCenter(centerInfo)
                   .FirstOrDefaultAsync(x => x.DoctorId == parameters.DoctorId && x.ServiceDetailId == doneService.CenterServiceDetail.ServiceDetailId);
                if (doctorService != null)
                {
                    var (doneServiceAmount, holidayAmount) =
                        CalculateDoneServiceAmount(doneService, doctorService, isHoliday);
                    // Example: a calculated amount of 60,000 plus a holiday amount of 20,000 minus
                    // a discount of 5,000 gives a DoctorFinalAmount of 75,000. CenterShareAmount
                    // sums only this doctor's user rows and treats null as 0.
                    day.DoneServices.Add(new DoctorFinancialAmountService
                    {
                        ServiceName = doneService.CenterServiceDetail.ServiceDetail.Title,
                        ServiceCost = doneService.ServiceCost,
                        CenterServiceId = doneService.CenterServiceDetailId,
                        Count = doneService.Count,
                        PaymentMethod = doctorService.PaymentMethod,
                        DoctorFinancialPercent = doctorService.DoctorFinancialPercent,
                        DoctorFinancialAmount = doctorService.DoctorFinancialAmount,
                        HolidayDoctorFinancialAmount = doctorService.HolidayDoctorFinancialAmount,
                        HolidayDoctorFinancialPercent = doctorService.HolidayDoctorFinancialPercent,
                        DoctorDiscount = doneService.Discount,
                        DoctorCalculatedServiceAmount = doneServiceAmount,
                        DoctorHolidayCalculatedAmount = holidayAmount,
                        DoctorFinalAmount = doneServiceAmount + holidayAmount - doneService.Discount,
                        CenterShareAmount =
                            doneService.DoneServiceUsers.Where(x => x.DoctorId == parameters.DoctorId).Sum(x => x.CenterShareAmount ?? 0),
                    });
                }
            }

            // A day is added even if none of its services had a tariff, so it may carry only
            // counts and the fixed daily amount.
            response.Days.Add(day);
        }

        return response;
    }

    /// <summary>
    /// Returns the base doctor amount and a separate holiday surcharge, and leaves the discount to
    /// the caller.
    /// </summary>
    private (long doneServiceAmount, long holidayCalculatedAmount) CalculateDoneServiceAmount(DoneService doneService,
        DoctorCenterServiceEntity doctorService, bool isDeliveredInHoliday)
    {
        var serviceCost = doneService.ServiceCost;
        var doneServiceDiscount = doneService.Discount;
        var paymentMethod = doctorService.PaymentMethod;
        var fixedAmount = doctorService.DoctorFinancialAmount;
        var percentage = doctorService.DoctorFinancialPercent;
        var holidayFixedAmount = doctorService.HolidayDoctorFinancialAmount;
        var holidayPercentage = doctorService.HolidayDoctorFinancialPercent;

        long doctorFinalAmount = 0;
        long holidayCalculatedAmount = 0;
        // Any payment method other than Amount takes the percentage branch.
        if (paymentMethod == CenterServicePaymentMethodForProvider.Amount)
        {
            doctorFinalAmount = fixedAmount ?? 0;
        }
        else
        {
            // Example: a service cost of 200,000 at 30 percent gives 60,000, which is then rounded
            // by ToRoundMoney.
            doctorFinalAmount = ((serviceCost * percentage ?? 0) / 100).ToRoundMoney();
        }

        // The holiday parts apply whatever the payment method is, and a fixed part and a
        // percentage part can both be added. Example: 10,000 fixed plus 5 percent of 200,000 gives
        // 20,000.
        if (isDeliveredInHoliday && holidayFixedAmount is not null)
        {
            holidayCalculatedAmount += holidayFixedAmount.Value;
        }

        if (isDeliveredInHoliday && holidayPercentage is not null)
        {
            holidayCalculatedAmount += ((serviceCost * holidayPercentage.Value) / 100);
        }

        return (doctorFinalAmount, holidayCalculatedAmount);
    }

    /// <summary>
    /// Prices each shift the doctor has on the given date from the salary setting's WorkedShift
    /// amounts and returns an empty sequence when there is none.
    /// </summary>
    private async Task<IEnumerable<DoctorShiftSalaryResponsePerDay>> CalculateShiftSalaryAmount(
        DoctorSalarySetting salarySetting, DateTime dateTime, bool calcInHoliday)
    {
        var centerInfo = _centerService.GetCenterId();
        Ensure.ArgumentNotNull(salarySetting, nameof(salarySetting));

        // Takes the first shift schedule of the center whose date span covers the date and that
        // lists the doctor in any range. Ranges are included so they can be filtered in memory.
        var doctorShifts = await _context.CenterDoctorShifts
           .Include(x => x.Ranges)
           .AsNoTracking()
           .FirstOrDefaultAsync(x => dateTime.Date >= x.StartDate.Date &&
                                     dateTime.Date <= x.EndDate.Date
                                     && x.Department.OfficeId == centerInfo.OfficeId &&
                                     x.Department.ClinicId == centerInfo.ClinicId &&
                                     x.Ranges.Any(p =>
                                         p.Persons.Any(c => c.DoctorId == salarySetting.DoctorId)));

        if (doctorShifts == null)
            return [];

        var result = new List<DoctorShiftSalaryResponsePerDay>();

        // Ranges are filtered by date only, so every range of that date in the schedule is priced.
        var shiftRanges = doctorShifts.Ranges.Where(x => x.Date.Date == dateTime.Date).ToList();
        if (!shiftRanges.Any())
            return [];

        foreach (var range in shiftRanges)
        {
            // Any ShiftType other than Morning or Evening is paid at NightAmount.
            var amt = range.ShiftType == ShiftType.Morning
                ? salarySetting.WorkedShift.MorningAmount
                : range.ShiftType == ShiftType.Evening
                    ? salarySetting.WorkedShift.EveningAmount
                    : salarySetting.WorkedShift.NightAmount;

            // Example: a MorningAmount of 1,000,000 with a 20 percent holiday increase adds
            // 200,000, giving 1,200,000.
            if (calcInHoliday && salarySetting.HolidaysIncreasePercent != 0)
            {
                amt += ((decimal)amt * (decimal)salarySetting.HolidaysIncreasePercent / 100).ToRoundMoney();
            }

            result.Add(new DoctorShiftSalaryResponsePerDay
            {
                ShiftType = range.ShiftType, Amount = amt
            });
        }

        // When several ranges share a ShiftType, only the first one is kept.
        return result.DistinctBy(x => x.ShiftType);
    }

    public async Task UpdateDoctorShareOfAssistantServicesSettingAsync(
        UpdateDoctorShareOfAssistantDto request)
    {
        // The delete and the insert below run inside this transaction and become final only at
        // CommitTransactionAsync.
        await _unitOfWork.BeginTransactionAsync();
        ArgumentNullException.ThrowIfNull(request);

        var centerInfo = _centerService.GetCenterId();

        // Both the assistant and the doctor must belong to a department of the current center,
        // otherwise a BadRequestException is thrown.
        var isExistAssistant = await _context.AssistantDepartments
           .AnyAsync(x => x.AssistantId == request.AssistantId && x.Department.ClinicId == centerInfo.ClinicId &&
                          x.Department.OfficeId == centerInfo.OfficeId);
        if (!isExistAssistant)
            throw new BadRequestException("اطلاعات دستیار یافت نشد");

        var isExistDoctor = await _context.DoctorDepartments
           .AnyAsync(x => x.DoctorId == request.DoctorId && x.Department.ClinicId == centerInfo.ClinicId &&
                          x.Department.OfficeId == centerInfo.OfficeId);
        if (!isExistDoctor)
            throw new BadRequestException("اطلاعات پزشک یافت نشد");

        // Each requested ServiceDetailId must be offered by this center. The first unknown id
        // aborts the call before anything is deleted.
        var serviceDetailIds = await _context.CenterServiceDetails.FilterCenter(centerInfo).Select(x => x.ServiceDetailId)
           .Distinct().ToListAsync();

        // Services is dereferenced with the null-forgiving operator, so the request must carry a
        // list.
        foreach (var item in request.Services!)
        {
            if (!serviceDetailIds.Contains(item.ServiceDetailId))
            {
                throw new BadRequestException($"کد خدمت {item.ServiceDetailId} در این مرکز یافت نشد");
            }
        }

        // حذف تنظیمات قبلی
        await _context.DoctorShareOfAssistantServices.FilterCenter(centerInfo)
           .Where(x => x.DoctorId == request.DoctorId && x.AssistantId == request.AssistantId).ExecuteDeleteAsync();

        // The new rows fully replace the old setting for this doctor and assistant pair. Duplicate
        // ServiceDetailIds in the request become duplicate rows.
        var newAssistantSalarySettings = request.Services.Select(x =>
            new DoctorShareOfAssistantService
            {
                Percentage = x.Percentage,
                FixedAmount = x.FixedAmount,
                DoctorId = request.DoctorId,
                AssistantId = request.AssistantId,
                ServiceDetailId = x.ServiceDetailId,
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId
            }).ToList();

        // The rows are written by SaveChangesAsync; the earlier ExecuteDeleteAsync already ran
        // directly against the database.
        _context.DoctorShareOfAssistantServices.AddRange(newAssistantSalarySettings);
        await _context.SaveChangesAsync();

        await _unitOfWork.CommitTransactionAsync();
    }

    /// <summary>
    /// Reads the saved share rows for a doctor, and for one assistant when an id is given.
    /// </summary>
    public async Task<List<GetDoctorShareOfAssistantServiceResponse>> GetDoctorShareOfAssistantServicesSettingAsync(int doctorId, int? assistantId)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = _context.DoctorShareOfAssistantServices.FilterCenter(centerInfo)
           .Where(x => x.DoctorId == doctorId);

        // A null or non-positive assistantId returns the rows of every assistant of the doctor.
        if (assistantId.HasValue && assistantId.Value > 0)
        {
            query = query.Where(x => x.AssistantId == assistantId.Value);
        }

        // The projection runs in SQL, and ServiceName comes from the ServiceDetail navigation
        // through a join.
        var result = await query
           .Select(x => new GetDoctorShareOfAssistantServiceResponse
            {
                AssistantId = x.AssistantId,
                ServiceName = x.ServiceDetail.Title,
                ServiceDetailId = x.ServiceDetailId,
                Percentage = x.Percentage,
                FixedAmount = x.FixedAmount,
            }).ToListAsync();

        return result;
    }

    /// <summary>
    /// Builds the same group report as GetDoctorShareOfAssistantServicesGroupAsync and writes its
    /// List to a single sheet.
    /// </summary>
    public async Task<MemoryStream> GetDoctorShareOfAssistantServicesGroupExportToExcelAsync(
        GetDoctorShareAmountOfAssistantsServicesGroupReportParams request)
    {
        var result = await GetDoctorShareOfAssistantServicesGroupAsync(request);
        return _documentService.ExportReportToExcel(new ExportToExcelModel<GetDoctorShareAmountOfAssistantServiceGroupReportDetyailResponse>
        {
            Items = result.List,
            Title = "گزارش سهم پزشک از خدمات دستیاران ",
            SheetName = "Sheet1",
        });
    }
}
