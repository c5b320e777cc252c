/*
 * Drives the material page's workflows end to end against a live backend: materials, quick stock
 * entries and exits, supply contracts with deliveries, and the edit history kept by
 * AuditHistoryService. Each test signs in a fresh user and makes its own project, so records from
 * other tests never reach its lists. Stock is never recalculated by the service; every test writes
 * the new stok_miktari itself after the entry, exit, delivery or delete, as the page does. The
 * asserted stock values are the sums of those explicit updates.
 */
using System.Globalization;
using Valletor.App.Infrastructure;
using Valletor.App.Infrastructure.PocketBase;
using Windows.Storage;

namespace Valletor.Tests;

/// <summary>MalzemePage's jobs through MalzemeService and AuditHistoryService, with the values the page sends.</summary>
[Collection(BackendCollection.Name)]
public class MalzemeTests(BackendFixture backend)
{
    /// <summary>
    /// The name gets six hex characters from a new GUID, so projects made in repeated runs don't
    /// share a name.
    /// </summary>
    static async Task<string> NewProjectAsync(SignedIn s) =>
        (await new ProjectsService(s.Pb).CreateAsync(new { ad = "Malzeme " + Guid.NewGuid().ToString("N")[..6] })).Id;

    // MalzemePage.OnNewMalzemeClicked (.CreateAndDelete)
    static async Task<MalzemeRecord> NewMalzemeAsync(MalzemeService svc, string projeId, string adi, double stok) =>
        await svc.CreateMalzemeAsync(new Dictionary<string, object>
        {
            ["proje_id"] = projeId, ["malzeme_adi"] = adi, ["birim"] = "Torba", ["kategori"] = "İnşaat",
            ["min_stok"] = 5.0, ["stok_miktari"] = stok, ["aciklama"] = ""
        });

    /// <summary>
    /// Re-reads the stock from the project's list rather than trusting a returned record. Single
    /// throws if the id is missing or appears twice, which fails the test.
    /// </summary>
    static async Task<double?> StockAsync(MalzemeService svc, string projeId, string id) =>
        (await svc.ListMalzemelerAsync(projeId)).Single(m => m.Id == id).StokMiktari;

    // MalzemePage.OnQuickGirisClicked (.QuickEntryExit): 10 × 25 with %20 VAT, then the stock goes up.
    static async Task<MalzemeGirisRecord> QuickGirisAsync(MalzemeService svc, string projeId, MalzemeRecord mal, double miktar, double fiyat, StorageFile? file)
    {
        // The total is quantity × unit price × 1.2 for 20% VAT; with 10 and 25 that is 10 × 25 ×
        // 1.2 = 300. The "[KDV:%20]" prefix in aciklama records the rate in the text.
        var giris = await svc.CreateGirisAsync(new Dictionary<string, object>
        {
            ["proje_id"] = projeId, ["malzeme_id"] = mal.Id, ["miktar"] = miktar, ["birim_fiyat"] = fiyat,
            ["toplam_tutar"] = miktar * fiyat * 1.2, ["tedarikci"] = "Akçansa", ["irsaliye_no"] = "IRS-7",
            ["tarih"] = "2025-03-01 09:30:00", ["aciklama"] = "[KDV:%20] Kat 2"
        }, file);
        // The new stock comes from the record passed in, not a fresh read, so a stale record gives
        // a wrong sum. A null stock counts as 0. For Çimento, 40 + 10 = 50.
        await svc.UpdateMalzemeAsync(mal.Id, new Dictionary<string, object> { ["stok_miktari"] = (mal.StokMiktari ?? 0) + miktar });
        return giris;
    }

