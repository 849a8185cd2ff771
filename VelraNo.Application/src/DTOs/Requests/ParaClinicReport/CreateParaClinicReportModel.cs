/*
 * Values for a filled paraclinic report: patient, insurance, reception, doctors and the report
 * content. Every field except PatientCustomId is a string, so ages, dates and ids arrive already
 * formatted, and the external doctor's name comes both plain and with a prefix.
 */
namespace VelraNo.Application.DTOs.Requests.ParaClinicReport;

public class CreateParaClinicReportModel
{
    public string PatientFullName { get; set; }
    public string InsuranceName { get; set; }
    public string ReceptionDate { get; set; }
    public string PatientAge { get; set; }
    public string PatientNationalCode { get; set; }
    public string PatientMobile { get; set; }
    public string ReceptionCustomId { get; set; }
    public string ReasonForReference { get; set; }
    public string DoctorFullName { get; set; }
    public string ExternalDoctorFullName { get; set; }
    public string Content { get; set; }
    public string ReportDateTime { get; set; }
    public string ReportLink { get; set; }
    public string ExternalDoctorFullNameWithPrefix { get; set; }
    public int? PatientCustomId { get; set; }
}
