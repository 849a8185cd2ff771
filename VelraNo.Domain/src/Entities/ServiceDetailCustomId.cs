/*
 * Attaches an optional center-specific custom numeric id and name to one service.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ServiceDetailCustomId : BaseCenterEntity
{
    public int ServiceDetailId { get; set; }
    
    public int? CustomId { get; set; }
    public string? CustomName { get; set; }

    public ServiceDetail? ServiceDetail { get; set; }
}
