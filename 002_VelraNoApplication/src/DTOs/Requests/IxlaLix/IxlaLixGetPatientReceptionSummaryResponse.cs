namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetPatientReceptionSummaryResponse
{
    public string CenterName { get; set; }
    public int CenterId { get; set; }
    public string DoctorName { get; set; }
    public int? ReceptionCustomId { get; set; }
    public int ReceptionId { get; set; }
    public DateTime ReceptionDate { get; set; }
    public long PatientShare { get; set; }
    public long InsuranceShare { get; set; }
    public string ServicesTitle { get; set; }
}
