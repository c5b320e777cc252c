/*
 * Tests the projects list and the project notes against the live backend through ProjectsService
 * and MetrajService.NoteService. Each test signs in new users, so the records it creates are its
 * own. The tests cover ordering and edits of projects, image URLs for projects with and without a
 * stored image, and which notes each user can see.
 */
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.Tests;

/// <summary>ProjectsPage (list, create, edit, delete, images) and ProjectFrontPage's notes, through the services.</summary>
[Collection(BackendCollection.Name)]
public class ProjectsTests(BackendFixture backend)
{
    // The body ProjectsPage.ShowProjectDialog sends.
    static object ProjectForm(SignedIn s, string ad, string durum) => new
    {
        ad,
        lokasyon = "İzmir / Bornova",
        durum,
        baslangic_tarihi = "2024-03-01",
        sirket_id = s.Session.User?.SirketId
    };

    [Fact]
    public async Task Projects_are_created_listed_newest_first_edited_and_deleted()
    {
        var s = await backend.SignInNewUserAsync();
        var projects = new ProjectsService(s.Pb);

        var a = await projects.CreateAsync(ProjectForm(s, "Kule A", "Aktif"));
        var b = await projects.CreateAsync(ProjectForm(s, "Kule B", "Beklemede"));
        Assert.Equal(("Kule A", "İzmir / Bornova", "Aktif", "2024-03-01"), (a.Title, a.Lokasyon, a.Durum, a.BaslangicTarihi));

        // b was created after a, so it comes first; only the first two entries are compared.
        Assert.Equal([b.Id, a.Id], (await projects.ListAsync(200)).Take(2).Select(p => p.Id));

        await projects.UpdateAsync(a.Id, ProjectForm(s, "Kule A Blok", "Tamamlandı"));
        // After the edit, a is at index 0 ahead of b, so the update moves it to the top of the
        // list.
        var first = (await projects.ListAsync(200))[0];
        Assert.Equal((a.Id, "Kule A Blok", "Tamamlandı"), (first.Id, first.Title, first.Durum));

        await projects.DeleteAsync(a.Id);
        await projects.DeleteAsync(b.Id);
        Assert.DoesNotContain(await projects.ListAsync(200), p => p.Id == a.Id || p.Id == b.Id);
    }

    [Fact]
    public async Task Project_image_url_serves_the_image_and_is_empty_without_one()
    {
        var s = await backend.SignInNewUserAsync();
        var projects = new ProjectsService(s.Pb);
        // A project saved without an image yields an empty string, not a URL.
        Assert.Equal("", projects.BuildProjectImageUrl(await projects.CreateAsync(ProjectForm(s, "Resimsiz", "Aktif"))));

        byte[] bytes = [0x89, 0x50, 0x4E, 0x47, 1, 2, 3];
        var file = await BackendFixture.TempFileAsync("kapak.png", bytes);
        // The image is uploaded as the "resim" field of a multipart post straight to the projects
        // collection.
        var withImage = await s.Pb.PostMultipartAsync<ProjectRecord>($"/api/collections/{PbNames.ProjectsCollection}/records",
            new Dictionary<string, string> { ["ad"] = "Resimli" }, file, "resim");

        var url = projects.BuildProjectImageUrl(withImage);
        // The URL is built on the backend's /api/files/ route, and a plain HttpClient must get the
        // same bytes back.
        Assert.StartsWith(backend.Url + "/api/files/", url);
        using var http = new HttpClient();
        Assert.Equal(bytes, await http.GetByteArrayAsync(url));
    }

    [Fact]
    public async Task Personal_notes_are_seen_only_by_their_author_general_ones_by_every_user()
    {
        var ali = await backend.SignInNewUserAsync();
        var ayse = await backend.SignInNewUserAsync();
        string aliId = ali.Session.User!.Id, ayseId = ayse.Session.User!.Id;
        var proje = await new ProjectsService(ali.Pb).CreateAsync(ProjectForm(ali, "Notlu Proje", "Aktif"));
        var aliNotes = new MetrajService.NoteService(ali.Pb);
        var ayseNotes = new MetrajService.NoteService(ayse.Pb);

        // Notes record their author's id. "Genel" notes are shared across users and "Kisisel"
        // notes are private to their author.
        await aliNotes.CreateNoteAsync(proje.Id, aliId, "Şantiye 8'de açılır", "Genel");
        await aliNotes.CreateNoteAsync(proje.Id, aliId, "Ali: teklifleri ara", "Kisisel");
        await ayseNotes.CreateNoteAsync(proje.Id, ayseId, "Ayşe: iskeleyi kontrol et", "Kisisel");

        foreach (var notes in new[] { aliNotes, ayseNotes })
        {
            // Both users see the single general note, with its author expanded to Ali.
            var genel = Assert.Single(await notes.ListNotesAsync(proje.Id, "Genel"));
            Assert.Equal(("Şantiye 8'de açılır", aliId), (genel.Icerik, genel.Expand?.Yazan?.Id));
        }
        // Listing personal notes with a user id returns only that user's note, so neither sees the
        // other's.
        Assert.Equal("Ayşe: iskeleyi kontrol et", Assert.Single(await ayseNotes.ListNotesAsync(proje.Id, "Kisisel", ayseId)).Icerik);
        var kisisel = Assert.Single(await aliNotes.ListNotesAsync(proje.Id, "Kisisel", aliId));
        Assert.Equal("Ali: teklifleri ara", kisisel.Icerik);

        // Update and delete act on the note id, and the personal list is then empty.
        await aliNotes.UpdateNoteAsync(kisisel.Id, "Ali: teklifler arandı");
        Assert.Equal("Ali: teklifler arandı", Assert.Single(await aliNotes.ListNotesAsync(proje.Id, "Kisisel", aliId)).Icerik);
        await aliNotes.DeleteNoteAsync(kisisel.Id);
        Assert.Empty(await aliNotes.ListNotesAsync(proje.Id, "Kisisel", aliId));
    }
}
