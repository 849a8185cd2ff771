namespace VelraNo.Application.DTOs.Responses.ParaClinicReportTemplate;

public class GetParaClinicReportTemplateResponse
{
}
