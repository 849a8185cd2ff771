/*
 * Shapes a balance sheet as a report title and date over titled parts, each part listing general
 * accounts with their balances.
 */
using System.Collections.Generic;
using System.Linq;

namespace VelraNo.Application.DTOs.Responses.AccountingReport
{
    public class AccountingReportBalanceSheetResponse
    {
        public string ReportTitle { get; set; }
        public string ShamsiDate { get; set; }
        public List<AccountingReportBalancePartsResponse> Parts { get; set; } = [];
    }

    public class AccountingReportBalancePartsResponse
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public List<AccountingReportBalanceDetailsSheetResponse> GeneralAccounts { get; set; } = [];
        /// <summary>
        /// Computed on every read from the current list, so it never goes stale. An empty list
        /// gives 0; balances 100 and -30 give 70. Summing long values with LINQ is checked, so an
        /// overflowing total throws.
        /// </summary>
        public long Sum => GeneralAccounts.Sum(x => x.Balance);

    }

    public class AccountingReportBalanceDetailsSheetResponse
    {
        public string Title { get; set; }
        public long Balance { get; set; }
    }
}
