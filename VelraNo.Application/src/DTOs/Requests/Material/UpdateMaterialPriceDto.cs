/*
 * Holds a new sale price as an int, while CreateMaterialDto holds the sale price as a nullable
 * decimal.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class UpdateMaterialPriceDto
{
    public int MaterialId { get; set; }
    public int SalePrice { get; set; }
}
