/*
 * Filters for an assistant's delivered-services report. They combine the nullable date-time filter
 * members with start and end dates, a center, one assistant or an array of assistants, and
 * insurance, room, department, secretary and doctor filters. The nullable members can stay unset.
 * The int, bool and DateTime members fall back to 0, false and DateTime.MinValue when they are not
 * sent, and the string members fall back to null.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetAssistantDeliveredServicesReportParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public DateTime? From { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int CenterId { get; set; }
    public int AssistantId { get; set; }
    public int[] AssistantIds { get; set; }
    public int InsuranceId { get; set; }
    public bool IsDelete { get; set; }
    public int? RoomId { get; set; }
    public int DepartmentId { get; set; }
    public int? SecretaryId { get; set; }
    public int? DoctorId { get; set; }
    public string? FromDate { get; set; }
    public string? ToDate { get; set; }
    public string Formol { get; set; }
    public string OnlyFormol { get; set; }
    public DateTime WidthDate { get; set; }
    public DateTime WidthPartyDate { get; set; }
}
