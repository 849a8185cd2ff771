/*
 * Links a temporary treatment-period service to one body organ; both keys are required.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.Physiotherapy;
public class TreatmentTempServiceBodyOrgan : BaseEntity
{
    public int TreatmentPeriodTempServiceId { get; set; }

    public int BodyOrganId { get; set; }

    public TreatmentPeriodTempService TreatmentPeriodTempService { get; set; }

    public BodyOrgan BodyOrgan { get; set; }
}
