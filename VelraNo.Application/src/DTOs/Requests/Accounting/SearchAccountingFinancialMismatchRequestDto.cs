/*
 * Search for financial mismatches; the debt threshold arrives as a string, with an optional object
 * type and an id.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Accounting;

public class SearchAccountingFinancialMismatchRequestDto
{
    public string DebtAmountMoreThan { get; set; }
    public AccountingObjectType? AccType { get; set; }
    public int Id { get; set; }
}
