/*
 * Wraps IMemoryCache, registered as a singleton, with typed lookup, storage under either given
 * entry options or a sliding expiry in minutes, and removal by key.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services
{
    public class CacheService : ICacheService, ISingletonDependency
    {
        private readonly IMemoryCache _memoryCache;

        public CacheService(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

       
        public bool TryGetValue<TValue>(string key, out TValue value)
        {
            // When the key is absent, the method returns false and value is the type's default.
            return _memoryCache.TryGetValue(key, out value);
        }

        public void Set<TValue>(string key, TValue value, MemoryCacheEntryOptions options)
        {
            _memoryCache.Set(key, value, options);
        }

        public void Set<TValue>(string key, TValue value, int expireAfterMinutes)
        {
            // A sliding expiry removes the entry once it has gone unread for the given minutes.
            // With 10, each read within 10 minutes keeps the entry alive.
            var memoryCacheOptions = new MemoryCacheEntryOptions().SetSlidingExpiration(TimeSpan.FromMinutes(expireAfterMinutes));
            _memoryCache.Set(key, value, memoryCacheOptions);
        }

        public void Clear(string key)
        {
            _memoryCache.Remove(key);
        }
    }
}
