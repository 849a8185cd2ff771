namespace VelraNo.Application.DTOs.Requests.ReportServiceGroup;

public class UpdateReportServiceGroupRequestDto
{
    public int Id { get; set; }
}
