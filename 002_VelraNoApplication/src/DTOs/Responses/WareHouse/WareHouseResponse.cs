namespace VelraNo.Application.DTOs.Responses.WareHouse;

public class WareHouseResponse
{
}
