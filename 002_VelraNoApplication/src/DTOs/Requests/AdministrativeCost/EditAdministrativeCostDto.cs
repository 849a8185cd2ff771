namespace VelraNo.Application.DTOs.Requests.AdministrativeCost;

public class EditAdministrativeCostDto
{
    public int Id { get; set; }
}
