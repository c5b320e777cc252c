/*
 * Services that read and write the current-account collections through PocketBaseClient, one per
 * collection, each holding only the client. List methods build PocketBase filter expressions,
 * escape every inserted value with PbFilter.Escape, and fetch either through FetchAllItemsAsync or
 * through a manual page loop. Create, update and delete calls go to the records endpoint with
 * POST, PATCH and DELETE and require authentication. OdemeTahsilatService works with a
 * CariHareketService passed in by the caller to keep each payment and its movement linked both
 * ways. It creates the payment, then a movement pointing back to it, then patches the payment with
 * the movement id, and on deletion it removes the movement before the payment.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Valletor.App.Infrastructure.PocketBase;

// Filtre ifadesine yazılan değerlerdeki ters bölü ve tek tırnak kaçışlanır
internal static class PbFilter
{
    /// <summary>
    /// Backslashes are doubled before quotes are escaped; in the reverse order, the backslash added
    /// before a quote would be doubled again. For example, O'Neil becomes O\'Neil, and null becomes
    /// an empty string.
    /// </summary>
    public static string Escape(string? value) =>
        (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
}

// ============================================================================
// CARİ HESAP SERVICE
// ============================================================================
public sealed class CariHesapService
{
    private readonly PocketBaseClient _pb;

    public CariHesapService(PocketBaseClient pb)
    {
        _pb = pb;
    }

    // Proje bazında cari hesapları listele
    public async Task<List<CariHesapRecord>> ListByProjeAsync(string projeId, string? cariTipi = null)
    {
        // The project clause is parenthesised so that the optional type clause is joined to it
        // with &&.
        var filter = $"(proje_id='{PbFilter.Escape(projeId)}')";
        if (!string.IsNullOrEmpty(cariTipi))
        {
            filter += $" && cari_tipi='{PbFilter.Escape(cariTipi)}'";
        }
        
        // Every page is read; the client URL-encodes the filter.
        return await _pb.FetchAllItemsAsync<CariHesapRecord>(CariNames.CariHesaplar, filter: filter, expand: "proje_id", sort: "-created");
    }

    // Tek cari hesap getir
    public async Task<CariHesapRecord?> GetByIdAsync(string id)
    {
        // Any failure, whether the record is missing, the network fails or authorization is
        // refused, returns null, so callers cannot tell these cases apart.
        try
        {
            var path = $"/api/collections/{CariNames.CariHesaplar}/records/{id}?expand=proje_id";
            return await _pb.GetAsync<CariHesapRecord>(path, authRequired: true);
        }
        catch
        {
            return null;
        }
    }

    // Cari hesap ara
    public async Task<List<CariHesapRecord>> SearchAsync(string projeId, string searchText)
    {
        var search = PbFilter.Escape(searchText);
        // The ~ operator is PocketBase's contains match. The text is escaped once and reused for
        // the name, code and tax number, and any one of them matching returns the account.
        var filter = $"(proje_id='{PbFilter.Escape(projeId)}') && (cari_adi~'{search}' || cari_kodu~'{search}' || vergi_no~'{search}')";
        return await _pb.FetchAllItemsAsync<CariHesapRecord>(CariNames.CariHesaplar, filter: filter, sort: "cari_adi");
    }

    // Cari hesap oluştur
    public async Task<CariHesapRecord> CreateAsync(object data)
    {
        return await _pb.PostJsonAsync<CariHesapRecord>(
            $"/api/collections/{CariNames.CariHesaplar}/records",
            data,
            authRequired: true);
    }

    // Cari hesap güncelle
    public async Task<CariHesapRecord> UpdateAsync(string id, object data)
    {
        return await _pb.PatchJsonAsync<CariHesapRecord>(
            $"/api/collections/{CariNames.CariHesaplar}/records/{id}",
            data,
            authRequired: true);
    }

    // Cari hesap sil
    public async Task DeleteAsync(string id)
    {
        await _pb.DeleteAsync(
            $"/api/collections/{CariNames.CariHesaplar}/records/{id}",
            authRequired: true);
    }

    // Benzersiz cari kodu kontrolü
    public async Task<bool> IsCariKoduUniqueAsync(string projeId, string cariKodu, string? excludeId = null)
    {
        // When editing, excludeId leaves the record itself out. Saving account X with its own
        // unchanged code therefore finds no rows and reports the code as unique.
        var filter = $"(proje_id='{PbFilter.Escape(projeId)}') && cari_kodu='{PbFilter.Escape(cariKodu)}'";
        if (!string.IsNullOrEmpty(excludeId))
            filter += $" && id!='{PbFilter.Escape(excludeId)}'";

        // GetAsync is called directly here, so the filter is encoded by this method. fields=id
        // keeps the response small, and only whether the first page is empty matters.
        filter = Uri.EscapeDataString(filter);
        var path = $"/api/collections/{CariNames.CariHesaplar}/records?filter={filter}&fields=id";
        var result = await _pb.GetAsync<PbListResult<CariHesapRecord>>(path, authRequired: true);
        return result.Items == null || result.Items.Count == 0;
    }
}

// ============================================================================
// CARİ HAREKET SERVICE
// ============================================================================
public sealed class CariHareketService
{
    private readonly PocketBaseClient _pb;

    public CariHareketService(PocketBaseClient pb)
    {
        _pb = pb;
    }

    // Cariye ait tüm hareketleri listele
    public async Task<List<CariHareketRecord>> ListByCariAsync(string cariId, DateTime? baslangic = null, DateTime? bitis = null)
    {
        var filter = $"(cari_id='{PbFilter.Escape(cariId)}')";
        if (baslangic.HasValue)
        {
            // Both bounds are formatted as yyyy-MM-dd and compared against the stored evrak_tarihi
            // value. Either bound may be left out, which leaves that side open.
            filter += $" && evrak_tarihi>='{baslangic.Value:yyyy-MM-dd}'";
        }
        if (bitis.HasValue)
        {
            filter += $" && evrak_tarihi<='{bitis.Value:yyyy-MM-dd}'";
        }
        
        var encodedFilter = Uri.EscapeDataString(filter);
        var path = $"/api/collections/{CariNames.CariHareketler}/records?filter={encodedFilter}&sort=evrak_tarihi&expand=cari_id,cek_senet_id,kullanici_id";
        
        // PocketBase pagination handling:
        // If we need more than 500 records, we need to paginate
        var allItems = new List<CariHareketRecord>();
        var page = 1;
        var perPage = 500;
        
        // The loop stops on an empty page or on a short page. With 1000 matching movements, pages
        // one and two are full and a third request returns nothing, which ends the loop.
        while (true)
        {
            var pagedPath = $"{path}&page={page}&perPage={perPage}";
            var result = await _pb.GetAsync<PbListResult<CariHareketRecord>>(pagedPath, authRequired: true);
            
            if (result.Items == null || result.Items.Count == 0)
                break;
                
            allItems.AddRange(result.Items);
            
            // If we got fewer items than requested, we're on the last page
            if (result.Items.Count < perPage)
                break;
                
            page++;
        }
        
        return allItems;
    }

    // Projeye ait tüm hareketleri listele (tüm cariler)
    public async Task<List<CariHareketRecord>> ListByProjeAsync(string projeId)
    {
        // Newest document dates come first here, while ListByCariAsync sorts oldest first. No
        // relations are expanded, so VadeTarihiDisplay cannot fall back to a cheque.
        var filter = $"(proje_id='{PbFilter.Escape(projeId)}')";
        // Every page is read, as ListByCariAsync does; the client URL-encodes the filter.
        return await _pb.FetchAllItemsAsync<CariHareketRecord>(CariNames.CariHareketler, filter: filter, sort: "-evrak_tarihi");
    }

    // Cari hareket oluştur
    public async Task<CariHareketRecord> CreateAsync(object data)
    {
        return await _pb.PostJsonAsync<CariHareketRecord>(
            $"/api/collections/{CariNames.CariHareketler}/records",
            data,
            authRequired: true);
    }

    // Cari hareket güncelle
    public async Task<CariHareketRecord> UpdateAsync(string id, object data)
    {
        return await _pb.PatchJsonAsync<CariHareketRecord>(
            $"/api/collections/{CariNames.CariHareketler}/records/{id}",
            data,
            authRequired: true);
    }

    // Cari hareket sil
    public async Task DeleteAsync(string id)
    {
        await _pb.DeleteAsync(
            $"/api/collections/{CariNames.CariHareketler}/records/{id}",
            authRequired: true);
    }

    // Ödeme durumunu güncelle
    public async Task UpdateOdemeDurumuAsync(string id, string odemeDurumu, decimal odenenTutar)
    {
        // Only these two fields are sent, so the movement's other fields keep their stored values.
        // The returned record is discarded.
        var data = new
        {
            odeme_durumu = odemeDurumu,
            odenen_tutar = odenenTutar
        };
        
        await _pb.PatchJsonAsync<CariHareketRecord>(
            $"/api/collections/{CariNames.CariHareketler}/records/{id}",
            data,
            authRequired: true);
    }
}

// ============================================================================
// ÖDEME/TAHSİLAT SERVICE
// ============================================================================
public sealed class OdemeTahsilatService
{
    private readonly PocketBaseClient _pb;

    public OdemeTahsilatService(PocketBaseClient pb)
    {
        _pb = pb;
    }

    // Cariye ait ödeme/tahsilatları listele
    public async Task<List<OdemeTahsilatRecord>> ListByCariAsync(string cariId)
    {
        var filter = $"(cari_id='{PbFilter.Escape(cariId)}')";
        return await _pb.FetchAllItemsAsync<OdemeTahsilatRecord>(CariNames.OdemeTahsilat, filter: filter, expand: "cari_id,cek_senet_id,hareket_id,kullanici_id", sort: "-islem_tarihi");
    }

    // Ödeme/Tahsilat oluştur
    public async Task<OdemeTahsilatRecord> CreateAsync(object data)
    {
        return await _pb.PostJsonAsync<OdemeTahsilatRecord>(
            $"/api/collections/{CariNames.OdemeTahsilat}/records",
            data,
            authRequired: true);
    }

    // Ödeme/Tahsilat güncelle
    public async Task<OdemeTahsilatRecord> UpdateAsync(string id, object data)
    {
        return await _pb.PatchJsonAsync<OdemeTahsilatRecord>(
            $"/api/collections/{CariNames.OdemeTahsilat}/records/{id}",
            data,
            authRequired: true);
    }

    // Ödeme/Tahsilat sil
    public async Task DeleteAsync(string id)
    {
        await _pb.DeleteAsync(
            $"/api/collections/{CariNames.OdemeTahsilat}/records/{id}",
            authRequired: true);
    }

    public string BuildFileUrl(OdemeTahsilatRecord rec, string fileName)
    {
        // A blank file name or a record without a CollectionId yields an empty string instead of a
        // URL.
        if (string.IsNullOrWhiteSpace(fileName) || string.IsNullOrWhiteSpace(rec.CollectionId))
            return "";

        return $"{_pb.BaseUrl}/api/files/{rec.CollectionId}/{rec.Id}/{fileName}";
    }

    // Ödeme/Tahsilat oluştur VE cari hareket oluştur (ilişkilendir)
    public async Task<OdemeTahsilatRecord> CreateWithHareketAsync(OdemeTahsilatRecord odeme, CariHareketService hareketService, Windows.Storage.StorageFile? file = null)
    {
        OdemeTahsilatRecord created;
        // With a file, fields go as multipart form values, and the amount is formatted in the
        // invariant culture so that 1234.5 is sent as "1234.5" rather than "1234,5". Optional text
        // fields are sent as empty strings, and cek_senet_id is sent only when it is set.
        if (file != null)
        {
            var fields = new Dictionary<string, string>();
            fields["cari_id"] = odeme.CariId;
            fields["proje_id"] = odeme.ProjeId ?? "";
            fields["islem_tipi"] = odeme.IslemTipi;
            fields["odeme_yontemi"] = odeme.OdemeYontemi;
            fields["tutar"] = odeme.Tutar.ToString(System.Globalization.CultureInfo.InvariantCulture);
            fields["islem_tarihi"] = odeme.IslemTarihi;
            fields["aciklama"] = odeme.Aciklama ?? "";
            fields["banka_hesabi"] = odeme.BankaHesabi ?? "";
            fields["referans_no"] = odeme.ReferansNo ?? "";
            fields["kullanici_id"] = odeme.KullaniciId ?? "";
            if (odeme.CekSenetId != null) fields["cek_senet_id"] = odeme.CekSenetId;

            created = await _pb.PostMultipartAsync<OdemeTahsilatRecord>(
                $"/api/collections/{CariNames.OdemeTahsilat}/records",
                fields,
                file,
                "dosyalar",
                authRequired: true);
        }
        else
        {
            // Without a file, the whole record object is serialized as JSON.
            created = await CreateAsync(odeme);
        }

        // 2. Cari hareket oluştur
        var hareket = new CariHareketRecord
        {
            CariId = created.CariId,
            ProjeId = created.ProjeId ?? string.Empty,
            // Muhasebe kayıt türünden bağımsız, cari yöne göre:
            // ODEME => Cari BORC (işverenden para çıkıyor)
            // TAHSILAT => Cari ALACAK (işverene para giriyor)
            HareketTipi = created.IslemTipi == "ODEME" ? "BORC" : "ALACAK",
            EvrakTipi = created.IslemTipi, // ODEME veya TAHSILAT
            EvrakNo = string.IsNullOrEmpty(created.ReferansNo) ? $"OD-{created.Id?.Substring(0, 8)}" : created.ReferansNo,
            EvrakTarihi = created.IslemTarihi,
            Aciklama = string.IsNullOrEmpty(created.Aciklama) ? $"{created.IslemTipi} - {created.OdemeYontemi}" : created.Aciklama,
            Tutar = created.Tutar,
            NetTutar = created.Tutar,
            // Otomatik oluşturulan kaynakları işaretle:
            // - Hareket listesinde düzenleme/silme kapatılır
            // - Bu kaynağın kendisi (ödeme/tahsilat) düzenlenir, hareket otomatik güncellenir
            BaglantiId = created.Id,
            BaglantiTipi = "odeme"
        };

        // If this call throws, the payment created above stays without a hareket_id. If the later
        // patch throws instead, the movement exists and points back to the payment only through
        // BaglantiId.
        var hareketCreated = await hareketService.CreateAsync(hareket);

        // 3. Ödeme/Tahsilat'ı hareketle ilişkilendir
        var updateData = new
        {
            hareket_id = hareketCreated.Id
        };
        
        // The server record gets the movement id first, and the returned object is updated locally
        // afterwards, so the caller sees the same link without fetching again.
        await UpdateAsync(created.Id!, updateData);

        // Sonucu birleştir
        created.HareketId = hareketCreated.Id;

        return created;
    }

    // Ödeme/Tahsilat sil VE ilişkili cari hareketi sil
    public async Task DeleteWithHareketAsync(string id, CariHareketService hareketService)
    {
        // 1. Önce ödeme/tahsilat kaydını getir (hareket_id lazım)
        var filter = Uri.EscapeDataString($"id='{PbFilter.Escape(id)}'");
        var path = $"/api/collections/{CariNames.OdemeTahsilat}/records?filter={filter}";
        // The record is fetched with a list filter on id. If nothing matches, odeme is null, no
        // movement is deleted, and the payment delete below still runs.
        var result = await _pb.GetAsync<PbListResult<OdemeTahsilatRecord>>(path, authRequired: true);
        
        var odeme = result.Items?.FirstOrDefault();
        
        // 2. İlişkili hareketi sil (varsa)
        if (odeme != null && !string.IsNullOrEmpty(odeme.HareketId))
        {
            try
            {
                // The movement is deleted before the payment, and any failure here is ignored so
                // that the payment itself is still removed.
                await hareketService.DeleteAsync(odeme.HareketId);
            }
            catch
            {
                // Hareket bulunamadı veya silinemedi, yine de ödemeyi siliyoruz
            }
        }
        
        // 3. Ödeme/Tahsilat kaydını sil
        await DeleteAsync(id);
    }
}
