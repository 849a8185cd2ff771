/*
 * Carries one paraclinic report template as a list row; it matches the by-id response but adds
 * ParaClinicReportTypeName for the numeric ReportType.
 */
namespace VelraNo.Application.DTOs.Responses.ParaClinicReportTemplate;

/// <summary>
/// The ParaClinicReportTemplate's own columns, matched by name.
/// </summary>
public class GetParaClinicReportTemplateResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Title { get; set; }
    public int ReportType { get; set; }
    public string Text { get; set; }
    public string CustomCode { get; set; }
    /// <summary>
    /// Readable name of ReportType.
    /// </summary>
    public string ParaClinicReportTypeName { get; set; }
}
