/*
 * Holds the optional username read from a user-information reply.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public class UserInfoResponse
{
    public string? Username { get; set; }
}
