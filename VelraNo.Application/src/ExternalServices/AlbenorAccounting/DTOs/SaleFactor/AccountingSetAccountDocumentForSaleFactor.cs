/*
 * Links an account document to a sale factor: Id names the factor and AccDocumentId names the
 * document.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;

public record AccountingSetAccountDocumentForSaleFactor
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
        public int AccDocumentId { get; set; }
    }
}
