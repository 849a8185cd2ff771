/*
 * Records how much of one service device a done service used; ServiceDeviceUsage is a double, so
 * fractional usage fits.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Domain.Entities;

public class DoneServiceUsedDevice : BaseEntity
{

    public int DoneServiceId { get; set; }
    public int ServiceDeviceId { get; set; }
    public double ServiceDeviceUsage { get; set; }

    #region Relations

    public DoneService DoneService { get; set; } = default!;
    public ServiceDevice ServiceDevice { get; set; } = default!;

    #endregion

}
