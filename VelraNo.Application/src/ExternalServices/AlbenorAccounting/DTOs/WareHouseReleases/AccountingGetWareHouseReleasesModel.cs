/*
 * Lists the releases of one warehouse between a start and an end date, with search, sort and
 * paging. Each row adds the releaser, receiver and warehouse names to their ids.
 * GetWareHouseReleaseExportResponse keeps the names, the date, the release id and the account
 * document, and drops the releaser, receiver and warehouse ids.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;

public record AccountingGetWareHouseReleasesModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        /// <summary>
        /// The page number is a string while the page size is an int, as in
        /// AccountingGetMaterialsModel.Request.
        /// </summary>
        public string PageNum { get; set; }
        public int PageSize { get; set; }
        public string Sorts { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int WareHouseId { get; set; }
        public string SearchTerm { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
        public int ReleaserId { get; set; }
        public string? ReleaserName { get; set; }
        public int? ReceiverId { get; set; }
        public string? ReceiverName { get; set; }
        public int WareHouseId { get; set; }
        public string? WareHouseName { get; set; }
        public DateTime CreateDate { get; set; }
        public int? AccountDocumentId { get; set; }
    }
}

/// <summary>A warehouse release as its Excel export lists it.</summary>
public class GetWareHouseReleaseExportResponse
{
    public int Id { get; set; }
    public string? ReleaserName { get; set; }
    public string? ReceiverName { get; set; }
    public string? WareHouseName { get; set; }
    public DateTime CreateDate { get; set; }
    public int? AccountDocumentId { get; set; }
}
