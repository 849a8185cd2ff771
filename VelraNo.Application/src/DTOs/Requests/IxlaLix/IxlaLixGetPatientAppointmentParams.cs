/*
 * Filters appointments by center secret key. Doctor, patient, the DateTime range and paging are
 * each optional and null when unset.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetPatientAppointmentParams
{
    public string CenterSecretKey { get; set; }
    public int? DoctorId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? PatientId { get; set; }
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
}
