namespace VelraNo.Shared;

/// <summary>
/// Constants shared by the whole application.
/// </summary>
public static class BaseConsts
{
    /// <summary>
    /// Prefix of the cache keys the application sets; the caller appends what the entry is for.
    /// </summary>
    public const string BASE_CACHE_KEY = "VelraNo:";
}
