/*
 * Holds per-doctor flags for visit and prescription behavior, linked by DoctorId, plus a
 * DoctorVitalSignSetting that chooses which vital-sign fields to show.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorSetting : BaseEntity
{
    public int DoctorId { get; set; }
    public bool LoadPatientPicturesInVisit { get; set; }
    public bool ElectronicPrescribe { get; set; }
    public bool ShowPatientSummaryBeforeVisit { get; set; }
    public bool UseLightPenForVisit { get; set; }
    public virtual Doctor Doctor { get; set; }
    public DoctorVitalSignSetting DoctorVitalSign { get; set; }
}
