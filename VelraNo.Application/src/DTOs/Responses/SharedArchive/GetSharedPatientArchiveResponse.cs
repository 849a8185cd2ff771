/*
 * Summarises a shared patient archive: the patient, the receiving doctor, and optional clinic or
 * office names.
 */
namespace VelraNo.Application.DTOs.Responses.SharedArchive;

public class GetSharedPatientArchiveResponse
{
    public int Id { get; set; }
    public string PatientName { get; set; }
    public string ReceiverDoctorName { get; set; }
    public string? ClinicName { get; set; }
    public string? OfficeName { get; set; }
}
