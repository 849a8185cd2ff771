namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDeviceUsageReportParams
{
    public int CenterId { get; set; }
    public int AssetItemId { get; set; }
    public int[] DoctorIds { get; set; }
    public int[] AssistantIds { get; set; }
    public List<int> InsuranceIds { get; set; }
    public List<int> SupplementInsuranceIds { get; set; }
    public int CreatorId { get; set; }
    public int PatientId { get; set; }
    public int? PatientCustomId { get; set; }
    public bool IsDelete { get; set; }
    public int DepartmentId { get; set; }
    public List<int> DeviceIds { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
