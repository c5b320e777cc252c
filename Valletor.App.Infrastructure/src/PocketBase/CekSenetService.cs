/*
 * Wraps PocketBase REST calls for the cek_senet collection and keeps linked cari hareket records
 * in step when a cheque or note is created, has its status changed, is edited or is deleted. The
 * CariHareketService is passed into each method that needs it rather than held as a field. Linked
 * movements are found by listing all movements of the record's cari and matching BaglantiId with
 * BaglantiTipi "cek_senet", or CekSenetId. Filters are built by string interpolation, with Esc
 * applied to caller values.
 */
using System.Text.Json;
using Windows.Storage;

namespace Valletor.App.Infrastructure.PocketBase;

public sealed class CekSenetService
{
    private readonly PocketBaseClient _pb;
    public CekSenetService(PocketBaseClient pb) => _pb = pb;

    /// <summary>
    /// Escapes single quotes so a value can sit inside a quoted filter literal, and turns null into
    /// an empty string; for example O'Neil becomes O\'Neil.
    /// </summary>
    private static string Esc(string? value) => (value ?? "").Replace("'", "\\'");

    public async Task<List<CekSenetRecord>> ListByCariAsync(string cariId, string? durum = null)
    {
        // The durum clause is added only when durum is non-empty, so null or "" lists every
        // status; cariId "abc" with durum "PORTFOY" gives (cari_id='abc') && durum='PORTFOY'.
        var filter = $"(cari_id='{Esc(cariId)}')";
        if (!string.IsNullOrEmpty(durum))
            filter += $" && durum='{Esc(durum)}'";
        // FetchAllItemsAsync URL-encodes the whole filter and reads every page.
        return await _pb.FetchAllItemsAsync<CekSenetRecord>("cek_senet", filter: filter, expand: "cari_id,proje_id", sort: "vade_tarihi");
    }

    public async Task<List<CekSenetRecord>> ListVadeYaklasanlar(string projeId, int gunSayisi = 7)
    {
        // The cutoff is the local date plus gunSayisi days, date part only, and there is no lower
        // bound, so already overdue items in PORTFOY or CIRO_EDILDI also match.
        var tarih = DateTime.Now.AddDays(gunSayisi).ToString("yyyy-MM-dd");
        var filter = $"(proje_id='{Esc(projeId)}') && vade_tarihi<='{tarih}' && (durum='PORTFOY' || durum='CIRO_EDILDI')";
        // Unlike ListByCariAsync, the URL is built here and sent as one GET with no paging
        // parameters, so only the page the server returns first is read.
        var encodedFilter = Uri.EscapeDataString(filter);
        var path = $"/api/collections/cek_senet/records?filter={encodedFilter}&sort=vade_tarihi&expand=cari_id";
        var res = await _pb.GetAsync<PbListResult<CekSenetRecord>>(path, true);
        // A null Items list becomes an empty list.
        return res.Items ?? new List<CekSenetRecord>();
    }

    public async Task<CekSenetRecord?> CreateAsync(object data)
    {
        return await _pb.PostJsonAsync<CekSenetRecord>(
            "/api/collections/cek_senet/records", data, authRequired: true);
    }

    /// <summary>
    /// Without a file the whole record is posted as JSON; with a file the fields go as multipart
    /// strings and the file goes under "dosya".
    /// </summary>
    public async Task<CekSenetRecord?> CreateWithFileAsync(CekSenetRecord record, StorageFile? file)
    {
        if (file == null)
            return await CreateAsync(record);

        // On the multipart path durum is always set to PORTFOY whatever record.Durum holds, null
        // optional text is sent as "", and tutar uses the invariant culture so the decimal
        // separator is "." in any locale.
        var fields = new Dictionary<string, string?>
        {
            ["cari_id"]        = record.CariId,
            ["proje_id"]       = record.ProjeId ?? "",
            ["evrak_tipi"]     = record.EvrakTipi,
            ["islem_yonu"]     = record.IslemYonu,
            ["cek_senet_no"]   = record.CekSenetNo ?? "",
            ["banka"]          = record.Banka ?? "",
            ["sube"]           = record.Sube ?? "",
            ["keside_eden"]    = record.KesideEden ?? "",
            ["aciklama"]       = record.Aciklama ?? "",
            ["tutar"]          = record.Tutar.ToString(System.Globalization.CultureInfo.InvariantCulture),
            ["duzenlenme_tarihi"] = record.DuzenlenmeTarihi ?? "",
            ["vade_tarihi"]       = record.VadeTarihi ?? "",
            ["durum"]             = "PORTFOY",
        };

        return await _pb.PostMultipartAsync<CekSenetRecord>(
            "/api/collections/cek_senet/records",
            fields, file, "dosya", authRequired: true);
    }

