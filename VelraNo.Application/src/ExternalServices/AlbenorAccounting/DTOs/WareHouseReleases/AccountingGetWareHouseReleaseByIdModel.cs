/*
 * Fetches one warehouse release by id. The response mirrors the add request's fields plus the id
 * and account document, and it reuses WareHouseReleaseItemDto for the material lines.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;

public record AccountingGetWareHouseReleaseByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
        public int ReleaserId { get; set; }
        public int? ReceiverId { get; set; }
        public int? AccountingObjectReceiverId { get; set; }
        public int WareHouseId { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>The account document posted for the release, if any.</summary>
        public int? AccountDocumentId { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is not null when the payload omits materials.
        /// </summary>
        public List<AccountingAddWareHouseReleaseModel.WareHouseReleaseItemDto> Materials { get; set; } = [];
    }
}
