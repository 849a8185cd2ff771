/*
 * Request and response shapes for fetching account document statuses, each returned as a numeric
 * Id with a Title.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs
{
    public record AccountingGetAccountDocumentStatusModel
    {
        public record Request : BaseAlbenorAccountingRequest
        {
        }

        public record Response
        {
            public int Id { get; set; }
            public string Title { get; set; }
        }
    }
}
