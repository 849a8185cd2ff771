/*
 * Adds the Id of the entry being changed to the inherited Name.
 */
namespace VelraNo.Application.DTOs.Requests.Deductions;
public class UpdateSurplusageDto : CreateSurplusageDto
{
    public int Id { get; set; }
}
