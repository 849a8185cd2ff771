using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A service booked on one reserve time of a treatment period, with the body organs it treats.
/// </summary>
public class TreatmentPeriodTimeService : BaseCenterEntity
{
    /// <summary>
    /// The reserve time of the treatment period this service is booked on.
    /// </summary>
    public int TreatmentPeriodTimeId { get; set; }
    public int CenterServiceDetailId { get; set; }
    public DoctorReserveTime TreatmentPeriodTime { get; set; }
    public CenterServiceDetail CenterServiceDetail { get; set; }
    /// <summary>
    /// Null when no cost was fixed for this booking.
    /// </summary>
    public long? ServiceCost { get; set; }
    public ICollection<DoneService> DoneServices { get; set; }
    public ICollection<BodyOrgan> BodyOrgans { get; set; }
    public ICollection<TreatmentServiceBodyOrgan> TreatmentServiceBodyOrgans { get; set; }
}
