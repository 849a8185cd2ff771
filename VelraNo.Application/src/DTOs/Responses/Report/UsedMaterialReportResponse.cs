/*
 * Data shapes for a used-material report: each row records one material used in a reception, with
 * its cost split into insurer, supplementary insurer and patient shares. A totals object and
 * per-material summaries sit beside one page of rows in a paged list. That list exposes the base
 * type's pagination fields and item list as flat properties.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class UsedMaterialReportResponse
{
    public int Id { get; set; }
    public int ReceptionId { get; set; }
    public int MaterialInsuranceAmountId { get; set; }
    /// <summary>
    /// Decimal, so fractional quantities such as 0.5 of a material fit.
    /// </summary>
    public decimal Count { get; set; }
    public long MaterialCost { get; set; }
    public string PatientFullName { get; set; }
    public string InsuranceName { get; set; }
    public int InsuranceId { get; set; }
    public string DoctorFullName { get; set; }
    public string CreatorFullName { get; set; }
    public string MaterialName { get; set; }
    public int MaterialId { get; set; }
    public int? CustomReceptionId { get; set; }
    public DateTime CreateDate { get; set; }
    public string RoomName { get; set; }
    /// <summary>
    /// Insurer, supplementary insurer and patient portions are held as separate whole-number
    /// amounts.
    /// </summary>
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long PatientShareAmount { get; set; }
}

/// <summary>
/// Holds the same numeric fields as a report row, keeping Count as decimal so fractional quantities
/// are not rounded.
/// </summary>
public class TotalUsedMaterialCount
{
    public long MaterialCost { get; set; }
    public decimal Count { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long PatientShareAmount { get; set; }
}

public class UsedMaterialReportResponsePagedList : Services.Responses.PagedList.PagedList<UsedMaterialReportResponse>
{
    public UsedMaterialReportResponsePagedList()
    {
    }

    /// <summary>
    /// The parameter order differs from the base constructor: totalCount is second here but passed
    /// last, so callers must follow this signature rather than the base one.
    /// </summary>
    public UsedMaterialReportResponsePagedList(IEnumerable<UsedMaterialReportResponse> items, int totalCount, int currentPage, int pageSize)
        : base(items, currentPage, pageSize, totalCount)
    {
    }

    /// <summary>
    /// These properties have no storage of their own; reads and writes go straight to Pagination
    /// and List on the base object.
    /// </summary>
    public int CurrentPage { get => Pagination.PageNumber; set => Pagination.PageNumber = value; }
    /// <summary>
    /// A null Pagination.PageSize reads as 0.
    /// </summary>
    public int PageSize { get => Pagination.PageSize ?? 0; set => Pagination.PageSize = value; }
    public int TotalCount { get => Pagination.TotalCount; set => Pagination.TotalCount = value; }
    public List<UsedMaterialReportResponse> Items { get => List; set => List = value; }
    public TotalUsedMaterialCount Totals { get; set; }
    public List<UsedMaterialSummaryResponse> MaterialSummary { get; set; }
}

/// <summary>
/// Positional record, so two summaries with equal fields compare equal. Nothing here enforces one
/// entry per Name.
/// </summary>
public record UsedMaterialSummaryResponse(string Name, decimal Count, long MaterialCost, long InsuranceShareAmount, long SupplementInsuranceShareAmount, long PatientShareAmount);
