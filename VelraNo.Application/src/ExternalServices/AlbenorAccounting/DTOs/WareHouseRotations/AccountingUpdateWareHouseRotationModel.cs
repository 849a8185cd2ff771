/*
 * Request carrying a warehouse rotation's full new state: warehouse, user, date, description, an
 * optional office or clinic, and material lines.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;

public record AccountingUpdateWareHouseRotationModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
        public int WarehouseId { get; set; }
        public int UserId { get; set; }
        public DateTime Date { get; set; }
        public string Description { get; set; }
        public int? OfficeId { get; set; }
        public int? ClinicId { get; set; }
        /// <summary>
        /// Uses the add-rotation material type, so both requests share one line shape; the list
        /// starts empty.
        /// </summary>
        public List<AccountingAddWareHouseRotationModel.CreateWareHouseRotationMaterialDto> Materials { get; set; } = [];
    }
}
