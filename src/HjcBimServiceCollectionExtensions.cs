/*
 * Registers the typed HTTP API at the base address and one shared client on top of it; access
 * tokens are reused only if the caller also registers an ICache.
 */
using VelraTro.HjcBim.Api;
using VelraTro.HjcBim.Client;
using VelraTro.Http.Client;
using Microsoft.Extensions.DependencyInjection;

namespace VelraTro.HjcBim
{
    public static class HjcBimServiceCollectionExtensions
    {
        /// <summary>Adds <see cref="IHjcBimClient"/>; an <c>ICache</c> stays the caller's to add.</summary>
        public static IServiceCollection AddHjcBim(this IServiceCollection services, string baseAddress = ThisAssembly.BASE_ADDRESS)
        {
            return services.AddHttpApi<IHjcBimApi>(baseAddress).AddSingleton<IHjcBimClient, HjcBimClient>();
        }
    }
}
