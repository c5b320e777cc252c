using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.Tests;

/// <summary>
/// Cari pages (list, form, detail with its dialogs, integration) through the services, with the values
/// the view models and dialogs send.
/// </summary>
[Collection(BackendCollection.Name)]
public class CariTests(BackendFixture backend)
{
    /// <summary>
    /// One signed-in user, the project made for them and services bound to that user's client; the
    /// code generator also gets the projects service, and its codes start with the project's name.
    /// </summary>
    sealed record Ctx(SignedIn S, string ProjeId, CariHesapService Cari, CariHareketService Hareket, CariKodGenerator KodGen);

    async Task<Ctx> NewProjectAsync(string ad = "Kule A")
    {
        var s = await backend.SignInNewUserAsync();
        var projects = new ProjectsService(s.Pb);
        var proje = await projects.CreateAsync(new { ad, durum = "Aktif" });
        s.Session.CurrentProjeId = proje.Id;
        return new Ctx(s, proje.Id, new CariHesapService(s.Pb), new CariHareketService(s.Pb), new CariKodGenerator(s.Pb, projects));
    }

    // The body CariFormViewModel.SaveAsync sends.
    static object CariForm(string projeId, string kod, string ad, string tip = "TASERON") => new
    {
        proje_id = projeId, cari_kodu = kod, cari_adi = ad, cari_tipi = tip, vergi_dairesi = "Bornova", vergi_no = "1234567890",
        telefon = "0555 111 22 33", email = "", adres = "", yetkili_kisi = "", banka_bilgileri = "", aciklama = "", aktif = true
    };

    // What CariHareketKayitDialog returns, with the owner CariDetailViewModel.AddHareketAsync stamps on.
    static CariHareketRecord Hareket(CariHesapRecord cari, string tip, decimal tutar) => new()
    {
        CariId = cari.Id, ProjeId = cari.ProjeId, HareketTipi = tip, EvrakTipi = "FATURA",
        EvrakTarihi = "2024-05-01", Aciklama = $"{tip} kaydı", Tutar = tutar, NetTutar = tutar
    };

    [Fact]
    public async Task Account_form_creates_with_a_generated_code_not_reused_then_edits_and_deletes()
    {
        var c = await NewProjectAsync("Kule A");
        var kod = await c.KodGen.GenerateCariKoduAsync(c.ProjeId, "TASERON");
        // The space in "Kule A" is dropped and TASERON gives TSR, so the first code in the project
        // is KuleA-TSR-001.
        Assert.Equal("KuleA-TSR-001", kod);
        // A null last argument means no record is being edited, so any account holding the code
        // would make it taken.
        Assert.True(await c.Cari.IsCariKoduUniqueAsync(c.ProjeId, kod, null));

        var created = await c.Cari.CreateAsync(CariForm(c.ProjeId, kod, "Yıldız İnşaat"));
        var stored = await c.Cari.GetByIdAsync(created.Id);
        Assert.Equal((c.ProjeId, kod, "Yıldız İnşaat", "TASERON", "1234567890", true),
            (stored!.ProjeId, stored.CariKodu, stored.CariAdi, stored.CariTipi, stored.VergiNo, stored.Aktif));
        // Once stored the code is taken, and the generator moves on to 002 instead of handing 001
        // out again.
        Assert.False(await c.Cari.IsCariKoduUniqueAsync(c.ProjeId, kod, null));
        Assert.Equal("KuleA-TSR-002", await c.KodGen.GenerateCariKoduAsync(c.ProjeId, "TASERON"));

        await c.Cari.UpdateAsync(created.Id, CariForm(c.ProjeId, kod, "Yıldız Yapı"));
        Assert.Equal("Yıldız Yapı", (await c.Cari.GetByIdAsync(created.Id))!.CariAdi);

        await c.Cari.DeleteAsync(created.Id);
        Assert.Null(await c.Cari.GetByIdAsync(created.Id));
    }

