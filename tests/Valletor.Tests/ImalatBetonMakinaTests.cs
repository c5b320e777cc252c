/*
 * Covers the site-entry hierarchy (mahal → mesken → oda → imalat) in ImalatService, the analysis
 * queries that walk it by id lists, concrete pours with a delivery note in BetonService, and
 * machine work in IsMakinaService. The helpers make each level and then find it by listing,
 * because the create results are not used, so names must be unique where they are matched. The
 * tests check that deleting a block removes everything under it, that id-list queries handle 31
 * ids and an empty list, the project-wide item and note queries, and file URLs. They also check
 * that the machine list includes records reached through an agreement and returns all records past
 * the first page.
 */
using System.Globalization;
using Valletor.App.Infrastructure;
using Valletor.App.Infrastructure.PocketBase;
using Windows.Storage;

namespace Valletor.Tests;

/// <summary>Site work (imalat), its analysis, concrete pours and machine work, through the services with the pages' values.</summary>
[Collection(BackendCollection.Name)]
public class ImalatBetonMakinaTests(BackendFixture backend)
{
    /// <summary>
    /// Creates a uniquely named project and sets it as the session's current project.
    /// </summary>
    static async Task<string> NewProjectAsync(SignedIn s)
    {
        var p = await new ProjectsService(s.Pb).CreateAsync(new { ad = "Şantiye " + Guid.NewGuid().ToString("N")[..6] });
        s.Session.CurrentProjeId = p.Id;
        return p.Id;
    }

    // ContractorsPage's subcontractor and agreement bodies.
    static async Task<TaseronRecord> NewTaseronAsync(SignedIn s, string projeId, string firma) =>
        await new ContractorsService(s.Pb).CreateTaseronAsync(new { proje_id = projeId, firma_adi = firma, yetkili = "", telefon = "" });

    /// <summary>
    /// Every agreement made here is a day-rate (yevmiye) one priced per "saat"; it is then found by
    /// is_konusu.
    /// </summary>
    static async Task<TaseronAnlasmaRecord> NewAnlasmaAsync(SignedIn s, string taseronId, string isKonusu, double birimFiyat)
    {
        await new ContractorsService(s.Pb).CreateAnlasmaAsync(new { taseron_id = taseronId, is_konusu = isKonusu, anlasma_turu = "yevmiye", birim_fiyat = birimFiyat, goturu_bedel = 0, birim = "saat", tarih = "2025-01-20" });
        return (await new ContractorsService(s.Pb).ListAnlasmalarAsync(taseronId)).Single(a => a.IsKonusu == isKonusu);
    }

    // SahaVeriGirisiPage's bodies for area, unit, room and item.
    static async Task<(MahalRecord, MeskenRecord, OdaRecord)> NewChainAsync(ImalatService svc, string projeId, string mahal, string mesken, string oda)
    {
        // The block is looked up by name, so two blocks in one project must not share a name.
        await svc.CreateMahalAsync(new { proje_id = projeId, ad = mahal });
        var m = (await svc.ListMahallarAsync(projeId)).Single(x => x.Ad == mahal);
        await svc.CreateMeskenAsync(new { proje_id = projeId, mahal_id = m.Id, ad = mesken });
        // Single is safe because each block made here gets exactly one unit, and each unit gets
        // exactly one room.
        var me = (await svc.ListMeskenlerAsync(m.Id)).Single();
        await svc.CreateOdaAsync(new { proje_id = projeId, mesken_id = me.Id, ad = oda });
        return (m, me, (await svc.ListOdalarAsync(me.Id)).Single());
    }

    /// <summary>
    /// Items start as "YAPILMADI", with the session user and the current UTC time as last updater
    /// and time.
    /// </summary>
    static Task NewImalatAsync(SignedIn s, ImalatService svc, string projeId, string odaId, string ad, string not, string taseronId) =>
        svc.CreateImalatAsync(new { proje_id = projeId, oda_id = odaId, ad, not, taseron_id = taseronId, durum = "YAPILMADI", son_guncelleyen_id = s.Session.User?.Id, son_guncelleme_tarihi = DateTime.UtcNow });

