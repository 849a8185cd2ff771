/*
 * Request record carries one int Id alongside the inherited base request members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingDeleteAccountingObject
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
