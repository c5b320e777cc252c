/*
 * JSON shapes shared by PocketBase replies: an auth reply with token and record, the error body
 * that BuildPbException reads, and the paged list envelope the list methods unwrap.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valletor.App.Infrastructure.PocketBase;

public class PbAuthResponse<T>
{
    [JsonPropertyName("token")]
    public string Token { get; set; } = string.Empty;

    [JsonPropertyName("record")]
    public T Record { get; set; }
}

public class PbApiError
{
    [JsonPropertyName("code")]
    public int Code { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; }

    /// <summary>
    /// Declared as object, so System.Text.Json fills values as JsonElement, which is why
    /// BuildPbException prints them as JSON text.
    /// </summary>
    [JsonPropertyName("data")]
    public Dictionary<string, object> Data { get; set; }
}

public class PbListResult<T>
{
    [JsonPropertyName("page")]
    public int Page { get; set; }

    [JsonPropertyName("perPage")]
    public int PerPage { get; set; }

    [JsonPropertyName("totalItems")]
    public int TotalItems { get; set; }

    [JsonPropertyName("totalPages")]
    public int TotalPages { get; set; }

    /// <summary>
    /// Starts as an empty list, so a reply with no items key still gives a non-null list.
    /// </summary>
    [JsonPropertyName("items")]
    public List<T> Items { get; set; } = new();
}
