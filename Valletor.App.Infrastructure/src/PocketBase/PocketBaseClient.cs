/*
 * Wraps one HttpClient for the PocketBase REST API. Every helper builds its request through
 * BuildRequest, which joins BaseUrl with the path and adds the session token, then sends it and
 * turns any non-success status into an Exception from BuildPbException. JSON replies are read as
 * strings and deserialized case-insensitively into the caller's type. FetchAllItemsAsync pages any
 * collection 500 records at a time on top of GetAsync. The token and ids are read from the shared
 * AppSession at each call, so logging in after construction is enough.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Valletor.App.Infrastructure.PocketBase;

public sealed class PocketBaseClient
{
    public string BaseUrl { get; }

    private readonly HttpClient _http;
    private readonly Storage.AppSession _session;

    /// <summary>
    /// Case-insensitive matching lets properties without JsonPropertyName still bind to lowercase
    /// JSON keys.
    /// </summary>
    private readonly JsonSerializerOptions _json = new()
    {
        PropertyNameCaseInsensitive = true
    };

    /// <summary>
    /// Null when no user is set on the session.
    /// </summary>
    public string CurrentUserId => _session.User?.Id;

    public string CurrentProjeId => _session.CurrentProjeId;

    public PocketBaseClient(string baseUrl, Storage.AppSession session)
    {
        // Paths here all start with '/', so trimming keeps a base ending in '/' from producing a
        // double slash.
        BaseUrl = baseUrl.TrimEnd('/');
        _session = session;
        // The 300-second timeout covers every request, multipart uploads included.
        _http = new HttpClient { Timeout = TimeSpan.FromSeconds(300) };
        _http.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
    }

    /// <summary>
    /// Throws before any network call when auth is required and the session holds no token, blank
    /// or whitespace included.
    /// </summary>
    private HttpRequestMessage BuildRequest(HttpMethod method, string path, bool authRequired,
        HttpContent content = null)
    {
        var req = new HttpRequestMessage(method, BaseUrl + path);
        if (content != null) req.Content = content;

        if (authRequired)
        {
            var token = _session.Token;
            if (string.IsNullOrWhiteSpace(token))
                throw new InvalidOperationException("Auth token yok. Önce login olmalısın.");

            // The raw token is the whole Authorization value, with no scheme prefix;
            // TryAddWithoutValidation adds it without header parsing.
            req.Headers.TryAddWithoutValidation("Authorization", token);
        }

        return req;
    }

    /// <summary>
    /// The body is read before the status check so its text can go into the error message.
    /// </summary>
    public async Task<T> GetAsync<T>(string path, bool authRequired = true)
    {
        using var req = BuildRequest(HttpMethod.Get, path, authRequired);
        using var res = await _http.SendAsync(req);
        var body = await res.Content.ReadAsStringAsync();

        if (!res.IsSuccessStatusCode)
            throw BuildPbException(body, (int)res.StatusCode);

        return JsonSerializer.Deserialize<T>(body, _json);
    }

    /// <summary>
    /// ResponseHeadersRead returns once headers arrive, so the body is streamed, not buffered. The
    /// response is not disposed here because the returned stream still reads from it.
    /// </summary>
    public async Task<System.IO.Stream> GetStreamAsync(string path, bool authRequired = true)
    {
        var req = BuildRequest(HttpMethod.Get, path, authRequired);
        var res = await _http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead);

        if (!res.IsSuccessStatusCode)
        {
            var body = await res.Content.ReadAsStringAsync();
            throw BuildPbException(body, (int)res.StatusCode);
        }

        return await res.Content.ReadAsStreamAsync();
    }

    /// <summary>
    /// Anonymous bodies serialize with member names as written, so callers write the snake_case
    /// field names directly.
    /// </summary>
    public async Task<T> PostJsonAsync<T>(string path, object body, bool authRequired = true)
    {
        var json = JsonSerializer.Serialize(body, _json);
        using var content = new StringContent(json, Encoding.UTF8, "application/json");
        using var req = BuildRequest(HttpMethod.Post, path, authRequired, content);
        using var res = await _http.SendAsync(req);
        var responseBody = await res.Content.ReadAsStringAsync();

        if (!res.IsSuccessStatusCode)
            throw BuildPbException(responseBody, (int)res.StatusCode);

        return JsonSerializer.Deserialize<T>(responseBody, _json);
    }

    /// <summary>
    /// Sends text fields and an optional file as multipart form data, each text field as its own
    /// part. textFields is enumerated, so it must not be null. The file part falls back to
    /// application/octet-stream when the file reports no content type.
    /// </summary>
    public async Task<T> PostMultipartAsync<T>(string path,
        System.Collections.Generic.Dictionary<string, string> textFields,
        Windows.Storage.StorageFile file,
        string fileParamName,
        bool authRequired = true)
    {
        using var content = new System.Net.Http.MultipartFormDataContent();
        foreach (var f in textFields)
            content.Add(new System.Net.Http.StringContent(f.Value), f.Key);

        if (file != null)
        {
            // fileContent takes this stream, and disposing content at the end of the method
            // disposes its parts with it.
            var stream = await file.OpenStreamForReadAsync();
            var fileContent = new System.Net.Http.StreamContent(stream);
            var mediaType = file.ContentType;
            if (string.IsNullOrWhiteSpace(mediaType)) mediaType = "application/octet-stream";
            fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mediaType);
            content.Add(fileContent, fileParamName, file.Name);
        }

        using var req = BuildRequest(HttpMethod.Post, path, authRequired, content);
        using var res = await _http.SendAsync(req);
        var responseBody = await res.Content.ReadAsStringAsync();

        if (!res.IsSuccessStatusCode)
            throw BuildPbException(responseBody, (int)res.StatusCode);

        return JsonSerializer.Deserialize<T>(responseBody, _json);
    }

    /// <summary>
    /// Same body building as PostMultipartAsync, sent as PATCH to an existing record's path.
    /// </summary>
    public async Task<T> UpdateMultipartAsync<T>(string path,
        System.Collections.Generic.Dictionary<string, string> textFields,
        Windows.Storage.StorageFile file,
        string fileParamName,
        bool authRequired = true)
    {
        using var content = new System.Net.Http.MultipartFormDataContent();
        foreach (var f in textFields)
            content.Add(new System.Net.Http.StringContent(f.Value), f.Key);

        if (file != null)
        {
            var stream = await file.OpenStreamForReadAsync();
            var fileContent = new System.Net.Http.StreamContent(stream);
            var mediaType = file.ContentType;
            if (string.IsNullOrWhiteSpace(mediaType)) mediaType = "application/octet-stream";
            fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mediaType);
            content.Add(fileContent, fileParamName, file.Name);
        }

        using var req = BuildRequest(HttpMethod.Patch, path, authRequired, content);
        using var res = await _http.SendAsync(req);
        var responseBody = await res.Content.ReadAsStringAsync();

        if (!res.IsSuccessStatusCode)
            throw BuildPbException(responseBody, (int)res.StatusCode);

        return JsonSerializer.Deserialize<T>(responseBody, _json);
    }

    public async Task<T> PatchJsonAsync<T>(string path, object body, bool authRequired = true)
    {
        var json = System.Text.Json.JsonSerializer.Serialize(body, _json);
        using var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
        using var req = BuildRequest(HttpMethod.Patch, path, authRequired, content);
        using var res = await _http.SendAsync(req);
        var responseBody = await res.Content.ReadAsStringAsync();

        if (!res.IsSuccessStatusCode)
            throw BuildPbException(responseBody, (int)res.StatusCode);

        return JsonSerializer.Deserialize<T>(responseBody, _json);
    }

    /// <summary>
    /// The body is read only on failure, since nothing from a successful delete is used.
    /// </summary>
    public async Task DeleteAsync(string path, bool authRequired = true)
    {
        using var req = BuildRequest(HttpMethod.Delete, path, authRequired);
        using var res = await _http.SendAsync(req);

        if (!res.IsSuccessStatusCode)
        {
            var body = await res.Content.ReadAsStringAsync();
            throw BuildPbException(body, (int)res.StatusCode);
        }
    }

    /// <summary>
    /// Builds a message from PocketBase's error JSON: the status, the message, then each data entry
    /// as key=value, where each value prints as its raw JSON text. Status 400 with message "Failed"
    /// and one data key tutar gives "PocketBase Hata (400): Failed [Detay: tutar=...; ]". A body
    /// that is not valid JSON, an empty one included, lands in the catch and is shown raw.
    /// </summary>
    private static Exception BuildPbException(string json, int statusCode)
    {
        try
        {
            var err = JsonSerializer.Deserialize<PbApiError>(json);
            var sb = new System.Text.StringBuilder();
            // When err or its Message is null, the raw body is shown in place of the message.
            sb.Append($"PocketBase Hata ({statusCode}): {err?.Message ?? json}");
            if (err?.Data != null && err.Data.Count > 0)
            {
                sb.Append(" [Detay: ");
                foreach (var kvp in err.Data)
                {
                    sb.Append($"{kvp.Key}={kvp.Value}; ");
                }
                sb.Append("]");
            }
            return new Exception(sb.ToString());
        }
        catch
        {
            return new Exception($"PocketBase Hata ({statusCode}): {json}");
        }
    }

    /// <summary>
    /// Collects every record of a collection, 500 per request, until a page is empty or short; 1200
    /// records take pages of 500, 500 and 200. Only filter is escaped; expand and sort go into the
    /// query as given, and an empty filter is sent as a bare filter=.
    /// </summary>
    public async Task<List<T>> FetchAllItemsAsync<T>(string collection, string filter = "", string expand = "", string sort = "-created")
    {
        var allItems = new List<T>();
        int page = 1;
        const int perPage = 500;
        var encodedFilter = System.Uri.EscapeDataString(filter);
        while (true)
        {
            var path = $"/api/collections/{collection}/records?page={page}&perPage={perPage}&filter={encodedFilter}&expand={expand}&sort={sort}";
            var res = await GetAsync<PbListResult<T>>(path);
            if (res.Items == null || res.Items.Count == 0)
                break;
            allItems.AddRange(res.Items);
            if (res.Items.Count < perPage)
                break;
            page++;
        }
        return allItems;
    }
}
