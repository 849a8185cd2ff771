/*
 * Nested Request extends the base request record with only a settable int Id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingDeleteGeneralAccountGroupModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