    [Fact]
    public async Task Stock_in_with_photo_and_stock_out_change_the_stock()
    {
        var s = await backend.SignInNewUserAsync();
        var svc = new MalzemeService(s.Pb);
        var projeId = await NewProjectAsync(s);
        var mal = await NewMalzemeAsync(svc, projeId, "Çimento", 40);
        // A material in a second project lets the following Assert.Single show that
        // ListMalzemelerAsync returns only the given project's materials.
        await NewMalzemeAsync(svc, await NewProjectAsync(s), "Başka projenin", 1);

        // 2000 bytes where i × 13 wraps modulo 256 when cast to byte, so the upload is long enough
        // and varied enough that a truncated or altered file would not match.
        var photo = Enumerable.Range(0, 2000).Select(i => (byte)(i * 13)).ToArray();
        await QuickGirisAsync(svc, projeId, mal, 10, 25, await BackendFixture.TempFileAsync("irsaliye.jpg", photo));
        var listed = Assert.Single(await svc.ListMalzemelerAsync(projeId));
        Assert.Equal(("Çimento", "Torba", 5.0, 50.0), (listed.MalzemeAdi, listed.Birim, listed.MinStok, listed.StokMiktari));

        var g = Assert.Single(await svc.ListGirislerAsync(projeId));
        Assert.Equal((10.0, 25.0, 300.0, "Akçansa", "IRS-7"), (g.Miktar, g.BirimFiyat, g.ToplamTutar, g.Tedarikci, g.IrsaliyeNo));
        // ListGirislerAsync returns the entry with its material expanded, so the name is readable
        // without a second query.
        Assert.Equal("Çimento", g.Expand?.Malzeme?.MalzemeAdi);
        // The file URL is fetched with a bare HttpClient that carries no session, and the bytes
        // must come back unchanged.
        using (var http = new HttpClient())
            Assert.Equal(photo, await http.GetByteArrayAsync(svc.BuildFileUrl("malzeme_giris", g.Id, g.Dosya!)));

        // MalzemePage.OnQuickCikisClicked (.QuickEntryExit): the stock goes down from the listed value.
        await svc.CreateCikisAsync(new Dictionary<string, object>
        {
            ["proje_id"] = projeId, ["malzeme_id"] = mal.Id, ["miktar"] = 8.0, ["birim"] = "Torba",
            ["kullanim_yeri"] = "B Blok", ["tarih"] = "2025-03-02 10:00:00", ["aciklama"] = "Sıva"
        });
        await svc.UpdateMalzemeAsync(mal.Id, new Dictionary<string, object> { ["stok_miktari"] = (listed.StokMiktari ?? 0) - 8.0 });

        var c = Assert.Single(await svc.ListCikislarAsync(projeId));
        Assert.Equal((8.0, "B Blok", "Çimento"), (c.Miktar, c.KullanimYeri, c.Expand?.Malzeme?.MalzemeAdi));
        Assert.Equal(42.0, await StockAsync(svc, projeId, mal.Id));
    }

