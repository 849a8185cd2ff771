namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;

public record AccountingGetWareHouseTransferByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
    }
}
