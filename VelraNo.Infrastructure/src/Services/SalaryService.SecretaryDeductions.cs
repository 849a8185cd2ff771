/*
 * Lists the secretaries assigned to non-deleted departments of the current clinic and office, each
 * with a total of one deduction type for the requested year and month. The list is built first
 * with zero amounts. That month's salary settings are then grouped per secretary into summed fixed
 * amounts and summed percentages. A fixed total wins; otherwise the percentage goes to
 * CalcSecretaryTIAsync, which computes the amount.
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
    public async Task<List<GetInsuredAndTaxListDetailResponse>> GetInsuredAndTaxListAsync(
        GetInsuredAndTaxListRequestParams request, DeductionType deductionType)
    {
        var centerInfo = _centerService.GetCenterId();
        // Distinct keeps a secretary linked to several departments of the center to one row, since
        // the projected values are identical.
        var list = await _context.SecretaryDepartments
            .Include(x => x.Secretary)
            .ThenInclude(x => x.AssistantSalarySetting)
            .Where(x =>
                x.Department.ClinicId == centerInfo.ClinicId &&
                x.Department.OfficeId == centerInfo.OfficeId &&
                !x.IsDelete)
            .Select(x => new GetInsuredAndTaxListDetailResponse()
            {
                Id = x.SecretaryId,
                FullName = $"{x.Secretary.FirstName} {x.Secretary.LastName}",
                EmploymentType = string.Empty,
                InsuranceNumber = string.Empty,
                PersonnelNumber = string.Empty,
                Amount = 0
            })
            .Distinct()
            .ToListAsync();

        var secretarySalarySettings = await _context.SecretarySalarySetting
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .Include(x => x.WorkedShift)
            .Where(x =>
                x.Year == request.Year &&
                x.Month == request.Month)
            .Select(x => new
            {
                x.SecretaryId,
                Deductions = x.Deductions
                    .Where(d => (int)d.Deduction.Type == (int)deductionType)
            })
            .ToListAsync();

        // Only positive entries are summed; e.g. two settings rows for one secretary with fixed
        // amounts 100 and 50 give DeductionAmount 150.
        var secretaryCalculateValues = secretarySalarySettings
            .GroupBy(x => x.SecretaryId)
            .ToDictionary(k => k.Key, x => new
            {
                DeductionAmount = x
                    .Where(d => d.Deductions != null)
                    .SelectMany(d => d.Deductions!
                        .Where(dd => dd.DeductionAmount > 0)
                    )
                    .Sum(d => d.DeductionAmount),

                DeductionPercent = x
                    .Where(d => d.Deductions != null)
                    .SelectMany(d => d.Deductions!
                        .Where(dd => dd.DeductionPercent > 0)
                    )
                    .Sum(d => d.DeductionPercent)
            });

        foreach (var secretary in list)
        {
            if (!secretaryCalculateValues.TryGetValue(secretary.Id, out var calculateValue))
                continue;

            // A fixed amount takes priority, so no percentage calculation runs for this secretary.
            if (calculateValue.DeductionAmount > 0)
            {
                secretary.Amount = calculateValue.DeductionAmount;
                continue;
            }

            // The summed percentage is passed as the taxable argument for insurance and as the tax
            // argument for tax; the other argument stays zero.
            var deductionPercentTaxable = deductionType == DeductionType.Insurance
                ? (decimal)calculateValue.DeductionPercent
                : decimal.Zero;

            var deductionPercentTax = deductionType == DeductionType.Tax
                ? (decimal)calculateValue.DeductionPercent
                : decimal.Zero;

            // This call is awaited once per secretary, in sequence; Item1 is read for tax and
            // Item2 for insurance.
            var calculateAmounts = await CalcSecretaryTIAsync(secretary.Id, request.Year, request.Month,
                deductionPercentTax, deductionPercentTaxable);

            // مالیات + بیمه خودش
            secretary.Amount = deductionType switch
            {
                DeductionType.Insurance => calculateAmounts.Item2,
                DeductionType.Tax => calculateAmounts.Item1,
                _ => 0
            };
        }

        // A secretary with no settings for the month keeps Amount 0.
        return list;
    }

}
