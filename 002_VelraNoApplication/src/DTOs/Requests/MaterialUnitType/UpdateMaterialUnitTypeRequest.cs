namespace VelraNo.Application.DTOs.Requests.MaterialUnitType;

public class UpdateMaterialUnitTypeRequest
{
    public int Id { get; set; }
}
