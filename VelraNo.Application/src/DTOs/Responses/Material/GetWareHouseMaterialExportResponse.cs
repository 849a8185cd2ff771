/*
 * A warehouse stock row for export, each property labelled with a Persian Display name: material
 * and unit names, group, warehouse, order limit, stock and sale price.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.Material;

public class GetWareHouseMaterialExportResponse

{
	
	[Display(Name = "شناسه")]
	public int Id { get; set; }
	[Display(Name = "نام ماده")]
	public string MaterialName { get; set; }
	[Display(Name = "نوع واحد اصلی")]
	public string MainUnitTypeName { get; set; }
	[Display(Name = "نوع واحد فرعی")]
	public string? SubUnitTypeName { get; set; }
	[Display(Name = "کد نوع واحد ماده")]
	public int MaterialUnitTypeId { get; set; }
	[Display(Name = "کد گروه ماده")]
	public int? MaterialGroupId { get; set; }
	[Display(Name = "کد ماده")]
	public int MaterialId { get; set; }
	[Display(Name = "کد انبار")]
	public int WarehouseId { get; set; }
	[Display(Name = "حد سفارش")]
	public int? OrderLimit { get; set; }
	/// <summary>
	/// Decimal, so stock can be fractional, for example 2.5.
	/// </summary>
	[Display(Name = "موجودی")]
	public decimal InventoryCount { get; set; }
	[Display(Name = "قیمت فروش")]
	public long? SalePrice { get; set; }
}
