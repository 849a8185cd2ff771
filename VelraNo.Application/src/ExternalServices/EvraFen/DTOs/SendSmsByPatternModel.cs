namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// Sends a pattern message through the Faraz SMS panel; the credentials are filled in by the
/// client. No caller builds it yet, so it carries no members of its own.
/// </summary>
public sealed record SendSmsByPatternModel
{
    public record Request : BaseFarazSmsRequest;

    public record Response;
}
