/*
 * Builds one project with a VAT payment, a material entry and a machine work record. It then makes
 * the four reads the finance view model makes and checks that each comes back with the amounts and
 * expanded names the overview sums.
 */
using System.Globalization;
using Valletor.App.Infrastructure;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.Tests;

/// <summary>FinansViewModel.LoadDataAsync's calls: the project, its payments, material entries and machine work.</summary>
[Collection(BackendCollection.Name)]
public class FinansTests(BackendFixture backend)
{
    [Fact]
    public async Task Project_costs_come_back_with_the_amounts_the_overview_sums()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = (await new ProjectsService(s.Pb).CreateAsync(new { lokasyon = "Finans", insaat_alani = "500" })).Id;

        var contractors = new ContractorsService(s.Pb);
        var taseron = await contractors.CreateTaseronAsync(new { proje_id = projeId, firma_adi = "Yılmaz Yapı" });
        // This agreement has no anlasma_turu; it is used only as the machine agreement for the
        // machine record.
        await contractors.CreateAnlasmaAsync(new { taseron_id = taseron.Id, is_konusu = "Ekskavatör", birim_fiyat = 400.0 });
        var anlasma = Assert.Single(await contractors.ListAnlasmalarAsync(taseron.Id));

        // The payment carries KDV and links no measurements, given as an empty list.
        await new HakedisService(s.Pb).CreateHakedisAsync(new HakedisRecord
        {
            ProjeId = projeId, TaseronId = taseron.Id, AnlasmaId = anlasma.Id, Tutar = 1000, KdvEkle = true, Tarih = "2025-03-01"
        }, new List<string>());

        var malzeme = new MalzemeService(s.Pb);
        // The material's id is needed to link the entry to "Çimento".
        var cimento = await malzeme.CreateMalzemeAsync(new Dictionary<string, object> { ["proje_id"] = projeId, ["malzeme_adi"] = "Çimento", ["birim"] = "Ton" });
        // toplam_tutar is sent as 250 = 10 × 25, not worked out by the service, and is read back
        // as sent.
        await malzeme.CreateGirisAsync(new Dictionary<string, object>
        {
            ["proje_id"] = projeId, ["malzeme_id"] = cimento.Id, ["miktar"] = 10.0, ["birim_fiyat"] = 25.0, ["toplam_tutar"] = 250.0, ["tarih"] = "2025-03-02"
        });

        // IsMakinaPage's record: 2.5 hours at 400.
        await new IsMakinaService(s.Pb).CreateAsync(new Dictionary<string, string>
        {
            ["proje_id"] = projeId, ["taseron_id"] = taseron.Id, ["makina_anlasma_id"] = anlasma.Id,
            ["calisma_tarihi"] = "2025-03-03 08:00:00", ["calisma_suresi"] = 2.5.ToString(CultureInfo.InvariantCulture),
            ["toplam_tutar"] = 1000.0.ToString(CultureInfo.InvariantCulture), ["aciklama"] = "Kazı"
        });

        // The project is read straight from the "projeler" collection, not through
        // ProjectsService.
        var project = await s.Pb.GetAsync<ProjectRecord>($"/api/collections/projeler/records/{projeId}", true);
        var hakedisler = await new HakedisService(s.Pb).ListByProjeAsync(projeId);
        var girisler = await malzeme.ListGirislerAsync(projeId);
        // The machine record was sent as invariant-culture strings ("2.5", "1000"), so the decimal
        // point holds under any culture and the total comes back as the number 1000.
        var makinalar = await new IsMakinaService(s.Pb).ListByProjectAsync(projeId);

        Assert.Equal("500", project.InsaatAlani);
        var h = Assert.Single(hakedisler);
        // The payment list expands its subcontractor, giving the company name.
        Assert.Equal((1000d, true, "Yılmaz Yapı"), (h.Tutar, h.KdvEkle, h.Expand?.Taseron?.FirmaAdi));
        var g = Assert.Single(girisler);
        Assert.Equal((250d, 10d, 25d, "Çimento"), (g.ToplamTutar, g.Miktar, g.BirimFiyat, g.Expand?.Malzeme?.MalzemeAdi));
        var m = Assert.Single(makinalar);
        // The machine list expands its agreement, whose is_konusu is the machine name.
        Assert.Equal((1000d, "Ekskavatör"), (m.ToplamTutar, m.Expand?.MakinaAnlasma?.IsKonusu));
    }
}
