/*
 * The create fields plus the Id of the step to change.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailSteps;

public class UpdateServiceDetailStepDto : CreateServiceDetailStepDto
{
    public int Id { get; set; }
}
