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
    /// Throws NotFoundException for an id of zero or less, which names no entity of type T.
    /// </summary>
    public static void EntityExist<T>(int id)
    {
        if (id <= 0)
            throw new VelraNo.Application.Exceptions.NotFoundException($"{typeof(T).Name} {id} not found");
    }
}
