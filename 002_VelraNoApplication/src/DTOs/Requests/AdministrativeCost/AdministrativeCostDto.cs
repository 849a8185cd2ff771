namespace VelraNo.Application.DTOs.Requests.AdministrativeCost;

public class AdministrativeCostDto
{
}
