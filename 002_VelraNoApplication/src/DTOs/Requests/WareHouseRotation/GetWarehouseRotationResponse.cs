namespace VelraNo.Application.DTOs.Requests.WareHouseRotation;

public class GetWarehouseRotationResponse
{
}
