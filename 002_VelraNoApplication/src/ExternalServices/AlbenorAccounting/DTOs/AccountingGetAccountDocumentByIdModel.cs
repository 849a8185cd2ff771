namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountDocumentByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? AccountDocumentId { get; set; }
    }

    public record Response
    {
    }
}
