/*
 * Fields of a new material: names, codes, prices, group and unit types. MaterialUnitTypeId is the
 * only required id; the custom, group and sub-unit ids may be null.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class CreateMaterialDto
{
    public string Name { get; set; }
    public decimal? ConversionRate { get; set; }
    public decimal? SalePrice { get; set; }
    public string Title { get; set; }
    public string Code { get; set; }
    public string? Barcode { get; set; }
    public int? CustomId { get; set; }
    public int? MaterialGroupId { get; set; }
    public int MaterialUnitTypeId { get; set; }
    public int? SubUnitTypeId { get; set; }
    public string? Picture { get; set; }
}
