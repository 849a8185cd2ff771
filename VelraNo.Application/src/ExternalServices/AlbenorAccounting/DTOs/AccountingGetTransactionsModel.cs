/*
 * Transaction list request and response: a From to UpTo range, an optional general account, a
 * subsidiary account, paging, ordering and a list of accounting object ids go in; each Response is
 * one transaction line with its document ids, subsidiary account, description, transaction type,
 * amount and balance.
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetTransactionsModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        public int? GeneralAccountId { get; set; }
        public int SubsidiaryAccountId { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public OrderBy? OrderBy { get; set; }
        /// <summary>
        /// Named in full as the Gallery namespace's type, while OrderBy comes through the usings.
        /// </summary>
        public global::VelraNo.Application.DTOs.Requests.Gallery.OrderType? OrderType { get; set; }
        /// <summary>The accounting objects whose transactions are asked for; empty for all.</summary>
        public List<int> accObjIds { get; set; } = [];
    }

    public record Response
    {
        public int Id { get; set; }
        /// <summary>
        /// Nullable, like the document and subsidiary account ids below, while Id, CreateDate,
        /// Amount and Balance always carry a value.
        /// </summary>
        public int? AccountingObjectId { get; set; }
        public DateTime CreateDate { get; set; }
        public int? AccountDocumentId { get; set; }
        public int? AccountDocumentCustomId { get; set; }
        public int? SubsidiaryAccountId { get; set; }
        public string SubsidiaryAccountName { get; set; }
        public string Description { get; set; }
        public AccountTransactionType TransactionType { get; set; }
        public long Amount { get; set; }
        public long Balance { get; set; }
    }
}
