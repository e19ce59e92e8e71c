/*
 * Declares the client's five calls. Each takes a request with the app's id and secret and returns
 * the unwrapped payload instead of the service's response envelope. The tests expect unsuccessful
 * answers to throw with the service's message.
 */
using VelraTro.HjcBim.Request;
using VelraTro.HjcBim.Response;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace VelraTro.HjcBim.Client
{
    public interface IHjcBimClient
    {
        Task<string> GetAccessTokenAsync(GetAccessTokenRequest request, CancellationToken cancellationToken = default);

        Task<string> GetUserTokenAsync(GetUserTokenRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// The tests expect null when the app has no model with the given token.
        /// </summary>
        Task<ModelItem> GetModelAsync(GetModelRequest request, CancellationToken cancellationToken = default);

        Task<IEnumerable<ModelItem>> GetModelListAsync(GetModelListRequest request, CancellationToken cancellationToken = default);

        Task<string> GetShareLinkAsync(GetShareLinkRequest request, CancellationToken cancellationToken = default);
    }
}
