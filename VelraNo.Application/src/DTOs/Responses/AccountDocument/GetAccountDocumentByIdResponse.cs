using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.AccountDocument;

/// <summary>
/// An account document as the center shows it: the accounting server's document with the name of
/// its creator and the kind of each line's accounting object filled in here.
/// </summary>
public class GetAccountDocumentByIdResponse
{
    public int Id { get; set; }
    public int? CustomId { get; set; }
    public DateTime RegisterDate { get; set; }
    public string? Description { get; set; }
    public AccountingDocumentType Type { get; set; }
    public AccountDocumentStatus Status { get; set; }
    public string? CreatorId { get; set; }
    public string? CreateorName { get; set; }
    public List<TransactionDto> Transactions { get; set; } = [];

    public class TransactionDto
    {
        public int Id { get; set; }
        public int? AccountingObjectId { get; set; }
        /// <summary>The AccountingObjectType value of the line's accounting object.</summary>
        public int? AccountingObjectType { get; set; }
        public int SubsidiaryAccountId { get; set; }
        public long Amount { get; set; }
        public AccountTransactionType TransactionType { get; set; }
        public string? Description { get; set; }
    }
}
