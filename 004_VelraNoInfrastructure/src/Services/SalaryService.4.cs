using DocumentFormat.OpenXml.Vml;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.persit;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Requests.Salary.Log;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Salary.Log;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Utilities.DateHandler.Handlers;
using VelraNo.Application.Utilities.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DoctorSalary;
using VelraNo.Domain.Entities.Salary;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Infrastructure.Common.Services;
using VelraNo.Infrastructure.Services.Salary;
using VelraNo.License.Exceptions;
using VelraNo.Persistence.Context;
using VelraNo.Persistence.Extensions;
using VelraNo.Persistence.Services;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Models.Result;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using static VelraNo.Shared.AppEnums.AppEnum;
using static VelraNo.Shared.AppEnums.SalaryEnum;

namespace VelraNo.Infrastructure.Services;

public partial class SalaryService : ISalaryService, IScopedDependency
{
    #region GetAssistantWorkTime

    /// <summary>
    /// Lists every undeleted assistant-department row in the current clinic and office. Worked
    /// days, hours, overtime and shift counts start at zero and are filled in afterwards from that
    /// month's salary settings.
    /// </summary>
    public async Task<List<GetAssistantWorkTimeResponse>> GetAssistantWorkTime(
        GetWorkTimeRequestParams request)
    {

        var centerInfo = _genericRepository.GetCenterId();

        // Distinct runs on the projected rows inside the query, so it compares AssistantId, Name
        // and the zero defaults rather than department rows.
        var assistants = await _assistantDepartmentGenericRepository
           .AssistantDepartments
              .Include(x => x.Assistant)
                 .ThenInclude(x => x.AssistantSalarySetting)
                    .Where(x =>
                       x.Department.ClinicId == centerInfo.ClinicId &&
                       x.Department.OfficeId == centerInfo.OfficeId &&
                       x.IsDelete == false)
                          .Select(x => new GetAssistantWorkTimeResponse()
                          {
                              AssistantId = x.AssistantId,

                              Name = x.Assistant.FirstName + " " + x.Assistant.LastName,

                              TotalWorkedDays = 0,
                              TotalWorkedHours = 0,
                              TotalOvertimeWorkedHours = 0,

                              WorkedShift = new WorkedShiftCountDto()

                          }).Distinct().ToListAsync();

        // All of the month's settings for the center are loaded in one query and then matched in
        // memory. This avoids one query per assistant.
        var assistantSalarySetting = await _assistantDepartmentGenericRepository
            .AssistantSalarySetting
                .AsNoTracking()
                .Include(x => x.WorkedShift)
                    .FilterCenter(centerInfo)
                    .Where(x =>
                            x.Year == request.Year &&
                            x.Month == request.Month)
        .Select(x => new
                {
                    x.AssistantId,
                    x.TotalWorkedDays,
                    x.TotalWorkedHours,
                    x.TotalOvertimeWorkedHours,
                    x.WorkedShift
                }).ToListAsync();


        foreach (var assistant in assistants)
        {
            // Find returns the first setting for the assistant. If an assistant has several
            // settings in the month, only that first one is shown.
            var salarySetting = assistantSalarySetting.Find(x => x.AssistantId == assistant.AssistantId);

            // An assistant with no setting for the requested year and month keeps the zero values
            // from the projection.
            if (salarySetting != null)
            {
                assistant.TotalWorkedDays = salarySetting.TotalWorkedDays;
                assistant.TotalWorkedHours = salarySetting.TotalWorkedHours;
                assistant.TotalOvertimeWorkedHours = salarySetting.TotalOvertimeWorkedHours;
                // A setting without a WorkedShift still yields a shift object, with every count at
                // zero, so the response never carries a null shift.
                assistant.WorkedShift = new WorkedShiftCountDto()
                {
                    MorningShiftCount = salarySetting.WorkedShift?.MorningShiftCount ?? 0,
                    EveningShiftCount = salarySetting.WorkedShift?.EveningShiftCount ?? 0,
                    NightShiftCount = salarySetting.WorkedShift?.NightShiftCount ?? 0,
                    NightShiftHour = salarySetting.WorkedShift?.NightShiftHour ?? 0,
                };
            }
        }
        return assistants;
    }
    #endregion

    #region GetInsuredAndTaxList

