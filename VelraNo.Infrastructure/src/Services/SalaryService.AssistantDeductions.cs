/*
 * Builds a month's tax or insurance deduction figure for each assistant of the current center.
 * Assistants from the center's departments are loaded first with Amount zero. The month's
 * deduction rows of the requested type are then summed per assistant. A positive summed amount is
 * used directly. Otherwise the summed percentage goes to CalcAssistantTIAsync, and the tax or
 * insurance part of its result is taken.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class SalaryService : ISalaryService, IScopedDependency
{
    public async Task<List<GetInsuredAndTaxListDetailResponse>> GetInsuredAndTaxListDetailAsync(GetInsuredAndTaxListRequestParams request, DeductionType deductionType)
    {
        var centerInfo = _centerService.GetCenterId();
        // Distinct collapses the duplicate rows of an assistant linked to several departments,
        // since every projected column is then identical.
        var listOfassistants = await _context.AssistantDepartments
            .Include(x => x.Assistant)
            .ThenInclude(x => x.AssistantSalarySetting)
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId &&
            x.Department.OfficeId == centerInfo.OfficeId && !x.IsDelete)
            .Select(x => new GetInsuredAndTaxListDetailResponse
            {
                Id = x.AssistantId,
                FullName = x.Assistant.FirstName + " " + x.Assistant.LastName,
                EmploymentType = string.Empty,
                InsuranceNumber = string.Empty,
                PersonnelNumber = string.Empty,
                Amount = 0,
            }).Distinct().ToListAsync();


        // Rows where both amount and percent are zero are excluded, so an assistant with only such
        // rows gets no dictionary entry and keeps Amount 0.
        var assistantDeductionList = await _context.AssistantDeductions
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .Where(x =>
            x.Year == request.Year &&
            x.Month == request.Month &&
            (int)x.Deduction.Type == (int)deductionType &&
            (x.DeductionAmount > 0 || x.DeductionPercent > 0)).Select(x => new
            {
                AssistantId = x.AssistantId,
                DeductionAmount = x.DeductionAmount,
                DeductionPercent = x.DeductionPercent
            }).ToListAsync();
        var groupList = assistantDeductionList.GroupBy(x => x.AssistantId);
        // Example: rows (amount 100, percent 0) and (amount 50, percent 2) sum to amount 150 and
        // percent 2.
        var dic = groupList.ToDictionary(k => k.Key, x => new
        {
            DeductionAmount = x.Sum(d => d.DeductionAmount),
            DeductionPercent = x.Sum(d => d.DeductionPercent)
        });
        foreach (var assistantDetail in listOfassistants)
        {
            if (dic.TryGetValue(assistantDetail.Id, out var dicItem))
            {
                // A positive summed amount takes priority over any percentage, so the example
                // yields 150.
                if (dicItem.DeductionAmount > 0)
                {
                    assistantDetail.Amount = dicItem.DeductionAmount;
                    continue;
                }

                // Only the argument matching deductionType carries the percentage; the other is
                // passed as zero.
                var insuranceDeduction = deductionType == DeductionType.Insurance ? (decimal)dicItem.DeductionPercent : 0m;
                var taxDeduction = deductionType == DeductionType.Tax ? (decimal)dicItem.DeductionPercent : 0m;

                // Awaited separately for each assistant whose summed amount is not positive.
                var taxAndInsurance = await CalcAssistantTIAsync(assistantDetail.Id, request.Year, request.Month,
                     taxDeduction, insuranceDeduction);

                // Item2 is read as insurance and Item1 as tax; any other deduction type sets 0.
                switch (deductionType)
                {
                    case DeductionType.Insurance:
                        assistantDetail.Amount = taxAndInsurance.Item2;
                        break;
                    case DeductionType.Tax:
                        assistantDetail.Amount = taxAndInsurance.Item1;
                        break;
                    default:
                        assistantDetail.Amount = 0;
                        break;
                }
            }
        }

        // Returns the objects from the first query, updated in place.
        return listOfassistants;
    }

}