    [Fact]
    public async Task Account_list_filters_by_type_and_searches_name_code_and_tax_number()
    {
        var c = await NewProjectAsync();
        var taseron = await c.Cari.CreateAsync(CariForm(c.ProjeId, "KuleA-TSR-001", "Yıldız İnşaat"));
        var tedarikci = await c.Cari.CreateAsync(CariForm(c.ProjeId, "KuleA-TDR-001", "Demir & Çelik A.Ş.", "TEDARIKCI"));
        await c.Hareket.CreateAsync(Hareket(tedarikci, "ALACAK", 750m));

        // Without a type filter both accounts come back, in the order expected here; only the
        // supplier passes the TEDARIKCI filter.
        Assert.Equal([tedarikci.Id, taseron.Id], (await c.Cari.ListByProjeAsync(c.ProjeId, null)).Select(x => x.Id));
        Assert.Equal([tedarikci.Id], (await c.Cari.ListByProjeAsync(c.ProjeId, "TEDARIKCI")).Select(x => x.Id));
        // The lower-case term still finds "Demir & Çelik A.Ş.", Turkish letter included, and the
        // ampersand has to reach the server intact for the match.
        Assert.Equal([tedarikci.Id], (await c.Cari.SearchAsync(c.ProjeId, "demir & çelik")).Select(x => x.Id));
        Assert.Equal([taseron.Id], (await c.Cari.SearchAsync(c.ProjeId, "TSR-001")).Select(x => x.Id));
        // CariForm gives both accounts the same tax number, so a part of it finds both.
        Assert.Equal(2, (await c.Cari.SearchAsync(c.ProjeId, "12345678")).Count);

        // The supplier's only movement is a 750 credit, so its balance is 750 on the ALACAKLI
        // side.
        var bakiye = new CariHesaplamaServisi().HesaplaCariBakiyesi(await c.Hareket.ListByCariAsync(tedarikci.Id));
        Assert.Equal((750m, "ALACAKLI"), (bakiye.Bakiye, bakiye.Durum));
    }

    [Fact]
    public async Task Movements_added_give_the_balance_and_a_deleted_one_leaves_it()
    {
        var c = await NewProjectAsync();
        var cari = await c.Cari.CreateAsync(CariForm(c.ProjeId, "KuleA-TSR-001", "Yıldız İnşaat"));
        var borc = await c.Hareket.CreateAsync(Hareket(cari, "BORC", 1000m));
        await c.Hareket.CreateAsync(Hareket(cari, "ALACAK", 400m));

        var hareketler = await c.Hareket.ListByCariAsync(cari.Id);
        // Sorted before comparing, so the test does not rest on the order the list comes back in.
        Assert.Equal(["ALACAK", "BORC"], hareketler.Select(h => h.HareketTipi).Order());
        var bakiye = new CariHesaplamaServisi().HesaplaCariBakiyesi(hareketler);
        // 1000 debit against 400 credit gives 600 on the debit side.
        Assert.Equal((1000m, 400m, 600m, "BORCLU"), (bakiye.ToplamBorc, bakiye.ToplamAlacak, bakiye.Bakiye, bakiye.Durum));

        await c.Hareket.DeleteAsync(borc.Id);
        bakiye = new CariHesaplamaServisi().HesaplaCariBakiyesi(await c.Hareket.ListByCariAsync(cari.Id));
        // With the 1000 debit gone only the 400 credit is left, so the side flips to ALACAKLI.
        Assert.Equal((400m, "ALACAKLI"), (bakiye.Bakiye, bakiye.Durum));

        // The project's movements past the server's first page of 30 come back whole.
        for (var i = 0; i < 30; i++) await c.Hareket.CreateAsync(Hareket(cari, "BORC", 1m));
        // The remaining credit plus 30 new debits make 31, one past the server's first page.
        Assert.Equal(31, (await c.Hareket.ListByProjeAsync(c.ProjeId)).Count);
    }

