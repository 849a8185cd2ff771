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
        void Clear(string key);
    }
}
