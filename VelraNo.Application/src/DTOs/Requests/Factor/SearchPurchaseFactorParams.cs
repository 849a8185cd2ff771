using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Factor;

/// <summary>
/// Filters and paging of the purchase factor list; an unset filter is left off.
/// </summary>
public class SearchPurchaseFactorParams
{
    public int PageNumber { get; set; } = 1;
    public int PageSize { get; set; } = 10;
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? WareHouseId { get; set; }
    public int? MaterialId { get; set; }
    public int? CustomId { get; set; }
    public PurchaseFactorType? FactorType { get; set; }
}
