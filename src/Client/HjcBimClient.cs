/*
 * Wraps the declared HTTP API with methods that take request objects, fetch an access token when
 * the caller supplies none, call the endpoint and unwrap the response. Access tokens are fetched
 * per AppId and cached for one day when a cache service is registered, and every other method
 * reuses that path. A null or unsuccessful response becomes an exception carrying the service
 * message.
 */
using VelraTro.HjcBim.Api;
using VelraTro.HjcBim.Request;
using VelraTro.HjcBim.Response;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching;
using Microsoft.Extensions.DependencyInjection;

namespace VelraTro.HjcBim.Client
{
    /// <summary>
    /// Each method resolves the API proxy per call through the base class's GetRequiredService.
    /// </summary>
    public class HjcBimClient : Http.Client.BaseClient, IHjcBimClient
    {
        /// <summary>
        /// Optional: when no ICache is registered, every access token request goes to the remote
        /// endpoint and nothing is stored.
        /// </summary>
        private readonly ICache _cache;
        /// <summary>
        /// Keyed by AppId alone, so AppSecret plays no part in lookup; AppId "a1" yields the key
        /// "VelraTro.HjcBim:a1".
        /// </summary>
        private const string ACCESS_TOKEN_CACHE_KEY_FORMAT = "VelraTro.HjcBim:{0}";
        /// <summary>
        /// Cached tokens expire one day after they are stored, relative to the store time.
        /// </summary>
        private readonly TimeSpan ACCESS_TOKEN_CACHE_EXPIRATION = TimeSpan.FromDays(1);

        public HjcBimClient(IServiceProvider provider) : base(provider)
        {
            _cache = provider.GetService<ICache>();
        }

        #region IHjcBimClient

        public async Task<string> GetAccessTokenAsync(GetAccessTokenRequest request, CancellationToken cancellationToken = default)
        {
            var cacheKey = string.Format(ACCESS_TOKEN_CACHE_KEY_FORMAT, request.AppId);
            // A cache hit skips the remote call; a blank or whitespace cached value counts as a
            // miss.
            var accessToken = _cache is null ? null : await _cache.RetrieveAsync<string>(cacheKey, cancellationToken).ConfigureAwait(false);
            if (!string.IsNullOrWhiteSpace(accessToken))
            {
                return accessToken;
            }

            var response = await GetRequiredService<IHjcBimApi>().GetAccessTokenAsync(request.AppId, request.AppSecret, cancellationToken).ConfigureAwait(false);

            // A null response, or one not flagged successful, falls through to the exception,
            // whose message part is empty when the response is null.
            if (response != null && response.IsSuccessful)
            {
                accessToken = response.Attributes.AccessToken;
                // Only non-blank tokens are cached, but a blank token is still returned to the
                // caller.
                if (!string.IsNullOrWhiteSpace(accessToken) && _cache is not null)
                {
                    await _cache.StoreAsync(cacheKey, accessToken, Caching.ExpirationMode.RelativeToNow, ACCESS_TOKEN_CACHE_EXPIRATION, cancellationToken).ConfigureAwait(false);
                }
                return accessToken;
            }

            throw new Exception("获取 accessToken 失败，错误信息：" + response?.Message);
        }

        public async Task<string> GetUserTokenAsync(GetUserTokenRequest request, CancellationToken cancellationToken = default)
        {
            // A supplied token is used as is; otherwise one is fetched through the cached path and
            // written back into the request object, so the caller sees it afterwards.
            if (string.IsNullOrWhiteSpace(request.AccessToken))
            {
                request.AccessToken = await GetAccessTokenAsync(new GetAccessTokenRequest { AppId = request.AppId, AppSecret = request.AppSecret }, cancellationToken).ConfigureAwait(false);
            }

            var response = await GetRequiredService<IHjcBimApi>().GetUserTokenAsync(request.AccessToken, cancellationToken).ConfigureAwait(false);

            if (response != null && response.IsSuccessful)
            {
                return response.Attributes.UserToken;
            }

            throw new Exception("获取 userToken 失败，错误信息：" + response?.Message);
        }

        public async Task<ModelItem> GetModelAsync(GetModelRequest request, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(request.AccessToken))
            {
                request.AccessToken = await GetAccessTokenAsync(new GetAccessTokenRequest { AppId = request.AppId, AppSecret = request.AppSecret }, cancellationToken).ConfigureAwait(false);
            }

            var response = await GetRequiredService<IHjcBimApi>().GetModelAsync(request.AccessToken, request.ModelToken, cancellationToken).ConfigureAwait(false);

            if (response != null && response.IsSuccessful)
            {
                return response.FirstOrDefault;
            }

            throw new Exception("获取模型信息失败，错误信息：" + response?.Message);
        }

        public async Task<IEnumerable<ModelItem>> GetModelListAsync(GetModelListRequest request, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(request.AccessToken))
            {
                request.AccessToken = await GetAccessTokenAsync(new GetAccessTokenRequest { AppId = request.AppId, AppSecret = request.AppSecret }, cancellationToken).ConfigureAwait(false);
            }

            var response = await GetRequiredService<IHjcBimApi>().GetModelListAsync(request.AccessToken, cancellationToken).ConfigureAwait(false);

            if (response != null && response.IsSuccessful)
            {
                return response.Data;
            }

            throw new Exception("获取模型列表信息失败，错误信息：" + response?.Message);
        }

        public async Task<string> GetShareLinkAsync(GetShareLinkRequest request, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(request.AccessToken))
            {
                request.AccessToken = await GetAccessTokenAsync(new GetAccessTokenRequest { AppId = request.AppId, AppSecret = request.AppSecret }, cancellationToken).ConfigureAwait(false);
            }

            // Language is left at its interface default, so links always use that UI language; the
            // token is passed by name to skip over the language parameter.
            var response = await GetRequiredService<IHjcBimApi>().GetShareLinkAsync(request.AccessToken, request.ModelToken, cancellationToken: cancellationToken).ConfigureAwait(false);

            if (response != null && response.IsSuccessful)
            {
                return response.FirstOrDefault;
            }

            throw new Exception("获得模型分享链接失败，错误信息：" + response?.Message);
        }

        #endregion
    }
}
