/*
 * Fetches one warehouse transfer by Id; the Response repeats the add request's fields with int
 * user ids, plus the posted document id and the material lines.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;

public record AccountingGetWareHouseTransferByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
        public int SourceWareHouseId { get; set; }
        public int DestinationWareHouseId { get; set; }
        public int TransfereeUserId { get; set; }
        public int DeliveryUserId { get; set; }
        public DateTime? TransferDate { get; set; }
        /// <summary>The account document posted for the transfer, if any.</summary>
        public int? AccountDocumentId { get; set; }
        /// <summary>
        /// Material lines reuse the add model's MaterialId/Count type under the name
        /// WareHouseTransactions; the list starts empty.
        /// </summary>
        public List<AccountingAddWareHouseTransferModel.WarehouseTransferMaterialDto> WareHouseTransactions { get; set; } = [];
    }
}
