namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingUpdateInstallmentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
