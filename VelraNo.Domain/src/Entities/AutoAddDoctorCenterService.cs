/*
 * Links one doctor to one DoctorCenterService inside a center, by ids and navigation properties.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class AutoAddDoctorCenterService : BaseCenterEntity
{
    public int DoctorId { get; set; }
    public int DoctorCenterServiceId { get; set; }
    public DoctorCenterService DoctorCenterService { get; set; }
    public Doctor Doctor { get; set; }
}
