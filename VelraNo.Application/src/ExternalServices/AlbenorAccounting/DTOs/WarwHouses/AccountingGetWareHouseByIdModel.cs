/*
 * Request/response pair for fetching one warehouse by Id through the accounting service: the
 * request adds Id to the base request fields, while the response holds nullable scalar fields and
 * collections of domain entities linked to that warehouse.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using SaleFactor = VelraNo.Domain.Entities.MaterialSale.SaleFactor;

public class AccountingGetWareHouseByIdModel
{
    public record Request:BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
    public record Response
    {
        public string? Title { get; set; }
        public string? Comment { get; set; }
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int? DepartmentId { get; set; }

        /// <summary>
        /// Transfers are split by direction: this one holds transfers where the warehouse is the
        /// source, the next where it is the destination.
        /// </summary>
        public virtual ICollection<WarehouseTransfer> WarehouseTransferOfSource { get; set; }

        public virtual ICollection<WarehouseTransfer> WarehouseTransferOfDestination { get; set; }

        public virtual ICollection<SaleFactor> SaleFactors { get; set; }

        public virtual ICollection<PurchaseFactor> PurchaseFactors { get; set; }
        public ICollection<WarehouseTransaction> WareHouseTransactions { get; set; }
        public ICollection<WareHouseRelease> WareHouseReleases { get; set; }
    }
}
