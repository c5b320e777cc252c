/*
 * Lets the user browse one project's folders and manage its files. OnNavigatedTo hands the project
 * id to the view model, which owns the folder list, the breadcrumbs and the folder-level commands;
 * the page reads the current folder from the last breadcrumb. Creating a folder and opening a
 * folder or breadcrumb go through view model commands. Deleting, uploading and deleting files call
 * AppServices.Dosya directly, then reload the shown folder with LoadCurrentFolderCommand. Failures
 * of these direct calls are reported through ShowError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Valletor.App.Infrastructure.PocketBase;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace Valletor.App.Features.Dosya;

/// <summary>
/// Proje dosyaları: klasörlerde gezinme, klasör oluşturma, dosya yükleme, açma, indirme ve silme.
/// </summary>
public sealed partial class FileManagerPage : Page
{
    // Set before InitializeComponent, since the x:Bind paths read ViewModel.
    public FileManagerViewModel ViewModel { get; } = new();

    public FileManagerPage()
    {
        InitializeComponent();
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        // If the parameter is not a non-empty string, InitializeAsync is not called and the view
        // model keeps whatever state it already had.
        base.OnNavigatedTo(e);

        // The shell passes the current project id as the navigation parameter.
        if (e.Parameter is string projectId && !string.IsNullOrEmpty(projectId))
            await ViewModel.InitializeAsync(projectId);
    }

    // The folder the page shows: the last breadcrumb, or the project root ("").
    private string CurrentFolderId => ViewModel.Breadcrumbs.Count > 0 ? ViewModel.Breadcrumbs.Last().Id : "";

    /// <summary>
    /// Sets both ErrorMessage and HasError on each failure; nothing on this page clears them again.
    /// </summary>
    private void ShowError(string message)
    {
        ViewModel.ErrorMessage = message;
        ViewModel.HasError = true;
    }

    // ─────────────────────────────────────────────────────────
    // KLASÖRLER
    // ─────────────────────────────────────────────────────────

    private async void OnFolderClicked(object sender, ItemClickEventArgs e)
    {
        // Clicks on items that are not folder records are ignored.
        if (e.ClickedItem is DosyaKlasorRecord folder)
            await ViewModel.OpenFolderCommand.ExecuteAsync(folder);
    }

    private async void OnBreadcrumbClicked(BreadcrumbBar sender, BreadcrumbBarItemClickedEventArgs args)
    {
        // args.Item is the item's Content (the folder name), so the folder is taken by index.
        if (args.Index >= 0 && args.Index < ViewModel.Breadcrumbs.Count)
            await ViewModel.NavigateToCommand.ExecuteAsync(ViewModel.Breadcrumbs[args.Index]);
    }

    private async void OnNewFolderClicked(object sender, RoutedEventArgs e)
    {
        // The dialog is built in code, and the name is read from this box after the dialog closes.
        var txtName = new TextBox { Header = "Klasör adı", PlaceholderText = "Yeni klasör" };
        var dialog = new ContentDialog
        {
            Title = "Yeni Klasör",
            Content = txtName,
            PrimaryButtonText = "Oluştur",
            CloseButtonText = "İptal",
            DefaultButton = ContentDialogButton.Primary,
            XamlRoot = XamlRoot
        };

        // Only Oluştur creates the folder. The name is trimmed, so a blank entry is passed as "",
        // and any check on it is left to CreateFolderCommand.
        if (await dialog.ShowAsync() == ContentDialogResult.Primary)
            await ViewModel.CreateFolderCommand.ExecuteAsync(txtName.Text.Trim());
    }

    private async void OnDeleteFolderClicked(object sender, RoutedEventArgs e)
    {
        // The delete button's Tag carries the folder record; any other sender or Tag does nothing.
        if (sender is Button btn && btn.Tag is DosyaKlasorRecord folder)
        {
            var confirmDialog = new ContentDialog { Title = "Sil", Content = $"'{folder.KlasorAdi}' klasörü silinsin mi?", PrimaryButtonText = "Evet", CloseButtonText = "Hayır", XamlRoot = XamlRoot };
            // Any result other than Evet, such as Hayır or Escape, cancels the delete.
            if (await confirmDialog.ShowAsync() != ContentDialogResult.Primary) return;

            try
            {
                await AppServices.Dosya.DeleteFolderAsync(folder.Id);
                // The reload makes the deleted folder leave the list. A failure of the reload is
                // also reported as "Klasör silinemedi".
                await ViewModel.LoadCurrentFolderCommand.ExecuteAsync(null);
            }
            catch (Exception ex)
            {
                ShowError("Klasör silinemedi: " + ex.Message);
            }
        }
    }

    // ─────────────────────────────────────────────────────────
    // DOSYALAR
    // ─────────────────────────────────────────────────────────

    private async void OnUploadClicked(object sender, RoutedEventArgs e)
    {
        var picker = new FileOpenPicker();
        // In a desktop WinUI app, the picker has to be tied to the main window's handle before it
        // is shown.
        InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(App.MainWindowInstance));
        picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
        // "*" accepts every file type, and the filter list must not be left empty.
        picker.FileTypeFilter.Add("*");

        var file = await picker.PickSingleFileAsync();
        // A null result means the picker was cancelled, and nothing is uploaded.
        if (file == null) return;

        try
        {
            // The flag is set inside try so that finally clears it, even when the upload or the
            // reload throws.
            ViewModel.IsUploading = true;
            // The new record points to the current project and the shown folder. At the project
            // root, klasor_id is sent as "".
            var data = new Dictionary<string, object>
            {
                ["proje_id"] = ViewModel.GetCurrentProjectId(),
                ["klasor_id"] = CurrentFolderId,
                ["dosya_adi"] = file.Name
            };
            await AppServices.Dosya.UploadFileAsync(data, file);
            await ViewModel.LoadCurrentFolderCommand.ExecuteAsync(null);
        }
        catch (Exception ex)
        {
            ShowError("Dosya yüklenemedi: " + ex.Message);
        }
        finally
        {
            ViewModel.IsUploading = false;
        }
    }

    private async void OnOpenFileClicked(object sender, RoutedEventArgs e)
    {
        if (sender is Button btn && btn.Tag is ProjeDosyaRecord file && !string.IsNullOrEmpty(file.MainFile))
        {
            // The URL is built from the record's collection, its id and its stored file name, and
            // is then opened by the system's default handler for it.
            var url = AppServices.Dosya.BuildFileUrl(file.CollectionId, file.Id, file.MainFile);
            await Windows.System.Launcher.LaunchUriAsync(new Uri(url));
        }
    }

    private async void OnDownloadFileClicked(object sender, RoutedEventArgs e)
    {
        // A record without MainFile has no stored file, so there is nothing to download.
        if (sender is not Button btn || btn.Tag is not ProjeDosyaRecord file || string.IsNullOrEmpty(file.MainFile)) return;

        try
        {
            var savePicker = new FileSavePicker { SuggestedStartLocation = PickerLocationId.DocumentsLibrary };
            // The picker needs one extension; a file with none is offered as ".bin".
            var ext = string.IsNullOrEmpty(file.Extension) ? ".bin" : "." + file.Extension;
            savePicker.FileTypeChoices.Add("Dosya", new List<string> { ext });
            // The suggested name drops the extension, which the type choice above supplies; for
            // example "rapor.pdf" becomes "rapor" with ".pdf". MainFile is used when DosyaAdi is
            // empty.
            savePicker.SuggestedFileName = Path.GetFileNameWithoutExtension(string.IsNullOrEmpty(file.DosyaAdi) ? file.MainFile : file.DosyaAdi);
            InitializeWithWindow.Initialize(savePicker, WindowNative.GetWindowHandle(App.MainWindowInstance));

            var target = await savePicker.PickSaveFileAsync();
            if (target == null) return;

            // The download starts only after a target is picked. Both streams are disposed when
            // the method ends.
            using var source = await AppServices.Dosya.DownloadFileStreamAsync(file.CollectionId, file.Id, file.MainFile);
            using var output = await target.OpenStreamForWriteAsync();
            // A file picked for overwrite keeps its old length unless cut first.
            output.SetLength(0);
            await source.CopyToAsync(output);
        }
        catch (Exception ex)
        {
            ShowError("Dosya indirilemedi: " + ex.Message);
        }
    }

    private async void OnDeleteFileClicked(object sender, RoutedEventArgs e)
    {
        if (sender is Button btn && btn.Tag is ProjeDosyaRecord file)
        {
            var confirmDialog = new ContentDialog { Title = "Sil", Content = $"'{file.DosyaAdi}' silinsin mi?", PrimaryButtonText = "Evet", CloseButtonText = "Hayır", XamlRoot = XamlRoot };
            // Only Evet deletes.
            if (await confirmDialog.ShowAsync() != ContentDialogResult.Primary) return;

            try
            {
                await AppServices.Dosya.DeleteFileAsync(file.Id);
                // The reload makes the deleted file leave the list.
                await ViewModel.LoadCurrentFolderCommand.ExecuteAsync(null);
            }
            catch (Exception ex)
            {
                ShowError("Dosya silinemedi: " + ex.Message);
            }
        }
    }
}
