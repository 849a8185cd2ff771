/*
 * Shared username and optional password that the SMS panel request records inherit.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public record BaseFarazSmsRequest
{
    public string Username { get; set; }
    public string? Password { get; set; }
}
