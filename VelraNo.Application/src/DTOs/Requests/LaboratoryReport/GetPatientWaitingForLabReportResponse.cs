/*
 * One reception waiting for its lab report, with patient, doctor, status, group name and print
 * count.
 */
namespace VelraNo.Application.DTOs.Requests.LaboratoryReport;

public class GetPatientWaitingForLabReportResponse
{
    public int Id { get; set; }
    public int? CustomId { get; set; }
    public DateTime ReceptionDate { get; set; }
    /// <summary>
    /// AnswerDate is nullable, while ReceptionDate is always set.
    /// </summary>
    public DateTime? AnswerDate { get; set; }
    public int PatientId { get; set; }
    public string PatientFullName { get; set; }
    public string PatientNationalCode { get; set; }
    public string DoctorFullName { get; set; }
    public ReceptionStatus StatusId { get; set; }
    public int LabReportPrintCount { get; set; }
    public string GroupName { get; set; }
}
