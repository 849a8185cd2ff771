/*
 * Adds the Id of the existing custom code to the add request.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialCustomCode;

public record UpdateMaterialCustomCodeDto : AddMaterialCustomCodeDto
{
    public int Id { get; set; }
}
