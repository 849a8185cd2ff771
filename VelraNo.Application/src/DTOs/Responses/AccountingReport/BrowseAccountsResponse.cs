/*
 * Holds the query for browsing account entries over a date range, optionally narrowed to one
 * general or subsidiary account, and the shape of the result. Each result entry is one account
 * document with its debtor and creditor totals and its transaction lines.
 */
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.AccountingReport
{
    public class BrowseAccountsParams : CenterPagedParamData, IValidatableObject
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        public int? GeneralAccountId { get; set; }
        public int? SubsidiaryAccountId { get; set; }


        /// <summary>
        /// Yields the base class results first and then the date-range check. Because it is an
        /// iterator, nothing runs until the results are enumerated.
        /// </summary>
        public override IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            foreach (var item in base.Validate(validationContext))
            {
                yield return item;
            }
            // Only the calendar dates are compared, so a range that ends earlier in the day than
            // it starts still passes. For example, From at 10:00 and UpTo at 09:00 on the same day
            // is accepted, while UpTo on the previous day is rejected.
            if (UpTo.Date < From.Date)
            {
                // No member names are given, so this error is attached to the object as a whole
                // rather than to From or UpTo.
                yield return new ValidationResult("تاریخ پایان نمی تواند. کوچکتر از تاریخ شروع باشد");
            }
        }
    }
    public class BrowseAccountsResponse
    {
        public int AccountDocumentId { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The debtor and creditor totals are stored values, set separately from the Transactions
        /// list rather than computed from it.
        /// </summary>
        public long DebtorTransactionAmount { get; set; }
        public long CreditorTransactionAmount { get; set; }
        public IEnumerable<BrowseAccountTransactionResponse> Transactions { get; set; }
    }
    public class BrowseAccountTransactionResponse
    {
        public int AccountingObjectId { get; set; }
        public long Amount { get; set; }
        public string Description { get; set; }
        public int SubsidiaryAccountId { get; set; }
        public int GeneralAccountId { get; set; }
        public string AccountingObjectName { get; set; }
        public string SubsidiaryAccountName { get; set; }
        public string GeneralAccountName { get; set; }
        /// <summary>
        /// Each line carries both the ids and the display names of its general account, subsidiary
        /// account and accounting object, so a client needs no extra lookups.
        /// </summary>
        public AccountTransactionType TransactionType { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
