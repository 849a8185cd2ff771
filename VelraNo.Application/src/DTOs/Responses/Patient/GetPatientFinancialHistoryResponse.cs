/*
 * Carries one payment entry of a patient's financial history: when and how much was paid, its
 * voucher type, department, bank and service, with the done services listed alongside.
 */
using VelraNo.Application.DTOs.Responses.AssistantSalary;

namespace VelraNo.Application.DTOs.Responses.Patient;

public class GetPatientFinancialHistoryResponse
{
    public List<AssistantFinancialAmountService> DoneServices { get; set; }
    public DateTime VoucherTime { get; set; }
    public string Pay { get; set; }
    public long PaidPrice { get; set; }
    public string VoucherType { get; set; }
    public string DepartmentTitle { get; set; }
    public string BankTitle { get; set; }
    public string ServiceTitle { get; set; }
    public string? Type { get; set; }
}
