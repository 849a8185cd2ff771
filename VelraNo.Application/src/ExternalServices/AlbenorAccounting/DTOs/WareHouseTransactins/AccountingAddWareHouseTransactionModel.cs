/*
 * Request and empty response for recording one material movement in an accounting warehouse;
 * nullable ids tie it to a reception, sale, purchase, transfer or release.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransactins;

public class AccountingAddWareHouseTransactionModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public decimal Count { get; set; }
        public decimal CurrentInventory { get; set; }
        public int WareHouseId { get; set; }
        public int MaterialId { get; set; }
        public int? ReceptionId { get; set; }
        public int? SaleFactorId { get; set; }
        public int? PurchaseFactorId { get; set; }
        public int? WareHouseTransferId { get; set; }
        public int? WareHouseReleaseId { get; set; }
        /// <summary>
        /// Defaults to the local clock time at construction unless the caller sets it.
        /// </summary>
        public DateTime CreateDate { get; set; } = DateTime.Now;
        public long? UnitPrice { get; set; }
    }

    public record Response
    {
    }
}
