namespace VelraNo.Application.DTOs.Responses.Factor;

/// <summary>
/// A purchased line in the list across factors, with its factor's number, date and warehouse.
/// </summary>
public class PurchaseFactorDetailListResponse : PurchaseFactorDetailResponse
{
    public int FactorCustomId { get; set; }
    public DateTime FactorPurchaseDate { get; set; }
    public string? FactorWarehouseTitle { get; set; }
}
