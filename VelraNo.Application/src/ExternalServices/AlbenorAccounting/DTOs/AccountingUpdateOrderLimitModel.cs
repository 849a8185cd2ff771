/*
 * Sets a material's order limit. The request names the material and the limit row by id and gives
 * the emergency order point as a string. The response declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingUpdateOrderLimitModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int MaterialId { get; set; }
        public int Id { get; set; }
        public string EmergencyOrderPoint { get; set; }
    }

    public record Response
    {
    }
}
