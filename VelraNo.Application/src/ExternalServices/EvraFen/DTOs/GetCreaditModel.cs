namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// Asks the Faraz SMS panel for the account's remaining credit; the credentials are filled in by
/// the client. No caller reads the reply yet, so it carries no members.
/// </summary>
public sealed record GetCreaditModel
{
    public record Request : BaseFarazSmsRequest;

    public record Response;
}
