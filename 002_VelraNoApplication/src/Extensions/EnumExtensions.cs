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
}
