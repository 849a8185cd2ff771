/*
 * Shapes report output: bank payment sums, reception rows with their patient type, a paged
 * reception list that exposes its base pagination as flat properties, and sale factor lines with
 * their totals.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class ReceptionPaymentsForReportResponse
{
    public int? BankId { get; set; }
    public string BankName { get; set; }
    public long Amount { get; set; }
}

/// <summary>
/// One reception row of the reception report.
/// </summary>
public class ReceptionReportResponse
{
    public int Id { get; set; }

    public class PatientTypeDto
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}

public class ReceptionReportPagedList : Services.Responses.PagedList.PagedList<ReceptionReportResponse>
{
    public ReceptionReportPagedList()
    {
    }

    /// <summary>
    /// The arguments come in as totalCount, currentPage, pageSize but go to the base as
    /// currentPage, pageSize, totalCount, so keep this mapping when callers change.
    /// </summary>
    public ReceptionReportPagedList(IEnumerable<ReceptionReportResponse> items, int totalCount, int currentPage, int pageSize)
        : base(items, currentPage, pageSize, totalCount)
    {
    }

    /// <summary>
    /// These four properties store nothing of their own: they read and write the base Pagination
    /// and List, so setting either view changes the other.
    /// </summary>
    public int CurrentPage { get => Pagination.PageNumber; set => Pagination.PageNumber = value; }
    /// <summary>
    /// A null Pagination.PageSize comes back as 0 here.
    /// </summary>
    public int PageSize { get => Pagination.PageSize ?? 0; set => Pagination.PageSize = value; }
    public int TotalCount { get => Pagination.TotalCount; set => Pagination.TotalCount = value; }
    public List<ReceptionReportResponse> Items { get => List; set => List = value; }
    public ReceptionReportMetaData MetaData { get; set; }
    public string DefaultPatientType { get; set; }
    public List<ReceptionReportResponse.PatientTypeDto> PatientTypes { get; set; }
    public string CenterNationalCode { get; set; }
    public ReceptionReportMetaData Totals { get; set; }
}

public class SaleFactorReportResponse
{
    public Services.Responses.PagedList.PagedList<SaleFactorDetailReportResponse> Data { get; set; }
    public IEnumerable<Application.Helpers.SelectListItemDto> Materials { get; set; }
    public long TotalAmount { get; set; }
    public decimal TotalCount { get; set; }
}

public class SaleFactorDetailReportResponse
{
    public int Id { get; set; }
    public string CustomerName { get; set; }
    public string MaterialName { get; set; }
    public long Price { get; set; }
    public int Count { get; set; }
    public int FactorId { get; set; }
    public int MaterialId { get; set; }
    /// <summary>
    /// Worked out on each read and never stored, so it cannot be set; Price 15000 with Count 3
    /// gives 45000.
    /// </summary>
    public long TotalAmount => Price * Count;
    public DateTime CreateDate { get; set; }
    public DateTime SaleDate { get; set; }
    public int CustomFactorId { get; set; }
}
