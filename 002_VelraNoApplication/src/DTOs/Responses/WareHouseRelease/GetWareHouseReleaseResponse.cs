namespace VelraNo.Application.DTOs.Responses.WareHouseRelease;

public class GetWareHouseReleaseResponse
{
}
