using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;
/// <summary>
/// Stock of one material held in one warehouse.
/// </summary>
public class WareHouseMaterials : BaseEntity
{
    public int MaterialId { get; set; }
    public int WarehouseId { get; set; }

    //آخرین موجودی
    public int? OrderLimit { get; set; }
    //اگر واحد اصلی کاالها و واحد فرعی با هم تفاوت داشته باشند از این فیلد استفاده می شود و مغایر است با فیلد بعد
    public decimal InventoryCount { get; set; }
    //اگر واحد اصلی کاالها و واحد فرعی با هم تفاوت نداشته باشند از این فیلد استفاده می شود و مغایر است با فیلد قبل
    public decimal InventoryInCountBySubUnit { get; set; }

    public Warehouse? Warehouse { get; set; }
    public Material? Material { get; set; }
}
