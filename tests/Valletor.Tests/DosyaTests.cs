/*
 * Drives DosyaService's folder and file calls with the dictionaries the file manager sends.
 * Folders belong to a project and may have a parent, and they are listed by project and parent. A
 * file uploaded into a folder is read back both as a download stream and through its URL. Each
 * test uses a fresh user and new projects.
 */
using Valletor.App.Infrastructure;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.Tests;

/// <summary>FileManagerPage's jobs through DosyaService, with the values the page and its view model send.</summary>
[Collection(BackendCollection.Name)]
public class DosyaTests(BackendFixture backend)
{
    /// <summary>
    /// Makes a project with only lokasyon set and returns its id; the session's current project is
    /// not changed here.
    /// </summary>
    static async Task<string> NewProjectAsync(SignedIn s) =>
        (await new ProjectsService(s.Pb).CreateAsync(new { lokasyon = "Dosya testi" })).Id;

    // FileManagerViewModel.CreateFolder: the parent key is left out at the root.
    static Task<DosyaKlasorRecord> CreateFolderAsync(DosyaService svc, string projeId, string name, string? parentId)
    {
        // The folder's context is the project itself: baglam_id is the project id and baglam_tipi
        // is "proje_dosya".
        var data = new Dictionary<string, object>
        {
            ["proje_id"] = projeId, ["klasor_adi"] = name, ["renk"] = "#FFC107", ["icon"] = "folder",
            ["baglam_id"] = projeId, ["baglam_tipi"] = "proje_dosya"
        };
        // A root folder has no ust_klasor key at all, rather than an empty value.
        if (parentId != null) data["ust_klasor"] = parentId;
        return svc.CreateFolderAsync(data);
    }

    [Fact]
    public async Task Folder_tree_lists_root_and_subfolders_and_deletes()
    {
        var s = await backend.SignInNewUserAsync();
        var svc = new DosyaService(s.Pb);
        var projeId = await NewProjectAsync(s);
        // A folder in a second project checks that listing filters by project.
        var otherProje = await NewProjectAsync(s);

        var plans = await CreateFolderAsync(svc, projeId, "Planlar", null);
        await CreateFolderAsync(svc, projeId, "Faturalar", null);
        var statik = await CreateFolderAsync(svc, projeId, "Statik", plans.Id);
        await CreateFolderAsync(svc, otherProje, "Başka", null);

        // Sorted by sira, then name.
        Assert.Equal(["Faturalar", "Planlar"], (await svc.ListFoldersAsync(projeId, null!)).Select(f => f.KlasorAdi));
        // Statik appears only when Planlar's id is the parent, and not in the root listing above.
        var sub = Assert.Single(await svc.ListFoldersAsync(projeId, plans.Id));
        Assert.Equal(("Statik", plans.Id), (sub.KlasorAdi, sub.UstKlasorId));

        // Deleting the only subfolder leaves Planlar with no children.
        await svc.DeleteFolderAsync(statik.Id);
        Assert.Empty(await svc.ListFoldersAsync(projeId, plans.Id));
    }

    [Fact]
    public async Task File_uploaded_into_folder_is_listed_downloaded_and_deleted()
    {
        var s = await backend.SignInNewUserAsync();
        var svc = new DosyaService(s.Pb);
        var projeId = await NewProjectAsync(s);
        var folder = await CreateFolderAsync(svc, projeId, "Sözleşmeler", null);

        // The 3000 bytes follow i × 7 wrapped to a byte (for example i = 37 gives 259, which
        // becomes 3), so a binary round trip is checked, not just text.
        var bytes = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
        var file = await BackendFixture.TempFileAsync("sozlesme.pdf", bytes);

        // FileManagerPage.OnUploadClicked
        await svc.UploadFileAsync(new Dictionary<string, object>
        {
            ["proje_id"] = projeId, ["klasor_id"] = folder.Id, ["dosya_adi"] = file.Name
        }, file);

        // The file sits inside a folder, so the root listing (parent null) stays empty.
        Assert.Empty(await svc.ListFilesAsync(projeId, null!));
        var listed = Assert.Single(await svc.ListFilesAsync(projeId, folder.Id));
        // The extension "pdf" is taken from the stored file name.
        Assert.Equal((file.Name, "pdf"), (listed.DosyaAdi, listed.Extension));

        // Download (save) and open (the file's address) give the uploaded bytes.
        using (var stream = await svc.DownloadFileStreamAsync(listed.CollectionId, listed.Id, listed.MainFile))
        using (var ms = new MemoryStream())
        {
            await stream.CopyToAsync(ms);
            // The downloaded stream must match the uploaded bytes exactly.
            Assert.Equal(bytes, ms.ToArray());
        }
        using (var http = new HttpClient())
            Assert.Equal(bytes, await http.GetByteArrayAsync(svc.BuildFileUrl(listed.CollectionId, listed.Id, listed.MainFile)));

        // After delete, the folder's listing is empty.
        await svc.DeleteFileAsync(listed.Id);
        Assert.Empty(await svc.ListFilesAsync(projeId, folder.Id));
    }
}
