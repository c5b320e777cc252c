/*
 * Wraps PocketBase create, update, delete and list calls for the fatura_evraklari collection,
 * parses a kalemler JSON string into item DTOs, and builds file URLs. Listing reads all of a
 * cari's records, expands cari and hareket, and sorts by fatura_tarihi, newest first.
 */
using System.Text.Json;
using Windows.Storage;

namespace Valletor.App.Infrastructure.PocketBase;

public sealed class FaturaEvrakService
{
    private readonly PocketBaseClient _pb;
    public FaturaEvrakService(PocketBaseClient pb) => _pb = pb;

    /// <summary>
    /// Single quotes are backslash-escaped so the cari id stays inside its quoted filter literal.
    /// </summary>
    private static string Esc(string? value) => (value ?? "").Replace("'", "\\'");

    public async Task<List<FaturaEvrakRecord>> ListByCariAsync(string cariId)
    {
        return await _pb.FetchAllItemsAsync<FaturaEvrakRecord>("fatura_evraklari", filter: $"(cari_id='{Esc(cariId)}')", expand: "cari_id,hareket_id", sort: "-fatura_tarihi");
    }

    public async Task<FaturaEvrakRecord?> CreateAsync(object data)
    {
        return await _pb.PostJsonAsync<FaturaEvrakRecord>(
            "/api/collections/fatura_evraklari/records", data, authRequired: true);
    }

    public async Task<FaturaEvrakRecord?> UpdateAsync(string id, object data)
    {
        return await _pb.PatchJsonAsync<FaturaEvrakRecord>(
            $"/api/collections/fatura_evraklari/records/{id}", data, authRequired: true);
    }

    public async Task DeleteAsync(string id)
    {
        await _pb.DeleteAsync($"/api/collections/fatura_evraklari/records/{id}", authRequired: true);
    }

    /// <summary>
    /// Returns null for blank input and for any deserialization error, so malformed JSON and
    /// missing data look the same to callers; "[]" gives an empty list and the literal null gives
    /// null.
    /// </summary>
    public List<FaturaKalemDto>? ParseKalemler(string kalemlerJson)
    {
        if (string.IsNullOrWhiteSpace(kalemlerJson))
            return null;
        try
        {
            return JsonSerializer.Deserialize<List<FaturaKalemDto>>(kalemlerJson);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Returns "" when fileName or CollectionId is blank; otherwise it joins BaseUrl, collection
    /// id, record id and file name.
    /// </summary>
    public string BuildFileUrl(FaturaEvrakRecord rec, string fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName) || string.IsNullOrWhiteSpace(rec.CollectionId))
            return "";
        return $"{_pb.BaseUrl}/api/files/{rec.CollectionId}/{rec.Id}/{fileName}";
    }
}
