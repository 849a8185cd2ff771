/*
 * A titled warehouse belonging to one department, with inverse collections for transfers, sale and
 * purchase factors, warehouse transactions and releases.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.MaterialSale;
using System.Collections.Generic;

namespace VelraNo.Domain.Entities;
public class Warehouse : BaseEntity
{
    public string Title { get; set; }
    public string Comment { get; set; }

    public int DepartmentId { get; set; }

    public virtual Department Department { get; set; }

    /// <summary>
    /// Two collections of the same type split transfers by role, matching the SourceWarehouse and
    /// DestinationWareHouse navigations on WarehouseTransfer: those leaving this warehouse and
    /// those arriving.
    /// </summary>
    public virtual ICollection<WarehouseTransfer> WarehouseTransferOfSource { get; set; }
    public virtual ICollection<WarehouseTransfer> WarehouseTransferOfDestination { get; set; }
    public virtual ICollection<SaleFactor> SaleFactors { get; set; }
    public virtual ICollection<PurchaseFactor> PurchaseFactors { get; set; }
    public ICollection<WarehouseTransaction> WareHouseTransactions { get; set; }
    public ICollection<WareHouseRelease> WareHouseReleases { get; set; }
}
