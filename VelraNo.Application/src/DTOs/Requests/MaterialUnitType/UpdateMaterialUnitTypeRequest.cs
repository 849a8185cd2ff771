/*
 * Every create field plus Id, which picks the unit type to change.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialUnitType;

public class UpdateMaterialUnitTypeRequest : CreateMaterialUnitTypeRequest
{
    public int Id { get; set; }
}
