/*
 * Center-scoped link making one User the assistant of one Doctor, one pairing per row.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorAssistant : BaseCenterEntity
{
    public int DoctorId { get; set; }
    public int AssistantId { get; set; }
    
    public Doctor Doctor { get; set; }
    public User Assistant { get; set; }
}