    public async Task<CekSenetRecord?> CreateWithFileAndHareketAsync(
        CekSenetRecord record,
        CariHareketService hareketService,
        StorageFile? file)
    {
        // The entry movement takes its direction from IslemYonu: a value starting with MUSTERI
        // gives ALACAK and TAHSILAT, any other gives BORC and ODEME. VadeTarihi falls back to the
        // input record when the server returns none. Both BaglantiId and CekSenetId hold the new
        // id, which is what lets UpdateStatusWithHareketAsync keep this movement when it removes
        // status movements.
        var created = await CreateWithFileAsync(record, file);

        // Automatically register a linked cari hareket for the cheque/note
        var cariHareket = new CariHareketRecord
        {
            CariId = created.CariId,
            ProjeId = created.ProjeId ?? string.Empty,
            HareketTipi = created.IslemYonu.StartsWith("MUSTERI") ? "ALACAK" : "BORC",
            EvrakTipi = created.IslemYonu.StartsWith("MUSTERI") ? "TAHSILAT" : "ODEME",
            EvrakNo = created.CekSenetNo,
            EvrakTarihi = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            VadeTarihi = !string.IsNullOrEmpty(created.VadeTarihi) ? created.VadeTarihi : record.VadeTarihi,
            Aciklama = $"{created.EvrakTipi} Girişi - {created.Aciklama}",
            Tutar = created.Tutar,
            NetTutar = created.Tutar,
            BaglantiId = created.Id,
            BaglantiTipi = "cek_senet",
            CekSenetId = created.Id,
            KullaniciId = _pb.CurrentUserId,
        };

        // After the delete the original exception is rethrown, so the caller still sees the
        // hareket failure; if the delete itself throws, that exception propagates instead.
        try
        {
            await hareketService.CreateAsync(cariHareket);
        }
        catch (Exception)
        {
            // Rollback check/senet creation if hareket fails
            await DeleteAsync(created.Id);
            throw;
        }

        return created;
    }

    public async Task<CekSenetRecord?> UpdateAsync(string id, object data)
    {
        return await _pb.PatchJsonAsync<CekSenetRecord>(
            $"/api/collections/cek_senet/records/{id}", data, authRequired: true);
    }

    public async Task DeleteAsync(string id)
    {
        await _pb.DeleteAsync($"/api/collections/cek_senet/records/{id}", authRequired: true);
    }

    public async Task DeleteWithHareketAsync(string id, CariHareketService hareketService)
    {
        // First delete the linked hareket
        try
        {
            // Failures in this lookup or in the movement delete are swallowed by the catch below,
            // while the cheque delete after it sits outside the try, so its failures reach the
            // caller.
            var cekSenet = await _pb.GetAsync<CekSenetRecord>($"/api/collections/cek_senet/records/{id}", authRequired: true);
            if (cekSenet != null)
            {
                var hareketler = await hareketService.ListByCariAsync(cekSenet.CariId);
                // Only the first matching movement is deleted.
                var link = hareketler.FirstOrDefault(h => h.BaglantiId == id && h.BaglantiTipi == "cek_senet");
                if (link != null)
                {
                    await hareketService.DeleteAsync(link.Id);
                }
            }
        }
        catch { /* proceed to delete regardless if hareket cleanup fails */ }

        await DeleteAsync(id);
    }

