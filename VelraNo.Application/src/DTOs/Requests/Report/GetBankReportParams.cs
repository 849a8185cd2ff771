/*
 * Filters for the bank report: the date-time filter, banks, a reception date filter type, doctors,
 * assistants, creators and departments, plus paging. The id collections have no initializers and
 * stay null when they are not sent, while PageNumber and PageSize default to 0.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetBankReportParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public DateTime? From { get; set; }
    public bool? IsDelete { get; set; }
    public int[] BankIds { get; set; }
    public ReceptionDateFilterType? DateFilterType { get; set; }
    public int[] DoctorIds { get; set; }
    public int[] AssistantIds { get; set; }
    public List<int> CreatorIds { get; set; }
    public List<int> DepartmentIds { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
