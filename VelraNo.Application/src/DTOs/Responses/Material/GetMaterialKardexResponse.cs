/*
 * Holds one row of a material's stock card: a movement in or out with its count and amount, the
 * current inventory shown with it, and the document it came from.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.Material;

public class GetMaterialKardexResponse
{
    public decimal Amount { get; set; }
    public DateTime CreateDate { get; set; }
    /// <summary>
    /// The nullable ids link the row to its source document; KardexType and KardexTypeName say
    /// which kind of movement it is.
    /// </summary>
    public int? SaleFactorCustomId { get; set; }
    public MaterialKardexType KardexType { get; set; }
    public decimal? OutgoingCount { get; set; }
    public long OutgoingAmount { get; set; }
    public string KardexTypeName { get; set; }
    public decimal CurrentInventory { get; set; }
    public int? AccountingPersonId { get; set; }
    public string ReceiverName { get; set; }
    public int? PurchaseFactorCustomId { get; set; }
    public decimal IncomingCount { get; set; }
    public decimal SampleIncomingCount { get; set; }
    public long IncomingAmount { get; set; }
    public int? WareHouseTransferId { get; set; }
    public int? WareHouseReleaseId { get; set; }
}