    [Fact]
    public async Task Site_entry_chain_with_status_change_edit_and_deletes()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var svc = new ImalatService(s.Pb);
        var taseron = await NewTaseronAsync(s, projeId, "Alçı Ltd");

        var (mahal, mesken, oda) = await NewChainAsync(svc, projeId, "A Blok", "Daire 1", "Mutfak");
        // Each update sends the whole body, parent ids included.
        await svc.UpdateMahalAsync(mahal.Id, new { proje_id = projeId, ad = "B Blok" });
        await svc.UpdateMeskenAsync(mesken.Id, new { proje_id = projeId, mahal_id = mahal.Id, ad = "Daire 2" });
        await svc.UpdateOdaAsync(oda.Id, new { proje_id = projeId, mesken_id = mesken.Id, ad = "Salon" });
        Assert.Equal("B Blok", (await svc.ListMahallarAsync(projeId)).Single().Ad);
        Assert.Equal("Daire 2", (await svc.ListMeskenlerAsync(mahal.Id)).Single().Ad);
        Assert.Equal("Salon", (await svc.ListOdalarAsync(mesken.Id)).Single().Ad);

        await NewImalatAsync(s, svc, projeId, oda.Id, "Alçıpan Duvar", "ilk not", taseron.Id);
        var item = (await svc.ListImalatlarAsync(oda.Id)).Single();
        Assert.Equal("YAPILMADI", item.Durum);
        // TaseronAdi shows the linked subcontractor's company name.
        Assert.Equal("Alçı Ltd", item.TaseronAdi);
        Assert.Equal("ilk not", item.Not);
        // An item with no image gets an empty URL, not an error.
        Assert.Equal("", svc.BuildImalatImageUrl(item));

        await svc.UpdateImalatAsync(item.Id, new { proje_id = projeId, oda_id = oda.Id, ad = "Alçıpan Duvar", not = "ikinci not", taseron_id = "", son_guncelleyen_id = s.Session.User?.Id, son_guncelleme_tarihi = DateTime.UtcNow });
        // The status change also records the user who made it.
        await svc.UpdateImalatDurumAsync(item.Id, "YAPILIYOR", s.Session.User!.Id);
        item = (await svc.ListImalatlarAsync(oda.Id)).Single();
        Assert.Equal("YAPILIYOR", item.Durum);
        Assert.Equal("ikinci not", item.Not);
        Assert.Equal("Taşeron Atanmamış", item.TaseronAdi);
        // SonIslemYapan shows the last updater's email.
        Assert.Equal(s.Email, item.SonIslemYapan);
        // The stored time is parsed as UTC and must fall within the last minute.
        Assert.InRange(DateTime.Parse(item.SonGuncellemeTarihi!, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);

        await svc.DeleteImalatAsync(item.Id);
        Assert.Empty(await svc.ListImalatlarAsync(oda.Id));

        // The block's one delete (OnDeleteMahal) takes its units, rooms and items along.
        await NewImalatAsync(s, svc, projeId, oda.Id, "Seramik", "", "");
        await svc.DeleteMahalAsync(mahal.Id);
        Assert.Empty(await svc.ListImalatlarAsync(oda.Id));
        Assert.Empty(await svc.ListOdalarAsync(mesken.Id));
        Assert.Empty(await svc.ListMahallarAsync(projeId));
        await Assert.ThrowsAnyAsync<Exception>(() => s.Pb.GetAsync<MeskenRecord>($"/api/collections/yapi_mesken/records/{mesken.Id}"));
    }