    [Fact]
    public async Task Payment_with_a_document_writes_its_movement_and_is_deleted_with_it()
    {
        var c = await NewProjectAsync();
        var odemeler = new OdemeTahsilatService(c.S.Pb);
        var cari = await c.Cari.CreateAsync(CariForm(c.ProjeId, "KuleA-TSR-001", "Yıldız İnşaat"));
        byte[] bytes = [0xFF, 0xD8, 0xFF, 1, 2, 3];
        var file = await BackendFixture.TempFileAsync("dekont.jpg", bytes);

        // OdemeTahsilatDialog's record with the owner CariDetailViewModel.OpenYeniOdemeDialog sets.
        var odeme = new OdemeTahsilatRecord
        {
            IslemTipi = "ODEME", OdemeYontemi = "NAKIT", IslemTarihi = "2024-05-02", Aciklama = "Avans", Tutar = 2500.5m,
            CariId = cari.Id, ProjeId = c.ProjeId
        };
        // Creates the payment, uploads the file and writes the matching movement; the payment
        // keeps that movement's id in HareketId.
        var created = await odemeler.CreateWithHareketAsync(odeme, c.Hareket, file);

        var listed = Assert.Single(await odemeler.ListByCariAsync(cari.Id));
        Assert.Equal((created.HareketId, 2500.5m), (listed.HareketId, listed.Tutar));
        var hareket = Assert.Single(await c.Hareket.ListByCariAsync(cari.Id));
        // An ODEME payment gives a BORC movement of evrak type ODEME, linked back through "odeme"
        // and the payment's id.
        Assert.Equal((listed.HareketId, "BORC", "ODEME", 2500.5m, "odeme", created.Id),
            (hareket.Id, hareket.HareketTipi, hareket.EvrakTipi, hareket.NetTutar, hareket.BaglantiTipi, hareket.BaglantiId));

        // The document as CariDetailViewModel.OpenOdemeDocumentAsync fetches it for ImageViewerDialog.
        var name = Assert.Single(listed.Dosyalar!);
        using (var stream = await c.S.Pb.GetStreamAsync($"/api/files/{listed.CollectionId}/{listed.Id}/{name}", true))
        using (var ms = new MemoryStream())
        {
            await stream.CopyToAsync(ms);
            // The downloaded bytes must equal the uploaded ones.
            Assert.Equal(bytes, ms.ToArray());
        }

        // Deleting the payment this way also removes its movement, so both lists end up empty.
        await odemeler.DeleteWithHareketAsync(listed.Id, c.Hareket);
        Assert.Empty(await odemeler.ListByCariAsync(cari.Id));
        Assert.Empty(await c.Hareket.ListByCariAsync(cari.Id));
    }

    [Fact]
    public async Task Cheque_with_a_file_keeps_its_movement_through_create_edit_and_delete()
    {
        var c = await NewProjectAsync();
        var cekler = new CekSenetService(c.S.Pb);
        var cari = await c.Cari.CreateAsync(CariForm(c.ProjeId, "KuleA-MST-001", "Ak Konut", "MUSTERI"));
        var file = await BackendFixture.TempFileAsync("cek.png", [0x89, 0x50, 0x4E, 0x47]);

        // CekSenetDialog's record for an issued cheque, with the owner the view model sets.
        var cek = new CekSenetRecord
        {
            Id = null!, EvrakTipi = "CEK", IslemYonu = "VERILEN_CEK", CekSenetNo = "CK-1001", Banka = "Ziraat", Sube = "Bornova",
            KesideEden = "Ak Konut", DuzenlenmeTarihi = "2024-05-01", VadeTarihi = "2024-07-01", Aciklama = "Mayıs", Tutar = 5000m,
            Durum = "PORTFOY", CariId = cari.Id, ProjeId = c.ProjeId
        };
        var created = await cekler.CreateWithFileAndHareketAsync(cek, c.Hareket, file);

        var listed = Assert.Single(await cekler.ListByCariAsync(cari.Id));
        Assert.True(listed.HasDosya);
        var hareket = Assert.Single(await c.Hareket.ListByCariAsync(cari.Id));
        // An issued cheque gives a BORC movement due on the cheque's due date, linked to it
        // through both BaglantiId and CekSenetId.
        Assert.Equal(("BORC", "ODEME", 5000m, "2024-07-01", created!.Id, created.Id),
            (hareket.HareketTipi, hareket.EvrakTipi, hareket.NetTutar, hareket.VadeTarihi, hareket.BaglantiId, hareket.CekSenetId));

        // Back to the portfolio: the entry movement made with the cheque stays.
        await cekler.UpdateStatusWithHareketAsync(created.Id, "PORTFOY", listed, c.Hareket);
        // Same single movement with the same id: the status update neither adds one nor replaces
        // it.
        Assert.Equal(hareket.Id, Assert.Single(await c.Hareket.ListByCariAsync(cari.Id)).Id);

        listed.Tutar = 6000m;
        listed.VadeTarihi = "2024-08-01";
        // As a customer cheque the movement moves to the credit side as TAHSILAT, and the new
        // amount and due date follow it.
        listed.IslemYonu = "MUSTERI_CEKI";
        await cekler.UpdateWithFileAndHareketAsync(listed, c.Hareket, null);
        hareket = Assert.Single(await c.Hareket.ListByCariAsync(cari.Id));
        Assert.Equal(("ALACAK", "TAHSILAT", 6000m, 6000m, "2024-08-01"), (hareket.HareketTipi, hareket.EvrakTipi, hareket.Tutar, hareket.NetTutar, hareket.VadeTarihi));

        await cekler.DeleteWithHareketAsync(listed.Id, c.Hareket);
        Assert.Empty(await cekler.ListByCariAsync(cari.Id));
        Assert.Empty(await c.Hareket.ListByCariAsync(cari.Id));
    }

