/*
 * Carries a purchase factor: numbers, dates, type, warehouse, an optional accounting person, sum
 * and discount, and optional links to an accounting document and a warehouse rotation. A null
 * AccountDocumentId or WarehouseRotationId means that link is not set.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.Factor;

/// <summary>
/// A purchase factor in the list.
/// </summary>
public class PurchaseFactorResponse
{
    public int Id { get; set; }
    public int CustomId { get; set; }
    public DateTime PurchaseDate { get; set; }
    public DateTime CreateDate { get; set; }
    public string? Description { get; set; }
    public PurchaseFactorType FactorType { get; set; }
    public int WareHouseId { get; set; }
    public string? WarehouseTitle { get; set; }
    public int? AccountingPersonId { get; set; }
    public decimal FactorSum { get; set; }
    public decimal Discount { get; set; }
    public int? AccountDocumentId { get; set; }
    public int? WarehouseRotationId { get; set; }
}
