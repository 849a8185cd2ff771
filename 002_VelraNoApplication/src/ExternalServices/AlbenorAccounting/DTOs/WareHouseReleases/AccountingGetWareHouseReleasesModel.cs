namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;

public record AccountingGetWareHouseReleasesModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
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
    }
}
