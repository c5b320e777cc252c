/*
 * Runs the subcontractor, agreement, measurement (metraj) and payment (hakediş) services against a
 * live backend. Each test signs in a fresh user and creates its own project, so no test sees
 * another's records. The helpers send the same bodies the pages send and are chained: a
 * subcontractor first, then agreements under it, then measurements and payments that point at
 * both. The payment tests check three things: linking measurements to a payment takes them off the
 * unused list, deleting that payment puts them back, and a per-agreement total sums only that
 * agreement's payments.
 */
using Valletor.App.Infrastructure.PocketBase;
using Windows.Storage;

namespace Valletor.Tests;

/// <summary>Subcontractors with agreements, quantity take-off (metraj) and progress payments (hakediş), with the pages' values.</summary>
[Collection(BackendCollection.Name)]
public class ContractorsMetrajHakedisTests(BackendFixture backend)
{
    /// <summary>
    /// Creates a project with a random name and makes it the session's current project, so any code
    /// that reads the session sees the test's project.
    /// </summary>
    static async Task<string> NewProjectAsync(SignedIn s)
    {
        // The "N" format gives 32 hex digits with no hyphens; [..6] keeps the first six, which is
        // enough to keep names apart between tests.
        var p = await new ProjectsService(s.Pb).CreateAsync(new { ad = "Şantiye " + Guid.NewGuid().ToString("N")[..6] });
        s.Session.CurrentProjeId = p.Id;
        return p.Id;
    }

    // ContractorsPage.ShowTaseronDialog's body.
    static Task<TaseronRecord> NewTaseronAsync(ContractorsService svc, string projeId, string firma) =>
        svc.CreateTaseronAsync(new { proje_id = projeId, firma_adi = firma, yetkili = "Ali Usta", telefon = "0555" });

    // ContractorsPage.OnAddAnlasma's body: götürü puts the price in goturu_bedel, the others in birim_fiyat.
    static async Task<TaseronAnlasmaRecord> NewAnlasmaAsync(ContractorsService svc, string taseronId, string tur, string isKonusu, double fiyat, string birim)
    {
        // With tur "goturu" and fiyat 50000 the body carries birim_fiyat 0 and goturu_bedel 50000.
        // With "metraj" and 150 it carries birim_fiyat 150 and goturu_bedel 0.
        await svc.CreateAnlasmaAsync(new { taseron_id = taseronId, is_konusu = isKonusu, anlasma_turu = tur, birim_fiyat = tur == "goturu" ? 0 : fiyat, goturu_bedel = tur == "goturu" ? fiyat : 0, birim, tarih = "2025-01-20" });
        // The create result is not used; the record is read back by listing and matching
        // is_konusu. Each is_konusu must therefore be unique per subcontractor within a test, or
        // Single throws.
        return (await svc.ListAnlasmalarAsync(taseronId)).Single(a => a.IsKonusu == isKonusu);
    }

    // MetrajEkleDialog's body.
    static object MetrajBody(string projeId, string taseronId, string imalat, double miktar) =>
        new { proje_id = projeId, taseron_id = taseronId, ana_baslik = "Kaba İnşaat", alt_baslik = "Duvar", imalat_adi = imalat, imalat_yeri = "A Blok", miktar, birim = "m²", aciklama = "" };

    // HakedisEkleDialog's record.
    static HakedisRecord Hakedis(string projeId, TaseronAnlasmaRecord a, double miktar, double tutar) =>
        new() { ProjeId = projeId, TaseronId = a.TaseronId, AnlasmaId = a.Id, Tarih = "2025-02-01", Tutar = tutar, KdvEkle = false, Aciklama = "", Miktar = miktar };

