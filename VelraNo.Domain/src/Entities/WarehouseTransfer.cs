using VelraNo.Domain.Common;
using System;

namespace VelraNo.Domain.Entities;
/// <summary>
/// Moves stock from one warehouse to another. Source and destination each need their own navigation
/// and inverse collection on Warehouse.
/// </summary>
public class WarehouseTransfer : BaseEntity
{
    /// <summary>
    /// انبار مبدا
    /// </summary>
    public int SourceWareHouseId { get; set; }
    /// <summary>
    /// انبار مقصد
    /// </summary>
    public int DestinationWareHouseId { get; set; }
    /// <summary>
    /// ثبت کننده
    /// </summary>
    public int TransfereeUserId { get; set; }
    /// <summary>
    /// تحویل گیرنده
    /// </summary>
    public int DeliveryUserId { get; set; }
    /// <summary>
    /// تعداد
    /// </summary>
    public decimal Count { get; set; }

    /// <summary>
    /// حساب دفتری 
    /// که بعد از نهائی سازی 
    /// در کانت دوم 
    /// ایجاد می گردد
    /// و شماره سند دفتری توسط آن قابل دسترس می باشد
    /// </summary>
    public int? AccountDocumentId { get; set; }

    /// <summary>
    /// Transfer date, held separately from any creation data on the base type.
    /// </summary>
    public DateTime TransferDate { get; set; }

    public User TransfereeUser { get; set; }
    public User DeliveryUser { get; set; }
    public Warehouse SourceWarehouse { get; set; }
    public Warehouse DestinationWareHouse { get; set; }
    /// <summary>
    /// The stock movements this transfer produced, linked through WareHouseTransferId.
    /// </summary>
    public ICollection<WarehouseTransaction> WareHouseTransactions { get; set; }
}
