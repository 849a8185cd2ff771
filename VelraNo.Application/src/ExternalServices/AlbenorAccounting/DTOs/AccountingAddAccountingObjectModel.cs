namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingAddAccountingObjectModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public List<RequestDetail> Accounts { get; set; } = [];
    }

    public record RequestDetail
    {
        public string? ItemId { get; set; }
        public string Name { get; set; }
        public List<AccountingObjectSubsidiaryAccountDto> SubsidiaryAccounts { get; set; } = [];
    }

    public record Response
    {
        /// <summary>The registered objects, each with the ItemId it was sent with.</summary>
        public List<ResponseDetail> Accounts { get; set; } = [];
    }

    public record ResponseDetail
    {
        public string? ItemId { get; set; }
        public int AccountingObjectId { get; set; }
    }
}

/// <summary>A subsidiary account an accounting object is opened under.</summary>
public record AccountingObjectSubsidiaryAccountDto(int SubsidiaryAccountId);