    public async Task UpdateDurumAsync(string id, string durum, DateTime? tahsilOdemeTarihi = null)
    {
        // A collection or payment time is sent as local time in "yyyy-MM-dd HH:mm:ss" format; for
        // other statuses the date property is null.
        var data = new
        {
            durum,
            ciro_kesen_tahsil_odeme_tarihi = tahsilOdemeTarihi?.ToString("yyyy-MM-dd HH:mm:ss")
        };
        await _pb.PatchJsonAsync<CekSenetRecord>(
            $"/api/collections/cek_senet/records/{id}", data, authRequired: true);
    }

    /// <summary>
    /// The status is patched first, then linked movements are adjusted, and the record is reloaded
    /// last, so the returned record reflects the new status.
    /// </summary>
    public async Task<CekSenetRecord?> UpdateStatusWithHareketAsync(
        string id,
        string newStatus,
        CekSenetRecord cekSenet,
        CariHareketService hareketService)
    {
        // 1) If Tahsil edildi / Ödendi → update durum + register a cari hareket
        await UpdateDurumAsync(id, newStatus,
            (newStatus == "TAHSIL_EDILDI" || newStatus == "ODENDI") ? DateTime.Now : null);

        // The creation movement also carries BaglantiId == id and BaglantiTipi "cek_senet", so a
        // cheque created through CreateWithFileAndHareketAsync already counts as existing here and
        // no second movement is added.
        if (newStatus == "TAHSIL_EDILDI" || newStatus == "ODENDI")
        {
            // Check if an auto-hareket was already registered for this cek
            var hareketler = await hareketService.ListByCariAsync(cekSenet.CariId);
            var existing = hareketler.FirstOrDefault(h => h.BaglantiId == id && h.BaglantiTipi == "cek_senet");
            if (existing == null)
            {
                // Register an automatic cari hareket
                var cariHareket = new CariHareketRecord
                {
                    CariId = cekSenet.CariId,
                    ProjeId = cekSenet.ProjeId,
                    HareketTipi = (cekSenet.IslemYonu == "MUSTERI_CEKI" || cekSenet.IslemYonu == "MUSTERI_SENEDI") ? "ALACAK" : "BORC",
                    EvrakTipi = (cekSenet.IslemYonu == "MUSTERI_CEKI" || cekSenet.IslemYonu == "MUSTERI_SENEDI") ? "TAHSILAT" : "ODEME",
                    EvrakNo = cekSenet.CekSenetNo,
                    EvrakTarihi = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    Aciklama = $"{cekSenet.EvrakTipi} {newStatus} - {cekSenet.Banka}",
                    Tutar = cekSenet.Tutar,
                    NetTutar = cekSenet.Tutar,
                    BaglantiId = id,
                    BaglantiTipi = "cek_senet",
                };
                await hareketService.CreateAsync(cariHareket);
            }
        }
        else if (newStatus == "PORTFOY" || newStatus == "IADE")
        {
            // Revert the automatic hareket if status is changed back; the entry movement made at
            // creation (it carries cek_senet_id) stays.
            var hareketler = await hareketService.ListByCariAsync(cekSenet.CariId);
            // For example, a movement with BaglantiId == id and CekSenetId null is deleted, while
            // one with CekSenetId == id is kept. Statuses other than the four named here change no
            // movements.
            var existing = hareketler.FirstOrDefault(h => h.BaglantiId == id && h.BaglantiTipi == "cek_senet" && h.CekSenetId != id);
            if (existing != null)
            {
                await hareketService.DeleteAsync(existing.Id);
            }
        }

        // 2) Re-load updated record
        var filter = Uri.EscapeDataString($"id='{Esc(id)}'");
        var path = $"/api/collections/cek_senet/records?filter={filter}&expand=cari_id,proje_id";
        // The reload goes through a list filter on id so the cari and project expansions are
        // applied. If no item comes back, the caller's cekSenet is returned, and it still holds
        // the old status.
        var res = await _pb.GetAsync<PbListResult<CekSenetRecord>>(path, authRequired: true);
        return res.Items?.FirstOrDefault() ?? cekSenet;
    }

