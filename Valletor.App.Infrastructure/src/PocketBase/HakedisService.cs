/*
 * Reads and writes hakedisler records through PocketBaseClient and keeps the metrajlar records
 * that point at them in step. Creating posts the hakedis first and then patches each given metraj
 * with the new id. Deleting runs the other way: it clears hakedis_id on the linked metrajlar,
 * deletes the hakedis, then deletes one matching cari_hareketler entry. The list and total methods
 * page through results 100 at a time until a page comes back short or empty, and every call here
 * uses the client's default of requiring a session token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using Valletor.App.Infrastructure.Storage;

namespace Valletor.App.Infrastructure.PocketBase;

public sealed class HakedisService
{
    private readonly PocketBaseClient _pb;

    public HakedisService(PocketBaseClient pb) => _pb = pb;

    /// <summary>
    /// Returns every hakedis of one project, newest tarih first, with the taseron, anlasma and
    /// metraj records filled into Expand. With 230 records, pages 1 and 2 give 100 each and page 3
    /// gives 30, which ends the loop.
    /// </summary>
    public async Task<List<HakedisRecord>> ListByProjeAsync(string projeId)
    {
        var allItems = new List<HakedisRecord>();
        int page = 1;
        const int perPage = 100;

        while (true)
        {
            var path = $"/api/collections/hakedisler/records?page={page}&perPage={perPage}&filter=(proje_id='{projeId}')&sort=-tarih&expand=taseron_id,anlasma_id,metraj_id";
            var res = await _pb.GetAsync<PbListResult<HakedisRecord>>(path);
            if (res.Items == null || res.Items.Count == 0) break;
            allItems.AddRange(res.Items);
            // A full page cannot show whether more exist, so with exactly 200 records a third,
            // empty request is what ends the loop.
            if (res.Items.Count < perPage) break;
            page++;
        }
        return allItems;
    }

    /// <summary>
    /// Lists metrajlar of one project and taseron whose hakedis_id is empty or null, so not yet
    /// tied to a hakedis. A single request with perPage=200 is made, so at most the 200 newest by
    /// created are returned.
    /// </summary>
    public async Task<List<MetrajRecord>> GetUnusedMetrajlarAsync(string projeId, string taseronId)
    {
        // The filter is escaped as a whole because it holds spaces, quotes, && and ||.
        var filter = Uri.EscapeDataString($"(proje_id='{projeId}' && taseron_id='{taseronId}' && (hakedis_id='' || hakedis_id=null))");
        var path = $"/api/collections/metrajlar/records?filter={filter}&sort=-created&perPage=200";
        var res = await _pb.GetAsync<PbListResult<MetrajRecord>>(path);
        return res.Items;
    }

    /// <summary>
    /// Posts a new hakedis built from the record's fields and then links the metrajlar to it.
    /// Fields outside createBody, such as Id and Expand, are not sent. The patches run one after
    /// another once the post succeeds; if one throws, the hakedis and the earlier patches stay in
    /// place.
    /// </summary>
    public async Task CreateHakedisAsync(HakedisRecord hakedis, List<string> metrajIds)
    {
        string selectedMetrajId = null;
        // The payment's own metraj_id holds the first id; every id in the list is marked used
        // below.
        if (metrajIds != null && metrajIds.Any())
        {
            selectedMetrajId = metrajIds.First();
        }

        var createBody = new
        {
            proje_id = hakedis.ProjeId,
            taseron_id = hakedis.TaseronId,
            anlasma_id = hakedis.AnlasmaId,
            metraj_id = selectedMetrajId,
            tutar = hakedis.Tutar,
            tarih = hakedis.Tarih,
            aciklama = hakedis.Aciklama,
            miktar = hakedis.Miktar,
            kdv_ekle = hakedis.KdvEkle
        };

        // The server's reply supplies the new id the metraj patches need, so this post must finish
        // before them.
        var created = await _pb.PostJsonAsync<HakedisRecord>("/api/collections/hakedisler/records", createBody);
        var newId = created.Id;

        // A null list patches nothing and leaves metraj_id null in the created record.
        foreach (var metrajId in metrajIds ?? new List<string>())
        {
            var patchBody = new { hakedis_id = newId };
            await _pb.PatchJsonAsync<MetrajRecord>($"/api/collections/metrajlar/records/{metrajId}", patchBody);
        }
    }

    /// <summary>
    /// Order matters: metrajlar are unlinked before the hakedis is deleted, and the cari_hareketler
    /// entry is removed last. Errors from the first two steps reach the caller unwrapped.
    /// </summary>
    public async Task DeleteHakedisAsync(string hakedisId)
    {
        // Up to 500 linked metrajlar are fetched in one request.
        var path = $"/api/collections/metrajlar/records?filter=(hakedis_id='{hakedisId}')&perPage=500";
        var metrajlar = await _pb.GetAsync<PbListResult<MetrajRecord>>(path);
        if (metrajlar.Items != null && metrajlar.Items.Any())
        {
            // The patches run in parallel; the null serializes as JSON null, which clears the link
            // so GetUnusedMetrajlarAsync matches these metrajlar again.
            await Task.WhenAll(metrajlar.Items.Select(m => 
                _pb.PatchJsonAsync<object>($"/api/collections/metrajlar/records/{m.Id}", new { hakedis_id = (string)null })
            ));
        }

        await _pb.DeleteAsync($"/api/collections/hakedisler/records/{hakedisId}");

        // An error while removing the ledger entry reaches the caller, which is told the payment
        // is gone but its entry is not.
        try
        {
            var cariFilter = Uri.EscapeDataString($"(baglanti_id='{hakedisId}' && baglanti_tipi='hakedis')");
            // perPage=1 and fields=id keep the reply to one id, so only the first matching entry
            // is deleted.
            var cariPath = $"/api/collections/cari_hareketler/records?filter={cariFilter}&perPage=1&fields=id";
            var cariSearch = await _pb.GetAsync<PbListResult<PbRecordBase>>(cariPath);
            if (cariSearch.Items != null && cariSearch.Items.Any())
            {
                var hareketId = cariSearch.Items.First().Id;
                if (!string.IsNullOrEmpty(hareketId))
                {
                    await _pb.DeleteAsync($"/api/collections/cari_hareketler/records/{hareketId}");
                }
            }
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException($"Hakediş silindi, ancak cari hareketi silinemedi: {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Changes only kdv_ekle on one hakedis; the parsed reply is discarded.
    /// </summary>
    public async Task UpdateKdvDurumuAsync(string hakedisId, bool kdvEkle)
    {
        var patchBody = new { kdv_ekle = kdvEkle };
        await _pb.PatchJsonAsync<HakedisRecord>($"/api/collections/hakedisler/records/{hakedisId}", patchBody);
    }

    /// <summary>
    /// Sums tutar over every hakedis of one anlasma, asking the server for that field only. With
    /// tutar values 1000 and 250.5 the result is 1250.5; with no records it is 0.
    /// </summary>
    public async Task<double> GetTotalPaidForAnlasmaAsync(string anlasmaId)
    {
        double total = 0;
        int page = 1;
        const int perPage = 100;

        while (true)
        {
            var path = $"/api/collections/hakedisler/records?page={page}&perPage={perPage}&filter=(anlasma_id='{anlasmaId}')&fields=tutar";
            var res = await _pb.GetAsync<PbListResult<HakedisRecord>>(path);
            if (res.Items == null || res.Items.Count == 0) break;
            total += res.Items.Sum(x => x.Tutar);
            if (res.Items.Count < perPage) break;
            page++;
        }
        return total;
    }
}
