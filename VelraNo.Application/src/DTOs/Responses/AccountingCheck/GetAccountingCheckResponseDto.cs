/*
 * Describes one accounting check with its dates, bank, number and amount, plus optional links to
 * the person it concerns.
 */
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;
using System;

namespace VelraNo.Application.DTOs.Responses.AccountingCheck
{
    public class GetAccountingCheckResponseDto
    {
        public int Id { get; set; }
        public AccountingCheckType CheckType { get; set; }
        /// <summary>
        /// Read-only and computed on every read from CheckType through GetDisplayName, so it always
        /// follows CheckType and is never set on its own.
        /// </summary>
        public string CheckTypeName => CheckType.GetDisplayName();
        public string Title { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime DueDate { get; set; }
        public string Bank { get; set; }
        public string CheckNumber { get; set; }
        public long Amount { get; set; }
        /// <summary>
        /// All five person ids are nullable, so any of them may be absent; PersonFullName is a
        /// separate value and is not derived from them.
        /// </summary>
        public int? DoctorId { get; set; }
        public int? AssistantId { get; set; }
        public int? SecretaryId { get; set; }
        public int? PatientId { get; set; }
        public int? AccountingPersonId { get; set; }
        public string PersonFullName { get; set; }
    }

}
