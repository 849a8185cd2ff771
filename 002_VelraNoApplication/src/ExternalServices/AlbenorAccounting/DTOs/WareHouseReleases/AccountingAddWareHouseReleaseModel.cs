namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;

public record AccountingAddWareHouseReleaseModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int ReleaserId { get; set; }
        public int? ReceiverId { get; set; }
        public int? AccountingObjectReceiverId { get; set; }
        public int WareHouseId { get; set; }
        public ICollection<Material> Materials { get; set; }
        public DateTime CreateDate { get; set; }
    }

    public record Response
    {
    }

    public record WareHouseReleaseItemDto
    {
        public int MaterialId { get; set; }
        public int Count { get; set; }
    }
}
