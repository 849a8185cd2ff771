/*
 * A join row tying one done service to one body organ, so a service can list several organs.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Domain.Entities;

public class DoneServiceBodyOrgan:BaseEntity
{

    public int DoneServiceId { get; set; }
    public int BodyOrganId { get; set; }

    public DoneService DoneService { get; set; } = default!;
    public BodyOrgan BodyOrgan { get; set; } = default!;
}
