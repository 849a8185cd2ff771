/*
 * Builds one row per doctor of the current center with the amount withheld for one deduction type
 * in one year and month. Doctors come from non-deleted department links of the center's clinic and
 * office, each starting at an amount of 0. Deduction rows for that period and type with a positive
 * amount or percent are summed per doctor into a lookup. A summed fixed amount is used directly;
 * otherwise the summed percent goes to CalcDoctorTIAsync and the matching result is kept.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.Salary;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services
{
    public partial class SalaryService : ISalaryService, IScopedDependency
    {
        /// <summary>
        /// Returns every doctor of the center, including those with nothing deducted; only Id,
        /// FullName and Amount carry data, the other text fields stay empty.
        /// </summary>
        public async Task<List<GetInsuredAndTaxListDetailResponse>> GetDoctorDataByDeductionAsync(GetInsuredAndTaxListRequestParams request, DeductionType deductionType)
        {
            // The same center scopes both queries: clinic and office on the department for
            // doctors, and FilterCenter for deductions.
            var centerInfo = _centerService.GetCenterId();

            // دریافت اطلاعات داکترها
            var doctorsResponse = await _context.DoctorDepartments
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
            var doctorDeductions = await _context.DoctorDeductions.AsNoTracking()
                .FilterCenter(centerInfo)
                .Where(x => x.Year == request.Year
                && x.Month == request.Month && (int)x.Deduction.Type == (int)deductionType
                && (x.DeductionAmount > 0 || x.DeductionPercent > 0))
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
                // zero amount and percent, keep the Amount of 0 set in the projection.
                if (deductionLookup.TryGetValue(doctor.Id, out var deduction))
                {
                    // اگر مبلغ کسر شده ثابت باشد
                    if (deduction.DeductionAmount > 0)
                    {
                        // A fixed amount wins over a percent: rows with amounts 100 and 0 and
                        // percents 0 and 5 sum to amount 100 and percent 5, so Amount is 100 and
                        // the percent is ignored.
                        doctor.Amount = deduction.DeductionAmount;
                    }
                    // اگر مبلغ کسر شده بر اساس درصد باشد
                    else
                    {
                        // Only the percent slot matching the requested type receives the summed
                        // percent; the other is passed as 0.
                        var taxPercent = deductionType == DeductionType.Tax ? (decimal)deduction.DeductionPercent : 0;
                        var insurancePercent = deductionType == DeductionType.Insurance ? (decimal)deduction.DeductionPercent : 0;
                        // Awaited inside the loop, so each percent-based doctor is calculated one
                        // after another.
                        var res = await CalcDoctorTIAsync(doctor.Id, request.Year, request.Month, taxPercent, insurancePercent);
                        // Any deduction type other than Tax or Insurance leaves Amount at 0.
                        doctor.Amount = deductionType switch
                        {
                            DeductionType.Tax => res.deduceTax,
                            DeductionType.Insurance => res.deduceInsurance,
                            _ => 0
                        };
                    }


                }

            }

            return doctorsResponse;
        }
   
    }
}
