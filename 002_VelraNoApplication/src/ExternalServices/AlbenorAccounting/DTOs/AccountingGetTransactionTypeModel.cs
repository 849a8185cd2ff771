namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetTransactionTypeModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int TransactionGroupId { get; set; }
    }

    public record Response
    {
    }
}
