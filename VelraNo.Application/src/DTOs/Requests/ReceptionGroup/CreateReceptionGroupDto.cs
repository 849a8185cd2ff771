/*
 * Input for a reception group: its name, colour and icon.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionGroup;

public class CreateReceptionGroupDto
{
    public string Name { get; set; }
    public string Color { get; set; }
    public string Icon { get; set; }
}
