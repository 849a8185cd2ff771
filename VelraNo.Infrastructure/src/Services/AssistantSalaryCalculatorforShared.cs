using VelraNo.Application.DTOs.Requests.AsssistantSalary;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Works out an assistant's salary for one day from the day's services: insured shares go to the
/// contract amount, uninsured ones to cash, and a third-party center's services stay unhandled,
/// insured and uninsured apart.
/// </summary>
public static class AssistantSalaryCalculatorforShared
{
    public static AssistantSalaryCalculationResult CalculateSalary(List<SalaryCalculatorForAssistentDto> services, decimal workHours)
    {
        var handled = services.Where(x => !x.IsThirdParty).ToList();
        var result = new AssistantSalaryCalculationResult
        {
            ContractAmount = handled.Where(x => x.HasInsurance).Sum(x => x.SharePercentageAmount),
            CashAmount = handled.Where(x => !x.HasInsurance).Sum(x => x.SharePercentageAmount),
            UnhandledCashAmount = services.Where(x => x.IsThirdParty && !x.HasInsurance).Sum(x => x.SharePercentageAmount),
            UnhandledInsuranceAmount = services.Where(x => x.IsThirdParty && x.HasInsurance).Sum(x => x.SharePercentageAmount)
        };
        result.ResultAmount = result.ContractAmount + result.CashAmount;
        result.CalculationNote = $"{services.Count} خدمت در {workHours} ساعت";
        return result;
    }
}
