/*
 * Runs the client against BimService, which is started once in-process and shared by all tests.
 * Each test builds its own service provider, so caches and client singletons are not shared
 * between tests. The tests cover access token caching, write-back into requests, the returned data
 * and how failures surface.
 */
using Microsoft.Extensions.Caching;
using Microsoft.Extensions.DependencyInjection;
using VelraTro.Caching;
using VelraTro.HjcBim;
using VelraTro.HjcBim.Client;
using VelraTro.HjcBim.Request;
using Xunit;

public class HjcBimClientTests
{
    /// <summary>
    /// Urls.First() reads back the address with the port actually bound, which the share link check
    /// also compares against.
    /// </summary>
    private static readonly string Url = BimService.StartAsync("http://127.0.0.1:0").Result.Urls.First();
    /// <summary>
    /// The key is the app id under a prefix, without the secret, matching the key the client is
    /// expected to use.
    /// </summary>
    private const string AppId = "demo-app", CacheKey = "VelraTro.HjcBim:demo-app";

    private ServiceProvider Provider(bool cache = false)
    {
        var services = new ServiceCollection().AddHjcBim(Url);
        // Without the cache branch no ICache is registered, and the client then logs in anew on
        // every call.
        return (cache ? services.AddMemoryCache().AddSingleton<ICache, MemoryCacheAdapter>() : services).BuildServiceProvider();
    }

    private IHjcBimClient Client(bool cache = false) => Provider(cache).GetRequiredService<IHjcBimClient>();

    private static T App<T>(string secret = "demo-secret") where T : GetAccessTokenRequest, new() => new() { AppId = AppId, AppSecret = secret };

    [Fact]
    public async Task AccessTokenIsCachedOnlyWhenACacheIsRegistered()
    {
        var cached = Client(cache: true);
        var token = await cached.GetAccessTokenAsync(App<GetAccessTokenRequest>());
        Assert.False(string.IsNullOrWhiteSpace(token));
        Assert.Equal(token, await cached.GetAccessTokenAsync(App<GetAccessTokenRequest>()));
        var uncached = Client();
        Assert.NotEqual(await uncached.GetAccessTokenAsync(App<GetAccessTokenRequest>()), await uncached.GetAccessTokenAsync(App<GetAccessTokenRequest>()));
    }

    [Fact]
    public async Task BlankCachedAccessTokenCountsAsAMiss()
    {
        var provider = Provider(cache: true);
        var cache = provider.GetRequiredService<ICache>();
        // A whitespace token stored under the client's key must not be returned; the client should
        // log in again and overwrite the entry.
        await cache.StoreAsync(CacheKey, " ", ExpirationMode.RelativeToNow, TimeSpan.FromMinutes(1));
        var token = await provider.GetRequiredService<IHjcBimClient>().GetAccessTokenAsync(App<GetAccessTokenRequest>());
        Assert.False(string.IsNullOrWhiteSpace(token));
        Assert.Equal(token, await cache.RetrieveAsync<string>(CacheKey));
    }

    [Fact]
    public async Task GetsUserTokenAndWritesTheFilledInAccessTokenBack()
    {
        var request = App<GetUserTokenRequest>();
        Assert.False(string.IsNullOrWhiteSpace(await Client().GetUserTokenAsync(request)));
        // The request started without an access token, so this checks that the client wrote the
        // fetched one back into it.
        Assert.False(string.IsNullOrWhiteSpace(request.AccessToken));
    }

    [Fact]
    public async Task ListsTheAppsModels()
    {
        var models = await Client().GetModelListAsync(App<GetModelListRequest>());
        Assert.Equal(["m-1001:Office tower", "m-1002:Parking garage"], models.Select(m => m.ModelToken + ":" + m.Name));
    }

    [Fact]
    public async Task GetsOneModelByItsToken()
    {
        var request = App<GetModelRequest>();
        request.ModelToken = "m-1002";
        Assert.Equal("Parking garage", (await Client().GetModelAsync(request)).Name);
    }

    [Fact]
    public async Task MakesAShareLinkInChinese()
    {
        var request = App<GetShareLinkRequest>();
        request.ModelToken = "m-1001";
        // The expected link ends with language=zh, so the client must send zh as the language.
        Assert.Equal(Url + "/share/m-1001?language=zh", await Client().GetShareLinkAsync(request));
    }

    [Fact]
    public async Task AModelTheAppDoesNotHaveGivesNull()
    {
        var client = Client();
        var model = App<GetModelRequest>();
        var link = App<GetShareLinkRequest>();
        model.ModelToken = link.ModelToken = "m-none";
        Assert.Null(await client.GetModelAsync(model));
        Assert.Null(await client.GetShareLinkAsync(link));
    }

    [Fact]
    public async Task UnsuccessfulResponsesThrowWithTheServicesMessage()
    {
        var client = Client();
        // Assert.ThrowsAsync needs exactly Exception, not a subclass; EndsWith lets the client put
        // text before the service's message.
        var wrongSecret = await Assert.ThrowsAsync<Exception>(() => client.GetAccessTokenAsync(App<GetAccessTokenRequest>("wrong")));
        Assert.EndsWith("app id or app secret is wrong", wrongSecret.Message);
        // No app id or secret is set, so this passes only if the client uses the given access
        // token as it is instead of logging in.
        var unknownToken = await Assert.ThrowsAsync<Exception>(() => client.GetModelListAsync(new GetModelListRequest { AccessToken = "never-issued" }));
        Assert.EndsWith("accessToken is invalid or expired", unknownToken.Message);
    }
}
