/*
 * Shapes of a login call: a secret key goes in, and a token with its optional expiry comes back.
 */
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
namespace VelraNo.Application.ExternalServices.AlbenorAccounting;

public record AccountingLoginModel
{
    public record Request(string SecretKey) : BaseAlbenorAccountingRequest;

    public record Response
    {
        public string Token { get; set; }
        public DateTime? ExpireDate { get; set; }
    }
}
