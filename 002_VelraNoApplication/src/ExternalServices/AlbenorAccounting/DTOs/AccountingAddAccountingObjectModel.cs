using VelraNo.Application.DTOs.Responses.AccountDocument;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingAddAccountingObjectModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Accounts { get; set; }
    }

    public record RequestDetail
    {
        public string? ItemId { get; set; }
        public string Name { get; set; }
        public IEnumerable<SubsidiaryAccountResponseDto> SubsidiaryAccounts { get; set; }
    }

    public record Response
    {
    }
}
