/*
 * One reception of a patient, with its center, doctor, custom id, date and the titles of its
 * services.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetPatientReceptionSummaryResponse
{
    public string CenterName { get; set; }
    public string CenterId { get; set; }
    public string DoctorName { get; set; }
    public int? ReceptionCustomId { get; set; }
    public int ReceptionId { get; set; }
    public DateTime ReceptionDate { get; set; }
    /// <summary>
    /// Both shares are whole-number long amounts with no currency field beside them.
    /// </summary>
    public long PatientShare { get; set; }
    public long InsuranceShare { get; set; }
    public List<string> ServicesTitle { get; set; }
}
