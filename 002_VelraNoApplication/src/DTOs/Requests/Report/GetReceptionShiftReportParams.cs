namespace VelraNo.Application.DTOs.Requests.Report;

public class GetReceptionShiftReportParams
{
    public int? DepartmentId { get; set; }
}
