/*
 * A service on a temporary treatment-period time entry. It links a TreatmentPeriodTempTime to a
 * CenterServiceDetail and lists the body organs the service covers.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CenterService;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.Physiotherapy;
public class TreatmentPeriodTempService : BaseEntity
{
    /// <summary>
    /// ForeignKey ties each non-nullable key to its named navigation, so both links are required.
    /// </summary>
    [ForeignKey(nameof(TreatmentPeriodTempTime))]
    public int TreatmentPeriodTempTimeId { get; set; }

    [ForeignKey(nameof(CenterServiceDetail))]
    public int CenterServiceDetailId { get; set; }

    public CenterServiceDetail CenterServiceDetail { get; set; }

    public TreatmentPeriodTempTime TreatmentPeriodTempTime { get; set; }

    public ICollection<TreatmentTempServiceBodyOrgan> TreatmentTempServiceBodyOrgans { get; set; }
}
