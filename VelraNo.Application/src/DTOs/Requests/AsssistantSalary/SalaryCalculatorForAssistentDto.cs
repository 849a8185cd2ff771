namespace VelraNo.Application.DTOs.Requests.AsssistantSalary;

/// <summary>
/// One service an assistant's day salary is worked out from: its amount, the assistant's share of
/// it, and whether it was insured or done by a third-party center.
/// </summary>
public class SalaryCalculatorForAssistentDto
{
    public long ServiceAmount { get; set; }
    public bool HasInsurance { get; set; }
    public bool IsThirdParty { get; set; }
    public decimal SharePercentageAmount { get; set; }
}

/// <summary>
/// An assistant's day salary: insured (contract) and cash shares, third-party shares left
/// unhandled, and the total.
/// </summary>
public class AssistantSalaryCalculationResult
{
    public decimal ResultAmount { get; set; }
    public decimal ContractAmount { get; set; }
    public decimal CashAmount { get; set; }
    public decimal UnhandledCashAmount { get; set; }
    public decimal UnhandledInsuranceAmount { get; set; }
    public string CalculationNote { get; set; }
}
