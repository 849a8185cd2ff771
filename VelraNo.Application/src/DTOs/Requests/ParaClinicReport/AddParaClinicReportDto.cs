/*
 * A report on one done service, with a report type id, an optional template and text.
 */
namespace VelraNo.Application.DTOs.Requests.ParaClinicReport;

public class AddParaClinicReportDto
{
    public int DoneServiceId { get; set; }
    public int ReportType { get; set; }
    public int? TemplateId { get; set; }
    public string Text { get; set; }
}
