namespace VelraNo.Application.DTOs.Requests.ParaClinicReportType;

public class CreateParaClinicReportTypeDto
{
}