    [Fact]
    public async Task Analysis_loads_the_project_chain_level_by_level()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var svc = new ImalatService(s.Pb);
        var taseron = await NewTaseronAsync(s, projeId, "Boya AŞ");
        // Two blocks, each with its own unit and room, get one item each.
        var (_, _, odaA) = await NewChainAsync(svc, projeId, "A Blok", "A-1", "Salon");
        var (_, _, odaB) = await NewChainAsync(svc, projeId, "B Blok", "B-1", "Banyo");
        await NewImalatAsync(s, svc, projeId, odaA.Id, "Boya", "", taseron.Id);
        await NewImalatAsync(s, svc, projeId, odaB.Id, "Seramik", "derz", "");
        // A chain in another project must not appear in this project's analysis.
        var other = await NewProjectAsync(s);
        await NewChainAsync(svc, other, "X Blok", "X-1", "Oda");

        // SantiyeAnalizPage.LoadInitialData and OnApplyFilter.
        var mahallar = await svc.GetMahallarByProjeAsync(projeId);
        // The blocks come back in reverse order of creation here, and the unit, room and item
        // lists below follow the same order.
        Assert.Equal(["B Blok", "A Blok"], mahallar.Select(m => m.Ad));
        var meskenler = await svc.GetMeskenlerByMahalListAsync(mahallar.Select(m => m.Id).ToList());
        var odalar = await svc.GetOdalarByMeskenListAsync(meskenler.Select(m => m.Id).ToList());
        // Each level's ids feed the next query, as the analysis page loads the tree level by
        // level.
        var imalatlar = await svc.GetImalatlarByOdaListAsync(odalar.Select(o => o.Id).ToList());
        Assert.Equal(["B-1", "A-1"], meskenler.Select(m => m.Ad));
        Assert.Equal(["Banyo", "Salon"], odalar.Select(o => o.Ad));
        Assert.Equal(["Seramik", "Boya"], imalatlar.Select(i => i.Ad));
        // Only Boya has a subcontractor, and its name comes through TaseronAdi.
        Assert.Equal("Boya AŞ", imalatlar.Single(i => i.TaseronId == taseron.Id).TaseronAdi);
        // imalatlar[0] is Seramik, and its last updater is expanded to reach the user's email.
        Assert.Equal(s.Email, imalatlar[0].Expand?.SonGuncelleyen?.Email);
        // Only one subcontractor was made in this project, so the list holds just Boya AŞ.
        Assert.Equal(["Boya AŞ"], (await new ContractorsService(s.Pb).ListTaseronlarAsync(projeId)).Select(t => t.FirmaAdi));
    }

    [Fact]
    public async Task Parent_id_lists_are_queried_in_batches_and_empty_lists_ask_nothing()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var svc = new ImalatService(s.Pb);
        var (_, mesken, oda) = await NewChainAsync(svc, projeId, "A Blok", "A-1", "Oda 0");
        // Thirty more rooms give 31 rooms under one unit.
        for (int i = 1; i <= 30; i++) await svc.CreateOdaAsync(new { proje_id = projeId, mesken_id = mesken.Id, ad = $"Oda {i}" });
        var odaIds = (await svc.ListOdalarAsync(mesken.Id)).Select(o => o.Id).ToList();
        // Items go on the first and the last room ids, so both ends of the 31-id list must be
        // queried.
        await NewImalatAsync(s, svc, projeId, odaIds[0], "İlk", "", "");
        await NewImalatAsync(s, svc, projeId, odaIds[30], "Son", "", "");

        Assert.Equal(31, odaIds.Count);
        // The names are sorted because the order across the id list is not relied on.
        Assert.Equal(["İlk", "Son"], (await svc.GetImalatlarByOdaListAsync(odaIds)).Select(i => i.Ad).Order());
        // An empty id list returns an empty result.
        Assert.Empty(await svc.GetMeskenlerByMahalListAsync([]));
    }

    [Fact]
    public async Task Project_wide_item_queries_take_status_and_noted_items()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var svc = new ImalatService(s.Pb);
        var (_, _, oda) = await NewChainAsync(svc, projeId, "A Blok", "A-1", "Mutfak");
        await NewImalatAsync(s, svc, projeId, oda.Id, "Notsuz", "", "");
        await NewImalatAsync(s, svc, projeId, oda.Id, "Notlu", "kontrol et", "");

        // The project-wide query returns both items with their status, while the test expects Ad
        // to come back null.
        var all = await svc.GetAllImalatlarByProjeAsync(projeId);
        Assert.Equal(2, all.Count);
        Assert.All(all, i => { Assert.Equal("YAPILMADI", i.Durum); Assert.Null(i.Ad); });
        // Only the item with a non-empty note is returned as a recent note.
        var notes = await svc.GetRecentNotesAsync(projeId);
        Assert.Equal("Notlu", Assert.Single(notes).Ad);
        // TamKonum joins block, unit and room with " • ".
        Assert.Equal("A Blok • A-1 • Mutfak", notes[0].TamKonum);
    }

    [Fact]
    public async Task Concrete_pour_with_delivery_note_is_listed_opened_and_deleted()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var svc = new BetonService(s.Pb);
        var taseron = await NewTaseronAsync(s, projeId, "Hazır Beton");
        var file = await BackendFixture.TempFileAsync("irsaliye.pdf", System.Text.Encoding.UTF8.GetBytes("%PDF irsaliye"));

        // BetonTakipPage.OnAddClicked's fields.
        await svc.CreateBetonKaydiAsync(new Dictionary<string, string>
        {
            ["proje_id"] = projeId,
            ["tarih"] = new DateTime(2025, 3, 4).ToString("yyyy-MM-dd HH:mm:ss"),
            ["taseron_id"] = taseron.Id,
            ["imalat_yeri"] = "A Blok 3. Kat Döşeme",
            ["kisim"] = "1-4 Aksları",
            ["beton_sinifi"] = "C30/37",
            ["beton_miktari"] = 12.5.ToString(CultureInfo.InvariantCulture)
        }, file);

        // The record's date was sent as "2025-03-04 00:00:00".
        var rec = Assert.Single(await svc.ListBetonKayitlariAsync(projeId));
        // That date is shown day.month.year: "04.03.2025".
        Assert.Equal("04.03.2025", rec.TarihDisplay);
        Assert.Equal("Hazır Beton", rec.TaseronAdi);
        Assert.Equal(12.5, rec.BetonMiktari);
        // A file was attached at create, so HasDosya is true.
        Assert.True(rec.HasDosya);
        using (var http = new HttpClient())
            Assert.Equal("%PDF irsaliye", await http.GetStringAsync(svc.BuildFileUrl(rec)));

        await svc.DeleteBetonKaydiAsync(rec.Id);
        Assert.Empty(await svc.ListBetonKayitlariAsync(projeId));
    }

    [Fact]
    public async Task Machine_work_with_receipt_is_listed_with_agreement_and_subcontractor()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var svc = new IsMakinaService(s.Pb);
        var taseron = await NewTaseronAsync(s, projeId, "Kazı Ltd");
        // The agreement's unit price is 400 per hour.
        await NewAnlasmaAsync(s, taseron.Id, "JCB Kepçe", 400);

        // IsMakinaPage.OnAddClicked: subcontractor, then its agreement, 2 h 30 min at the unit price.
        var anlasma = Assert.Single(await svc.ListAgreementsByTaseronAsync(taseron.Id));
        // 30 / 60.0 keeps the division in floating point (30 / 60 in integers would be 0), giving
        // 2.5 hours.
        double sure = 2 + 30 / 60.0;
        var tarih = new DateTime(2025, 5, 6).ToString("yyyy-MM-dd HH:mm:ss");
        // The total sent is 2.5 × 400 = 1000; every value goes as an invariant-culture string.
        await svc.CreateAsync(new Dictionary<string, string>
        {
            { "proje_id", projeId },
            { "tarih", tarih },
            { "calisma_tarihi", tarih },
            { "taseron_id", taseron.Id },
            { "makina_anlasma_id", anlasma.Id },
            { "calisma_suresi", sure.ToString(CultureInfo.InvariantCulture) },
            { "toplam_tutar", (sure * (anlasma.BirimFiyat ?? 0)).ToString(CultureInfo.InvariantCulture) },
            { "aciklama", "Temel kazısı" }
        }, await BackendFixture.TempFileAsync("fis.jpg", System.Text.Encoding.UTF8.GetBytes("fis")));

        var rec = Assert.Single(await svc.ListByProjectAsync(projeId));
        Assert.Equal("Kazı Ltd", rec.TaseronAdi);
        // MakinaAdi shows the agreement's is_konusu.
        Assert.Equal("JCB Kepçe", rec.MakinaAdi);
        // The agreement is expanded, and its subcontractor inside it, two levels deep.
        Assert.Equal("Kazı Ltd", rec.Expand?.MakinaAnlasma?.Expand?.Taseron?.FirmaAdi);
        Assert.Equal(1000, rec.ToplamTutar);
        Assert.Equal("06.05.2025", rec.TarihDisplay);
        using (var http = new HttpClient())
            Assert.Equal("fis", await http.GetStringAsync(svc.BuildFileUrl(rec)));

        await svc.DeleteAsync(rec.Id);
        Assert.Empty(await svc.ListByProjectAsync(projeId));
    }

    [Fact]
    public async Task Project_machine_query_takes_own_records_and_those_through_the_agreement()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var otherId = await NewProjectAsync(s);
        var svc = new IsMakinaService(s.Pb);
        // The two agreements belong to subcontractors in different projects.
        var bizim = await NewAnlasmaAsync(s, (await NewTaseronAsync(s, projeId, "Bizim")).Id, "Vinç", 100);
        var baska = await NewAnlasmaAsync(s, (await NewTaseronAsync(s, otherId, "Başka")).Id, "Kamyon", 100);

        // Records made by Add carry no file and only the ids and a note.
        Task Add(string proje, TaseronAnlasmaRecord a, string aciklama) => svc.CreateAsync(new Dictionary<string, string>
        {
            { "proje_id", proje }, { "taseron_id", a.TaseronId }, { "makina_anlasma_id", a.Id }, { "aciklama", aciklama }
        });
        // A record in this project counts even though its agreement belongs to the other project.
        await Add(projeId, baska, "doğrudan");
        // An empty proje_id is still found, through an agreement whose subcontractor is in this
        // project.
        await Add("", bizim, "anlaşmadan");
        // This one has the other project's id and the other project's agreement, so it must be
        // left out.
        await Add(otherId, baska, "başka proje");

        var list = await svc.ListByProjectAsync(projeId);
        Assert.Equal(["anlaşmadan", "doğrudan"], list.Select(r => r.Aciklama).Order());
        // A record with no file has HasDosya false.
        Assert.False(list.Single(r => r.Aciklama == "doğrudan").HasDosya);
    }

    [Fact]
    public async Task Machine_list_past_the_first_page_comes_back_whole_with_its_total()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var svc = new IsMakinaService(s.Pb);
        // Totals run 100, 200, … 3100 over 31 records.
        for (int i = 1; i <= 31; i++)
            await svc.CreateAsync(new Dictionary<string, string> { { "proje_id", projeId }, { "calisma_suresi", "2" }, { "toplam_tutar", (100 * i).ToString(CultureInfo.InvariantCulture) } });

        var list = await svc.ListByProjectAsync(projeId);
        // A count of 31 shows the list is not cut off at the first page.
        Assert.Equal(31, list.Count);
        // The sum is 100 × (31 × 32 / 2) = 100 × 496 = 49600.
        Assert.Equal(49600, list.Sum(x => x.ToplamTutar ?? 0));
    }
}
