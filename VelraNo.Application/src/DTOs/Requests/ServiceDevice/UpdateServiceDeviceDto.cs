/*
 * Reuses every creation field and rule, and adds the Id of the device to update.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDevice;

public class UpdateServiceDeviceDto : AddServiceDeviceDto
{
    public int Id { get; set; }
}
