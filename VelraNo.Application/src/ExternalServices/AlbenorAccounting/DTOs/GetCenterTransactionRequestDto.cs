using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

/// <summary>
/// Filter of the center's ledger transactions; it maps onto AccountingGetTransactionsModel.Request,
/// and an object type without an object id widens the filter to every object of that type.
/// </summary>
public class GetCenterTransactionRequestDto
{
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public int? GeneralAccountId { get; set; }
    public int SubsidiaryAccountId { get; set; }
    public int PageSize { get; set; }
    public int PageNumber { get; set; }
    public AccountingObjectType? AccountingObjectType { get; set; }
    public int? AccountingObjectId { get; set; }
}
