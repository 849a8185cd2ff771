/*
 * Update request naming an account document by id, with a response record that declares no
 * members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingUpdateAccountDocumentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
    }
}
