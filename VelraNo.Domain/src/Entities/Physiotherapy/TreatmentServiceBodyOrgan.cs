/*
 * Links a treatment-period time service to one body organ; both keys are required.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.Physiotherapy;
public class TreatmentServiceBodyOrgan : BaseEntity
{
    public int TreatmentPeriodTimeServiceId { get; set; }

    public int BodyOrganId { get; set; }

    public TreatmentPeriodTimeService TreatmentPeriodTimeService { get; set; }

    public BodyOrgan BodyOrgan { get; set; }
}