    /// <summary>
    /// Returns one entry per undeleted user, with one item per department. Only the percentage
    /// matching request.DeductionType is filled; the other stays 0. The calculation below branches
    /// on the deductionType argument, not on the request field.
    /// </summary>
    public async Task<List<GetInsuredAndTaxListDetailResponse>>
        GetInsuredAndTaxList(GetInsuredAndTaxListRequestParams request, DeductionType deductionType)
    {
        var response = await _userGenericRepository
            .Users
                .Include(x => x.Department)
                    .ThenInclude(x => x.DoctorProfile)
                        .ThenInclude(x => x.DoctorSalarySetting)
                            .ThenInclude(x => x.TaxInsurance)
                                .Where(x => x.IsDelete == false)
                                    .Select(x => new GetInsuredAndTaxListDetailResponse()
                                    {
                                        DoctorId = x.Id,
                                        DoctorName = x.GetFullName(),
                                        Department = x.Department.Select(x => new GetInsuredAndTaxListDepartmentResponse()
                                        {
                                            DepartmentId = x.Id,
                                            DepartmentName = x.Title,

                                            TaxPercent = request.DeductionType == DeductionType.Tax ?
                                                 x.DoctorProfile.DoctorSalarySetting.FirstOrDefault().TaxInsurance.TaxPercentage : 0,

                                            InsurancePercent = request.DeductionType == DeductionType.Insurance ?
                                                 x.DoctorProfile.DoctorSalarySetting.FirstOrDefault().TaxInsurance.InsurancePercentage : 0,
                                        }).ToList()
                                    }).ToListAsync();

        // The wage history is ordered newest FromDate first. The bracket loop in
        // GetInsuredAndTaxPrice walks it in that order, so the order decides which bracket is
        // applied first.
        var minimumWageHistory = await _minimumWageHistoryGenericRepository
            .MinimumWageHistory
                .OrderByDescending(x => x.FromDate)
                    .Select(x => new ValueTuple<int, long, float>(x.UsageYear, x.MinimumWage, x.Tax))
                        .ToListAsync();



        foreach (var doctor in response)
        {

            foreach (var department in doctor.Department)
            {

                // This awaits a separate computation for each doctor and department pair, so the
                // number of database round trips grows with users times departments.
                var price = await GetInsuredAndTaxPrice(
                    request.StartDate,
                    request.EndDate,
                    doctor.DoctorId,
                    department.DepartmentId);


                decimal calculatedPrice = 0;

                // For any other deduction type, calculatedPrice stays 0.
                if (deductionType == DeductionType.Tax)
                {
                    calculatedPrice = SalaryHandler.CalculateTaxNetPrice((long)price.Item1, minimumWageHistory);
                }
                else if (deductionType == DeductionType.Insurance)
                {
                    calculatedPrice = SalaryHandler.CalculateInsuranceNetPrice((long)price.Item1);
                }


                // TotalSalary is the first tuple item, the accumulated amount. TotalDeduction is
                // the second item, the amount left after the bracket loop.
                department.TotalSalary = price.Item1;
                department.TotalDeduction = price.Item2;

                // A positive remainder multiplies the net price. A zero or negative remainder
                // leaves the net price unchanged instead of zeroing it.
                department.TotalFinalInsuranceAndTaxAmount =
                    (department.TotalDeduction > 0) ?
                            ((decimal)calculatedPrice * department.TotalDeduction) :
                            (decimal)calculatedPrice;

            }
        }


        return response;


        // Sums the manual costs of the given deduction type within the date range. Doctor costs
        // come from the department's rows; assistant costs come from assistants whose DoctorId
        // matches. Both filters apply the date range to the department row and to the cost itself.
        async Task<(long, long)> GetInsuredAndTaxPrice(DateTime startDate, DateTime endDate, int doctorId, int departmentId)
        {
            var centerInfo = _genericRepository.GetCenterId();

            // محاسبه مجموع مالیات / بیمه برای پزشک و دپارتمان مشخص
            var doctorTax = _assistantDepartmentGenericRepository
                .AssistantDepartments
                    .FilterCenter(centerInfo.ClinicId, centerInfo.OfficeId)
                        .Where(x => x.CreationDate >= startDate && x.CreationDate <= endDate &&
                                    x.DepartmentId == departmentId)
                            .Select(x => x.AssistantManualCost
                                            .Where(am => am.CostType == CostType.Manual &&
                                                         am.AssistantType == AssistantType.Doctor &&
                                                         am.DeductionType == deductionType)
                                .Where(am => am.AssistantId == doctorId)
                                .Where(am => am.CreationDate >= startDate &&
                                             am.CreationDate <= endDate)
                                .Sum(am => am.Amount))
            .FirstOrDefault();

            // محاسبه مجموع مالیات / بیمه برای مستخدم و پزشک و دپارتمان مشخص
            var assistantTax = _assistantDepartmentGenericRepository
                .AssistantDepartments
                    .FilterCenter(centerInfo.ClinicId, centerInfo.OfficeId)
                        .Where(x => x.CreationDate >= startDate && x.CreationDate <= endDate &&
                                    x.DepartmentId == departmentId &&
                                    x.Assistant.DoctorId == doctorId)
                            .GroupBy(x => x.AssistantId)
                                .Select(g => new
                                {
                                    AssistantId = g.Key,
                                    TotalAmount = g
                                                    .SelectMany(x => x.AssistantManualCost
                                                    .Where(am => am.CostType == CostType.Manual &&
                                                                 am.AssistantType == AssistantType.Assistant &&
                                                                 am.DeductionType == deductionType)
                                                    .Where(am => am.AssistantId == g.Key)
                                                    .Where(am => am.CreationDate >= startDate && am.CreationDate <= endDate)
                                                    .Select(am => am.Amount))
                                                    .Sum()
                                })
            .Select(g => g.TotalAmount)
                .Sum();

            // مجموع هزینه های دستی
            long accumulativeCost = 0;
            // مجموع کل
            var totalCost = doctorTax + assistantTax;

            // Each bracket that totalCost reaches adds totalCost minus MinimumWage*Tax/100, then
            // caps totalCost at that wage. For example, with totalCost 1000, wage 800 and Tax 10,
            // this adds 1000 - 80 = 920 and totalCost becomes 800.
            foreach (var cost in minimumWageHistory)
            {
                if (totalCost >= cost.Item2)
                {
                    accumulativeCost += (long)(totalCost - cost.Item2 * cost.Item3 / 100);
                    // Capping makes the next, older bracket compare against this wage instead of
                    // the original total.
                    totalCost = (long)cost.Item2;
                }
            }

            // The amount left after the last bracket (or the whole total when no bracket is
            // reached) is added once.
            accumulativeCost += totalCost;

            // The raw doctor and assistant sums are added again on top of the accumulated amount.
            // The second item returns the final capped totalCost.
            return (accumulativeCost + (long)doctorTax + (long)assistantTax, totalCost);
        }
    }

