namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;

public record AccountingUpdateWareHouseTransferModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
        public int SourceWareHouseId { get; set; }
        public int DestinationWareHouseId { get; set; }
        public string TransfereeUserId { get; set; }
        public string DeliveryUserId { get; set; }
        public DateTime TransferDate { get; set; }
    }

    public record WarehouseTransferMaterialDto
    {
        public int MaterialId { get; set; }
        public int Count { get; set; }
    }
}
