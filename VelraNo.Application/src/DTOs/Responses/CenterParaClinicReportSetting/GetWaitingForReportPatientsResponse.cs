namespace VelraNo.Application.DTOs.Responses.CenterParaClinicReportSetting;

/// <summary>
/// An answered para-clinic service waiting for its report: its reception, patient, doctor and
/// service, and the report already drafted for it, if any.
/// </summary>
public class GetWaitingForReportPatientsResponse
{
    public int Id { get; set; }
    public int ReceptionId { get; set; }
    public DateTime? AnswerDate { get; set; }
    public int? ReceptionCustomId { get; set; }
    public DateTime ReceptionDate { get; set; }
    public int PatientId { get; set; }
    public string PatientFullName { get; set; }
    public string DoctorFullName { get; set; }
    public string ServiceTitle { get; set; }
    public int? ParaClinicReportId { get; set; }
}
