// Stand-in for PocketBase, the backend the services talk to (a Go program no registry here serves).
// A small ASP.NET Core server on 127.0.0.1 that does for real what the services ask of PocketBase's
// REST API: password auth on the users collection (id _pb_users_auth_) with a checked token, records
// list (page, perPage, filter, sort, expand, fields), view, create and update from JSON or multipart
// form (files stored on disk), delete, file download, and errors as {code, message, data}.
// Collections come from backend/collections.json; data stays in a folder (--dir, default ./pb_data).
//   dotnet run --project stubs/PocketBase -- --urls http://127.0.0.1:8090 [--dir ./pb_data]
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.StaticFiles;

namespace PocketBaseStub;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var app = PbServer.Build(args);
        await app.StartAsync();
        Console.WriteLine($"PocketBase stand-in: {PbServer.Address(app)} (data: {app.Services.GetRequiredService<Store>().Dir})");
        await app.WaitForShutdownAsync();
    }
}

public static class PbServer
{
    /// <summary>Builds the server; url and dataDir override --urls and --dir.</summary>
    public static WebApplication Build(string[] args, string? url = null, string? dataDir = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(PbServer).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseUrls(url ?? builder.Configuration["urls"] ?? "http://127.0.0.1:8090");
        builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = null);
        var dir = Path.GetFullPath(dataDir ?? builder.Configuration["dir"] ?? "pb_data", Directory.GetCurrentDirectory());
        var store = new Store(Schema.Load(builder.Configuration["schema"]), dir);
        builder.Services.AddSingleton(store);

        var app = builder.Build();
        app.Use(async (ctx, next) =>
        {
            // A sent token must be valid; the endpoints decide whether one is needed.
            var header = ctx.Request.Headers.Authorization.ToString();
            if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) header = header[7..];
            if (header.Length > 0)
            {
                var user = store.UserFromToken(header.Trim());
                if (user == null) { await Api.Send(ctx, Api.Error(401, "The request requires valid record authorization token.")); return; }
                ctx.Items["auth"] = user;
            }
            try { await next(); }
            catch (ApiException e) { await Api.Send(ctx, e.Result); }
        });

        app.MapGet("/api/health", () => Api.Json(200, new JsonObject { ["code"] = 200, ["message"] = "API is healthy.", ["data"] = new JsonObject() }));
        app.MapPost("/api/collections/{col}/auth-with-password", (HttpContext ctx, string col) => Api.AuthWithPassword(ctx, store, col));
        app.MapGet("/api/collections/{col}/records", (HttpContext ctx, string col) => Api.List(ctx, store, col));
        app.MapGet("/api/collections/{col}/records/{id}", (HttpContext ctx, string col, string id) => Api.View(ctx, store, col, id));
        app.MapPost("/api/collections/{col}/records", (HttpContext ctx, string col) => Api.Create(ctx, store, col));
        app.MapMethods("/api/collections/{col}/records/{id}", ["PATCH"], (HttpContext ctx, string col, string id) => Api.Update(ctx, store, col, id));
        app.MapDelete("/api/collections/{col}/records/{id}", (HttpContext ctx, string col, string id) => Api.Delete(ctx, store, col, id));
        app.MapGet("/api/files/{col}/{id}/{name}", (HttpContext ctx, string col, string id, string name) => Api.File(ctx, store, col, id, name));
        app.MapFallback(() => Api.Error(404, "The requested resource wasn't found."));
        return app;
    }

    /// <summary>The address the started server listens on (useful with port 0).</summary>
    public static string Address(WebApplication app) =>
        app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
}

public sealed class ApiException(IResult result) : Exception
{
    public IResult Result { get; } = result;
}

static class Api
{
    public static IResult Json(int status, JsonNode body) =>
        Results.Text(body.ToJsonString(Store.JsonOut), "application/json", Encoding.UTF8, status);

    public static IResult Error(int status, string message, JsonObject? data = null) =>
        Json(status, new JsonObject { ["code"] = status, ["message"] = message, ["data"] = data ?? new JsonObject() });

    public static Task Send(HttpContext ctx, IResult result) => result.ExecuteAsync(ctx);

    static JsonObject? Auth(HttpContext ctx) => ctx.Items["auth"] as JsonObject;

    static void RequireAuth(HttpContext ctx)
    {
        if (Auth(ctx) == null)
            throw new ApiException(Error(401, "The request requires valid record authorization token."));
    }

    static Collection Col(Store store, string name) =>
        store.Schema.Find(name) ?? throw new ApiException(Error(404, "Missing collection context."));

    public static async Task<IResult> AuthWithPassword(HttpContext ctx, Store store, string colName)
    {
        var col = Col(store, colName);
        var (body, _) = await ReadBody(ctx);
        var identity = body.FirstOrDefault(kv => kv.Key == "identity").Value?.ToString() ?? "";
        var password = body.FirstOrDefault(kv => kv.Key == "password").Value?.ToString() ?? "";
        if (!col.Auth) return Error(404, "Missing collection context.");
        var user = store.CheckPassword(col, identity, password);
        if (user == null) return Error(400, "Failed to authenticate.");
        return Json(200, new JsonObject { ["token"] = store.TokenFor(user), ["record"] = store.Output(col, user) });
    }