    [Fact]
    public async Task Subcontractor_edit_agreements_and_deletes()
    {
        // A new user per test keeps the lists below down to this test's own records.
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var svc = new ContractorsService(s.Pb);

        var t = await NewTaseronAsync(svc, projeId, "Beton AŞ");
        // The update sends the whole body, proje_id included, not just the changed fields.
        await svc.UpdateTaseronAsync(t.Id, new { proje_id = projeId, firma_adi = "Beton Ltd", yetkili = "Veli", telefon = "0532" });
        var listed = (await svc.ListTaseronlarAsync(projeId)).Single();
        Assert.Equal(("Beton Ltd", "Veli", "0532"), (listed.FirmaAdi, listed.Yetkili, listed.Telefon));

        var metraj = await NewAnlasmaAsync(svc, t.Id, "metraj", "Sıva", 150, "m²");
        var goturu = await NewAnlasmaAsync(svc, t.Id, "goturu", "Çatı", 50000, "");
        var yevmiye = await NewAnlasmaAsync(svc, t.Id, "yevmiye", "Temizlik", 1200, "Yevmiye");
        // Expected prices use the current culture's N2 format, so the check holds in any culture
        // as long as the display formats the same way (for example "150.00 ₺ / m²" under invariant
        // formatting).
        Assert.Equal(("METRAJ", $"{150.0:N2} ₺ / m²"), (metraj.TurDisplay, metraj.GoruntulenenFiyat));
        // A lump-sum (götürü) agreement shows its price with no unit suffix, which is why its
        // birim was sent as "".
        Assert.Equal(("GÖTÜRÜ", $"{50000.0:N2} ₺"), (goturu.TurDisplay, goturu.GoruntulenenFiyat));
        Assert.Equal(("YEVMİYE", $"{1200.0:N2} ₺ / Yevmiye"), (yevmiye.TurDisplay, yevmiye.GoruntulenenFiyat));

        await svc.DeleteAnlasmaAsync(goturu.Id);
        // Order() sorts the names so the check does not depend on the order the backend returns.
        Assert.Equal(new[] { "Sıva", "Temizlik" }, (await svc.ListAnlasmalarAsync(t.Id)).Select(a => a.IsKonusu).Order());

        // The subcontractor is deleted while its two remaining agreements still exist, and its
        // list must then be empty.
        await svc.DeleteTaseronAsync(t.Id);
        Assert.Empty(await svc.ListTaseronlarAsync(projeId));
    }

    [Fact]
    public async Task Metraj_add_edit_with_file_and_delete()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var t = await NewTaseronAsync(new ContractorsService(s.Pb), projeId, "Sıva Ltd");
        var svc = new MetrajService(s.Pb);

        var rec = await svc.CreateAsync(MetrajBody(projeId, t.Id, "İç Sıva", 12.5));
        // The update replaces the item name and the quantity, changing 12.5 to 20.
        await svc.UpdateAsync(rec.Id, MetrajBody(projeId, t.Id, "Dış Sıva", 20));

        var file = await BackendFixture.TempFileAsync("olcu.pdf", System.Text.Encoding.UTF8.GetBytes("ölçü krokisi"));
        // The file goes in by a direct multipart update on the record's "dosyalar" field; the
        // empty dictionary changes no other field.
        await s.Pb.UpdateMultipartAsync<MetrajRecord>($"/api/collections/{PbNames.MetrajCollection}/records/{rec.Id}", new Dictionary<string, string>(), file, "dosyalar");

        var listed = (await svc.ListByProjeAsync(projeId)).Single();
        // Expand?.Taseron must be filled, so ListByProjeAsync returns the subcontractor relation
        // expanded, giving its company name.
        Assert.Equal(("Dış Sıva", 20.0, "m²", "Kaba İnşaat", "Sıva Ltd"), (listed.ImalatAdi, listed.Miktar, listed.Birim, listed.AnaBaslik, listed.Expand?.Taseron?.FirmaAdi));
        // The URL is fetched with a plain HttpClient carrying no sign-in, and must return the
        // uploaded text unchanged.
        var url = svc.BuildFileUrl(listed, listed.Dosyalar.Single());
        using (var http = new HttpClient())
            Assert.Equal("ölçü krokisi", await http.GetStringAsync(url));

