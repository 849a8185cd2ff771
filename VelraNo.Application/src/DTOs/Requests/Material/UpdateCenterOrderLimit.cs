/*
 * Order settings of one material in one warehouse. EmergencyOrderPoint is a string, and OrderLimit
 * is a nullable int.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class UpdateCenterOrderLimit
{
    public int Id { get; set; }
    public string EmergencyOrderPoint { get; set; }
    public int MaterialId { get; set; }
    public int WareHouseId { get; set; }
    public int? OrderLimit { get; set; }
}