    [Fact]
    public async Task Invoice_is_created_and_listed_newest_first()
    {
        var c = await NewProjectAsync();
        var faturalar = new FaturaEvrakService(c.S.Pb);
        var cari = await c.Cari.CreateAsync(CariForm(c.ProjeId, "KuleA-TDR-001", "Demir Ltd", "TEDARIKCI"));

        // YeniFaturaDialog's record with the owner CariDetailViewModel.OpenYeniFaturaDialog sets.
        FaturaEvrakRecord Fatura(string no, string tarih) => new()
        {
            FaturaTipi = "ALIS", FaturaNo = no, FaturaTarihi = tarih, AraToplam = 1000m, KdvToplam = 200m, GenelToplam = 1200m,
            Aciklama = "Demir", CariId = cari.Id, ProjeId = c.ProjeId
        };
        await faturalar.CreateAsync(Fatura("F-1", "2024-04-01"));
        await faturalar.CreateAsync(Fatura("F-2", "2024-05-01"));

        var list = await faturalar.ListByCariAsync(cari.Id);
        // F-2 is both the later one made and the later dated, so it comes first.
        Assert.Equal(["F-2", "F-1"], list.Select(f => f.FaturaNo));
        Assert.Equal(("ALIS", 1000m, 200m, 1200m, cari.Id), (list[0].FaturaTipi, list[0].AraToplam, list[0].KdvToplam, list[0].GenelToplam, list[0].CariId));
    }

    [Fact]
    public async Task Integration_takes_a_subcontractor_and_its_progress_payment_once_when_run_twice()
    {
        var c = await NewProjectAsync("Kule A");
        var pb = c.S.Pb;
        // A subcontractor kept in the contractors collection, not yet an account: this is what the
        // integration copies.
        var taseron = await new ContractorsService(pb).CreateTaseronAsync(new { proje_id = c.ProjeId, firma_adi = "Yıldız İnşaat", yetkili = "Ali", telefon = "0555" });
        var hakedisService = new HakedisService(pb);
        // KdvEkle is set and no files are passed; the copied movement shows 20 VAT on top of the
        // 10000.
        await hakedisService.CreateHakedisAsync(new HakedisRecord
        {
            ProjeId = c.ProjeId, TaseronId = taseron.Id, Tutar = 10000, Tarih = "2024-06-30", Aciklama = "1. hakediş", Miktar = 1, KdvEkle = true
        }, new List<string>());
        var hakedis = Assert.Single(await hakedisService.ListByProjeAsync(c.ProjeId));

        var entegrasyon = new CariEntegrasyonServisi(pb, c.KodGen, new CariHesaplamaServisi());
        var aktarilan = new List<int>();
        // Both steps run twice; the second run must find the subcontractor and the payment already
        // copied, so the counts are 1, then 0.
        for (var run = 0; run < 2; run++)
        {
            await entegrasyon.MigrateTaseronlarAsync(c.ProjeId);
            aktarilan.Add((await entegrasyon.MigrateHakedislerAsync(c.ProjeId)).BasariliSayisi);
        }
        Assert.Equal([1, 0], aktarilan);

        var cari = Assert.Single(await c.Cari.ListByProjeAsync(c.ProjeId));
        // The copied account takes the firm name, the type TASERON and the first TSR code of
        // project "Kule A".
        Assert.Equal(("Yıldız İnşaat", "TASERON", "KuleA-TSR-001"), (cari.CariAdi, cari.CariTipi, cari.CariKodu));
        var hareket = Assert.Single(await c.Hareket.ListByCariAsync(cari.Id));
        // 10000 with KdvOran 20 gives 12000 net on the ALACAK side, linked to its source through
        // "hakedis" and the payment's id.
        Assert.Equal(("ALACAK", "HAKEDIS", 10000m, 20m, 12000m, "hakedis", hakedis.Id),
            (hareket.HareketTipi, hareket.EvrakTipi, hareket.Tutar, hareket.KdvOran, hareket.NetTutar, hareket.BaglantiTipi, hareket.BaglantiId));

        // A payment removed at its source loses its movement on the next run.
        await pb.DeleteAsync($"/api/collections/hakedisler/records/{hakedis.Id}");
        // The rerun drops the movement whose source record no longer exists.
        await entegrasyon.MigrateHakedislerAsync(c.ProjeId);
        Assert.Empty(await c.Hareket.ListByCariAsync(cari.Id));
    }

