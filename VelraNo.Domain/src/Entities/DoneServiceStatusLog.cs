/*
 * One lab status entry for a done service, recording the status set, the creating user and an
 * IsAutomated flag.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class DoneServiceStatusLog : BaseCenterEntity
{
    public User Creator { get; set; } = default!;
    public int CreatorId { get; set; }
    public DoneService DoneService { get; set; } = default!;

    public int DoneServiceId { get; set; }
    public LabTestStatus Status { get; set; }
    public bool IsAutomated { get; set; }
}
