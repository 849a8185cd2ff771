/*
 * Picks a template by Id and carries the same four fields as the add request, declared without
 * inheriting them.
 */
namespace VelraNo.Application.DTOs.Requests.ParaClinicReportTemplate;

public class UpdateParaClinicReportTemplateDto
{
    public int Id { get; set; }
    public int ReportType { get; set; }
    public string Title { get; set; }
    public string Text { get; set; }
    public string CustomCode { get; set; }
}
