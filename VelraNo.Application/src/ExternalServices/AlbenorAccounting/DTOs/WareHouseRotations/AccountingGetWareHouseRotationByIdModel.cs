/*
 * Fetches one warehouse rotation by Id; the Response type declares no properties.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;

public record AccountingGetWareHouseRotationByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
    }
}
