/*
 * Shapes of registering a center: its name, description and base address go in, and an access key
 * plus a token with its expiry come back.
 */
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
namespace VelraNo.Application.ExternalServices.AlbenorAccounting;

public record AccountingRegisterCenterModel
{
    public record AccountingJwtTokenModel
    {
        public string Token { get; set; }
        public DateTime ExpiredDate { get; set; }
    }

    public record Request(string CenterName, string Description, string BaseUrl) : BaseAlbenorAccountingRequest;

    public record Response
    {
        public string AccessKey { get; set; }
        public AccountingJwtTokenModel AccessToken { get; set; }
    }
}
