/*
 * Request to delete the accounting server's warehouse with the given Id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;

public record AccountingDeleteWareHouseModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
