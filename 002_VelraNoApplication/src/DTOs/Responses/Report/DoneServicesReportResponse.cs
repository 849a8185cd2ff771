namespace VelraNo.Application.DTOs.Responses.Report;

public class DoneServicesReportResponse
{
}
