namespace VelraNo.Application.DTOs.Responses.Material;

public class GetMaterialKardexResponse
{
    public long Amount { get; set; }
    public DateTime CreateDate { get; set; }
    public int? SaleFactorCustomId { get; set; }
    public string KardexType { get; set; }
    public int OutgoingCount { get; set; }
    public long OutgoingAmount { get; set; }
    public string KardexTypeName { get; set; }
    public decimal CurrentInventory { get; set; }
    public int? AccountingPersonId { get; set; }
    public string ReceiverName { get; set; }
    public int? PurchaseFactorCustomId { get; set; }
    public int IncomingCount { get; set; }
    public int SampleIncomingCount { get; set; }
    public long IncomingAmount { get; set; }
    public int? WareHouseTransferId { get; set; }
    public int? WareHouseReleaseId { get; set; }
}
