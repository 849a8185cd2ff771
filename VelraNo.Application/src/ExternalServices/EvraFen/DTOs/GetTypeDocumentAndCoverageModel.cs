/*
 * Request holds one int id, compared by value as records are; Response has no members.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record GetTypeDocumentAndCoverageModel
{
    public record Request(int id);

    public record Response;
}
