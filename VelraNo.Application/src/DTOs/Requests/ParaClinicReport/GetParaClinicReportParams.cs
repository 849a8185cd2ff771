/*
 * Filters for listing reports: an optional From to UpTo date range and optional patient,
 * reception, national code, doctor, template, creator and done service values, plus page number
 * and size.
 */
namespace VelraNo.Application.DTOs.Requests.ParaClinicReport;

public class GetParaClinicReportParams
{
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? PatientId { get; set; }
    public int? ReceptionId { get; set; }
    public string? NationalCode { get; set; }
    public int? DoctorId { get; set; }
    public int? TemplateId { get; set; }
    public int? CreatorId { get; set; }
    public int? DoneServiceId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
