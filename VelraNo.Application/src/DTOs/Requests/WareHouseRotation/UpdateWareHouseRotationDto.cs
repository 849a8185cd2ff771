/*
 * The create rotation request plus the Id of the rotation to replace.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouseRotation;

public class UpdateWareHouseRotationDto : CreateWareHouseRotationDto
{
    public int Id { get; set; }
}
