/*
 * Adapts the shared PagedList to the flat shape the done-services report returns, exposing
 * pagination and items as top-level properties backed by the base class.
 */
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// A page of the done-services report with the per-reception sums of the whole filtered set.
/// </summary>
public class DoneServicesReportResponsePagedList : PagedList<DoneServicesReportResponse>
{
    /// <summary>
    /// Takes totalCount second but passes it last to the base, so callers must follow this
    /// signature's order, not the base's.
    /// </summary>
    public DoneServicesReportResponsePagedList(IEnumerable<DoneServicesReportResponse> items, int totalCount, int currentPage, int pageSize)
        : base(items, currentPage, pageSize, totalCount)
    {
    }

    /// <summary>
    /// These four properties read and write the base Pagination and List, so setting one changes
    /// the base state.
    /// </summary>
    public int CurrentPage { get => Pagination.PageNumber; set => Pagination.PageNumber = value; }
    /// <summary>
    /// A null base page size reads as 0.
    /// </summary>
    public int PageSize { get => Pagination.PageSize ?? 0; set => Pagination.PageSize = value; }
    public int TotalCount { get => Pagination.TotalCount; set => Pagination.TotalCount = value; }
    public List<DoneServicesReportResponse> Items { get => List; set => List = value; }
    public List<DoneServicesReportResponse.QueryResult> Sum { get; set; }
    public int Count { get; set; }
}
