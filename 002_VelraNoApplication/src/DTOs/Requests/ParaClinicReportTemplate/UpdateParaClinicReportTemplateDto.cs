namespace VelraNo.Application.DTOs.Requests.ParaClinicReportTemplate;

public class UpdateParaClinicReportTemplateDto
{
    public int Id { get; set; }
    public int ReportType { get; set; }
}
