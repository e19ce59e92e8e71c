// Stand-in for the BIM cloud service: answers the routes the client declares, from the apps in data.json.
using System.Collections.Concurrent;
using System.Text.Json;

BimService.Create(args).Run();

public record Model(string ModelToken, string Name);

public record App(string AppId, string AppSecret, Model[] Models);

public static class BimService
{
    /// <summary>Starts the service in-process; port 0 in <paramref name="url"/> takes a free one.</summary>
    public static async Task<WebApplication> StartAsync(string url)
    {
        var app = Create(["--urls", url]);
        await app.StartAsync();
        return app;
    }

    public static WebApplication Create(string[] args)
    {
        var apps = JsonSerializer.Deserialize<App[]>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), JsonSerializerOptions.Web);
        var accessTokens = new ConcurrentDictionary<string, App>();
        var app = WebApplication.Create(args);

        app.MapGet("/oauth2/accessToken/{appId}/{appSecret}", (string appId, string appSecret) =>
        {
            var found = apps.FirstOrDefault(a => a.AppId == appId && a.AppSecret == appSecret);
            if (found is null)
            {
                return Fail("app id or app secret is wrong");
            }
            var token = NewToken();
            accessTokens[token] = found;
            return Results.Json(new { isSuccessful = true, attributes = new { accessToken = token } });
        });
        app.MapGet("/oauth2/userToken/{accessToken}", (string accessToken) =>
            WithApp(accessToken, _ => Results.Json(new { isSuccessful = true, attributes = new { userToken = NewToken() } })));
        app.MapGet("/api/hjcBim/models", (string accessToken) => WithApp(accessToken, found => Data(found.Models)));
        app.MapGet("/api/hjcBim/model", (string accessToken, string modelToken) =>
            WithApp(accessToken, found => Data(found.Models.Where(m => m.ModelToken == modelToken))));
        app.MapGet("/api/hjcBim/model/shareLink", (HttpRequest request, string accessToken, string modelToken, string language) =>
            WithApp(accessToken, found => Data(found.Models.Where(m => m.ModelToken == modelToken)
                .Select(m => $"{request.Scheme}://{request.Host}/share/{m.ModelToken}?language={Uri.EscapeDataString(language)}"))));
        return app;

        IResult WithApp(string accessToken, Func<App, IResult> answer) =>
            accessTokens.TryGetValue(accessToken, out var found) ? answer(found) : Fail("accessToken is invalid or expired");
    }

    private static IResult Data<T>(IEnumerable<T> data) => Results.Json(new { isSuccessful = true, data });

    private static IResult Fail(string message) => Results.Json(new { isSuccessful = false, message });

    private static string NewToken() => Guid.NewGuid().ToString("N");
}
