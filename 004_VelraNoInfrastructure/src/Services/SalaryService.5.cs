using AutoMapper;
using VelraNo.Application.Contracts.Infrastructure.Common;
using VelraNo.Application.Contracts.Persistence.Common;
using VelraNo.Application.Contracts.Persistence.Day;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.Salary;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Infrastructure.Persistence.Repositories.Common;
using VelraNo.Persistence.Contexts;
using VelraNo.Persistence.Extensions;
using VelraNo.Persistence.Repositories.Common;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common.Utilities;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services
{
    public partial class SalaryService(IPersianCalendarService persianCalendarService,
       IUimDbContext dbContext, ITenantService tenantService
       ) : ISalaryService, IScopedDependency
    {
      
        /// <summary>
        /// Lists every doctor of the current clinic and office with one deduction figure for the
        /// month. The figure is the fixed amount when there is one, otherwise the tax or insurance
        /// worked out from the summed percent.
        /// </summary>
        public async Task<List<GetInsuredAndTaxListDetailResponse>> GetDoctorDataByDeductionAsync(GetInsuredAndTaxListRequestParams request, DeductionType deductionType)
        {
            var centerInfo = tenantService.GetCenterId();

            // دریافت اطلاعات داکترها
            var doctorsResponse = await dbContext.DoctorDepartments
                   .Include(x=>x.Doctor)
                   .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId && !x.IsDelete)
                   .Select(x => new GetInsuredAndTaxListDetailResponse
                   {
                       Id = x.DoctorId,
                       FullName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName,
                       EmploymentType = string.Empty,
                       InsuranceNumber = string.Empty,
                       PersonnelNumber = string.Empty,
                       Amount = 0
                   })
                   .Distinct()
                   .ToListAsync();

            // دریافت اطلاعات کسورات
            var doctorDeductions = await dbContext.DoctorDeductions.AsNoTracking()
                .FilterCenter(centerInfo)
                .Where(x => x.Year == request.Year
                && x.Month == request.Month && x.Deduction.Type == (int)deductionType
                && x.DeductionAmount > 0)
                .Select(x => new
                {
                    x.DoctorId,
                    x.DeductionAmount,
                    x.DeductionPercent
                })
                .ToListAsync();

            // ساخت یک دیکشنری
            var deductionLookup = doctorDeductions
                .GroupBy(x => x.DoctorId)
                .ToDictionary(k => k.Key, x => new { DeductionAmount = x.Sum(d => d.DeductionAmount), DeductionPercent = x.Sum(d => d.DeductionPercent) });

            // اضافه کردن مبلغ کسورات به پاسخ داکترها
            foreach (var doctor in doctorsResponse)
            {

                // Doctors with no deduction row for this year and month, or whose rows all had a
                // zero amount, keep the Amount of 0 set in the projection.
                if (deductionLookup.TryGetValue(doctor.Id, out var deduction))
                {
                    // اگر مبلغ کسر شده ثابت باشد
                    if (deduction.DeductionAmount > 0)
                    {
                        // A fixed amount always wins. The percent is used only when the summed
                        // fixed amounts for the doctor are zero.
                        doctor.Amount = deduction.DeductionAmount;
                    }
                    // اگر مبلغ کسر شده بر اساس درصد باشد
                    else
                    {
                        var taxPercent = deductionType == DeductionType.Percentages ? (decimal)deduction.DeductionPercent : 0;
                        var insurancePercent = deductionType == DeductionType.InsurancePercent ? (decimal)deduction.DeductionPercent : 0;
                        // Percentage path: only the percent that matches the requested deduction
                        // type is passed on, and the other is zero, so the call works out just one
                        // of tax or insurance.
                        var res = await CalcDoctorTIAsync(doctor.Id, request.Year, request.Month, insurancePercent, taxPercent);
                        doctor.Amount = deductionType switch
                        {
                            DeductionType.Percentages => res.TotalTax,
                            DeductionType.InsurancePercent => res.TotalInsurance,
                            _ => 0
                        };
                    }


                }

            }

            return doctorsResponse;
        }

        public async Task<List<GetDoctorWorkTimeResponse>> GetDoctorWorkTimeAsync(GetWorkTimeRequestParams request)
        {
             var doctorWorkShifts = await dbContext.DoctorWorkShifts
                .AsNoTracking()
                .FilterCenter(TenantId)
                .Where(dw => dw.Year == request.Year && dw.Month == request.Month &&  (request.DepartmentId == null || dw.DepartmentId == request.DepartmentId))
                .Select(d => new 
                {
                    d.DoctorId,
                    d.MoneyValue,
                    d.VaticanMoney,
                    d.WorkShift
                })
                .ToListAsync();

               // Grouping is done in memory after loading. Price and Vatican are the per-doctor
               // sums turned into strings, and WorkedTime adds up the length of every shift row.
               var doctorWorkTimes = doctorWorkShifts
                .GroupBy(d => d.DoctorId)
                .Select(g => new GetDoctorWorkTimeResponse
                {
                    DoctorId = g.Key,
                    Price = g.Sum(d => d.MoneyValue).ToString(),
                    Vatican = g.Sum(d => d.VaticanMoney).ToString(),
                    WorkedTime = g.Sum(d => DateUtility.GetWorkedShiftTime(
                        new GetWorkTimeOutput(d.WorkShift.StartHour, d.WorkShift.StartMinute, d.WorkShift.EndHour, d.WorkShift.EndMinute))),
                })
                .ToList();


            // With no weekly off days given, leave and holidays are not counted, and only the
            // shift totals are returned.
            if ((request.OffSetDays == null || request.OffSetDays.Any() == false))
                return doctorWorkTimes;

            // The period runs from the 25th, so it crosses two calendar months. The start and end
            // dates come from separate calls that are given the same day, month and year.
            var periodStartDate = await persianCalendarService.GetStartDateAsync(new GetCurrentHolidaysPersianDateRequestParams
            {
                Day = 25,
                Month = request.Month,
                Year = request.Year
            });
            var startDate = new PersianDateModel(periodStartDate.FDY, periodStartDate.FDM, periodStartDate.FDD);
            var periodEndDate = await persianCalendarService.GetEndDateAsync(new GetCurrentHolidaysPersianDateRequestParams
            {
                Day = 25,
                Month = request.Month,
                Year = request.Year
            });
            var endDate = new PersianDateModel(periodEndDate.TDY, periodEndDate.TDM, periodEndDate.TDD);

            // The weekly holidays inside the period are built from the requested off days. The
            // leave calculation uses them for each leave it counts.
            IList<PersianDateModel>? holidayDates = PersianDateUtility.GetWeeklyHolidays(startDate, endDate, DateUtility.GetHolidayDayFromDate(request.OffSetDays));

            // Only approved or pending leave that starts in the requested year counts here. Its
            // month is either the requested one or DateConstants.NextMonth.
            var doctorLeaves = await dbContext.LeaveStatics
                .AsNoTracking()
                .FilterCenter(TenantId)
                .Where(l =>
                (l.Status == (int)GeneralStatusType.Approved || l.Status == (int)GeneralStatusType.Pending) &&
                (l.StartYear == request.Year) &&
                (l.StartMonth == request.Month || l.StartMonth == DateConstants.NextMonth))
                .Select(l => new 
                {
                    l.DoctorId,
                    l.StartYear,
                    l.StartMonth,
                    l.StartDay,
                    l.Hours,
                    l.Minutes,
                    l.EndDay,
                    l.EndHour,
                    l.EndMinute
                })
                .ToListAsync();

             foreach (var doctorLeave in doctorLeaves)
            {
                // Day 25 is the same cut-off day used for the period above. It decides which
                // months this leave falls into.
                var (leaveStartMonth, leaveEndMonth, leaveEndDay) = SalaryUtilities.GetLeaveMonths(25, doctorLeave.StartDay, doctorLeave.StartMonth, doctorLeave.EndDay);
                
                var period = new MonthPeriod(leaveStartMonth, leaveEndMonth);

                // This is queried again for each leave. It returns the leave of every doctor in
                // the month range, not only doctorLeave's doctor, so a leave can be counted once
                // for each outer row whose range covers it.
                var monthLeaves = await dbContext.LeaveStatics
                    .AsNoTracking()
                    .FilterCenter(TenantId)
                    .Include(l => l.Leave)
                    .Where(l =>
                    (l.Status == (int)GeneralStatusType.Approved || l.Status == (int)GeneralStatusType.Pending) &&
                    l.StartYear == request.Year &&
                    l.StartMonth >= period.StartMonth && l.StartMonth <= period.EndMonth
                    )
                    .Select(l => new
                    {
                        l.DoctorId,
                        l.Hours,
                        l.Minutes,
                        l.StartYear,
                        l.StartMonth,
                        l.StartDay,
                        l.EndDay
                    })
                    .ToListAsync();

                // This takes the first active shift of the doctor, with no ordering. It throws
                // NotFoundException when the doctor has leave but no active shift, which stops the
                // whole request.
                var doctorShiftTime = await dbContext.DoctorWorkShifts
                    .AsNoTracking()
                    .FilterCenter(TenantId)
                    .Where(x => x.DoctorId == doctorLeave.DoctorId && x.WorkShift.IsActive == true)
                    .Select(s => new
                    {
                        s.WorkShift.StartHour,
                        s.WorkShift.StartMinute,
                        s.WorkShift.EndHour,
                        s.WorkShift.EndMinute
                    })
                    .FirstOrDefaultAsync() ?? throw new NotFoundException("اطلاعاتی یافت نشد");

                foreach (var monthLeave in monthLeaves)
                {
                    // The hours and minutes come from the outer doctorLeave, not from monthLeave,
                    // yet they are credited to monthLeave's doctor.
                    DateUtility.AddToWorkedTime(monthLeave.DoctorId, doctorLeave.Hours, doctorLeave.Minutes, doctorWorkTimes);

                    // This tells the month calculation whether the leave starts in the requested
                    // month or in the next one.
                    var sameMonth = monthLeave.StartMonth == request.Month;

                    LeaveCalculationUtility.CalculateLeaveForMonth(monthLeave.DoctorId, doctorWorkTimes, monthLeave.StartDay, monthLeave.EndDay, monthLeave.StartMonth, request.OffSetDays, holidayDates, doctorShiftTime, sameMonth);
                }
            }

            return doctorWorkTimes;
        }
   
    }
}
