/*
 * Shapes one entry of the journal-style report: a document with its totals, two separate
 * timestamps, and transaction lines that reuse the browse-accounts line type.
 */
using System;
using System.Collections.Generic;

namespace VelraNo.Application.DTOs.Responses.AccountingReport
{
    public class GetNewspaperReportResponse
    {
        public int AccountDocumentId { get; set; }
        public string Description { get; set; }
        public long DebtorTransactionAmount { get; set; }
        public long CreditorTransactionAmount { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime RegisterDate { get; set; }
        public IEnumerable<BrowseAccountTransactionResponse> Transactions { get; set; }
    }
}
