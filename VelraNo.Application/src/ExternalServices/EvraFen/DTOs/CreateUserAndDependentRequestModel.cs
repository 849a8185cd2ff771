namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// The body posted to the insurance personnel endpoint CreateUserAndDependentRequest of the bus. No caller fills it yet,
/// so it carries no members; the reply is read untyped.
/// </summary>
public sealed record CreateUserAndDependentRequestModel
{
    public record Request;
}
