/*
 * A purchase invoice into one warehouse. It holds the date, description, type and stored totals,
 * and links to its detail lines, warehouse transactions and payments. It may also link to an
 * accounting document and a warehouse rotation.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.MaterialBuy;

public class PurchaseFactor : BaseCenterEntity
{
    public DateTime PurchaseDate { get; set; }

    [MaxLength(200)]
    public string? Description { get; set; }

    public int? AccountingPersonId { get; set; }

    /// <summary>
    /// FactorSum, Discount and CalculatedUnitCost are stored values; nothing in this class derives
    /// them from the detail lines.
    /// </summary>
    public decimal FactorSum { get; set; }


    public bool AccountDocumentAdded { get; set; }

    public int CustomId { get; set; }

    public decimal Discount { get; set; }

    public AppEnums.PurchaseFactorType FactorType { get; set; }

    public int WareHouseId { get; set; }

    public int? AccountDocumentId { get; set; }

    public int? WarehouseRotationId { get; set; }

    public decimal CalculatedUnitCost { get; set; }

    /// <summary>
    /// WareHouseId is non-nullable, so every factor needs a warehouse; the rotation key is nullable
    /// and optional.
    /// </summary>
    public Warehouse Warehouse { get; set; }

    public WarehouseRotation? WarehouseRotation { get; set; }
    public virtual ICollection<PurchaseFactorDetail> PurchaseFactorDetails { get; set; }
    public ICollection<WarehouseTransaction> WareHouseTransactions { get; set; }
    public ICollection<PurchaseFactorPayment> Payments { get; set; }
}
