namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetTransactionTypeModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int TransactionGroupId { get; set; }
    }

    /// <summary>
    /// A transaction type: its id and title.
    /// </summary>
    public record Response
    {
        public int Id { get; set; }
        public string? Title { get; set; }
    }
}
