/*
 * Defines the payload for updating a general account. The outer record only scopes a nested
 * Request, which adds account fields to those inherited from BaseAlbenorAccountingRequest.
 */
#region

using VelraNo.Shared.AppEnums;

#endregion

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingUpdateGeneralAccount
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
        public AccountingAccountType? AccountType { get; set; }
        public int GeneralNumber { get; set; }
        /// <summary>
        /// Title starts as an empty string, so it is not null unless null is assigned.
        /// </summary>
        public string Title { get; set; } = string.Empty;
        public int? GeneralType { get; set; }
        public int? AccountModality { get; set; }
        public int? AccountStatus { get; set; }
        public int? AccountCondition { get; set; }
        public int? GroupId { get; set; }
        public bool ShowInBalanceDetailsSheet { get; set; }
        /// <summary>
        /// Order is nullable yet starts at 0, so it is null only when null is assigned.
        /// </summary>
        public int? Order { get; set; } = 0;
    }
}
