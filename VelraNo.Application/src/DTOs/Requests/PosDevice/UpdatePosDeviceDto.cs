/*
 * The add payload plus the Id of the POS device being edited.
 */
namespace VelraNo.Application.DTOs.Requests.PosDevice;

public class UpdatePosDeviceDto : AddPosDeviceDto
{
    public int Id { get; set; }
}
