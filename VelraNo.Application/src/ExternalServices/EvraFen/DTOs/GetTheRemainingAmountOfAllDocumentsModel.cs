/*
 * Request carries one string nationalCode; Response has no members and holds no data.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record GetTheRemainingAmountOfAllDocumentsModel
{
    public record Request(string nationalCode);

    public record Response;
}
