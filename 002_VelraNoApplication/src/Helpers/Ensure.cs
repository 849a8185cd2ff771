namespace VelraNo.Application.Helpers;

/// <summary>
/// Guards for method arguments.
/// </summary>
public static class Ensure
{
    /// <summary>
    /// Throws ArgumentNullException naming the argument when it is null.
    /// </summary>
    public static void ArgumentNotNull(object argument, [System.Runtime.CompilerServices.CallerArgumentExpression(nameof(argument))] string argumentName = null)
    {
        if (argument is null)
            throw new ArgumentNullException(argumentName);
    }

    /// <summary>
    /// Throws NotFoundException when the id names no entity of type T (zero or less).
    /// </summary>
    public static void EntityExist<T>(int id)
    {
        if (id <= 0)
            throw new VelraNo.Application.Exceptions.NotFoundException($"{typeof(T).Name} {id} not found");
    }
}
