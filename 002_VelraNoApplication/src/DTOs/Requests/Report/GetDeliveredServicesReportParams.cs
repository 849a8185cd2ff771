namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDeliveredServicesReportParams
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int CenterId { get; set; }
    public int SecretaryId { get; set; }
    public int DoctorId { get; set; }
    public int[] DoctorIds { get; set; }
    public int InsuranceId { get; set; }
    public bool IsDelete { get; set; }
    public int? RoomId { get; set; }
    public int DepartmentId { get; set; }
}
