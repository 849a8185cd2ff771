/*
 * Adds the target Id to the create fields and inherits their duplicate check.
 */
namespace VelraNo.Application.DTOs.Requests.CustomLabWorkLists;
public class UpdateCustomLabWorkListRequestDto : CreateCustomLabWorkListRequestDto
{
    public int Id { get; set; }
}
