namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// Looks a person up in the bus's central authentication service by national code. No caller
/// reads the reply yet, so it carries no members.
/// </summary>
public sealed record GetProfileByNationalCodeModel
{
    public record Request(string NationalCode);

    public record Response;
}
