/*
 * Shares one patient's archive from a patient doctor to a list of receiving doctors, with a
 * nullable clinic and office.
 */
namespace VelraNo.Application.DTOs.Requests.SharedArchive;

public class SharePatientArchiveDto
{
    public List<int> ReceiverDoctorIds { get; set; }
    public int? ClinicId { get; set; }
    public int PatientDoctorId { get; set; }
    public int PatientId { get; set; }
    public int? OfficeId { get; set; }
}
