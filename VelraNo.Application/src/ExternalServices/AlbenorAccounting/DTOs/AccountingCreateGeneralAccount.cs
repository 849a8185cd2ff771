/*
 * General account creation request and response, neither declaring any members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingCreateGeneralAccount
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
    }
}
