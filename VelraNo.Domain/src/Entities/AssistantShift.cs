/*
 * Binds the schedule fields of BaseShift to one assistant user.
 */
namespace VelraNo.Domain.Entities;

public class AssistantShift : BaseShift
{
    public int AssistantId { get; set; }
    public User Assistant { get; set; }
}
