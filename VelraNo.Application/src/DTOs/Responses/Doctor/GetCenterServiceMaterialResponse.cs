/*
 * Carries one material used for a service: its name, count, total cost and share amount, material
 * id, a decimal Price and an insurance name.
 */
namespace VelraNo.Application.DTOs.Responses.Doctor;

public class GetCenterServiceMaterialResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int Count { get; set; }
    public long TotalCost { get; set; }
    public long TotalShareAmount { get; set; }
    public int MaterialId { get; set; }
    public decimal Price { get; set; }
    public string InsuranceName { get; set; }
}
