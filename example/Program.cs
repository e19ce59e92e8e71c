// Usage: dotnet run --project example -- <base address> <app id> <app secret>
using Microsoft.Extensions.Caching;
using Microsoft.Extensions.DependencyInjection;
using VelraTro.HjcBim;
using VelraTro.HjcBim.Client;
using VelraTro.HjcBim.Request;

var (appId, appSecret) = (args[1], args[2]);
// Each call builds a new service provider, so clients made by separate calls share no cache or
// singletons.
IHjcBimClient Client(IServiceCollection services) => services.AddHjcBim(args[0]).BuildServiceProvider().GetRequiredService<IHjcBimClient>();
// Registering ICache is what lets this client keep access tokens; the memory cache backs it.
var client = Client(new ServiceCollection().AddMemoryCache().AddSingleton<ICache, MemoryCacheAdapter>());

var app = new GetAccessTokenRequest { AppId = appId, AppSecret = appSecret };
Console.WriteLine("access token: " + await client.GetAccessTokenAsync(app));
// With the cache, this second call is expected to print the same token without a new login.
Console.WriteLine("again, from the cache: " + await client.GetAccessTokenAsync(app));
Console.WriteLine("user token: " + await client.GetUserTokenAsync(new GetUserTokenRequest { AppId = appId, AppSecret = appSecret }));
foreach (var item in await client.GetModelListAsync(new GetModelListRequest { AppId = appId, AppSecret = appSecret }))
{
    var model = await client.GetModelAsync(new GetModelRequest { AppId = appId, AppSecret = appSecret, ModelToken = item.ModelToken });
    var link = await client.GetShareLinkAsync(new GetShareLinkRequest { AppId = appId, AppSecret = appSecret, ModelToken = item.ModelToken });
    Console.WriteLine($"model {model.ModelToken}: {model.Name}, share link: {link}");
}
// A client without a cache is used so that the wrong secret reaches the service; the cached client
// would return the token it stored for this app id.
try
{
    // Without a cache: it keys tokens by app id alone.
    await Client(new ServiceCollection()).GetAccessTokenAsync(new GetAccessTokenRequest { AppId = appId, AppSecret = "wrong" });
}
catch (Exception e)
{
    Console.WriteLine("wrong secret: " + e.Message);
}
