namespace VelraNo.Application.DTOs.Requests.Report;

public class GetBankReportParams
{
    public bool IsDelete { get; set; }
    public int[] BankIds { get; set; }
    public string DateFilterType { get; set; }
    public int[] DoctorIds { get; set; }
    public int[] AssistantIds { get; set; }
    public List<int> CreatorIds { get; set; }
    public List<int> DepartmentIds { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
