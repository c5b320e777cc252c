/*
 * Moves records from several source collections (hakedis, machine work, material receipts,
 * subcontractors) into the account and account-movement collections through PocketBase REST calls.
 * Each migration loop skips source records that already have a linked movement. For the rest it
 * resolves or creates the counterparty account through GetOrCreateCariHesapAsync, then posts a
 * movement that carries the source record's id in baglanti_id. After the hakedis, machine and
 * material loops, SyncDeletedRecordsAsync deletes movements whose source record is gone. Failures
 * are collected per record into a MigrationResultDto, so one bad record does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace Valletor.App.Infrastructure.PocketBase
{
    /// <summary>
    /// Its only state is the three injected collaborators. The account lookup cache is a dictionary
    /// created inside each migration call and passed down, so separate calls never share cached
    /// accounts.
    /// </summary>
    public sealed class CariEntegrasyonServisi
    {
        /// <summary>
        /// Shared REST client used for every read, create, patch and delete in this class; each
        /// request is sent with authRequired set.
        /// </summary>
        private readonly PocketBaseClient _pb;
        /// <summary>
        /// Asked for a new account code only when no existing account is found, so codes are not
        /// generated for lookups that succeed.
        /// </summary>
        private readonly CariKodGenerator _cariKodGen;
        /// <summary>
        /// Supplies the KDV, stopaj and net amount calculations used by the single-record movement
        /// builders and the material migration.
        /// </summary>
        private readonly CariHesaplamaServisi _hesaplama;

        public CariEntegrasyonServisi(PocketBaseClient pb, CariKodGenerator cariKodGen, CariHesaplamaServisi hesaplama)
        {
            _pb = pb;
            _cariKodGen = cariKodGen;
            _hesaplama = hesaplama;
        }

        /// <summary>
        /// Null becomes an empty string, and each single quote is prefixed with a backslash so the
        /// value can sit inside a single-quoted PocketBase filter literal; for example O'Neil
        /// becomes O\'Neil.
        /// </summary>
        private static string FilterDegeri(string? value)
        {
            return (value ?? string.Empty).Replace("'", "\\'");
        }

        // ID tabanlı, hızlı ve güvenilir cari hesap eşleştirme
        public async Task<CariHesapRecord> GetOrCreateCariHesapAsync(
            string cariAdi,
            string cariTipi,
            string projeId,
            string? telefon = null,
            string? vergiNo = null,
            string? vergiDairesi = null,
            Dictionary<string, CariHesapRecord>? localCache = null,
            string? baglantiId = null,   // Kaynak kaydın ID'si
            string? baglantiTipi = null) // Kaynak kaydın tipi (taseron vs)
        {
            // Trimming first means the cache key and the stored cari_adi never differ only by
            // surrounding spaces.
            cariAdi = cariAdi.Trim();
            
            // Cache Anahtarı: Ya ID'ye göre, ya da Ada göre yapılandırılır
            string cacheKey;
            if (!string.IsNullOrEmpty(baglantiId))
            {
                // With baglantiId "abc" and baglantiTipi "taseron" the key is "ID_abc_taseron", so
                // the same source record resolves to one cache entry whatever name it carries.
                cacheKey = $"ID_{baglantiId}_{baglantiTipi}";
            }
            else
            {
                // Without a link id the key is built from project, type and the lower-cased name,
                // e.g. "p1_TASERON_acme insaat"; differently cased spellings of a name share this
                // key.
                cacheKey = $"{projeId}_{cariTipi}_{cariAdi.ToLowerInvariant()}";
            }

            // 1. Cache Kontrol
            if (localCache != null && localCache.TryGetValue(cacheKey, out var cachedCari))
            {
                // A cache hit returns before any request is sent, which is what keeps repeated
                // counterparties in a migration loop down to one lookup.
                return cachedCari;
            }

            // 2. Veritabanı Kontrolü (Önce ID ile, sonra Ad ile)
            if (!string.IsNullOrEmpty(baglantiId) && !string.IsNullOrEmpty(baglantiTipi))
            {
                 // ID ile eşleşen cari varsa getir (Bu en garantisidir)
                 try {
                     // Only reached when both link id and link type are non-empty; any exception
                     // in this block is swallowed, so a failed id lookup falls through to the name
                     // lookup instead of aborting.
                     var filterId = Uri.EscapeDataString($"(baglanti_id='{FilterDegeri(baglantiId)}' && baglanti_tipi='{FilterDegeri(baglantiTipi)}')");
                     var pathById = $"/api/collections/{CariNames.CariHesaplar}/records?filter={filterId}&perPage=1";
                     // perPage=1 asks for at most one match; when several accounts share the link,
                     // the first returned is used.
                     var resById = await _pb.GetAsync<PbListResult<CariHesapRecord>>(pathById, authRequired: true);
                     
                     if (resById.Items != null && resById.Items.Count > 0)
                     {
                         var found = resById.Items[0];
                         // TryAdd leaves an existing entry for the key untouched rather than
                         // replacing it.
                         localCache?.TryAdd(cacheKey, found);
                         return found;
                     }
                 } catch { }
            }

            // Ada göre arama (Eski verilerle geriye dönük uyumluluk veya ID'si olmayanlar için)
            var escapedName = FilterDegeri(cariAdi);
            // The name filter checks only cari_adi and proje_id, not cari_tipi, so an account of
            // another type with the same name in the same project is returned as the match.
            var filter = $"(cari_adi='{escapedName}') && proje_id='{FilterDegeri(projeId)}'";
            
            // Errors here reach the caller, so a network failure never creates a second account.
            var escaped = Uri.EscapeDataString(filter);
            var path = $"/api/collections/{CariNames.CariHesaplar}/records?filter={escaped}&perPage=1";
            // Unlike the id lookup, this request is not wrapped in a try, so its exceptions
            // propagate out of the method.
            var res = await _pb.GetAsync<PbListResult<CariHesapRecord>>(path, authRequired: true);

            if (res.Items != null && res.Items.Count > 0)
            {
                var existing = res.Items[0];
                localCache?.TryAdd(cacheKey, existing);
                return existing; 
            }

            // 3. Hesap Yoksa Oluştur
            var cariKodu = await _cariKodGen.GenerateCariKoduAsync(projeId, cariTipi);
            
            // Null optional fields are sent as empty strings, and the link fields are stored so
            // later id-based lookups for the same source record find this account.
            var body = new
            {
                proje_id = projeId,
                cari_kodu = cariKodu,
                cari_adi = cariAdi,
                cari_tipi = cariTipi, // TASERON, TEDARIKCI
                telefon = telefon ?? "",
                vergi_no = vergiNo ?? "",
                vergi_dairesi = vergiDairesi ?? "",
                aktif = true,
                baglanti_id = baglantiId ?? "", 
                baglanti_tipi = baglantiTipi ?? ""
            };
            
            // The created record returned by the server, including its new id, is what the caller
            // receives and what gets cached.
            var created = await _pb.PostJsonAsync<CariHesapRecord>(
                $"/api/collections/{CariNames.CariHesaplar}/records", 
                body, 
                authRequired: true);
                
            // Caching the new account lets later records in the same loop reuse it instead of
            // finding it again by name.
            localCache?.TryAdd(cacheKey, created);
            return created;
        }

        /// <summary>
        /// Does not check for an existing link itself; MigrateHakedisler calls
        /// IsBaglantiExistsAsync before calling this.
        /// </summary>
        public async Task CreateHareketFromHakedisAsync(
            string hakedisId,
            string cariId,
            string projeId,
            decimal tutar,
            decimal? stopajOran = null,
            decimal? kdvOran = null,
            decimal? digerKesintiler = null,
            string? evrakNo = null,
            DateTime? evrakTarihi = null)
        {
            // Net tutar hesapla
            var net = _hesaplama.HesaplaNetTutar(
                tutar: tutar,
                kdvOran: kdvOran ?? 0,
                stopajOran: stopajOran ?? 0,
                digerKesintiler: digerKesintiler ?? 0);

            // Cari hesap hareketi oluştur (BORÇLU - Taşeron alacaklı oluyor)
            var body = new
            {
                cari_id = cariId,
                proje_id = projeId,
                hareket_tipi = "ALACAK",
                evrak_tipi = "HAKEDIS",
                evrak_no = evrakNo ?? "",
                evrak_tarihi = (evrakTarihi ?? DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss"),
                aciklama = "Hakediş'ten otomatik oluşturuldu",
                tutar = tutar,
                kdv_oran = kdvOran ?? 0,
                kdv_tutar = _hesaplama.HesaplaKdvTutar(tutar, kdvOran ?? 0),
                stopaj_oran = stopajOran ?? 0,
                stopaj_tutar = _hesaplama.HesaplaStopajTutar(tutar, stopajOran ?? 0),
                diger_kesintiler = digerKesintiler ?? 0,
                net_tutar = net,
                odeme_durumu = "ODENMEDI",
                odenen_tutar = 0,
                baglanti_id = hakedisId,
                baglanti_tipi = "hakedis"
            };

            // The response is not used; any request error propagates to the caller, which in
            // MigrateHakedisler records it as a failed hakedis.
            await _pb.PostJsonAsync<CariHareketRecord>(
                $"/api/collections/{CariNames.CariHareketler}/records",
                body,
                authRequired: true);
        }

        /// <summary>
        /// Resolves the supplier by name only, with no cache and no link id, then posts one FATURA
        /// movement linked to the material entry id.
        /// </summary>
        public async Task CreateHareketFromMalzemeAsync(
            string malzemeGirisId,
            string tedarikciAdi,
            string projeId,
            decimal miktar,
            decimal birimFiyat,
            decimal? kdvOran = null,
            decimal? stopajOran = null,
            string? irsaliyeNo = null,
            DateTime? tarih = null)
        {
            // Cari hesap oluştur/bul - Tedarikçi (TEDARIKCI)
            var cariHesap = await GetOrCreateCariHesapAsync(tedarikciAdi, "TEDARIKCI", projeId);

            // The base amount is quantity times unit price, e.g. 10 × 25.50 = 255.00; KDV and
            // stopaj are both computed from this same base.
            var matrah = miktar * birimFiyat;
            // Called with three positional arguments, so no digerKesintiler value is passed here,
            // and the body below sends diger_kesintiler as 0.
            var net = _hesaplama.HesaplaNetTutar(matrah, kdvOran ?? 0, stopajOran ?? 0);
            var kdv = _hesaplama.HesaplaKdvTutar(matrah, kdvOran ?? 0);
            var stopaj = _hesaplama.HesaplaStopajTutar(matrah, stopajOran ?? 0);

            // Cari hesap hareketi oluştur (BORÇLU - Tedarikçiye borçlanıyoruz)
            var body = new
            {
                cari_id = cariHesap.Id,
                proje_id = projeId,
                hareket_tipi = "ALACAK", // Bizim borcumuz artıyor
                evrak_tipi = "FATURA",
                evrak_no = irsaliyeNo ?? "",
                evrak_tarihi = (tarih ?? DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss"),
                aciklama = $"Malzeme Alımı: {miktar} br x {birimFiyat:N2}",
                tutar = matrah,
                kdv_oran = kdvOran ?? 0,
                kdv_tutar = kdv,
                stopaj_oran = stopajOran ?? 0,
                stopaj_tutar = stopaj,
                diger_kesintiler = 0,
                net_tutar = net,
                odeme_durumu = "ODENMEDI",
                odenen_tutar = 0,
                baglanti_id = malzemeGirisId,
                baglanti_tipi = "malzeme_giris"
            };

            await _pb.PostJsonAsync<CariHareketRecord>(
                $"/api/collections/{CariNames.CariHareketler}/records",
                body,
                authRequired: true);
        }

        /// <summary>
        /// Returns true when an entry already links to this source record. A request error reaches
        /// the caller, which records that source record as failed instead of posting it again.
        /// </summary>
        private async Task<bool> IsBaglantiExistsAsync(string baglantiId, string baglantiTipi)
        {
            // The filter matches the exact link id and type pair, the same pair the migrations
            // write into baglanti_id and baglanti_tipi.
            var filter = Uri.EscapeDataString($"(baglanti_id='{FilterDegeri(baglantiId)}' && baglanti_tipi='{FilterDegeri(baglantiTipi)}')");
            // fields=id keeps the response to record ids, since only whether any record exists
            // matters here.
            var path = $"/api/collections/{CariNames.CariHareketler}/records?filter={filter}&perPage=1&fields=id";
            var res = await _pb.GetAsync<PbListResult<CariHareketRecord>>(path, authRequired: true);
            return res.Items != null && res.Items.Count > 0;
        }

        /// <summary>
        /// Lists the project's hakedis records, posts one ALACAK movement per record not yet
        /// linked, then runs deletion sync for the hakedis link type against the hakedisler
        /// collection.
        /// </summary>
        public async Task<MigrationResultDto> MigrateHakedislerAsync(string projeId)
        {
            var result = new MigrationResultDto();
            // Shared across the loop so a subcontractor that appears on many hakedis records is
            // looked up or created only once per call.
            var localCache = new Dictionary<string, CariHesapRecord>();
            
            // The outer catch covers listing and sync failures; it replaces the message with the
            // error text but keeps the counts gathered so far.
            try
            {
                var hakedisService = new HakedisService(_pb);
                var hakedisler = await hakedisService.ListByProjeAsync(projeId);

                foreach (var h in hakedisler)
                {
                    // Per-record try so that one failing hakedis is recorded and the loop
                    // continues with the next.
                    try
                    {
                        // KONTROL: Bu kayıt zaten aktarıldı mı?
                        if (await IsBaglantiExistsAsync(h.Id, "hakedis")) continue;

                        // A hakedis with no expanded subcontractor name still gets an account,
                        // under a shared placeholder name.
                        var taseronAdi = h.Expand?.Taseron?.FirmaAdi ?? "Bilinmeyen Taşeron";
                        
                        // GetOrCreate'e bağlantı bilgilerini gönder (AMA CreateHareket'te de kaynağı var)
                        // Burada sadece hesabın varlığından emin oluyoruz
                        var cariHesap = await GetOrCreateCariHesapAsync(
                            taseronAdi, "TASERON", projeId, 
                            localCache: localCache,
                            baglantiId: h.TaseronId, baglantiTipi: "taseron");
                        
                        // HAKEDİŞDE KDV KONTROLÜ
                        // Eğer KdvEkle true ise KdvOran 20 gönderiyoruz, yoksa 0
                        var kdvOran = h.KdvEkle ? 20m : 0m; 
                        
                        // The amount is converted to decimal before being passed to the movement
                        // builder.
                        var tutar = (decimal)h.Tutar;
                        
                        // DateTime.Parse throws on an unparsable Tarih, and that exception lands
                        // in the per-record catch as a failed hakedis.
                        await CreateHareketFromHakedisAsync(
                            hakedisId: h.Id,
                            cariId: cariHesap.Id,
                            projeId: projeId,
                            tutar: tutar,
                            stopajOran: 0m,
                            kdvOran: kdvOran,
                            digerKesintiler: 0m,
                            evrakNo: "HAK-" + h.Tarih, // Evrak No
                            evrakTarihi: DateTime.Parse(h.Tarih)
                        );

                        // Incremented only after the movement post succeeds; skipped records are
                        // not counted.
                        result.BasariliSayisi++;
                    }
                    catch (Exception ex)
                    {
                        // The error label uses the hakedis date, since that is what the message
                        // shows for the record.
                        result.HataliKayitlar.Add(new MigrationError { KayitAdi = $"Hakediş {h.Tarih}", Hata = ex.Message });
                    }
                }
                
                // SENKRONIZASYON: Silinen kayıtları temizle
                var deletedCount = await SyncDeletedRecordsAsync(projeId, "hakedis", "hakedisler");
                
                // The summary reports only posted and deleted counts; errors are left in
                // HataliKayitlar.
                result.Message = $"{result.BasariliSayisi} hakediş aktarıldı. ({deletedCount} silinmiş kayıt temizlendi)";
            }
            catch (Exception ex)
            {
                result.Message = "Genel Hata: " + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Builds ALACAK movements with a fixed 20% KDV for each machine work record not yet
        /// linked, resolving the subcontractor directly or through the machine agreement.
        /// </summary>
        public async Task<MigrationResultDto> MigrateMakinaCalismalariAsync(string projeId)
        {
            var result = new MigrationResultDto();
            var localCache = new Dictionary<string, CariHesapRecord>();
            // Counts records skipped because a linked movement already exists, for the summary
            // message.
            int skippedCount = 0;
            int totalCount = 0;

            try
            {
                var makinaService = new IsMakinaService(_pb);
                var calismalar = await makinaService.ListByProjectAsync(projeId);

                // Stores the total before the empty check so the summary can report how many
                // records were considered.
                totalCount = calismalar?.Count ?? 0;
                // Returning here also skips the deletion sync, so movements left from earlier runs
                // are not cleaned up when the project has no machine work.
                if (calismalar == null || calismalar.Count == 0) 
                {
                    result.Message = "Hiç makina çalışması bulunamadı.";
                    return result;
                }

                foreach (var c in calismalar)
                {
                    try
                    {
                        // KONTROL: Bu kayıt zaten aktarıldı mı?
                        if (await IsBaglantiExistsAsync(c.Id, "makina_calisma")) 
                        {
                            // Skipped records are counted separately from failures and successes.
                            skippedCount++;
                            continue;
                        }

                        // TaseronId fallback: Eğer direkt taseron yoksa anlaşmadan al
                        var taseronId = c.TaseronId;
                        // When the work record has no direct subcontractor id, the one on the
                        // expanded agreement is used; if both are empty the account lookup falls
                        // back to the name key.
                        if (string.IsNullOrEmpty(taseronId))
                        {
                            taseronId = c.Expand?.MakinaAnlasma?.TaseronId;
                        }

                        // Taşeron Adını Al (Direkt taseron > Anlaşma > Bulunamadı)
                        var taseronAdi = c.Expand?.Taseron?.FirmaAdi;
                        // Name priority is direct subcontractor, then the agreement's
                        // subcontractor, then a placeholder.
                        if (string.IsNullOrEmpty(taseronAdi))
                        {
                            taseronAdi = c.Expand?.MakinaAnlasma?.Expand?.Taseron?.FirmaAdi;
                        }
                        // An empty string is treated the same as null here, so a blank firm name
                        // also gets the placeholder.
                        if (string.IsNullOrEmpty(taseronAdi))
                        {
                            taseronAdi = "Bilinmeyen Taşeron";
                        }

                        // Passes the shared cache and the subcontractor id so repeated
                        // subcontractors resolve from the cache after the first record.
                        var cariHesap = await GetOrCreateCariHesapAsync(
                            taseronAdi, "TASERON", projeId, 
                            localCache: localCache,
                            baglantiId: taseronId, baglantiTipi: "taseron");

                        // A missing total is treated as 0, so the movement is still posted with
                        // zero amounts.
                        var matrah = (decimal)(c.ToplamTutar ?? 0);
                        // KDV is fixed at 20% here: a 1000 base gives 200 KDV and a net of 1200.
                        var kdvOran = 20m;
                        var kdvTutar = matrah * 0.2m;
                        var netTutar = matrah + kdvTutar;
                        
                        // The agreement's work subject labels the description, falling back to a
                        // generic word when it is absent.
                        var makinaTipiMetin = c.Expand?.MakinaAnlasma?.IsKonusu ?? "Makina";

                        // evrak_tarihi is sent as the raw CalismaTarihi string when present,
                        // otherwise the current local time in yyyy-MM-dd HH:mm:ss.
                        var body = new
                        {
                            cari_id = cariHesap.Id,
                            proje_id = projeId,
                            hareket_tipi = "ALACAK",
                            evrak_tipi = "IRSALIYE",
                            evrak_no = "", // KASTEN BOŞ
                            evrak_tarihi = c.CalismaTarihi ?? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            aciklama = $"Makina Çalışma: {makinaTipiMetin} ({c.CalismaSuresi} Saat) +%20 KDV",
                            
                            tutar = matrah,
                            kdv_oran = kdvOran,
                            kdv_tutar = kdvTutar,
                            stopaj_oran = 0,
                            stopaj_tutar = 0,
                            net_tutar = netTutar,

                            // Ödeme durumu ve Kaynak bilgileri
                            odeme_durumu = "ODENMEDI", 
                            baglanti_id = c.Id,
                            baglanti_tipi = "makina_calisma"
                        };
                        
                        // The movement is posted directly here rather than through a builder
                        // method, so only the fields in this body are set.
                        await _pb.PostJsonAsync<CariHareketRecord>(
                            $"/api/collections/{CariNames.CariHareketler}/records",
                            body,
                            authRequired: true);

                        result.BasariliSayisi++;
                    }
                    catch (Exception ex)
                    {
                        // Failures are labelled with the record's display date.
                        result.HataliKayitlar.Add(new MigrationError { KayitAdi = $"Makina {c.TarihDisplay}", Hata = ex.Message });
                    }
                }
                
                // Only the first error's text is added to the message; the full list stays in
                // HataliKayitlar.
                string errorInfo = "";
                // The error summary starts with a newline so it appears on its own line below the
                // counts.
                if (result.HataliKayitlar.Count > 0)
                    errorInfo = $"\n{result.HataliKayitlar.Count} HATA Var! İlk Hata: {result.HataliKayitlar[0].Hata}";

                // SENKRONIZASYON: Silinen kayıtları temizle
                var deletedCount = await SyncDeletedRecordsAsync(projeId, "makina_calisma", "makina_calisma");

                // The message combines posted, skipped, total and deleted counts, followed by the
                // optional error summary.
                result.Message = $"{result.BasariliSayisi} makina çalışması aktarıldı. ({skippedCount} atlandı, {totalCount} toplam, {deletedCount} silinmiş temizlendi){errorInfo}";
            }
            catch (Exception ex)
            {
                result.Message = "Genel Hata: " + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Mevcut makina hareketlerini güncelleyerek %20 KDV ekler
        /// </summary>
        public async Task<MigrationResultDto> UpdateOldMakinaRecordsWithVATAsync(string projeId)
        {
            // Adds 20% KDV to existing machine movements that still have a zero rate, patching
            // only the tax, net and description fields.
            var result = new MigrationResultDto();

            try
            {
                // Mevcut makina hareketlerini getir
                var filter = Uri.EscapeDataString($"(proje_id='{FilterDegeri(projeId)}' && baglanti_tipi='makina_calisma')");
                // Reads a single page of up to 500 movements; records beyond that page are not
                // visited by this call.
                var path = $"/api/collections/{CariNames.CariHareketler}/records?filter={filter}&perPage=500";
                var res = await _pb.GetAsync<PbListResult<CariHareketRecord>>(path, authRequired: true);

                // An empty result returns before the loop with an explanatory message and zero
                // counts.
                if (res.Items == null || res.Items.Count == 0)
                {
                    result.Message = "Güncellenecek makina hareketi bulunamadı.";
                    return result;
                }

                // Each movement is patched independently, so a failed patch is recorded and the
                // loop goes on.
                foreach (var hareket in res.Items)
                {
                    try
                    {
                        // Zaten KDV eklenmiş kontrolü
                        if (hareket.KdvOran > 0)
                        {
                            // Any positive rate is taken as already updated, which makes running
                            // this again leave those records unchanged.
                            continue; // Atla
                        }

                        // Tutar is used as the KDV-exclusive base, so a 500 base becomes 100 KDV
                        // and a 600 net.
                        var baseVal = hareket.Tutar; // Tutar alanı baz değer (KDV hariç)
                        var kdvOran = 20m;
                        var kdvTutar = baseVal * 0.2m;
                        var netTutar = baseVal + kdvTutar;

                        var aciklama = hareket.Aciklama;
                        // The note is appended only when absent, so descriptions already carrying
                        // it are not extended twice.
                        if (!aciklama.Contains("+%20 KDV"))
                        {
                            aciklama += " +%20 KDV"; // Açıklamaya not düşüyoruz
                        }

                        // Fields not named here, including tutar and the link fields, keep their
                        // stored values.
                        var updateBody = new
                        {
                            kdv_oran = kdvOran,
                            kdv_tutar = kdvTutar,
                            net_tutar = netTutar, // Net tutar da güncelleniyor
                            aciklama = aciklama
                        };

                        // PATCH addresses the movement by id, so only that record changes.
                        await _pb.PatchJsonAsync<CariHareketRecord>(
                            $"/api/collections/{CariNames.CariHareketler}/records/{hareket.Id}",
                            updateBody,
                            authRequired: true);

                        // Counts patched records only; records skipped for an existing rate are
                        // not counted.
                        result.BasariliSayisi++;
                    }
                    catch (Exception ex)
                    {
                        // Failures are labelled with the movement id because this loop has no
                        // source record date.
                        result.HataliKayitlar.Add(new MigrationError { KayitAdi = $"Hareket {hareket.Id}", Hata = ex.Message });
                    }
                }

                // The message does not report skipped or failed counts.
                result.Message = $"{result.BasariliSayisi} makina hareketi güncellendi (KDV eklendi).";
            }
            catch (Exception ex)
            {
                result.Message = "Genel Hata: " + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Pages through the project's material receipts 100 at a time, posting one ALACAK movement
        /// per receipt not yet linked, with the KDV rate read from a tag in the description.
        /// </summary>
        public async Task<MigrationResultDto> MigrateMalzemeGirisleriAsync(string projeId)
        {
            var result = new MigrationResultDto();
            // One cache for all pages, so a supplier repeated across pages is still resolved only
            // once.
            var localCache = new Dictionary<string, CariHesapRecord>();
            
            try
            {
                // Pages start at 1 and increase until a short or empty page is returned.
                int page = 1;

                while (true)
                {
                    var filter = Uri.EscapeDataString($"(proje_id='{FilterDegeri(projeId)}')");
                    // expand=malzeme_id loads the related material so its unit can be used in the
                    // fallback description.
                    var path = $"/api/collections/malzeme_giris/records?page={page}&perPage=100&filter={filter}&expand=malzeme_id";
                    var res = await _pb.GetAsync<PbListResult<MalzemeGirisRecord>>(path, authRequired: true);

                    // An empty page ends the loop, which also covers a project with no receipts.
                    if (res.Items == null || res.Items.Count == 0)
                        break;

                    foreach (var m in res.Items)
                    {
                        try
                        {
                            // KONTROL: Bu kayıt zaten aktarıldı mı?
                            if (await IsBaglantiExistsAsync(m.Id, "malzeme_giris")) continue;

                            // A blank supplier name is replaced so all such receipts share one
                            // placeholder supplier account.
                            var tedarikci = m.Tedarikci; 
                            if (string.IsNullOrEmpty(tedarikci)) tedarikci = "Bilinmeyen Tedarikçi";

                            // With no link id, the account is matched by project, type and name
                            // through the cache and then by name in the database.
                            var cariHesap = await GetOrCreateCariHesapAsync(
                                tedarikci, "TEDARIKCI", projeId, 
                                localCache: localCache,
                                baglantiId: null, baglantiTipi: null); 
                            
                            // Missing quantity or unit price become 0, giving a zero-amount
                            // movement instead of an error.
                            var hareketMiktari = (decimal)(m.Miktar ?? 0); 
                            var birimFiyat = (decimal)(m.BirimFiyat ?? 0); 
                            
                            // Açıklama alanından [KDV:20%] etiketini temizle (Migration'da ekstra KDV olmasın diye)
                            // ÖNEMLİ: Önce KDV oranını parse edip sonra kullanacağız
                            var aciklama = m.Aciklama ?? ""; 
                            // The rate stays 0 unless a readable tag is found, so receipts without
                            // a tag get no KDV.
                            decimal kdvOran = 0; // Default 0 - Eğer açıklamada yoksa hiç KDV eklenmez
                            
                            // Açıklamadan KDV etiketini temizle
                            if (!string.IsNullOrEmpty(aciklama))
                            {
                                // Only the first "[KDV:" tag is read; the closing bracket is
                                // searched for from the tag's position onward.
                                var kdvTagIndex = aciklama.IndexOf("[KDV:");
                                if (kdvTagIndex >= 0)
                                {
                                    var kdvTagEnd = aciklama.IndexOf("]", kdvTagIndex);
                                    // A tag with no closing bracket is left in the description and
                                    // the rate stays 0.
                                    if (kdvTagEnd > kdvTagIndex)
                                    {
                                        // Etiketi parse et ve kaydet (varsayılan 0 üzerine yazılacak)
                                        var kdvPart = aciklama.Substring(kdvTagIndex, kdvTagEnd - kdvTagIndex + 1);
                                        // For "Çimento [KDV:20%] teslim" the tag "[KDV:20%]" is
                                        // cut out, and stripping the prefix, percent sign and
                                        // bracket leaves "20", which parses to a rate of 20.
                                        var kdvValue = kdvPart.Replace("[KDV:", "").Replace("%", "").Replace("]", "");
                                        // decimal.TryParse uses the current culture; when parsing
                                        // fails the rate stays 0 but the tag is still removed
                                        // below.
                                        if (decimal.TryParse(kdvValue, out var parsedKdv))
                                        {
                                            kdvOran = parsedKdv; // Eğer açıklamada yazıyorsa kullan
                                        }
                                        // Etiketi açıklamadan çıkar
                                        aciklama = aciklama.Remove(kdvTagIndex, kdvTagEnd - kdvTagIndex + 1).Trim();
                                    }
                                }
                            }
                            
                            // Net tutar = Brüt + KDV (Eğer KDV 0 ise, KDV eklenmez)
                            var matrah = hareketMiktari * birimFiyat;
                            // The net is computed here as base plus KDV, so no stopaj or other
                            // deductions enter it.
                            var kdvTutar = _hesaplama.HesaplaKdvTutar(matrah, kdvOran);
                            // For 10 units at 50 with a 20 rate: base 500, and net is 500 plus the
                            // KDV returned by the calculation service.
                            var netTutar = matrah + kdvTutar;

                            // An unparsable Tarih falls back to the current local time; an empty
                            // cleaned description falls back to quantity and the material unit,
                            // defaulting to "br".
                            var body = new
                            {
                                cari_id = cariHesap.Id,
                                proje_id = projeId,
                                hareket_tipi = "ALACAK", 
                                evrak_tipi = "IRSALIYE",
                                evrak_no = m.IrsaliyeNo ?? "",
                                evrak_tarihi = DateTime.TryParse(m.Tarih, out var t) ? t.ToString("yyyy-MM-dd HH:mm:ss") : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                aciklama = string.IsNullOrEmpty(aciklama) ? $"Malzeme: {m.Miktar} {m.Expand?.Malzeme?.Birim ?? "br"}" : aciklama,
                                
                                tutar = matrah,
                                kdv_oran = kdvOran, // Kaynak kayıttaki ile AYNI
                                kdv_tutar = kdvTutar, // Eğer oran 0 ise bu da 0 olur
                                stopaj_oran = 0,
                                stopaj_tutar = 0,
                                diger_kesintiler = 0,
                                net_tutar = netTutar,
                                
                                odeme_durumu = "ODENMEDI",
                                odenen_tutar = 0,
                                baglanti_id = m.Id,
                                baglanti_tipi = "malzeme_giris"
                            };
                            
                            // Posting with baglanti_id set to the receipt id is what lets the next
                            // run skip this receipt.
                            await _pb.PostJsonAsync<CariHareketRecord>(
                                $"/api/collections/{CariNames.CariHareketler}/records",
                                body,
                                authRequired: true);

                            // Counts only receipts whose movement was posted in this call.
                            result.BasariliSayisi++;
                        }
                        catch (Exception ex)
                        {
                            // Failures are labelled with the receipt date.
                            result.HataliKayitlar.Add(new MigrationError { KayitAdi = $"Malzeme {m.Tarih}", Hata = ex.Message });
                        }
                    }

                    // A page shorter than 100 is the last one, which saves the request for an
                    // empty page.
                    if (res.Items.Count < 100)
                        break;

                    // Moves to the next page only after every receipt on this page has been
                    // handled.
                    page++;
                }
                
                // SENKRONIZASYON: Silinen kayıtları temizle
                var deletedCount = await SyncDeletedRecordsAsync(projeId, "malzeme_giris", "malzeme_giris");
                
                // Reports posted and deleted counts; failures are in HataliKayitlar.
                result.Message = $"{result.BasariliSayisi} malzeme girişi aktarıldı. ({deletedCount} silinmiş kayıt temizlendi)";
            }
            catch (Exception ex)
            {
                result.Message = "Genel Hata: " + ex.Message;
            }
            return result;
        }
        
        /// <summary>
        /// Kaynak tablodan silinen kayıtları bulup cari_hareketler'den temizler
        /// Kaynak tüm ID'leri çektikten sonra client-side filtering yapar (daha güvenilir)
        /// </summary>
        private async Task<int> SyncDeletedRecordsAsync(string projeId, string baglantiTipi, string sourceCollection)
        {
            // Returned even after a failure, so callers see how many deletions succeeded before
            // it.
            var deletedCount = 0;
            
            try
            {
                // 1. Mevcut cari_hareketler'deki baglanti_id'leri al (SADECE şu tip için)
                var allHareketler = new List<CariHareketRecord>();
                // Movement pages start at 1 and are read until a short or empty page.
                int hPage = 1;
                const int hPageSize = 500;
                // Limited to this project and link type, so movements from other migrations are
                // never compared against this source collection.
                var hFilter = $"(proje_id='{FilterDegeri(projeId)}' && baglanti_tipi='{FilterDegeri(baglantiTipi)}')";
                
                while (true)
                {
                    // fields=id,baglanti_id keeps each page to the two values the comparison
                    // needs.
                    var hPath = $"/api/collections/{CariNames.CariHareketler}/records?page={hPage}&perPage={hPageSize}&filter={Uri.EscapeDataString(hFilter)}&fields=id,baglanti_id";
                    var hRes = await _pb.GetAsync<PbListResult<CariHareketRecord>>(hPath, authRequired: true);
                    
                    // An empty page stops the loop.
                    if (hRes.Items == null || hRes.Items.Count == 0)
                        break;
                        
                    // Every page is kept in memory before any comparison is made.
                    allHareketler.AddRange(hRes.Items);
                    
                    // Eğer bu sayfada daha az item varsa, son sayfadayız
                    if (hRes.Items.Count < hPageSize)
                        break;
                        
                    // A full page of 500 means more may follow, so the next page is requested.
                    hPage++;
                }
                
                // Without movements there is nothing to compare, so the source collection is not
                // read at all.
                if (allHareketler.Count == 0)
                    return 0; // Hiç cari_hareket yoksa silinecek bir şey de yoktur
                
                // 2. Kaynak tablodaki TÜM ID'leri al (SADECE proje_id ile sınırla - client-side filtering yapacağız)
                if (string.IsNullOrEmpty(sourceCollection))
                    return 0;
                
                // Source records are matched only by project, so a source record whose proje_id no
                // longer matches this project counts as deleted.
                var sourceFilter = $"(proje_id='{FilterDegeri(projeId)}')";
                // A set gives constant-time membership checks when each movement's baglanti_id is
                // tested.
                var allSourceIds = new HashSet<string>();
                int sPage = 1;
                const int sPageSize = 500;
                
                while (true)
                {
                    var sPath = $"/api/collections/{sourceCollection}/records?page={sPage}&perPage={sPageSize}&filter={Uri.EscapeDataString(sourceFilter)}&fields=id";
                    // Only ids are read, so the base record type is enough for any source
                    // collection.
                    var sRes = await _pb.GetAsync<PbListResult<PbRecordBase>>(sPath, authRequired: true);
                    
                    if (sRes.Items == null || sRes.Items.Count == 0)
                        break;
                        
                    foreach (var item in sRes.Items)
                    {
                        // Records with an empty id are not added to the set.
                        if (!string.IsNullOrEmpty(item.Id))
                            allSourceIds.Add(item.Id);
                    }
                    
                    // Eğer bu sayfada daha az item varsa, son sayfadayız
                    if (sRes.Items.Count < sPageSize)
                        break;
                        
                    // Same stopping rule as the movement loop: a short or empty page ends it.
                    sPage++;
                }
                
                // 3. Silinen kayıtları bul (cari_hareket'de var ama kaynakta yok)
                var toDelete = allHareketler
                    .Where(h => !string.IsNullOrEmpty(h.BaglantiId) && !allSourceIds.Contains(h.BaglantiId))
                    .ToList();
                
                // 4. Bulduğun silinen kayıtları cari_hareketler'den sil
                foreach (var hareket in toDelete)
                {
                    try
                    {
                        // Each delete is tried separately; a failed one is not counted and the
                        // rest continue.
                        await _pb.DeleteAsync($"/api/collections/{CariNames.CariHareketler}/records/{hareket.Id}", authRequired: true);
                        // Incremented only after the delete call returns without an exception.
                        deletedCount++;
                    }
                    catch 
                    {
                        // Hata durumunda sessizce devam et
                    }
                }
            }
            catch
            {
                // Genel hata durumunda sessizce devam et
            }

            // The count covers only successful deletes; swallowed errors leave it lower without
            // any error report.
            return deletedCount;
        }

        
        /// <summary>
        /// TASERONLAR tablosundaki tüm kayıtları CARİ HESAPLAR tablosuna aktarır
        /// </summary>
        public async Task<MigrationResultDto> MigrateTaseronlarAsync(string projeId)
        {
            // Creates or finds one TASERON account per subcontractor in the project, linking each
            // account to its subcontractor id.
            var result = new MigrationResultDto();
            
            try
            {
                // Taseronları getir
                var taseronFilter = Uri.EscapeDataString($"(proje_id='{FilterDegeri(projeId)}')");
                // Reads a single page of up to 500 subcontractors; any beyond that are not
                // migrated by this call.
                var taseronPath = $"/api/collections/taseronlar/records?filter={taseronFilter}&perPage=500";
                var taseronPage = await _pb.GetAsync<PbListResult<TaseronRecord>>(taseronPath, authRequired: true);
                
                // No subcontractors returns early with a message and zero counts.
                if (taseronPage.Items == null || taseronPage.Items.Count == 0)
                {
                    result.Message = "Taşeron bulunamadı";
                    return result;
                }
                
                // Her taşeron için cari hesap oluştur
                foreach (var taseron in taseronPage.Items)
                {
                    try
                    {
                        // No cache is passed, so each subcontractor costs at least one lookup. The
                        // link id makes later migrations find the same account by id.
                        await GetOrCreateCariHesapAsync(
                            cariAdi: taseron.FirmaAdi ?? "Taşeron",
                            cariTipi: "TASERON",
                            projeId: projeId,
                            telefon: taseron.Telefon,   // Taseron modelinden ekle
                            baglantiId: taseron.Id,     // VALIDATION: ID kaydet
                            baglantiTipi: "taseron"     // VALIDATION: Tip kaydet
                        );
                        // Counts every resolved subcontractor, whether its account was found or
                        // newly created.
                        result.BasariliSayisi++;
                    }
                    catch (Exception ex)
                    {
                        // Failures are labelled with the firm name, or a placeholder when it is
                        // null.
                        result.HataliKayitlar.Add(new MigrationError 
                        { 
                            KayitAdi = taseron.FirmaAdi ?? "Bilinmeyen", 
                            Hata = ex.Message 
                        });
                    }
                }
                
                // The message says accounts were converted, but the count includes accounts that
                // already existed.
                result.Message = $"{result.BasariliSayisi} taşeron başarıyla cari hesaba dönüştürüldü.";
                return result;
            }
            catch (Exception ex)
            {
                // Outer failures use a "Hata:" prefix, unlike the "Genel Hata:" used by the other
                // migrations.
                result.Message = $"Hata: {ex.Message}";
                return result;
            }
        }
    }

    // Migration Sonuç DTO'ları
    public class MigrationResultDto
    {
        /// <summary>
        /// Incremented by each migration only when a record was posted, patched or resolved without
        /// an exception.
        /// </summary>
        public int BasariliSayisi { get; set; }
        /// <summary>
        /// Holds one entry per failed record; the migrations add to it in their per-record catch
        /// blocks and keep looping.
        /// </summary>
        public List<MigrationError> HataliKayitlar { get; set; } = new List<MigrationError>();
        /// <summary>
        /// Summary text shown to the user; it is replaced by the error text when an outer failure
        /// occurs.
        /// </summary>
        public string Message { get; set; } = string.Empty;
    }

    /// <summary>
    /// Pairs a readable record label, such as a date or firm name, with the exception message for
    /// that record.
    /// </summary>
    public class MigrationError
    {
        public string KayitAdi { get; set; } = string.Empty;
        public string Hata { get; set; } = string.Empty;
    }
}
