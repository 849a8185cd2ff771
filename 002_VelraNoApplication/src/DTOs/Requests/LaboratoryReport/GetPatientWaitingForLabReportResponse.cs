namespace VelraNo.Application.DTOs.Requests.LaboratoryReport;

public class GetPatientWaitingForLabReportResponse
{
}
