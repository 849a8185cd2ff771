/*
 * A per-center record of a doctor's username and password, with a stored access token, session id
 * and request id, and their expiry values kept both as strings and as nullable dates.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ArmedForcesDoctorSetting : BaseCenterEntity
{
    public string Username { get; set; }
    public string Password { get; set; }
    public int DoctorId { get; set; }
    public string? AccessToken { get; set; }
    public string? ExpireAccessToken { get; set; }
    public string? SessionId { get; set; }
    public string? ExpireSessionId { get; set; }
    public string? RequestId { get; set; }
    public DateTime? ExpireAccessTokenDate { get; set; }
    public DateTime? ExpireSessionDate { get; set; }

    public Doctor? Doctor { get; set; }
}
