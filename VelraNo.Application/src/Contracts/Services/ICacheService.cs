using Microsoft.Extensions.Caching.Memory;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICacheService
    {
        bool TryGetValue<TValue>(string key, out TValue value);
        /// <summary>
        /// Two overloads: full MemoryCacheEntryOptions, or only an expiry in minutes.
        /// </summary>
        void Set<TValue>(string key, TValue value, MemoryCacheEntryOptions options);
        void Set<TValue>(string key, TValue value, int expireAfterMinutes);
        /// <summary>
        /// With no expiry: the entry stays until it is cleared or the cache evicts it.
        /// </summary>
        void Set<TValue>(string key, TValue value) => Set(key, value, new MemoryCacheEntryOptions());
        void Clear(string key);
    }
}
