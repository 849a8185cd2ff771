using VelraNo.Application.Contracts.Services;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Extensions;

public static class CacheServiceExtensions
{
    /// <summary>
    /// The value cached under key; without one, the factory's value for the center, cached under
    /// key with no expiry.
    /// </summary>
    public static async Task<T> GetOrSetAsync<T>(this ICacheService cache, BaseCenterDto center, string key,
        Func<BaseCenterDto, Task<T>> factory)
    {
        if (cache.TryGetValue(key, out T value))
            return value;

        value = await factory(center);
        cache.Set(key, value);
        return value;
    }
}
