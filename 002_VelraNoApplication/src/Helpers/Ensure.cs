namespace VelraNo.Application.Helpers;

/// <summary>
/// Guards for method arguments.
/// </summary>
public static class Ensure
{
    /// <summary>
    /// Throws ArgumentNullException naming the argument when it is null.
    /// </summary>
    public static void ArgumentNotNull(object argument, string argumentName)
    {
        if (argument is null)
            throw new ArgumentNullException(argumentName);
    }
}
