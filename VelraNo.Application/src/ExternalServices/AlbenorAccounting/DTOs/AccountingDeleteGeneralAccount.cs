/*
 * Nested Request record extends the base request with one settable int Id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingDeleteGeneralAccount
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
