/*
 * Request wraps one int id; Response declares no members, so any two instances compare equal.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record GetTemporaryDocumentsForUserModel
{
    public record Request(int id);

    public record Response;
}
