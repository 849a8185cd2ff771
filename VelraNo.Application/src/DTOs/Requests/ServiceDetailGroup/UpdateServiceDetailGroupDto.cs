/*
 * The create fields plus the Id of the service group to change.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailGroup;

public class UpdateServiceDetailGroupDto : CreateServiceDetailGroupDto
{
    public int Id { get; set; }
}
