/*
 * Request to add one accounting document: its type, status, creator, optional custom type and
 * financial year, register date and description. The document also carries a list of
 * TransactionDto lines. Each line names the account, subsidiary account and accounting object it
 * posts to, with codes and type names, an amount, its credit and debit parts, and an optional
 * Reception entity.
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Responses.AccountingReport;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

namespace VelraNo.Application.DTOs.Requests.Accounting;

public class AddAccountDocumentDto
{
    /// <summary>
    /// Starts as an empty list, so a document built without lines has zero transactions instead of
    /// null.
    /// </summary>
    public List<TransactionDto> Transactions { get; set; } = [];
    public AccountingDocumentType Type { get; set; }
    public string CreatorId { get; set; }
    public int? CustomType { get; set; }
    public int? FinancialYearId { get; set; }
    public DateTime RegisterDate { get; set; }
    public AccountDocumentStatus Status { get; set; }
    public string Description { get; set; }

    public class TransactionDto
    {
        public int? AccountingObjectId { get; set; }
        public decimal Amount { get; set; }
        public AccountTransactionType TransactionType { get; set; }
        public int SubsidiaryAccountId { get; set; }
        public string Description { get; set; }
        public int? AccountId { get; set; }
        public string Nature { get; set; }
        /// <summary>
        /// CreditAmount and DebitAmount are whole numbers held as long, while Amount is a decimal.
        /// </summary>
        public long CreditAmount { get; set; }
        public long DebitAmount { get; set; }
        public string Sl { get; set; }
        public string Credit { get; set; }
        public string Debit { get; set; }
        public string AccountingCode { get; set; }
        public string AccountingObjectCode { get; set; }
        public global::VelraNo.Domain.Entities.Reception Reception { get; set; }
        public AccountingAccountType? AccountType { get; set; }
        public string MainAccountType { get; set; }
        public string AccountingObjType { get; set; }
        public int AccountingObjectSubId { get; set; }
    }
}
