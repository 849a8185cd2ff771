namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDoctorWorkSummaryReportParams
{
    public int[] DoctorIds { get; set; }
    public bool IsDelete { get; set; }
    public int? RoomId { get; set; }
    public int DepartmentId { get; set; }
    public List<int> DepartmentIds { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public int CenterId { get; set; }
    public int SecretaryId { get; set; }
    public int DoctorId { get; set; }
}
