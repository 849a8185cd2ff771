/*
 * Holds only the id of the material whose price is read.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class GetMaterialPriceDto
{
    public int MaterialId { get; set; }
}