    public static IResult List(HttpContext ctx, Store store, string colName)
    {
        // Here any valid token lists every record of the collection, and no token gives 401.
        // PocketBase instead applies the collection's list rule, which can filter the records or
        // let guests list them.
        RequireAuth(ctx);
        var col = Col(store, colName);
        var q = ctx.Request.Query;
        int page = int.TryParse(q["page"], out var p) && p > 0 ? p : 1;
        int perPage = int.TryParse(q["perPage"], out var pp) && pp > 0 ? Math.Min(pp, 1000) : 30;
        List<JsonObject> items;
        try { items = store.Query(col, q["filter"].ToString(), q["sort"].ToString()); }
        catch (FilterException e) { return Error(400, "Something went wrong while processing your request. Invalid filter parameters.", new JsonObject { ["filter"] = e.Message }); }
        var total = items.Count;
        var result = new JsonArray();
        foreach (var r in items.Skip((page - 1) * perPage).Take(perPage))
            result.Add(store.Present(col, r, q["expand"].ToString(), q["fields"].ToString()));
        return Json(200, new JsonObject
        {
            ["page"] = page, ["perPage"] = perPage, ["totalItems"] = total,
            ["totalPages"] = (int)Math.Ceiling(total / (double)perPage), ["items"] = result,
        });
    }

    public static IResult View(HttpContext ctx, Store store, string colName, string id)
    {
        RequireAuth(ctx);
        var col = Col(store, colName);
        var rec = store.Get(col, id) ?? throw NotFound();
        return Json(200, store.Present(col, rec, ctx.Request.Query["expand"].ToString(), ctx.Request.Query["fields"].ToString()));
    }

    public static async Task<IResult> Create(HttpContext ctx, Store store, string colName)
    {
        var col = Col(store, colName);
        // Without a token only the public users sign-up and the device change request may be created.
        if (!col.Auth && col.Name != "device_change_requests") RequireAuth(ctx);
        var (values, files) = await ReadBody(ctx);
        var rec = store.Create(col, values, files);
        return Json(200, store.Present(col, rec, ctx.Request.Query["expand"].ToString(), ctx.Request.Query["fields"].ToString()));
    }

    public static async Task<IResult> Update(HttpContext ctx, Store store, string colName, string id)
    {
        // As with list and view, any valid token may update or delete any record here; the
        // collection's update and delete rules, which PocketBase checks, are not applied.
        RequireAuth(ctx);
        var col = Col(store, colName);
        var (values, files) = await ReadBody(ctx);
        var rec = store.Update(col, id, values, files);
        return Json(200, store.Present(col, rec, ctx.Request.Query["expand"].ToString(), ctx.Request.Query["fields"].ToString()));
    }

    public static IResult Delete(HttpContext ctx, Store store, string colName, string id)
    {
        RequireAuth(ctx);
        store.Delete(Col(store, colName), id);
        return Results.NoContent();
    }

    public static IResult File(HttpContext ctx, Store store, string colName, string id, string name)
    {
        // Files are served here with no auth check at all; PocketBase requires a file token for
        // files in protected fields.
        var col = Col(store, colName);
        var path = store.FilePath(col, id, name);
        if (path == null) return NotFound().Result;
        if (!new FileExtensionContentTypeProvider().TryGetContentType(name, out var type)) type = "application/octet-stream";
        var download = ctx.Request.Query["download"].ToString();
        return Results.File(path, type, download is "1" or "true" ? name : null);
    }

    public static ApiException NotFound() => new(Error(404, "The requested resource wasn't found."));

    /// <summary>The body's values by key (multipart repeats become arrays) and its uploaded files.</summary>
    static async Task<(List<KeyValuePair<string, JsonNode?>>, List<Upload>)> ReadBody(HttpContext ctx)
    {
        var values = new List<KeyValuePair<string, JsonNode?>>();
        var files = new List<Upload>();
        if (ctx.Request.HasFormContentType)
        {
            var form = await ctx.Request.ReadFormAsync();
            foreach (var kv in form)
            {
                JsonNode? v = kv.Value.Count == 1 ? JsonValue.Create(kv.Value[0]) : new JsonArray(kv.Value.Select(s => (JsonNode?)JsonValue.Create(s)).ToArray());
                values.Add(new(kv.Key, v));
            }
            foreach (var f in form.Files)
            {
                using var ms = new MemoryStream();
                await f.CopyToAsync(ms);
                files.Add(new Upload(f.Name, f.FileName, ms.ToArray()));
            }
        }
        else
        {
            using var reader = new StreamReader(ctx.Request.Body);
            var text = await reader.ReadToEndAsync();
            JsonNode? node;
            try { node = text.Trim().Length == 0 ? new JsonObject() : JsonNode.Parse(text); }
            catch (System.Text.Json.JsonException) { throw new ApiException(Error(400, "Failed to load the submitted data due to invalid formatting.")); }
            if (node is not JsonObject obj) throw new ApiException(Error(400, "Failed to load the submitted data due to invalid formatting."));
            foreach (var kv in obj) values.Add(new(kv.Key, kv.Value?.DeepClone()));
        }
        return (values, files);
    }
}

public sealed record Upload(string Field, string FileName, byte[] Bytes);
