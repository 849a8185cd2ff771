/*
 * Filters for reminder tracking rows: optional ids, the patient's national code or mobile, a
 * ShowDeleted flag and a FromRegisterDate to UpToRegisterDate range, with no paging fields.
 */
namespace VelraNo.Application.DTOs.Requests.PatientReminder;

public class GetPatientReminderTrakingsParams
{
    public int? Id { get; set; }
    public int? PatientReminderId { get; set; }
    public int? PatientId { get; set; }
    public string PatientNationalCode { get; set; }
    public string PatientMobile { get; set; }
    public bool? ShowDeleted { get; set; }
    public DateTime? FromRegisterDate { get; set; }
    public DateTime? UpToRegisterDate { get; set; }
}
