/*
 * Maps a doctor to a custom numeric id within an office or clinic.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Entities.CustomId;

public class CustomDoctorId : BaseCenterEntity
{
    public int DoctorId { get; set; }
    public int CustomId { get; set; }

    public Doctor Doctor { get; set; }
}
