using System;
using System.Collections.Generic;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingAddAccountDocumentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {

        /// <summary>
        /// When not set, the document date is the local clock time at which this request object was
        /// created, not UTC.
        /// </summary>
        public DateTime RegisterDate { get; set; } = DateTime.Now;
        public string? Description { get; set; }
        public AccountingDocumentType Type { get; set; }

        /// <summary>
        /// Documents go out confirmed unless Status is changed before sending.
        /// </summary>
        public AccountDocumentStatus Status { get; set; } = AccountDocumentStatus.Confirmed;

        public string? CreatorId { get; set; }
        public int? CustomType { get; set; }
        public int? FinancialYearId { get; set; }


        public List<TransactionDto> Transactions { get; set; } = [];

        /// <summary>
        /// Checks may be null when no cheques are linked, unlike Transactions, which starts as an
        /// empty list.
        /// </summary>
        public ICollection<CheckDto>? Checks { get; set; }


        /// <summary>
        ///  داده های تراکنش
        /// </summary>
        public record TransactionDto
        {

            /// <summary>
            /// ردیف تفصیل
            /// </summary>
            public int? AccountingObjectId { get; set; }

            /// <summary>
            /// مبلغ تراکنش
            /// </summary>
            public long Amount { get; set; }

            /// <summary>
            /// شرح جزئیات تراکنش
            /// </summary>
            public string Description { get; set; } = string.Empty;

            /// <summary>
            /// ردیف معین
            /// </summary>
            public int SubsidiaryAccountId { get; set; }

            /// <summary>
            /// نوع تراکنش ، بدهکار - بستانکار
            /// </summary>
            public AccountTransactionType TransactionType { get; set; }
        }

        /// <summary>
        /// Only the cheque's id is sent.
        /// </summary>
        public record CheckDto(int CheckId);
    }

    public record Response
    {
        /// <summary>
        /// شماره سند حسابداری
        /// </summary>
        public int AccountDocumentId { get; set; }

        /// <summary>
        /// شماره سند در سیستم حسابداری
        /// </summary>
        public int CustomId { get; set; }
    }
}
