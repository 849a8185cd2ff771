namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;

public record AccountingGetWareHouseReleaseByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
    }
}
