/*
 * Models a center's stock material. It has a main unit and an optional sub unit with a conversion
 * rate, a sale price, a code and a national code, a picture, a group and tax info. It links to
 * insurance amounts, purchase factor details, warehouse stock, warehouse transactions and custom
 * codes and ids.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Shared.AppEnums;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.CustomId;

namespace VelraNo.Domain.Entities;

public class Material : BaseCenterEntity
{
    [MaxLength(100)]
    public string Name { get; set; }

    /// <summary>
    /// By EF Core naming convention, MaterialUnitTypeId and SubUnitTypeId match the
    /// MaterialUnitType and SubUnitType navigations. The first is required and the second is
    /// optional.
    /// </summary>
    public int MaterialUnitTypeId { get; set; }

    public int? SubUnitTypeId { get; set; }

    public byte[]? Picture { get; set; }

    public int? MaterialGroupId { get; set; }

    public decimal? ConversionRate { get; set; }

    public decimal? SalePrice { get; set; }
    [MaxLength(100)]
    public string? Code { get; set; }
    [MaxLength(100)]
    public string? NationalCode { get; set; }
    public TaxInfoModel? TaxInfo { get; set; }

    public virtual MaterialUnitType MaterialUnitType { get; set; }
    /// <summary>
    /// This is declared non-nullable, but its key SubUnitTypeId is optional, so it can be null at
    /// runtime.
    /// </summary>
    public virtual MaterialUnitType SubUnitType { get; set; }
    public virtual ICollection<MaterialInsuranceAmount> MaterialInsuranceAmounts { get; set; }
    public virtual ICollection<PurchaseFactorDetail> PurchaseFactorDetails { get; set; }

    public MaterialGroup? MaterialGroup { get; set; }

    public virtual ICollection<WareHouseMaterials> WareHouseMaterials { get; set; }
    public ICollection<WarehouseTransaction> WareHouseTransactions { get; set; }
    public ICollection<MaterialCustomCode>? MaterialCustomCodes { get; set; }
    public ICollection<MaterialCustomId>? CustomIds { get; set; }
}
