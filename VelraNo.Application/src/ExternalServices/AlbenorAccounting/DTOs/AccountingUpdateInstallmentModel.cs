namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingUpdateInstallmentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
        public int AccountingObjectId { get; set; }
        public string Title { get; set; }
        public List<Part> Parts { get; set; } = [];
    }

    /// <summary>
    /// One part of the installment plan: its due date and amount, and when it was paid.
    /// </summary>
    public record Part
    {
        public int? AccountDocumentId { get; set; }
        public DateTime DueDate { get; set; }
        public long Amount { get; set; }
        public DateTime? PaidDate { get; set; }
    }
}
