namespace VelraNo.Application.DTOs.Requests.Report;

public class GetWareHouseMaterialDto
{
}
