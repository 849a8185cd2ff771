/*
 * Query for accounting objects of one type, given as a plain int: optional ids, whether to
 * calculate balances, and an optional calculation type.
 */
namespace VelraNo.Application.DTOs.Requests.Accounting;

public class GetAccountingObjectsDto
{
    public List<int>? Ids { get; set; }
    public bool CalculateBalance { get; set; }
    public VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountingObjectsModel.CalculationTypeName? CalculationType { get; set; }
    public int AccountingObjectType { get; set; }
}