    /// <summary>
    /// A DoctorId, DepartmentId or AssistantId of -1 disables that filter. Rows are grouped per
    /// department, and paging happens inside the query. That means the tax and insurance figures
    /// below are computed only for the current page.
    /// </summary>
    public async Task<PaginatedItemsViewModel<GetInsuredAndTaxListDetailDepartmentResponse>>
    GetInsuredAndTaxListDetail(GetInsuredAndTaxListDetailRequestParams request, DeductionType deductionType)
    {
        // The department's ClinicId is checked in addition to FilterCenter, so only departments of
        // the current clinic are grouped.
        var centerInfo = _genericRepository.GetCenterId();

        // Both cost sums use the department creator's id as the cost owner's id. A department
        // therefore totals the costs recorded under that user, once as doctor and once as
        // assistant. A null sum becomes 0 before the long conversion.
        var result = await _assistantDepartmentGenericRepository
            .AssistantDepartments
                .Include(x => x.Assistant.AssistantManualCost)
                .Include(x => x.Assistant.AssistantSalarySetting)
                .Include(x => x.Department)
                        .ThenInclude(x => x.DoctorProfile)
                            .ThenInclude(x => x.DoctorSalarySetting)
                .FilterCenter(centerInfo.ClinicId, centerInfo.OfficeId)
                    .Where(x => x.CreationDate >= request.StartDate &&
                                x.CreationDate <= request.EndDate &&
                                x.Department.ClinicId == centerInfo.ClinicId)
                        .Where(x => request.DoctorId == -1 ? true : x.Department.CreatedByUserId == request.DoctorId)
                        .Where(x => request.DepartmentId == -1 ? true : x.DepartmentId == request.DepartmentId)
                        .Where(x => request.AssistantId == -1 ? true : x.AssistantId == request.AssistantId)
                .GroupBy(x => x.Department)
                    .Select(g => new GetInsuredAndTaxListDetailDepartmentResponse
                    {
                        DepartmentId = g.Key.Id,
                        DepartmentName = g.Key.Title,

                        // نسبت کسر از مالیات / بیمه دپارتمان پزشک
                        DoctorTaxPercent = g.Key.CreatedByUser.DoctorProfile.DoctorSalarySetting.FirstOrDefault().TaxInsurance.TaxPercentage,
                        DoctorInsurancePercent = g.Key.CreatedByUser.DoctorProfile.DoctorSalarySetting.FirstOrDefault().TaxInsurance.InsurancePercentage,

                        CreatedByUserId = g.Key.CreatedByUserId,

                        TotalSalary = g.Sum(x => (decimal?)(g.SelectMany(c => c.Assistant.AssistantManualCost)
                                                        .Where(ac => ac.AssistantId == g.Key.CreatedByUserId &&
                                                                        ac.AssistantType == AssistantType.Doctor &&
                                                                        ac.CostType == CostType.Manual &&
                                                                        ac.DeductionType == deductionType)
                                                        .Where(ac => ac.CreationDate >= request.StartDate &&
                                                                     ac.CreationDate <= request.EndDate)
                                                        .Sum(x => (decimal?)x.Amount) ?? 0) +

                                            x.Sum(x => (decimal?)(x.Assistant.AssistantManualCost
                                                            .Where(ac => ac.AssistantId == g.Key.CreatedByUserId &&
                                                                            ac.AssistantType == AssistantType.Assistant &&
                                                                            ac.CostType == CostType.Manual &&
                                                                            ac.DeductionType == deductionType)
                                                            .Where(ac => ac.CreationDate >= request.StartDate &&
                                                                         ac.CreationDate <= request.EndDate)
                                                            .Sum(x => (decimal?)x.Amount) ?? 0)) ?? 0).ToLong() ?? 0

                    }).ToPaginatedListAsync(request.PageNumber, request.PageSize);

        // No ordering is applied here, so the history reaches CalculateTaxNetPrice in whatever
        // order the database returns it.
        var minimumWageHistory = await _minimumWageHistoryGenericRepository
            .MinimumWageHistory
                .Select(x => new ValueTuple<int, long, float>(x.UsageYear, x.MinimumWage, x.Tax))
                    .ToListAsync();

        foreach (var department in result.Items)
        {
            // Both net amounts are computed for every department, but only the one matching
            // deductionType is stored. A null TotalSalary counts as 0.
            var totalTaxAmount = SalaryHandler.CalculateTaxNetPrice(department.TotalSalary ?? 0, minimumWageHistory);
            var totalInsuranceAmount = SalaryHandler.CalculateInsuranceNetPrice(department.TotalSalary ?? 0);

            if (deductionType == DeductionType.Tax)
            {
                department.FinanceReceipt = totalTaxAmount;
                // The doctor's share is the net amount times the stored percentage, converted to
                // long. The final amount is the receipt minus that share.
                department.TotalDoctorFinanceDeduction = (totalTaxAmount * department.DoctorTaxPercent).ToLong();
                department.TotalFinalFinanceAmount = department.FinanceReceipt - department.TotalDoctorFinanceDeduction;
            }
            else if (deductionType == DeductionType.Insurance)
            {
                department.FinanceReceipt = totalInsuranceAmount;
                department.TotalDoctorFinanceDeduction = (totalInsuranceAmount * department.DoctorInsurancePercent).ToLong();
                department.TotalFinalFinanceAmount = department.FinanceReceipt - department.TotalDoctorFinanceDeduction;
            }
        }

        return result;
    }

