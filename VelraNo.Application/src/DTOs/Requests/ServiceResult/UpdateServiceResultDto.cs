/*
 * Same fields and validation attributes as creation, plus the Id of the result to update.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceResult;

public class UpdateServiceResultDto : CreateServiceResultDto
{
    public int Id { get; set; }
}
