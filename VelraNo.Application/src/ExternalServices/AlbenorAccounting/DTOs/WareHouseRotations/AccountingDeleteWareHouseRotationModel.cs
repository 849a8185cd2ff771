/*
 * Request and empty response for deleting an accounting warehouse rotation document by its number.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;

public class AccountingDeleteWareHouseRotationModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; } // شماره سند
    }

    public record Response
    {
    }
}
