/*
 * Carries the full new state of a warehouse release for the accounting server: releaser, an
 * optional receiver or accounting-object receiver, the warehouse and its material lines.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;

public record AccountingUpdateWareHouseReleaseModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
        public int ReleaserId { get; set; }
        public int? ReceiverId { get; set; }
        public int? AccountingObjectReceiverId { get; set; }
        public int WareHouseId { get; set; }
        /// <summary>
        /// Reuses the add-release item type, so add and update send the same line shape; the list
        /// starts empty.
        /// </summary>
        public List<AccountingAddWareHouseReleaseModel.WareHouseReleaseItemDto> Materials { get; set; } = [];
    }
}
