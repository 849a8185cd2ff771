/*
 * Records a release of materials from a warehouse. The request names the releaser and the
 * warehouse, and gives an optional receiver id, an optional accounting object receiver id, a
 * creation date and material lines. The response returns the new id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;

public record AccountingAddWareHouseReleaseModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int ReleaserId { get; set; }
        public int? ReceiverId { get; set; }
        public int? AccountingObjectReceiverId { get; set; }
        public int WareHouseId { get; set; }
        public List<WareHouseReleaseItemDto> Materials { get; set; } = [];
        public DateTime CreateDate { get; set; }
    }

    public record Response
    {
        /// <summary>The id of the new release.</summary>
        public int Id { get; set; }
    }

    public record WareHouseReleaseItemDto
    {
        public int MaterialId { get; set; }
        /// <summary>
        /// A decimal, so fractional quantities can be given.
        /// </summary>
        public decimal Count { get; set; }
    }
}
