namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;

public record AccountingUpdateWareHouseTransferModel
{
    /// <summary>The transfer's new data: the add request's fields and the transfer's id.</summary>
    public record Request : AccountingAddWareHouseTransferModel.Request
    {
        public int Id { get; set; }
    }

    public record WarehouseTransferMaterialDto : AccountingAddWareHouseTransferModel.WarehouseTransferMaterialDto;
}
