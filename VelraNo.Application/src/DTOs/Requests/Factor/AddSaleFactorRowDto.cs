using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialAccountItem;

namespace VelraNo.Application.DTOs.Requests.Factor;

/// <summary>
/// One material row of a sale invoice posted to the accounting server; Qty and the amounts are
/// signed as the server takes them (stock leaving the warehouse is negative).
/// </summary>
public class AddSaleFactorRowDto
{
    public MaterialTransferType Mod { get; set; }
    public string MaterialTitle { get; set; }
    public string Serial { get; set; }
    public string MaterialCustomCode { get; set; }
    public string MaterialCode { get; set; }
    public string MaterialGroupCode { get; set; }
    public double Count { get; set; }
    public double Qty { get; set; }
    public double? MaterialPrice { get; set; }
    public double Dscnt { get; set; }
    public double TotalDscnt { get; set; }
    public double DscntPrice { get; set; }
    public double Vat { get; set; }
    public double TotalVat { get; set; }
    public double TotalPrice { get; set; }
    public double? OperatingRoomPercent { get; set; }
    public double? OperatingRoomPrice { get; set; }
    public double? ConsumableRoomPercent { get; set; }
    public double? ConsumableRoomPrice { get; set; }
    public string ToWarehouseTitle { get; set; }
    public MaterialTransferType? PurchaseMod { get; set; }
    public DateTime? PurchaseDate { get; set; }
}

/// <summary>
/// A row of a sale return: a sale row taken back into the warehouse it names.
/// </summary>
public class AddReturnSaleFactorRowDto : AddSaleFactorRowDto
{
    public string FromWarehouseTitle { get; set; }
}
