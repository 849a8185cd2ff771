/*
 * Revoke request for an account document that carries only the inherited access token.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingRevokeAccountDocumentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }
}