        await svc.DeleteAsync(rec.Id);
        Assert.Empty(await svc.ListByProjeAsync(projeId));
    }

    [Fact]
    public async Task Hakedis_on_metraj_agreement_vat_switch_and_delete()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var contractors = new ContractorsService(s.Pb);
        var t = await NewTaseronAsync(contractors, projeId, "Sıva Ltd");
        var anlasma = await NewAnlasmaAsync(contractors, t.Id, "metraj", "Sıva", 80, "m²");
        var m = await new MetrajService(s.Pb).CreateAsync(MetrajBody(projeId, t.Id, "İç Sıva", 12.5));
        var svc = new HakedisService(s.Pb);

        // Single works because this project has exactly one measurement and it is not yet paid.
        var unused = (await svc.GetUnusedMetrajlarAsync(projeId, t.Id)).Single();
        // The amount is quantity × unit price: 12.5 × 80 = 1000. A null BirimFiyat would count as
        // 0.
        await svc.CreateHakedisAsync(Hakedis(projeId, anlasma, unused.Miktar, unused.Miktar * (anlasma.BirimFiyat ?? 0)), [unused.Id]);

        var h = (await svc.ListByProjeAsync(projeId)).Single();
        // MetrajId on the payment is the id of the one measurement passed in the list.
        Assert.Equal((1000.0, 12.5, false, m.Id), (h.Tutar, h.Miktar, h.KdvEkle, h.MetrajId));
        Assert.Equal(("Sıva Ltd", "Sıva", "İç Sıva"), (h.Expand.Taseron.FirmaAdi, h.Expand.Anlasma.IsKonusu, h.Expand.Metraj.ImalatAdi));
        // Creating the payment also writes its id into the measurement's HakedisId, which is what
        // marks the measurement used.
        Assert.Equal(h.Id, (await new MetrajService(s.Pb).ListByProjeAsync(projeId)).Single().HakedisId);

        // Switching VAT changes only the KdvEkle flag on the stored payment.
        await svc.UpdateKdvDurumuAsync(h.Id, true);
        Assert.True((await svc.ListByProjeAsync(projeId)).Single().KdvEkle);

        await svc.DeleteHakedisAsync(h.Id);
        Assert.Empty(await svc.ListByProjeAsync(projeId));
    }

    [Fact]
    public async Task Paid_measurement_is_no_longer_unused_until_its_payment_is_deleted()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var contractors = new ContractorsService(s.Pb);
        var t = await NewTaseronAsync(contractors, projeId, "Sıva Ltd");
        var other = await NewTaseronAsync(contractors, projeId, "Boya Ltd");
        var anlasma = await NewAnlasmaAsync(contractors, t.Id, "metraj", "Sıva", 80, "m²");
        var metrajSvc = new MetrajService(s.Pb);
        var paid = await metrajSvc.CreateAsync(MetrajBody(projeId, t.Id, "İç Sıva", 10));
        var open = await metrajSvc.CreateAsync(MetrajBody(projeId, t.Id, "Dış Sıva", 5));
        await metrajSvc.CreateAsync(MetrajBody(projeId, other.Id, "Boya", 7));
        var svc = new HakedisService(s.Pb);

        // Both sides are sorted so the two unpaid ids compare as sets.
        Assert.Equal(new[] { open.Id, paid.Id }.Order(), (await svc.GetUnusedMetrajlarAsync(projeId, t.Id)).Select(x => x.Id).Order());
        // 10 m² × 80 = 800, tied to the "paid" measurement only.
        await svc.CreateHakedisAsync(Hakedis(projeId, anlasma, 10, 800), [paid.Id]);
        Assert.Equal(open.Id, (await svc.GetUnusedMetrajlarAsync(projeId, t.Id)).Single().Id);

        await svc.DeleteHakedisAsync((await svc.ListByProjeAsync(projeId)).Single().Id);
        // Deleting the payment releases its measurement, so both of t's measurements are unused
        // again.
        Assert.Equal(2, (await svc.GetUnusedMetrajlarAsync(projeId, t.Id)).Count);

        // A payment over several measurements marks every one of them used.
        await svc.CreateHakedisAsync(Hakedis(projeId, anlasma, 15, 1200), [paid.Id, open.Id]);
        // Both ids were passed to the new payment, so none of t's measurements is left unused.
        Assert.Empty(await svc.GetUnusedMetrajlarAsync(projeId, t.Id));
    }

    [Fact]
    public async Task Total_paid_on_agreement_sums_its_payments_only()
    {
        var s = await backend.SignInNewUserAsync();
        var projeId = await NewProjectAsync(s);
        var contractors = new ContractorsService(s.Pb);
        var t = await NewTaseronAsync(contractors, projeId, "Çatı Ltd");
        var goturu = await NewAnlasmaAsync(contractors, t.Id, "goturu", "Çatı", 50000, "");
        var yevmiye = await NewAnlasmaAsync(contractors, t.Id, "yevmiye", "Temizlik", 1200, "Yevmiye");
        var svc = new HakedisService(s.Pb);

        // An agreement with no payments totals 0.
        Assert.Equal(0, await svc.GetTotalPaidForAnlasmaAsync(goturu.Id));
        // The empty list ties these payments to no measurement.
        await svc.CreateHakedisAsync(Hakedis(projeId, goturu, 1, 30000), []);
        await svc.CreateHakedisAsync(Hakedis(projeId, goturu, 1, 12500.5), []);
        await svc.CreateHakedisAsync(Hakedis(projeId, yevmiye, 3, 3600), []);

        // The total is 30000 + 12500.5 = 42500.5; the 3600 on the day-rate (yevmiye) agreement is
        // counted only on that agreement.
        Assert.Equal(42500.5, await svc.GetTotalPaidForAnlasmaAsync(goturu.Id));
        Assert.Equal(3600, await svc.GetTotalPaidForAnlasmaAsync(yevmiye.Id));
    }
}
