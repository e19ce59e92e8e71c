// Stand-in for the maker's VelraTro.Http.Client: a DispatchProxy GETs each declared route and reads its JSON.
using System.Net.Http.Json;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace VelraTro.Http.Client
{
    public interface IHttpApi { }

    public interface IHttpDeclarative { }

    public class GetAttribute(string route) : Attribute
    {
        public string Route { get; } = route;
    }

    public class QueryAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }

    public abstract class BaseClient(IServiceProvider provider)
    {
        protected T GetRequiredService<T>() => provider.GetRequiredService<T>();
    }

    public static class HttpApiServiceCollectionExtensions
    {
        public static IServiceCollection AddHttpApi<TApi>(this IServiceCollection services, string baseAddress) where TApi : class, IHttpApi
        {
            var proxy = (HttpApiProxy)DispatchProxy.Create(typeof(TApi), typeof(HttpApiProxy));
            proxy.BaseAddress = baseAddress.TrimEnd('/');
            return services.AddSingleton((TApi)(object)proxy);
        }
    }

    public class HttpApiProxy : DispatchProxy
    {
        private static readonly HttpClient Client = new();
        private static readonly MethodInfo GetJson = typeof(HttpApiProxy).GetMethod(nameof(GetAsync), BindingFlags.NonPublic | BindingFlags.Static);

        internal string BaseAddress;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            var route = method.GetCustomAttribute<GetAttribute>().Route;
            var query = new List<string>();
            var cancellationToken = CancellationToken.None;
            foreach (var (parameter, arg) in method.GetParameters().Zip(args))
            {
                if (arg is CancellationToken token)
                {
                    cancellationToken = token;
                    continue;
                }
                var value = Uri.EscapeDataString(Convert.ToString(arg));
                if (route.Contains("{" + parameter.Name + "}"))
                {
                    route = route.Replace("{" + parameter.Name + "}", value);
                }
                else
                {
                    query.Add((parameter.GetCustomAttribute<QueryAttribute>()?.Name ?? parameter.Name) + "=" + value);
                }
            }
            var url = BaseAddress + route + "?" + string.Join("&", query);
            return GetJson.MakeGenericMethod(method.ReturnType.GetGenericArguments()).Invoke(null, [url, cancellationToken]);
        }

        private static async Task<T> GetAsync<T>(string url, CancellationToken cancellationToken)
        {
            using var response = await Client.GetAsync(url, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<T>(cancellationToken);
        }
    }
}
