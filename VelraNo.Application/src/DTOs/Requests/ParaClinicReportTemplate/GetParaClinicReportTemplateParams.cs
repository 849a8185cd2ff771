/*
 * Optional report type and custom code filters for listing templates.
 */
namespace VelraNo.Application.DTOs.Requests.ParaClinicReportTemplate;

public class GetParaClinicReportTemplateParams
{
    public int? ReportType { get; set; }
    public string CustomCode { get; set; }
}
