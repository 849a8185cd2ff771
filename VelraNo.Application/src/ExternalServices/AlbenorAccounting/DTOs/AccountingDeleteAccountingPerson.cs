/*
 * Request adds a single int Id to the inherited base request fields.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingDeleteAccountingPerson
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
