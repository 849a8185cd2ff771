/*
 * Filters and pages the lab work list by custom work list, test group, department, reception,
 * status, answer date, result presence, single test, and date and time bounds.
 */
namespace VelraNo.Application.DTOs.Requests.Laboratory;

public class GetLabWorkListParams
{
    /// <summary>
    /// Neither paging value has a default, so an unset page number or size arrives as 0.
    /// </summary>
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int? CustomWorkListId { get; set; }
    public bool? IsParent { get; set; }
    public int? ServiceDetailGroupId { get; set; }
    public DateTime? From { get; set; }
    /// <summary>
    /// Times of day are held apart from the From and UpTo dates, and each is nullable on its own.
    /// </summary>
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public int? DepartmentId { get; set; }
    public int? ReceptionCustomId { get; set; }
    public LabTestStatus? Status { get; set; }
    public DateTime? AnswerDate { get; set; }
    public bool? HasResult { get; set; }
    public int? ServiceDetailId { get; set; }
}
