/*
 * Check creation request and response, neither with members of its own.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingCreateCheckModel
{
    public record Request : BaseAlbenorAccountingByCenterRequest
    {
    }

    public record Response
    {
    }
}
