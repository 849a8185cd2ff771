using VelraNo.Application.DTOs.Responses.Clinic;

namespace VelraNo.Application.DTOs.Responses.User;

/// <summary>
/// One user type of the signed-in user with the centers it works in and its id in each role.
/// </summary>
public class UserTypeForLoginResponse
{
    public AppUserType Id { get; set; }
    public string Name { get; set; }
    public List<CenterResponse> Centers { get; set; } = new();
    public int? DoctorId { get; set; }
    public int? SecretaryId { get; set; }
    public int? AssistantId { get; set; }
    public int? AccountantId { get; set; }
    public int? AdminId { get; set; }
}
