/*
 * Filters for an assistant's work-summary report that also carry count and amount members such as
 * AssistantServiceCount, AssistantServiceCost and AssistantPrice. From is nullable while To is a
 * plain DateTime, so an omitted To is DateTime.MinValue rather than null. AssistantIds is an array
 * with no initializer and stays null unless it is sent.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetAssistantWorkSummaryReportParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public int AssistantId { get; set; }
    public string? NationalCode { get; set; }
    public string AssistantName { get; set; }
    public int DefaultReceptionCount { get; set; }
    public int AssistantServiceCount { get; set; }
    public long AssistantServiceCost { get; set; }
    public int AssistantReceptionCount { get; set; }
    public long AssistantPrice { get; set; }
    public DateTime? From { get; set; }
    public DateTime To { get; set; }
    public int CenterId { get; set; }
    public int? SecretaryId { get; set; }
    public int[] AssistantIds { get; set; }
    public bool IsDelete { get; set; }
    public int? RoomId { get; set; }
    public int DepartmentId { get; set; }
}