    [Fact]
    public async Task Contract_delivery_raises_delivered_and_stock_and_is_in_its_history()
    {
        var s = await backend.SignInNewUserAsync();
        var svc = new MalzemeService(s.Pb);
        var projeId = await NewProjectAsync(s);
        var mal = await NewMalzemeAsync(svc, projeId, "Demir", 50);

        // MalzemePage.OnNewContractClicked (.CreateAndDelete)
        await svc.CreateSozlesmeAsync(new Dictionary<string, object>
        {
            ["proje_id"] = projeId, ["malzeme_id"] = mal.Id, ["tedarikci"] = "Kardemir", ["siparis_tarihi"] = "2025-03-01 00:00:00",
            ["siparis_miktari"] = 100.0, ["birim"] = "Torba", ["birim_fiyat"] = 10.0, ["toplam_tutar"] = 1000.0,
            ["teslim_edilen_miktar"] = 0.0, ["durum"] = "Aktif", ["aciklama"] = ""
        });
        var contract = Assert.Single(await svc.ListSozlesmelerAsync(projeId));
        Assert.Equal(("Demir", "Kardemir", "Aktif"), (contract.MalzemeAdi, contract.Tedarikci, contract.Durum));

        // MalzemePage.ShowTeslimatDialog (.BindingsAndDeliveryEntry): delivery with its waybill photo, a stock entry, the stock, the contract.
        var file = await BackendFixture.TempFileAsync("irs.png", [1, 2, 3, 4]);
        // The delivery and the stock entry below get the same waybill file, so it is uploaded once
        // for each record.
        await svc.CreateTeslimatAsync(new Dictionary<string, object>
        {
            { "sozlesme_id", contract.Id }, { "teslim_miktari", 30.0 }, { "teslim_tarihi", "2025-03-05 00:00:00" },
            { "santiye_ulasti", true }, { "aciklama", "IRS-9" }
        }, file);
        // The entry's project, material, supplier and price are copied from the contract; a null
        // unit price becomes 0.
        await svc.CreateGirisAsync(new Dictionary<string, object>
        {
            { "proje_id", contract.ProjeId! }, { "malzeme_id", contract.MalzemeId! }, { "miktar", 30.0 }, { "birim_fiyat", contract.BirimFiyat ?? 0 },
            { "tedarikci", contract.Tedarikci! }, { "irsaliye_no", "IRS-9" }, { "tarih", "2025-03-05 00:00:00" }, { "aciklama", $"Sözleşme Teslimatı: {contract.Tedarikci}" }
        }, file);
        // Stock rises from 50 by the 30 delivered, to 80.
        await svc.UpdateMalzemeAsync(mal.Id, new Dictionary<string, object> { { "stok_miktari", 50.0 + 30.0 } });
        await svc.UpdateSozlesmeDurumAsync(contract.Id, new Dictionary<string, object> { { "teslim_edilen_miktar", 30.0 } });

        contract = Assert.Single(await svc.ListSozlesmelerAsync(projeId));
        Assert.Equal((30.0, "Aktif"), (contract.TeslimEdilenMiktar, contract.Durum));
        Assert.Equal(80.0, await StockAsync(svc, projeId, mal.Id));
        // The entry keeps the uploaded file name as its Dosya value.
        Assert.Equal("irs.png", Assert.Single(await svc.ListGirislerAsync(projeId)).Dosya);

        // MalzemePage.ShowTeslimatGecmisiDialog (.DeliveryHistory) lists it; ShowIrsaliye opens its first file.
        var t = Assert.Single(await svc.ListTeslimatlarAsync(contract.Id));
        Assert.Equal((30.0, "IRS-9"), (t.TeslimMiktari, t.Aciklama));
        using (var http = new HttpClient())
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, await http.GetByteArrayAsync(svc.BuildFileUrl("malzeme_teslimatlari", t.Id, Assert.Single(t.IrsaliyeEvrak!))));
    }

    [Fact]
    public async Task Contract_edit_archive_and_delete_with_its_deliveries()
    {
        var s = await backend.SignInNewUserAsync();
        var svc = new MalzemeService(s.Pb);
        var projeId = await NewProjectAsync(s);
        var mal = await NewMalzemeAsync(svc, projeId, "Tuğla", 0);
        // The contract starts fully delivered, 20 of 20, with durum "Tamamlandı", and one delivery
        // of 20 is attached.
        var contract = await svc.CreateSozlesmeAsync(new Dictionary<string, object>
        {
            ["proje_id"] = projeId, ["malzeme_id"] = mal.Id, ["tedarikci"] = "Tuğla AŞ", ["siparis_miktari"] = 20.0,
            ["teslim_edilen_miktar"] = 20.0, ["durum"] = "Tamamlandı"
        });
        await svc.CreateTeslimatAsync(new Dictionary<string, object> { ["sozlesme_id"] = contract.Id, ["teslim_miktari"] = 20.0 });

        // MalzemePage.EditSozlesmeAsync (.ContractEdit): more ordered than delivered reopens it.
        await svc.UpdateSozlesmeAsync(contract.Id, new Dictionary<string, object> { { "siparis_miktari", 25.0 }, { "tedarikci", "Tuğla AŞ" }, { "aciklama", "Ek sipariş" }, { "durum", "Aktif" } });
        var edited = Assert.Single(await svc.ListSozlesmelerAsync(projeId));
        Assert.Equal((25.0, "Ek sipariş", "Aktif"), (edited.SiparisMiktari, edited.Aciklama, edited.Durum));

        // The "Aktif Et" item of an archived contract patches durum only.
        await svc.UpdateSozlesmeDurumAsync(contract.Id, new Dictionary<string, object> { ["durum"] = "Arşiv" });
        await svc.UpdateSozlesmeDurumAsync(contract.Id, "Aktif");
        Assert.Equal((25.0, "Aktif"), (await svc.ListSozlesmelerAsync(projeId)).Select(c => (c.SiparisMiktari, c.Durum)).Single());

        // MalzemePage.DeleteContractAsync (.IrsaliyeAndContractDelete): each delivery goes first, then the contract.
        foreach (var d in await svc.ListTeslimatlarAsync(contract.Id)) await svc.DeleteTeslimatAsync(d.Id);
        await svc.DeleteSozlesmeAsync(contract.Id);
        Assert.Empty(await svc.ListTeslimatlarAsync(contract.Id));
        Assert.Empty(await svc.ListSozlesmelerAsync(projeId));
    }

    [Fact]
    public async Task Log_entry_edit_is_recorded_for_its_material_and_entry_delete_reverts_stock()
    {
        var s = await backend.SignInNewUserAsync();
        var svc = new MalzemeService(s.Pb);
        var audit = new AuditHistoryService(s.Pb, s.Session);
        var projeId = await NewProjectAsync(s);
        var mal = await NewMalzemeAsync(svc, projeId, "Kum", 40);
        // No file is passed here, so the entry is created without a photo. Stock becomes 40 + 10 =
        // 50.
        var g = await QuickGirisAsync(svc, projeId, mal, 10, 25, null);

        // MalzemePage.OnEditLogClicked: 10 → 14 adds 4 to the stock, then the change is logged under the material.
        var req = new Dictionary<string, object> { ["malzeme_id"] = mal.Id, ["miktar"] = 14.0, ["birim_fiyat"] = 25.0, ["toplam_tutar"] = 420.0, ["tedarikci"] = "Akçansa", ["irsaliye_no"] = "IRS-8" };
        await svc.UpdateGirisAsync(g.Id, req);
        await svc.UpdateMalzemeAsync(mal.Id, new Dictionary<string, object> { ["stok_miktari"] = 50.0 + (14.0 - 10.0) });
        // origRecord is the entry as it was before the edit (miktar 10) and modifiedRecord is the
        // patch sent. groupId is the material's id, so the change is filed under the material, not
        // the entry.
        await audit.LogChangesAsync(origRecord: g, modifiedRecord: req, reason: "Yanlış miktar", sourcePath: "malzeme", groupId: mal.Id, priority: "HIGH");

        var edit = Assert.Single(await audit.GetEditHistoryAsync("malzeme", mal.Id)).EditRecord!;
        // PerformedBy holds the signed-in user's email, and Created must parse as a date.
        Assert.Equal(("Yanlış miktar", s.Email), (edit.EditReason, edit.PerformedBy));
        Assert.True(DateTime.TryParse(edit.Created, out _));
        Assert.Equal((14.0, "IRS-8"), (await svc.ListGirislerAsync(projeId)).Select(x => (x.Miktar, x.IrsaliyeNo)).Single());

        // MalzemePage.DeleteGiris: the entry's quantity leaves the stock.
        await svc.DeleteGirisAsync(g.Id);
        // The stock after the edit was 54; removing the entry's 14 returns it to the starting 40.
        await svc.UpdateMalzemeAsync(mal.Id, new Dictionary<string, object> { ["stok_miktari"] = 54.0 - 14.0 });
        Assert.Empty(await svc.ListGirislerAsync(projeId));
        Assert.Equal(40.0, await StockAsync(svc, projeId, mal.Id));
    }

    [Fact]
    public async Task Edit_history_is_kept_apart_by_source_and_group()
    {
        var s = await backend.SignInNewUserAsync();
        var audit = new AuditHistoryService(s.Pb, s.Session);
        // One random group id is shared by three log entries. The fourth gets its own id, and the
        // first uses another source, so each filter condition excludes one record.
        var a = Guid.NewGuid().ToString("N");
        await audit.LogChangesAsync(null, new { durum = "Aktif" }, "Yeni", "malzeme_sozlesmeler", a, "MEDIUM");
        await audit.LogChangesAsync(null, new { miktar = 1 }, "İlk", "malzeme", a, "HIGH");
        await audit.LogChangesAsync(null, new { miktar = 2 }, "İkinci", "malzeme", a, "HIGH");
        await audit.LogChangesAsync(null, new { miktar = 3 }, "Başka", "malzeme", Guid.NewGuid().ToString("N"), "HIGH");

        // Both conditions hold (the filter's && reaches the server), newest first.
        Assert.Equal(["İkinci", "İlk"], (await audit.GetEditHistoryAsync("malzeme", a)).Select(e => e.EditRecord!.EditReason));
    }

    [Fact]
    public async Task Uploads_send_numbers_in_invariant_form_under_a_turkish_culture()
    {
        var s = await backend.SignInNewUserAsync();
        var svc = new MalzemeService(s.Pb);
        var projeId = await NewProjectAsync(s);
        var mal = await NewMalzemeAsync(svc, projeId, "Boya", 0);
        // The current culture is saved and restored in finally, so the Turkish culture cannot leak
        // into later code on the same thread even if the upload throws.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // tr-TR uses a comma as the decimal separator, so culture-sensitive formatting would
            // send 2.5 as "2,5". Reading back 2.5, 12.5 and 2.5 × 12.5 × 1.2 = 37.5 shows the
            // numbers were sent in invariant form. The file makes the entry go as a multipart
            // upload.
            CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
            await QuickGirisAsync(svc, projeId, mal, 2.5, 12.5, await BackendFixture.TempFileAsync("f.jpg", [9]));
        }
        finally { CultureInfo.CurrentCulture = culture; }

        var g = Assert.Single(await svc.ListGirislerAsync(projeId));
        Assert.Equal((2.5, 12.5, 37.5), (g.Miktar, g.BirimFiyat, g.ToplamTutar));
    }
}
