/*
 * The create payload plus the Id of the group being edited.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionGroup;

public class UpdateReceptionGroupDto : CreateReceptionGroupDto
{
    public int Id { get; set; }
}
