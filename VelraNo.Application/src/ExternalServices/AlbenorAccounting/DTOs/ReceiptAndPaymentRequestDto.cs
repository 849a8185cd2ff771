namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

/// <summary>
/// A receipt, a payment or a document issuance as the center enters it; it becomes an
/// AccountingAddReceiptAndPaymentModel.Request.
/// </summary>
public class ReceiptAndPaymentRequestDto
{
    public DateTime RegisterDate { get; set; }
    public string Description { get; set; }
    public AccountingReceiptAndPaymentType? Type { get; set; }
    public string? Source { get; set; }
    public long Total { get; set; }
    public int? FinancialYearId { get; set; }
    public List<AccountingAddReceiptAndPaymentModel.Request.DescriptionItem> Descriptions { get; set; } = [];
    public List<ChequeDto> Cheques { get; set; } = [];
    public List<MultimediaDocumentDto> MultimediaDocuments { get; set; } = [];
    public int AccountingObjectId { get; set; }
    /// <summary>The action whose subsidiary account the issued document is posted to.</summary>
    public int? DocumentIssuance { get; set; }
    public int BankAccountingObjectId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    /// <summary>Money received into the bank (true) or paid out of it (false), for the bank voucher.</summary>
    public bool PayToBank { get; set; }
    public long Amount { get; set; }
    public string Reason { get; set; }

    public class ChequeDto
    {
        public int AccountingObjectId { get; set; }
        public long Amount { get; set; }
        public int ChequeId { get; set; }
    }

    public class MultimediaDocumentDto
    {
        public string FileName { get; set; }
        public string OriginalFileName { get; set; }
        public string? FileType { get; set; }
        public byte[]? FileBuffer { get; set; }
        public string Extension { get; set; }
        public string Description { get; set; }
    }
}
