/*
 * Request to delete the warehouse transfer with the given Id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;

public record AccountingDeleteWareHouseTransferModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
