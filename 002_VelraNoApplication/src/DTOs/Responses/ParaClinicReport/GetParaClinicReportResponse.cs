namespace VelraNo.Application.DTOs.Responses.ParaClinicReport;

public class GetParaClinicReportResponse
{
}
