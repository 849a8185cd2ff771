/*
 * Records that a patient's archive held by one doctor was shared with a receiving doctor,
 * optionally within a clinic or an office.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Entities;

public class SharedPatientArchive : BaseEntity
{
    public int PatientDoctorId { get; set; }
    public int PatientId { get; set; }
    public int ReceiverDoctorId { get; set; }

    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }

    public Patient Patient { get; set; }
    public Doctor PatientDoctor { get; set; }
    public Doctor ReceiverDoctor { get; set; }

    public Clinic? Clinic { get; set; }
    public Office? Office { get; set; }
}
