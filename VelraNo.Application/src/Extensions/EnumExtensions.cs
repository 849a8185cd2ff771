using System.Reflection;

namespace VelraNo.Application.Extensions;

public static class EnumExtensions
{
    /// <summary>
    /// The Name of the value's [Display] attribute, or the value's own name when it has none; none
    /// for a nullable value that holds none.
    /// </summary>
    public static string GetDisplayName(this Enum value)
    {
        if (value is null)
            return null;
        var member = value.GetType().GetMember(value.ToString()).FirstOrDefault();
        return member?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString();
    }

    /// <summary>
    /// The Description of the value's [Description] attribute, or the value's own name when it has none.
    /// </summary>
    public static string GetDescription(this Enum value)
    {
        var member = value.GetType().GetMember(value.ToString()).FirstOrDefault();
        return member?.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>()?.Description ?? value.ToString();
    }

    /// <summary>
    /// The word put before a name: "آقای" for a man, "خانم" for a woman, none when no gender is recorded.
    /// </summary>
    public static string GetNamePrefix(this Gender? gender) => gender switch
    {
        Gender.Male => "آقای",
        Gender.Female => "خانم",
        _ => string.Empty
    };
}
