/*
 * Maps a patient to a custom numeric id and an archive code within an office or clinic.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Entities.CustomId;

public class CustomPatientId : BaseCenterEntity
{
    public int PatientId { get; set; }
    public int CustomId { get; set; }
    public string ArchiveCode { get; set; }
    public Patient Patient { get; set; }
}
