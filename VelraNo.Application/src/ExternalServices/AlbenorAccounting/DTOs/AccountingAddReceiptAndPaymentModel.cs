using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

/// <summary>Whether a receipt and payment document receives, pays or issues a document.</summary>
public enum AccountingReceiptAndPaymentType
{
    Receipt = 1,
    Payment = 2,
    DocumentIssuance = 3
}

public record AccountingAddReceiptAndPaymentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime RegisterDate { get; set; } = DateTime.Now;
        public string? Description { get; set; }
        public string? CreatorId { get; set; }
        public int? CustomType { get; set; }
        public AccountDocumentStatus Status { get; set; }
        public AccountingReceiptAndPaymentType? Type { get; set; }
        public string? Source { get; set; }
        public long Total { get; set; }
        public int? FinancialYearId { get; set; }
        public List<DescriptionItem> Descriptions { get; set; } = [];
        public List<Cheque>? Cheques { get; set; }
        public List<MultimediaDocument>? MultimediaDocuments { get; set; }

        /// <summary>
        /// One line of the document: RequestEntityType 1 posts to the subsidiary account SubType,
        /// 2 to the accounting object SubType under the subsidiary account SubTransactionType;
        /// TransactionType 1 is the debtor side, 2 the creditor side.
        /// </summary>
        public record DescriptionItem
        {
            public int RequestEntityType { get; set; }
            public int? SubType { get; set; }
            public int TransactionType { get; set; }
            public int? SubTransactionType { get; set; }
            public long Amount { get; set; }
        }

        public record Cheque
        {
            public int AccountingObjectId { get; set; }
            public long Amount { get; set; }
            public int ChequeId { get; set; }
        }

        public record MultimediaDocument
        {
            public string FileName { get; set; }
            public string OriginalFileName { get; set; }
            public string FileType { get; set; }
            public string? FileBase64 { get; set; }
            public string Extension { get; set; }
            public string Description { get; set; }
        }
    }

    public record Response
    {
        public int AccountDocumentId { get; set; }
        public int CustomId { get; set; }
    }
}