    [Fact]
    public async Task Old_machine_movements_get_their_vat_once()
    {
        var c = await NewProjectAsync();
        var cari = await c.Cari.CreateAsync(CariForm(c.ProjeId, "KuleA-TSR-001", "Vinççi"));
        // An older machine-work movement of 500 linked as makina_calisma; Hareket sets no VAT on
        // it.
        var eski = Hareket(cari, "ALACAK", 500m);
        eski.Aciklama = "Makina Çalışma";
        eski.BaglantiTipi = "makina_calisma";
        await c.Hareket.CreateAsync(eski);

        var entegrasyon = new CariEntegrasyonServisi(c.S.Pb, c.KodGen, new CariHesaplamaServisi());
        // The first call updates the one old record; the second finds none left to update, so it
        // reports 0.
        Assert.Equal(1, (await entegrasyon.UpdateOldMakinaRecordsWithVATAsync(c.ProjeId)).BasariliSayisi);
        Assert.Equal(0, (await entegrasyon.UpdateOldMakinaRecordsWithVATAsync(c.ProjeId)).BasariliSayisi);

        var h = Assert.Single(await c.Hareket.ListByCariAsync(cari.Id));
        // 500 at 20 gives 100 VAT and 600 net, and the description gains " +%20 KDV" only once.
        Assert.Equal((500m, 20m, 100m, 600m, "Makina Çalışma +%20 KDV"), (h.Tutar, h.KdvOran, h.KdvTutar, h.NetTutar, h.Aciklama));
    }

    /// <summary>
    /// Space, hyphen and underscore are dropped from the project name ("Kule A-1_B" gives KuleA1B);
    /// each type has its own three-letter part, DIGER giving CRI.
    /// </summary>
    [Theory]
    [InlineData("Kule A-1_B", "TASERON", "KuleA1B-TSR-001")]
    [InlineData("Kule", "TEDARIKCI", "Kule-TDR-001")]
    [InlineData("Kule", "MUSTERI", "Kule-MST-001")]
    [InlineData("Kule", "PERSONEL", "Kule-PRS-001")]
    [InlineData("Kule", "DIGER", "Kule-CRI-001")]
    public async Task Code_is_project_name_type_code_and_three_digit_sequence(string projeAdi, string tip, string beklenen)
    {
        var c = await NewProjectAsync(projeAdi);
        Assert.Equal(beklenen, await c.KodGen.GenerateCariKoduAsync(c.ProjeId, tip));
    }

    [Fact]
    public async Task Code_continues_the_last_number_of_its_type_and_is_unique_only_within_the_project()
    {
        var c = await NewProjectAsync("Kule");
        // Codes typed by hand set the sequence: after Kule-TSR-041 the next TASERON code is 042,
        // and the TDR code does not count towards it.
        var cari = await c.Cari.CreateAsync(CariForm(c.ProjeId, "Kule-TSR-041", "Yıldız İnşaat"));
        await c.Cari.CreateAsync(CariForm(c.ProjeId, "Kule-TDR-007", "Demir Ltd", "TEDARIKCI"));
        Assert.Equal("Kule-TSR-042", await c.KodGen.GenerateCariKoduAsync(c.ProjeId, "TASERON"));

        Assert.False(await c.Cari.IsCariKoduUniqueAsync(c.ProjeId, "Kule-TSR-041", null));
        // Passing the record's own id leaves that record out of the check, as when the account is
        // edited.
        Assert.True(await c.Cari.IsCariKoduUniqueAsync(c.ProjeId, "Kule-TSR-041", cari.Id));
        // Another project may reuse the code, even one with the same project name.
        var other = await NewProjectAsync("Kule");
        Assert.True(await other.Cari.IsCariKoduUniqueAsync(other.ProjeId, "Kule-TSR-041", null));
    }
}
