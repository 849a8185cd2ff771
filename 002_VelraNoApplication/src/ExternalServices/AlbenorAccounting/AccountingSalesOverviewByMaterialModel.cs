using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
namespace VelraNo.Application.ExternalServices.AlbenorAccounting;

public record AccountingSalesOverviewByMaterialModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
    }

    public record Response
    {
    }
}
