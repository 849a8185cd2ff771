/*
 * Carries one paraclinic report with its text, SMS send counters and template, plus readable names
 * of its creator, patient, doctor, template and report type.
 */
namespace VelraNo.Application.DTOs.Responses.ParaClinicReport;

/// <summary>
/// The ParaClinicReport's own columns, matched by name.
/// </summary>
public class GetParaClinicReportResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int DoneServiceId { get; set; }
    public string Text { get; set; }
    /// <summary>
    /// ReportType is the raw number; ParaClinicReportTypeName below carries its readable name.
    /// </summary>
    public int ReportType { get; set; }
    public int NumberOfSendSms { get; set; }
    public int NumberOfSendSmsToExternalDoctor { get; set; }
    public bool DoNotShowInWaitingVisit { get; set; }
    public int? TemplateId { get; set; }
    public int CreatorId { get; set; }
    public string CreatorFullName { get; set; }
    public string ParaClinicReportTypeName { get; set; }
    public string? TemplateTitle { get; set; }
    /// <summary>
    /// The reception of the done service, so the report can be tied back to that reception.
    /// </summary>
    public int DoneServiceReceptionId { get; set; }
    public string PatientFullName { get; set; }
    public string DoctorFullName { get; set; }
}
