using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
namespace VelraNo.Application.ExternalServices.AlbenorAccounting;

public record AccountingRegisterCenterModel
{
    public record AccountingJwtTokenModel
    {
    }

    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
        public string AccessKey { get; set; }
        public string AccessToken { get; set; }
    }
}
