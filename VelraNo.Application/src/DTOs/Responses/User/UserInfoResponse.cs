namespace VelraNo.Application.DTOs.Responses.User;

/// <summary>
/// The signed-in user as the panel shows it: names, avatar, user types and, in a clinic, the
/// provider record (doctor, secretary or assistant) behind each type.
/// </summary>
public class UserInfoResponse
{
    public int UserId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string ShowName { get; set; }
    public string FullName { get; set; }
    public bool IsSuperAdmin { get; set; }
    public Gender? Gender { get; set; }
    public string Picture { get; set; }
    public List<AppUserType> UserTypes { get; set; }
    public List<ProviderForUser> Providers { get; set; }
}

/// <summary>
/// One user type of the user in the clinic and the id of its provider record; null for a type
/// with no such record.
/// </summary>
public class ProviderForUser
{
    public AppUserType UserTypeId { get; set; }
    public int? ProviderId { get; set; }
}