    #endregion

    #region GetAssistantSalarySetting threw by service

    /// <summary>
    /// Maps stored salary settings to log entries, one per setting and in the same order. Worked
    /// shifts are passed through as stored.
    /// </summary>
    public async Task<List<AssistantSalarySettingLogResponse>>
        GetAssistantSalarySettingThrowByService(GetSalarySettingAssistantListRequestParams request,
            List<AssistantSalarySetting> assistantSalarySetting)
    {
        List<AssistantSalarySettingLogResponse> returnVal = new();

        foreach (var assistant in assistantSalarySetting)
        {
            // Each entry runs its own name query, restricted to the request's office. If the user
            // is not found there, AssistantName is null.
            returnVal.Add(new AssistantSalarySettingLogResponse()
            {
                Year = assistant.Year,
                Month = assistant.Month,
                DepartmentId = assistant.DepartmentId,
                AssistantName = await _userGenericRepository
                    .Users
                        .FilterCenter(request.OfficeId)
                            .Where(x => x.Id == assistant.AssistantId)
                                .Select(x => (x.FirstName + " " + x.LastName))
                                    .FirstOrDefaultAsync(),

                TotalWorkedDays = assistant.TotalWorkedDays,
                TotalWorkedHours = assistant.TotalWorkedHours,
                TotalOvertimeWorkedHours = assistant.TotalOvertimeWorkedHours,

                WorkedShiftModel = assistant.WorkedShift
            });
        }

        return returnVal;
    }

    #endregion

}
