/*
 * The signed-in user's account, SMS panel fields, first-login and automation flags, user types,
 * and the clinics and offices as two separate lists of the same AssistantCenterResponse type.
 */
using VelraNo.Application.DTOs.Responses.Assitant;

namespace VelraNo.Application.DTOs.Responses.User;

public class UserInfoForLoginResponse
{
    public int Id { get; set; }
    public string UserName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string SmsPanelUserName { get; set; }
    public string SmsPanelPassWord { get; set; }
    public bool IsFirstLogin { get; set; }
    public bool HasAutomation { get; set; }
    public List<UserTypeForLoginResponse> UserTypes { get; set; }
    public List<AssistantCenterResponse> Clinics { get; set; }
    public List<AssistantCenterResponse> Offices { get; set; }
}
