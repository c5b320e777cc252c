using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Valletor.App.Features.ArsivYonetimi;
using Valletor.App.Features.Common;
using Valletor.App.Features.Genel;
using Valletor.App.Features.Logs;
using Valletor.App.Features.ProjectMalzeme;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Messages;
using System;
using System.IO;
using System.Linq;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.System;
using WinRT.Interop;

namespace Valletor.App.Features.Malzeme;

public sealed partial class MalzemePage : Page
{
    private void OnPivotSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }
    private void OnContractItemClick(object sender, ItemClickEventArgs e) =>
        GeneralNavigationService.RequestMalzemeSozlesmePreview((MalzemeSozlesmeRecord)e.ClickedItem);

    private async void OnNewContractClicked(object sender, RoutedEventArgs e)
    {
        var target = await new NewMalzemeContractDialog(ViewModel.CurrentProject).ShowAsync(App.MainWindowInstance, XamlRoot);
        // The list is reloaded only when the dialog returns a created contract.
        if (target != null) await ViewModel.LoadAsync();
    }

    private async void OnArchiveFilterChanged(object sender, RoutedEventArgs e)
    {
        // IsChecked is nullable. Null counts as unchecked.
        ViewModel.ShowArchived = sender is AppBarToggleButton button && button.IsChecked == true;
        await ViewModel.LoadAsync();
    }

    private void OnLogFileClicked(object sender, RoutedEventArgs e)
    {
        // Only image entries with a non-null File react. Clicking any other log file does nothing
        // here.
        if (sender is HyperlinkButton { Tag: LogItemViewModel { File: { } file, IsImage: true } itemVm })
        {
            // Type is compared in lower case. A null Type falls through to the image preview
            // branch.
            switch (file.Type?.ToLower())
            {
                case "link":
                    // BaglantiAdresi wins over Url. An empty or whitespace-only BaglantiAdresi
                    // falls back to Url. If both are blank, nothing opens.
                    var url = !string.IsNullOrWhiteSpace(file.BaglantiAdresi)
                        ? file.BaglantiAdresi
                        : file.Url;

                    if (!string.IsNullOrWhiteSpace(url))
                        HostServices.RequestWebBrowserTo(url);
                    break;

                default:
                    {
                        // IndexOf returns -1 when the item is not in Documents. That case is
                        // clamped to 0, so the preview opens at the first document instead of
                        // failing.
                        var index = ViewModel.CurrentProject.Documents.IndexOf(itemVm);
                        GeneralNavigationService.RequestImagePreview(ViewModel.CurrentProject.Documents, index < 0 ? 0 : index);
                        break;
                    }
            }
        }
    }
    private void OnLogContextMenuOpening(object sender, object e)
    {
        // Clears every other selection so that only the right-clicked log is marked selected while
        // the menu is open.
        if (sender is Microsoft.UI.Xaml.Controls.MenuFlyout
            {
                Target: FrameworkElement { DataContext: LogItemViewModel log }
            })
        {
            var selected = ViewModel.CurrentProject.Documents.Where(i => i.IsSelected);
            foreach (var i in selected) i.IsSelected = false;

            log.IsSelected = true;
        }
    }

    private async void OnEditLogClicked(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem
            {
                CommandParameter: LogItemViewModel logVm
            })
        {
            var updated = await new NewLogDialog(ViewModel.CurrentProject, logVm)
                .ShowAsync(App.MainWindowInstance, logVm.Log);

            if (updated != null)
                await ViewModel.LoadAsync();
        }
    }

    private async void OnDeleteLogClicked(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem
            {
                // Delete reads the log from Tag, while edit reads it from CommandParameter. A log
                // without an Id is ignored.
                Tag: LogItemViewModel { Log.Id: { } id }
            })
        {
            await Valletor.App.Core.Services.ApiService.DeleteGunlukLogAsync(id);
            // The message lets other views holding this project's logs refresh. The reload below
            // only refreshes this page.
            WeakReferenceMessenger.Default.Send(new LogChangedMessage(ViewModel.CurrentProject.Id));
            await ViewModel.LoadAsync();
        }
    }
    private void OnNewMalzemeClicked(object sender, RoutedEventArgs e) =>
        GeneralNavigationService.RequestMalzemeSozlesme();


    private void OnQuickEntrySelectionChanged(object sender, SelectionChangedEventArgs e) => UpdateQuickEntryTotals();
    private void OnQuickEntryCheckChanged(object sender, RoutedEventArgs e) => UpdateQuickEntryTotals();
    private void OnQuickEntryNumberChanged(NumberBox sender, NumberBoxValueChangedEventArgs args) => UpdateQuickEntryTotals();

    private void UpdateQuickEntryTotals()
    {
        var miktar = txtQuickGirisMiktar.Value;
        var fiyat = txtQuickGirisFiyat.Value;

        // An empty NumberBox reports NaN. In that case the total text is left unchanged rather
        // than showing NaN.
        if (double.IsNaN(miktar) || double.IsNaN(fiyat))
            return;

        var subTotal = miktar * fiyat;

        int kdvOran = 0;
        // If VAT is unchecked, no rate is selected, or the rate text does not parse, no VAT is
        // applied.
        var applyKdv = chkKdvEkle.IsChecked == true && cmbKdvOran.SelectedItem is string kdvStr
            && int.TryParse(kdvStr, out kdvOran);

        // Dividing by 100.0 keeps this in floating point. For example, 10 × 25 = 250, and at 20%
        // VAT the total is 250 + 50 = 300.
        var total = applyKdv ? subTotal + (subTotal * kdvOran / 100.0) : subTotal;

        txtQuickGirisToplam.Text = $"{total:N2} {ViewModel.ProjectVariableCurrency}";
    }

    private async void OnQuickGirisClicked(object sender, RoutedEventArgs e)
    {
        if (ViewModel.ProjeMalzemeList.Count == 0)
        {
            await new ContentDialog
            {
                XamlRoot = XamlRoot,
                Title = "Valletor 2.0",
                Content = "Henüz bir malzeme yoksa malzeme girişi yapamazsınız!",
                PrimaryButtonText = "Tamam",
                CloseButtonText = "İptal",
                DefaultButton = ContentDialogButton.Primary,
                RequestedTheme = ElementTheme.Light,
            }.ShowAsync();

            return;
        }

        if (cmbQuickGirisMalzeme.SelectedItem is not ValletorMalzemeRecord malzeme) return;

        var miktar = txtQuickGirisMiktar.Value;
        var fiyat = txtQuickGirisFiyat.Value;

        if (double.IsNaN(miktar) || double.IsNaN(fiyat)) return;

        var subTotal = miktar * fiyat;

        int kdvOran = 0;
        var applyKdv = chkKdvEkle.IsChecked == true && cmbKdvOran.SelectedItem is string kdvStr
            && int.TryParse(kdvStr, out kdvOran);

        // This must stay identical to UpdateQuickEntryTotals, or the saved total will differ from
        // the one shown.
        var total = applyKdv ? subTotal + (subTotal * kdvOran / 100.0) : subTotal;

        // When VAT is not applied, KdvOran is stored as 0 even if a rate was selected.
        var newLog = new GunlukLogRecord
        {
            Proje = ViewModel.CurrentProject.Id,
            Malzeme = malzeme.Id,
            Miktar = miktar,
            Fiyat = fiyat,
            SubTotal = subTotal,
            Total = total,
            KdvOran = applyKdv ? kdvOran : 0,
            KdvEkle = applyKdv,
            Tedarikci = txtQuickGirisTedarikci.Text,
            IrsaliyeNo = txtQuickGirisIrsaliye.Text,
            Aciklama = txtQuickGirisAciklama.Text,
            Yon = "Giriş",
            Odendi = false,
            Kullanici = App.Session.Uid,
            Tarih = DateTime.Now
        };

        var fileService = App.Session.GetFileSystemService();
        foreach (var sourcePath in ViewModel.PendingAttachments)
        {
            try
            {
                // Attachments whose source file no longer exists are skipped without a warning.
                if (!File.Exists(sourcePath)) continue;
                var dragError = await App.Session.TryResolveInternalReferenceAsync(sourcePath, ViewModel.CurrentProject.Id);
                string uploadPath = sourcePath;
                // Any result other than the success code (case-insensitive) means the file is
                // first copied into the project's MalzemeImages folder. The copy is what gets
                // uploaded.
                if (!string.Equals(dragError, App.Session.SuccessCode, StringComparison.OrdinalIgnoreCase))
                {
                    var (fileBytes, fileName) = await fileService.ReadFileAsBytesAsync(StorageFile.GetFileFromPathAsync(sourcePath).AsTask().Result);
                    uploadPath = await fileService.CopyToProjectAsync(
                        fileBytes,
                        fileName,
                        ViewModel.CurrentProject.Id,
                        ProjectSubFolderNames.MalzemeImages);

                    // Tells the project tree to refresh the folder that just received the copied
                    // file.
                    WeakReferenceMessenger.Default.Send(new ProjectNodeRefreshMessage(ProjectDirectoryScope.Specific,
                        ViewModel.CurrentProject.Id,
                        ProjectSubFolderNames.MalzemeImages
                    ));
                }
                var uploadedFile = await App.Session.Api.UploadArsivDosyaAsync(
                    uploadPath,
                    ViewModel.CurrentProject.Id,
                    ProjectSubFolderNames.MalzemeImages
                    );

                // Only uploads that succeed are linked. A failed file produces a warning, and the
                // log is still created without it.
                newLog.Evraklar.Add(uploadedFile.Id);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine($"File upload failed for {sourcePath}: {ex.Message}");
                _ = Valletor.App.Infrastructure.Notifications.AppInfoBar.EnqueueAsync(
                    "File Upload Warning",
                    $"Could not upload {Path.GetFileName(sourcePath)}: {ex.Message}",
                    InfoBarSeverity.Warning);
            }
        }

        // The log is created only after every attachment has been attempted, so Evraklar already
        // holds the uploaded ids.
        await App.Session.Api.CreateGunlukLogAsync(newLog);
        WeakReferenceMessenger.Default.Send(new LogChangedMessage(ViewModel.CurrentProject.Id));

        _ = Valletor.App.Infrastructure.Notifications.AppInfoBar.EnqueueAsync(
            App.Session.GetText("Success"),
            App.Session.SuccessMessage);

        // Reset form after success
        cmbQuickGirisMalzeme.SelectedIndex = -1;
        txtQuickGirisMiktar.Value = Double.NaN;
        txtQuickGirisFiyat.Value = Double.NaN;
        // Setting the values to NaN makes UpdateQuickEntryTotals return early, so the total text
        // has to be reset here.
        txtQuickGirisToplam.Text = $"0.00 {ViewModel.ProjectVariableCurrency}";
        txtQuickGirisTedarikci.Text = string.Empty;
        txtQuickGirisIrsaliye.Text = string.Empty;
        txtQuickGirisAciklama.Text = string.Empty;
        chkKdvEkle.IsChecked = false;
        cmbKdvOran.SelectedIndex = -1;

        await ViewModel.LoadAsync();
    }

    private async void OnQuickGirisFotoClicked(object sender, RoutedEventArgs e)
    {
        var picker = new FileOpenPicker();
        picker.CommitButtonText = App.Session.GetText("Select");
        // A WinUI 3 desktop picker has to be bound to a window handle before it is shown.
        var hwnd = WindowNative.GetWindowHandle(App.Main);
        InitializeWithWindow.Initialize(picker, hwnd);

        picker.FileTypeFilter.Add(".jpg");
        picker.FileTypeFilter.Add(".jpeg");
        picker.FileTypeFilter.Add(".png");
        picker.FileTypeFilter.Add(".webp");

        var files = await picker.PickMultipleFilesAsync();
        foreach (var file in files)
            BlurWidgets.AddMediaCache(ViewModel.PendingAttachments, 10, file);
    }

    private async void OnQuickCikisClicked(object sender, RoutedEventArgs e)
    {
        if (ViewModel.ProjeMalzemeList.Count == 0)
        {
            await new ContentDialog
            {
                XamlRoot = XamlRoot,
                Title = "Valletor 2.0",
                Content = "Henüz bir malzeme yoksa malzeme girişi yapamazsınız!",
                PrimaryButtonText = "Tamam",
                CloseButtonText = "İptal",
                DefaultButton = ContentDialogButton.Primary,
                RequestedTheme = ElementTheme.Light,
            }.ShowAsync();

            return;
        }

        if (cmbQuickCikisMalzeme.SelectedItem is not ValletorMalzemeRecord malzeme) return;

        var miktar = txtQuickCikisMiktar.Value;
        if (double.IsNaN(miktar)) return;

        // An exit is priced at the material's AktifFiyat with no VAT, so Total equals SubTotal.
        // For example, 4 × 12.5 = 50. The location text is stored in Tedarikci.
        var newLog = new GunlukLogRecord
        {
            Proje = ViewModel.CurrentProject.Id,
            Malzeme = malzeme.Id,
            Miktar = miktar,
            Fiyat = malzeme.AktifFiyat,
            SubTotal = miktar * malzeme.AktifFiyat,
            Kegv = "Kullanıldı",
            Total = miktar * malzeme.AktifFiyat,
            Tedarikci = txtQuickCikisYer.Text,
            Aciklama = txtQuickCikisAciklama.Text,
            Yon = "Çıkış",
            Odendi = false,
            Kullanici = App.Session.Uid,
            Tarih = DateTime.Now
        };

        await App.Session.Api.CreateGunlukLogAsync(newLog);
        WeakReferenceMessenger.Default.Send(new LogChangedMessage(ViewModel.CurrentProject.Id));

        _ = Valletor.App.Infrastructure.Notifications.AppInfoBar.EnqueueAsync(
            App.Session.GetText("Success"),
            App.Session.SuccessMessage);

        // Clear form after success
        cmbQuickCikisMalzeme.SelectedIndex = -1;
        txtQuickCikisMiktar.Value = Double.NaN;
        txtQuickCikisYer.Text = string.Empty;
        txtQuickCikisAciklama.Text = string.Empty;

        await ViewModel.LoadAsync();
    }

    private void OnSearchTextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args) { }
}
