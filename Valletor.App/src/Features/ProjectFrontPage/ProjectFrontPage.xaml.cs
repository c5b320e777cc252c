/*
 * Shows the current project's front page. On each navigation it loads the project record and then
 * its notes, both keyed by AppServices.Project.CurrentProjectId; with no current project, both
 * loads return quietly. Notes fill two lists by tur, and the Kişisel list is limited to the
 * signed-in user. Adding, editing and deleting a note each call the notes service and then reload
 * both lists. Every failure is shown in ErrorBar.
 */
using System;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Navigation;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.ProjectFrontPage;

/// <summary>
/// Seçili projenin ön sayfası: vitrin alanları, resim ve proje notları (genel ve kişisel).
/// </summary>
public sealed partial class ProjectFrontPage : Page
{
    // proje_notlari.tur değerleri
    private const string GenelTur = "Genel";
    private const string KisiselTur = "Kisisel";

    public ProjectFrontPage()
    {
        InitializeComponent();
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        // LoadProjectAsync catches its own errors, so the notes still load when the project fails
        // to load.
        await LoadProjectAsync();
        await LoadNotesAsync();
    }

    private async Task LoadProjectAsync()
    {
        var projeId = AppServices.Project.CurrentProjectId;
        if (string.IsNullOrEmpty(projeId)) return;

        try
        {
            // Reads the project record by id through the authenticated PocketBase client.
            var project = await AppServices.PocketBase.GetAsync<ProjectRecord>($"/api/collections/{PbNames.ProjectsCollection}/records/{projeId}", authRequired: true);

            TitleText.Text = project.Title ?? "";
            LokasyonText.Text = project.Lokasyon ?? "";
            // An empty start date leaves the text blank instead of showing the label alone.
            BaslangicText.Text = string.IsNullOrEmpty(project.BaslangicTarihi) ? "" : $"Başlangıç: {project.BaslangicTarihi}";

            // VİTRİN ALANLARI
            AdaParselText.Text = project.AdaParsel;
            InsaatAlaniText.Text = project.InsaatAlani;
            PeyzajAlaniText.Text = project.PeyzajAlani;
            YapiDenetimText.Text = project.YapiDenetim;

            // Resim yoksa BuildProjectImageUrl "" döner, alan boş kalır
            var imageUrl = AppServices.Projects.BuildProjectImageUrl(project);
            // Without a URL, Source is left as it was; nothing here clears an image set by an
            // earlier load.
            if (!string.IsNullOrEmpty(imageUrl))
                ProjectImage.Source = new BitmapImage(new Uri(imageUrl));
        }
        catch (Exception ex)
        {
            ShowError(ex.Message);
        }
    }

    private async Task LoadNotesAsync()
    {
        var projeId = AppServices.Project.CurrentProjectId;
        if (string.IsNullOrEmpty(projeId)) return;

        try
        {
            // The two lists are fetched one after the other. If the first request fails, the
            // second is not made and the Kişisel list keeps its previous items.
            GenelNotesList.ItemsSource = await AppServices.Notes.ListNotesAsync(projeId, GenelTur);
            // Kişisel notlar yalnızca yazana gösterilir
            KisiselNotesList.ItemsSource = await AppServices.Notes.ListNotesAsync(projeId, KisiselTur, AppServices.Session.User?.Id);
        }
        catch (Exception ex)
        {
            ShowError(ex.Message);
        }
    }

    /// <summary>
    /// The task is discarded because AddNoteAsync reports its own errors through ShowError.
    /// </summary>
    private void OnAddGenelNoteClick(object sender, RoutedEventArgs e) => _ = AddNoteAsync(GenelNoteBox, GenelTur);

    private void OnAddKisiselNoteClick(object sender, RoutedEventArgs e) => _ = AddNoteAsync(KisiselNoteBox, KisiselTur);

    private async Task AddNoteAsync(TextBox box, string tur)
    {
        var projeId = AppServices.Project.CurrentProjectId;
        var icerik = box.Text.Trim();
        // With no project or a blank text, nothing is sent and the box keeps its text.
        if (string.IsNullOrEmpty(projeId) || string.IsNullOrEmpty(icerik)) return;

        try
        {
            // With no signed-in user, the note is created with "" as the user id.
            await AppServices.Notes.CreateNoteAsync(projeId, AppServices.Session.User?.Id ?? "", icerik, tur);
            // The box is cleared only after a successful create, so the text of a failed note
            // stays in the box for another try.
            box.Text = "";
            await LoadNotesAsync();
        }
        catch (Exception ex)
        {
            ShowError(ex.Message);
        }
    }

    private async void OnEditNoteClick(object sender, RoutedEventArgs e)
    {
        // The menu item's Tag carries the note; without one, nothing happens.
        if (sender is not MenuFlyoutItem { Tag: ProjeNotuRecord note }) return;

        var box = new TextBox { Text = note.Icerik, AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, MinWidth = 360 };
        var dialog = new ContentDialog
        {
            Title = "Notu Düzenle",
            Content = box,
            PrimaryButtonText = "Kaydet",
            CloseButtonText = "İptal",
            DefaultButton = ContentDialogButton.Primary,
            XamlRoot = this.XamlRoot
        };

        // Cancelling or leaving the text blank keeps the note as it was, so an edit can never
        // empty a note.
        if (await dialog.ShowAsync() != ContentDialogResult.Primary || string.IsNullOrWhiteSpace(box.Text)) return;

        try
        {
            await AppServices.Notes.UpdateNoteAsync(note.Id, box.Text.Trim());
            await LoadNotesAsync();
        }
        catch (Exception ex)
        {
            ShowError(ex.Message);
        }
    }

    private async void OnDeleteNoteClick(object sender, RoutedEventArgs e)
    {
        if (sender is not MenuFlyoutItem { Tag: ProjeNotuRecord note }) return;

        // The default button is İptal, so pressing Enter cancels instead of deleting.
        var dialog = new ContentDialog
        {
            Title = "Notu Sil?",
            Content = "Bu not silinecek. Bu işlem geri alınamaz.",
            PrimaryButtonText = "Sil",
            CloseButtonText = "İptal",
            DefaultButton = ContentDialogButton.Close,
            XamlRoot = this.XamlRoot
        };

        if (await dialog.ShowAsync() != ContentDialogResult.Primary) return;

        try
        {
            await AppServices.Notes.DeleteNoteAsync(note.Id);
            await LoadNotesAsync();
        }
        catch (Exception ex)
        {
            ShowError(ex.Message);
        }
    }

    /// <summary>
    /// Every error on this page replaces the bar's previous message.
    /// </summary>
    private void ShowError(string message)
    {
        ErrorBar.Message = message;
        ErrorBar.IsOpen = true;
    }
}
