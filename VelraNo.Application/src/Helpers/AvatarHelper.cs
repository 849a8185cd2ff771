using System.Text;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Helpers;

/// <summary>
/// Pictures travel as Base64 text. A user with no picture is shown the default avatar of the
/// gender (the same for every user type); posting that default back means "no picture".
/// </summary>
public static class AvatarHelper
{
    private static readonly string MaleAvatar = Svg("#5b8dd6");
    private static readonly string FemaleAvatar = Svg("#d65b9a");
    private static readonly string UnknownAvatar = Svg("#9e9e9e");

    public static string RenderAvatar(this byte[] picture, Gender? gender) =>
        picture is { Length: > 0 } ? Convert.ToBase64String(picture) : DefaultAvatar(gender);

    public static string RenderAvatar(this byte[] picture, Gender? gender, AppUserType userType) =>
        picture.RenderAvatar(gender);

    public static string RenderAvatar(this byte[] picture, Gender? gender, List<AppUserType> userTypes) =>
        picture.RenderAvatar(gender);

    public static bool IsDefaultAvatar(this string base64) =>
        base64 == MaleAvatar || base64 == FemaleAvatar || base64 == UnknownAvatar;

    private static string DefaultAvatar(Gender? gender) => gender switch
    {
        Gender.Male => MaleAvatar,
        Gender.Female => FemaleAvatar,
        _ => UnknownAvatar
    };

    private static string Svg(string color) => Convert.ToBase64String(Encoding.UTF8.GetBytes(
        $"<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 64 64\"><circle cx=\"32\" cy=\"24\" r=\"12\" fill=\"{color}\"/><path d=\"M8 60c0-14 11-22 24-22s24 8 24 22z\" fill=\"{color}\"/></svg>"));
}
