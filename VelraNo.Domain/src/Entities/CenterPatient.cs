/*
 * Enrolls a patient in a center with an optional creating user, optional doctor and optional
 * patient group; the ForeignKey attribute is what binds GroupId to PatientGroup.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;

public class CenterPatient : BaseCenterEntity
{
    public int PatientId { get; set; }
    [ForeignKey("Creator")]
    public int? CreatorId { get; set; }
    [ForeignKey("PatientGroup")]
    public int? GroupId { get; set; }

    public User Creator { get; set; }
    public Patient Patient { get; set; }
    public PatientGroup PatientGroup { get; set; }

    public int? DoctorId { get; set; }
    public Doctor Doctor { get; set; }
}
