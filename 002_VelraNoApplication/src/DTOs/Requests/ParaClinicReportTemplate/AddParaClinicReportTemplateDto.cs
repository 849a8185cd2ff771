namespace VelraNo.Application.DTOs.Requests.ParaClinicReportTemplate;

public class AddParaClinicReportTemplateDto
{
    public int ReportType { get; set; }
}
