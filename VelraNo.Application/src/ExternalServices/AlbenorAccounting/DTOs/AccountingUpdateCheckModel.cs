/*
 * Defines the payload for updating an accounting check. The outer record only scopes a nested
 * Request, which adds check, bank and party fields to those inherited from
 * BaseAlbenorAccountingRequest.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingUpdateCheckModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
        public AccountingCheckType CheckType { get; set; }
        public string Title { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime DueDate { get; set; }
        public string Bank { get; set; }
        public string CheckNumber { get; set; }
        /// <summary>
        /// Amount is a long, so it holds no fractional part.
        /// </summary>
        public long Amount { get; set; }
        public int AccountingObjectId { get; set; }
        public string? Comment { get; set; }
        /// <summary>
        /// Status is a plain nullable int rather than an enum, so nothing here limits its range.
        /// </summary>
        public int? Status { get; set; }
        public string? Issuer { get; set; }
        public string? PatientName { get; set; }
        public string? SayadCode { get; set; }
        public string? BankBranch { get; set; }
        public string? BankBranchCode { get; set; }
        public string? ReceiverName { get; set; }
        /// <summary>
        /// Both flags are non-nullable and default to false when not set.
        /// </summary>
        public bool HaveUnderwriting { get; set; }
        public bool HaveGuarantor { get; set; }
    }
}
