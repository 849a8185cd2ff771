/*
 * Two views of a material: a full one with accounting object, warehouse, picture, conversion rate
 * and tax info, and a lighter list row without these fields.
 */
using VelraNo.Domain.Entities;
namespace VelraNo.Application.DTOs.Responses.Material;

public class MaterialForResponse
{
	public int Id { get; set; }
	public string Name { get; set; }
	public int AccountingObjectId { get; set; }
	public int MaterialUnitTypeId { get; set; }
	public int? SubUnitTypeId { get; set; }
	public int WarehouseId { get; set; }
	public decimal InventoryCount { get; set; }
	public string? Picture { get; set; }
	/// <summary>
	/// An int here but a long in MaterialListForResponse, so a sale price copied into this class
	/// must fit in an int.
	/// </summary>
	public int SalePrice { get; set; }
	public DateTime? ExpireDate { get; set; }
	public int? OrderLimit { get; set; }
    public int? MaterialGroupId { get; set; }
    public string? MaterialGroupName { get; set; }
	public string? TaxId { get; set; }
    public decimal? ConversionRate { get; set; }
	/// <summary>
	/// Starts as a new TaxInfoModel, so it is not null unless something sets it to null.
	/// </summary>
	public TaxInfoModel TaxInfo { get; set; } = new();
}

public class MaterialListForResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int MaterialUnitTypeId { get; set; }
    public int? SubUnitTypeId { get; set; }
    public decimal InventoryCount { get; set; }
    public long SalePrice { get; set; }
    public DateTime? ExpireDate { get; set; }
    public int? MaterialGroupId { get; set; }
    public string? MaterialGroupName { get; set; }
    public string? TaxId { get; set; }
}
