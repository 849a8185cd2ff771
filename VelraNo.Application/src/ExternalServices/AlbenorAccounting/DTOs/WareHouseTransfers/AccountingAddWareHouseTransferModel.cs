/*
 * Request that moves materials from a source warehouse to a destination warehouse, naming the
 * transferee and delivery users and an optional date; the Response returns the new transfer's id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;

public record AccountingAddWareHouseTransferModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int SourceWareHouseId { get; set; }
        public int DestinationWareHouseId { get; set; }
        /// <summary>
        /// These user ids are strings here, while the by-id Response returns them as ints.
        /// </summary>
        public string TransfereeUserId { get; set; }
        public string DeliveryUserId { get; set; }
        public DateTime? TransferDate { get; set; }
        public List<WarehouseTransferMaterialDto> Materials { get; set; } = [];
    }

    public record Response
    {
        /// <summary>The id of the new transfer.</summary>
        public int Id { get; set; }
    }

    public record WarehouseTransferMaterialDto
    {
        public int MaterialId { get; set; }
        /// <summary>
        /// Count is decimal, so fractional quantities can be sent.
        /// </summary>
        public decimal Count { get; set; }
    }
}
