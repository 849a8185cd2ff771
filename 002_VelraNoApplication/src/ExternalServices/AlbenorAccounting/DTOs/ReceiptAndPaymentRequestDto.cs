namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public class ReceiptAndPaymentRequestDto
{
    public DateTime RegisterDate { get; set; }
    public string Description { get; set; }
    public string? Type { get; set; }
    public string? Source { get; set; }
    public long Total { get; set; }
    public int? FinancialYearId { get; set; }
    public string Descriptions { get; set; }
    public string Cheques { get; set; }
    public string MultimediaDocuments { get; set; }
    public int AccountingObjectId { get; set; }
    public string DocumentIssuance { get; set; }
    public int BankAccountingObjectId { get; set; }
    public string PayToBank { get; set; }
    public string Checks { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public long Amount { get; set; }
    public string Reason { get; set; }
}
