namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// Looks a person up in the bus's central authentication service by username.
/// </summary>
public sealed record GetProfileByUsernameModel
{
    public record Request(string Username);

    /// <summary>
    /// BirthDate comes as text; MobileNumber may carry the +98 prefix.
    /// </summary>
    public record Response
    {
        public string NationalCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MobileNumber { get; set; }
        public string Email { get; set; }
        public string BirthDate { get; set; }
    }
}
