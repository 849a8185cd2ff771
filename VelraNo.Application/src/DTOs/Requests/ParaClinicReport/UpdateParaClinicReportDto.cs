/*
 * Picks a report by Id and sets its type, optional template and text.
 */
namespace VelraNo.Application.DTOs.Requests.ParaClinicReport;

public class UpdateParaClinicReportDto
{
    public int? TemplateId { get; set; }
    public int Id { get; set; }
    public int ReportType { get; set; }
    public string Text { get; set; }
}
