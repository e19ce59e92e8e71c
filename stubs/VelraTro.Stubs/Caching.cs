// Stand-in for the maker's caching library: ICache, and an implementation that hands on to IMemoryCache.
using Microsoft.Extensions.Caching.Memory;
using VelraTro.Caching;

namespace VelraTro.Caching
{
    public enum ExpirationMode
    {
        RelativeToNow
    }
}

namespace Microsoft.Extensions.Caching
{
    public interface ICache
    {
        Task<T> RetrieveAsync<T>(string key, CancellationToken cancellationToken = default);

        Task StoreAsync<T>(string key, T value, ExpirationMode mode, TimeSpan expiration, CancellationToken cancellationToken = default);
    }

    public class MemoryCacheAdapter(IMemoryCache cache) : ICache
    {
        public Task<T> RetrieveAsync<T>(string key, CancellationToken cancellationToken)
        {
            return Task.FromResult(cache.Get<T>(key));
        }

        public Task StoreAsync<T>(string key, T value, ExpirationMode mode, TimeSpan expiration, CancellationToken cancellationToken)
        {
            cache.Set(key, value, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = expiration });
            return Task.CompletedTask;
        }
    }
}