    /// <summary>
    /// Returns "" when fileName or CollectionId is blank; otherwise it joins BaseUrl, collection
    /// id, record id and file name into a file path.
    /// </summary>
    public string BuildFileUrl(CekSenetRecord rec, string fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName) || string.IsNullOrWhiteSpace(rec.CollectionId))
            return "";
        return $"{_pb.BaseUrl}/api/files/{rec.CollectionId}/{rec.Id}/{fileName}";
    }

    /// <summary>
    /// cari_id, proje_id and durum are not sent on either path, so an edit never changes them.
    /// Afterwards the one linked movement found is rewritten to match the new amount, number and
    /// due date.
    /// </summary>
    public async Task<CekSenetRecord?> UpdateWithFileAndHareketAsync(
        CekSenetRecord record,
        CariHareketService hareketService,
        StorageFile? file)
    {
        CekSenetRecord updated;
        if (file != null)
        {
            var fields = new Dictionary<string, string?>
            {
                ["cek_senet_no"]      = record.CekSenetNo ?? "",
                ["banka"]             = record.Banka ?? "",
                ["sube"]              = record.Sube ?? "",
                ["keside_eden"]       = record.KesideEden ?? "",
                ["aciklama"]          = record.Aciklama ?? "",
                ["tutar"]             = record.Tutar.ToString(System.Globalization.CultureInfo.InvariantCulture),
                ["duzenlenme_tarihi"] = record.DuzenlenmeTarihi ?? "",
                ["vade_tarihi"]       = record.VadeTarihi ?? "",
                ["evrak_tipi"]        = record.EvrakTipi,
                ["islem_yonu"]        = record.IslemYonu,
            };
            updated = await _pb.UpdateMultipartAsync<CekSenetRecord>(
                $"/api/collections/cek_senet/records/{record.Id}",
                fields, file, "dosya", authRequired: true)!;
        }
        else
        {
            // On this JSON path tutar is also sent as an invariant-culture string, not as a
            // number.
            var data = new
            {
                cek_senet_no      = record.CekSenetNo ?? "",
                banka             = record.Banka ?? "",
                sube              = record.Sube ?? "",
                keside_eden       = record.KesideEden ?? "",
                aciklama          = record.Aciklama ?? "",
                tutar             = record.Tutar.ToString(System.Globalization.CultureInfo.InvariantCulture),
                duzenlenme_tarihi = record.DuzenlenmeTarihi ?? "",
                vade_tarihi       = record.VadeTarihi ?? "",
                evrak_tipi        = record.EvrakTipi,
                islem_yonu        = record.IslemYonu,
            };
            updated = await _pb.PatchJsonAsync<CekSenetRecord>(
                $"/api/collections/cek_senet/records/{record.Id}",
                data, authRequired: true)!;
        }

        // Sync the auto-linked cari hareket
        var hareketler = await hareketService.ListByCariAsync(updated.CariId);
        // This matches either a status movement or the creation movement, which carries
        // CekSenetId. Only the first match in list order is updated.
        var linked = hareketler.FirstOrDefault(h => (h.BaglantiId == updated.Id && h.BaglantiTipi == "cek_senet") || h.CekSenetId == updated.Id);
        if (linked != null)
        {
            // hareket_tipi and evrak_tipi follow updated.CanBeCollected, and aciklama is rebuilt
            // with the same "Girişi" wording used at creation.
            var req = new
            {
                evrak_no = updated.CekSenetNo,
                vade_tarihi = updated.VadeTarihi,
                tutar = updated.Tutar,
                net_tutar = updated.Tutar,
                aciklama = $"{updated.EvrakTipi} Girişi - {updated.Aciklama}",
                cek_senet_id = updated.Id,
                hareket_tipi = updated.CanBeCollected ? "ALACAK" : "BORC",
                evrak_tipi = updated.CanBeCollected ? "TAHSILAT" : "ODEME",
            };
            // When no linked movement is found, nothing is created in its place.
            await hareketService.UpdateAsync(linked.Id, req);
        }

        return updated;
    }
}
