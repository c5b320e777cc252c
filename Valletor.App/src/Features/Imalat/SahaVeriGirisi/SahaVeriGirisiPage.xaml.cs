/*
 * A page for entering field data as a four-level tree: mahal, then mesken, then oda, then imalat,
 * each level shown in its own list and loaded through AppServices.Imalat. Choosing an item at one
 * level clears every lower list and disables their add buttons, then loads only the children of
 * the new selection; each load discards its result if the selection changed while it ran. The add,
 * edit and delete handlers open ContentDialogs, call the service and reload the level they
 * changed. Imalat status buttons change the shown record before the server call and restore it if
 * the call throws. All loads share one LoadingRing, and every level except mahal reads the
 * selection of the list above it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Navigation;
using Windows.UI;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Shell;

namespace Valletor.App.Features.Imalat.SahaVeriGirisi;

public sealed partial class SahaVeriGirisiPage : Page
{
    public SahaVeriGirisiPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Reloads the mahal list each time the page is navigated to; LoadMahaller shows its own
    /// errors, so nothing escapes this async void handler.
    /// </summary>
    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        await LoadMahaller();
    }

    /// <summary>
    /// Fills the top list for the current project. Every other level hangs off this list's
    /// selection, so an empty result leaves the page with nothing to drill into.
    /// </summary>
    private async System.Threading.Tasks.Task LoadMahaller()
    {
        try
        {
            LoadingRing.IsActive = true;
            var projectId = AppServices.Project.CurrentProjectId;
            if (string.IsNullOrEmpty(projectId))
            {
                // Returning inside the try still runs the finally, so the ring is turned off.
                // Whatever list was shown before is left as it was.
                return;
            }

            MahalList.ItemsSource = await AppServices.Imalat.ListMahallarAsync(projectId);
        }
        catch (Exception ex)
        {
            await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
        }
        finally
        {
            LoadingRing.IsActive = false;
        }
    }

    /// <summary>
    /// Runs when the mahal selection changes. The three lower lists and their add buttons are reset
    /// first, so children of the previous mahal are never shown or added to while the new mesken
    /// list loads.
    /// </summary>
    private async void OnMahalChanged(object sender, SelectionChangedEventArgs e)
    {
        MeskenList.ItemsSource = null;
        OdaList.ItemsSource = null;
        ImalatList.ItemsSource = null;
        BtnAddMesken.IsEnabled = false;
        BtnAddOda.IsEnabled = false;
        BtnAddImalat.IsEnabled = false;

        var selectedMahal = MahalList.SelectedItem as MahalRecord;
        if (selectedMahal is not null)
        {
            // Only the mesken add button is enabled here; the oda and imalat buttons wait until a
            // mesken and then an oda are chosen.
            BtnAddMesken.IsEnabled = true;
            await LoadMeskenler(selectedMahal.Id);
        }
    }

    private async void OnAddMahal(object sender, RoutedEventArgs e)
    {
        await ShowMahalDialog();
    }

    private async void OnEditMahal(object sender, RoutedEventArgs e)
    {
        // The flyout item carries the record it acts on in its Tag; any other sender or Tag type
        // is ignored.
        if (sender is MenuFlyoutItem item && item.Tag is MahalRecord mahal)
        {
            await ShowMahalDialog(mahal);
        }
    }

    private async void OnDeleteMahal(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem item && item.Tag is MahalRecord mahal)
        {
            // ConfirmDelete returns true only for the primary button, so closing the dialog in any
            // other way keeps the record.
            if (await ConfirmDelete($"'{mahal.Ad}' bloğunu ve içindeki tüm verileri silmek istiyor musunuz?"))
            {
                try
                {
                    await AppServices.Imalat.DeleteMahalAsync(mahal.Id);
                    // The whole mahal list is reloaded rather than the record being removed
                    // locally, so the list shows what the server now holds.
                    await LoadMahaller();
                }
                catch (Exception ex)
                {
                    await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
            }
        }
    }

    /// <summary>
    /// Serves both create and edit: a null argument creates a new mahal, a record updates that
    /// record by its Id.
    /// </summary>
    private async System.Threading.Tasks.Task ShowMahalDialog(MahalRecord? existing = null)
    {
        var isEditing = existing != null;
        var txtAd = new TextBox { Header = "Mahal Adı", Text = existing?.Ad ?? "" };

        var dialog = new ContentDialog
        {
            Title = isEditing ? "Mahal Düzenle" : "Yeni Mahal",
            Content = txtAd,
            PrimaryButtonText = "Kaydet",
            CloseButtonText = "İptal",
            XamlRoot = this.XamlRoot
        };

        // Cancelling, or saving an empty or whitespace-only name, closes the dialog without
        // calling the service or showing a message. The text is sent as typed, with no trimming.
        if (await dialog.ShowAsync() == ContentDialogResult.Primary && !string.IsNullOrWhiteSpace(txtAd.Text))
        {
            try
            {
                // The project id is read when saving, so the record goes to whatever project is
                // current at that moment.
                var data = new { proje_id = AppServices.Project.CurrentProjectId, ad = txtAd.Text };
                if (isEditing)
                {
                    // isEditing is true only when existing is non-null, which is what the
                    // null-forgiving operator relies on.
                    await AppServices.Imalat.UpdateMahalAsync(existing!.Id, data);
                }
                else
                {
                    await AppServices.Imalat.CreateMahalAsync(data);
                }

                await LoadMahaller();
            }
            catch (Exception ex)
            {
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }
    }

    /// <summary>
    /// Loads the mesken list for one mahal id. The ring is shared by all loads, so whichever load
    /// finishes first turns it off even if another is still running.
    /// </summary>
    private async System.Threading.Tasks.Task LoadMeskenler(string mahalId)
    {
        try
        {
            LoadingRing.IsActive = true;
            var meskenler = await AppServices.Imalat.ListMeskenlerAsync(mahalId);
            // A load that finishes after its parent is no longer selected is dropped, so it
            // cannot overwrite the list of the selection made after it.
            if ((MahalList.SelectedItem as MahalRecord)?.Id == mahalId)
            {
                MeskenList.ItemsSource = meskenler;
            }
        }
        catch (Exception ex)
        {
            // Errors from a stale load are dropped silently for the same reason as its results.
            if ((MahalList.SelectedItem as MahalRecord)?.Id == mahalId)
            {
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }
        finally
        {
            LoadingRing.IsActive = false;
        }
    }

    /// <summary>
    /// Same reset-then-load pattern one level down: the oda and imalat lists are cleared before the
    /// odas of the new mesken are fetched.
    /// </summary>
    private async void OnMeskenChanged(object sender, SelectionChangedEventArgs e)
    {
        OdaList.ItemsSource = null;
        ImalatList.ItemsSource = null;
        BtnAddOda.IsEnabled = false;
        BtnAddImalat.IsEnabled = false;

        var selectedMesken = MeskenList.SelectedItem as MeskenRecord;
        if (selectedMesken is not null)
        {
            BtnAddOda.IsEnabled = true;
            await LoadOdalar(selectedMesken.Id);
        }
    }

    private async void OnAddMesken(object sender, RoutedEventArgs e)
    {
        await ShowMeskenDialog();
    }

    private async void OnEditMesken(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem item && item.Tag is MeskenRecord mesken)
        {
            await ShowMeskenDialog(mesken);
        }
    }

    private async void OnDeleteMesken(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem item && item.Tag is MeskenRecord mesken)
        {
            if (await ConfirmDelete($"'{mesken.Ad}' meskenini silmek istiyor musunuz?"))
            {
                try
                {
                    await AppServices.Imalat.DeleteMeskenAsync(mesken.Id);
                    // The reload uses the mahal selected when the delete finishes; with none
                    // selected, nothing is reloaded.
                    var selectedMahal = MahalList.SelectedItem as MahalRecord;
                    if (selectedMahal is not null)
                    {
                        await LoadMeskenler(selectedMahal.Id);
                    }
                }
                catch (Exception ex)
                {
                    await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing unless a mahal is selected. That mahal is captured before the dialog opens, so
    /// the record is saved under the mahal that was selected at that point.
    /// </summary>
    private async System.Threading.Tasks.Task ShowMeskenDialog(MeskenRecord? existing = null)
    {
        var isEditing = existing != null;
        var selectedMahal = MahalList.SelectedItem as MahalRecord;
        if (selectedMahal != null)
        {
            var txtAd = new TextBox { Header = "Mesken Adı", Text = existing?.Ad ?? "" };

            var dialog = new ContentDialog
            {
                Title = isEditing ? "Mesken Düzenle" : "Yeni Mesken",
                Content = txtAd,
                PrimaryButtonText = "Kaydet",
                CloseButtonText = "İptal",
                XamlRoot = this.XamlRoot
            };

            if (await dialog.ShowAsync() == ContentDialogResult.Primary && !string.IsNullOrWhiteSpace(txtAd.Text))
            {
                try
                {
                    // The update also sends mahal_id, so an edit writes the currently selected
                    // mahal as the parent along with the new name.
                    var data = new { proje_id = AppServices.Project.CurrentProjectId, mahal_id = selectedMahal.Id, ad = txtAd.Text };
                    if (isEditing)
                    {
                        await AppServices.Imalat.UpdateMeskenAsync(existing!.Id, data);
                    }
                    else
                    {
                        await AppServices.Imalat.CreateMeskenAsync(data);
                    }

                    await LoadMeskenler(selectedMahal.Id);
                }
                catch (Exception ex)
                {
                    await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
            }
        }
    }

    /// <summary>
    /// Loads the oda list for one mesken id, with the same stale-result check and shared ring as
    /// the other loads.
    /// </summary>
    private async System.Threading.Tasks.Task LoadOdalar(string meskenId)
    {
        try
        {
            LoadingRing.IsActive = true;
            var odalar = await AppServices.Imalat.ListOdalarAsync(meskenId);
            // A load that finishes after its parent is no longer selected is dropped, so it
            // cannot overwrite the list of the selection made after it.
            if ((MeskenList.SelectedItem as MeskenRecord)?.Id == meskenId)
            {
                OdaList.ItemsSource = odalar;
            }
        }
        catch (Exception ex)
        {
            if ((MeskenList.SelectedItem as MeskenRecord)?.Id == meskenId)
            {
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }
        finally
        {
            LoadingRing.IsActive = false;
        }
    }

    /// <summary>
    /// Clears the imalat list and enables its add button only when an oda is actually selected.
    /// </summary>
    private async void OnOdaChanged(object sender, SelectionChangedEventArgs e)
    {
        ImalatList.ItemsSource = null;
        BtnAddImalat.IsEnabled = false;

        var selectedOda = OdaList.SelectedItem as OdaRecord;
        if (selectedOda is not null)
        {
            BtnAddImalat.IsEnabled = true;
            await LoadImalatlar(selectedOda.Id);
        }
    }

    private async void OnAddOda(object sender, RoutedEventArgs e)
    {
        await ShowOdaDialog();
    }

    private async void OnEditOda(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem item && item.Tag is OdaRecord oda)
        {
            await ShowOdaDialog(oda);
        }
    }

    private async void OnDeleteOda(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem item && item.Tag is OdaRecord oda)
        {
            if (await ConfirmDelete($"'{oda.Ad}' odasını silmek istiyor musunuz?"))
            {
                try
                {
                    await AppServices.Imalat.DeleteOdaAsync(oda.Id);
                    // Reloads odas for the mesken selected after the delete; with no mesken
                    // selected, the list is left unchanged.
                    var selectedMesken = MeskenList.SelectedItem as MeskenRecord;
                    if (selectedMesken is not null)
                    {
                        await LoadOdalar(selectedMesken.Id);
                    }
                }
                catch (Exception ex)
                {
                    await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing unless a mesken is selected; that mesken becomes the oda's parent on both
    /// create and edit.
    /// </summary>
    private async System.Threading.Tasks.Task ShowOdaDialog(OdaRecord? existing = null)
    {
        var isEditing = existing != null;
        var selectedMesken = MeskenList.SelectedItem as MeskenRecord;
        if (selectedMesken != null)
        {
            var txtAd = new TextBox { Header = "Oda Adı", Text = existing?.Ad ?? "" };

            var dialog = new ContentDialog
            {
                Title = isEditing ? "Oda Düzenle" : "Yeni Oda",
                Content = txtAd,
                PrimaryButtonText = "Kaydet",
                CloseButtonText = "İptal",
                XamlRoot = this.XamlRoot
            };

            if (await dialog.ShowAsync() == ContentDialogResult.Primary && !string.IsNullOrWhiteSpace(txtAd.Text))
            {
                try
                {
                    var data = new { proje_id = AppServices.Project.CurrentProjectId, mesken_id = selectedMesken.Id, ad = txtAd.Text };
                    if (isEditing)
                    {
                        await AppServices.Imalat.UpdateOdaAsync(existing!.Id, data);
                    }
                    else
                    {
                        await AppServices.Imalat.CreateOdaAsync(data);
                    }

                    await LoadOdalar(selectedMesken.Id);
                }
                catch (Exception ex)
                {
                    await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
            }
        }
    }

    /// <summary>
    /// Shared by all four delete handlers. DefaultButton is Close, so pressing Enter cancels rather
    /// than deletes.
    /// </summary>
    private async System.Threading.Tasks.Task<bool> ConfirmDelete(string message)
    {
        var dialog = new ContentDialog
        {
            Title = "Silme Onayı",
            Content = message,
            PrimaryButtonText = "Sil",
            CloseButtonText = "İptal",
            DefaultButton = ContentDialogButton.Close,
            XamlRoot = this.XamlRoot
        };

        return await dialog.ShowAsync() == ContentDialogResult.Primary;
    }

    /// <summary>
    /// Loads the imalat list for one oda id. UpdateStatus later looks records up in this
    /// ItemsSource, so it relies on what the service returns here.
    /// </summary>
    private async System.Threading.Tasks.Task LoadImalatlar(string odaId)
    {
        try
        {
            LoadingRing.IsActive = true;
            var imalatlar = await AppServices.Imalat.ListImalatlarAsync(odaId);
            // A load that finishes after its parent is no longer selected is dropped, so it
            // cannot overwrite the list of the selection made after it.
            if ((OdaList.SelectedItem as OdaRecord)?.Id == odaId)
            {
                ImalatList.ItemsSource = imalatlar;
            }
        }
        catch (Exception ex)
        {
            if ((OdaList.SelectedItem as OdaRecord)?.Id == odaId)
            {
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }
        finally
        {
            LoadingRing.IsActive = false;
        }
    }

    /// <summary>
    /// Each status button passes a fixed status string and carries the imalat id in its Tag.
    /// </summary>
    private async void OnSetYapilmadi(object sender, RoutedEventArgs e) => await UpdateStatus(sender, "YAPILMADI");
    private async void OnSetYapiliyor(object sender, RoutedEventArgs e) => await UpdateStatus(sender, "YAPILIYOR");
    private async void OnSetYapildi(object sender, RoutedEventArgs e) => await UpdateStatus(sender, "YAPILDI");

    /// <summary>
    /// Changes the shown record before the server answers. It only acts when the button's Tag is a
    /// string id and the list's ItemsSource is a List&lt;ImalatRecord&gt; holding that id;
    /// otherwise it returns without a server call.
    /// </summary>
    private async System.Threading.Tasks.Task UpdateStatus(object sender, string yeniDurum)
    {
        if (sender is Button btn && btn.Tag is string imalatId)
        {
            // Optimistic update: UI'ı hemen güncelle
            var currentList = ImalatList.ItemsSource as List<ImalatRecord>;
            var item = currentList?.FirstOrDefault(x => x.Id == imalatId);
            if (item is null) return;

            // The old values are saved so they can be restored. A null status is saved as
            // "YAPILMADI" and a null date as "", so a revert writes those values back.
            var eskiDurum = item.Durum ?? "YAPILMADI";
            var eskiTarih = item.SonGuncellemeTarihi ?? "";
            var eskiExpand = item.Expand;

            item.Durum = yeniDurum;
            // The "O" format gives an ISO 8601 round-trip string with the UTC offset.
            item.SonGuncellemeTarihi = DateTime.UtcNow.ToString("O");
            // The last-updater shown on the record is set only when a session user exists; with no
            // user, only status and date change.
            if (AppServices.Session.User != null)
            {
                var expand = item.Expand ?? new ImalatExpand();
                expand.SonGuncelleyen = AppServices.Session.User;
                expand.Oda = item.Expand?.Oda;
                expand.Taseron = item.Expand?.Taseron;
                item.Expand = expand;
            }

            try
            {
                // With no session user an empty id is sent as the updater.
                var userId = AppServices.Session.User?.Id ?? "";
                // Any exception from this call is caught, and the record's status, date and Expand
                // are set back to the saved values without showing a message.
                await AppServices.Imalat.UpdateImalatDurumAsync(imalatId, yeniDurum, userId);
            }
            catch
            {
                // Revert on failure
                item.Durum = eskiDurum;
                item.SonGuncellemeTarihi = eskiTarih;
                item.Expand = eskiExpand;
            }
        }
    }

    /// <summary>
    /// Shows the imalat's photo in a dialog. An empty URL from BuildImalatImageUrl means there is
    /// no photo, and the button does nothing.
    /// </summary>
    private async void OnShowPhoto(object sender, RoutedEventArgs e)
    {
        if (sender is Button btn && btn.Tag is ImalatRecord imalat)
        {
            var url = AppServices.Imalat.BuildImalatImageUrl(imalat);
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // Uniform stretch with a 400 pixel height cap keeps the aspect ratio; the ScrollViewer
            // lets a wider image be scrolled.
            var image = new Microsoft.UI.Xaml.Controls.Image
            {
                Source = new BitmapImage(new Uri(url)),
                Stretch = Stretch.Uniform,
                MaxHeight = 400
            };

            var dialog = new ContentDialog
            {
                Title = $"{imalat.Ad} - Fotoğraf",
                Content = new ScrollViewer { Content = image },
                CloseButtonText = "Kapat",
                XamlRoot = this.XamlRoot
            };

            await dialog.ShowAsync();
        }
    }

    /// <summary>
    /// Accepts any FrameworkElement sender, so the note element opens the same edit dialog as the
    /// edit menu item.
    /// </summary>
    private async void OnNoteClicked(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement element && element.Tag is ImalatRecord imalat)
        {
            await ShowImalatDialog(imalat);
        }
    }

    private async void OnAddImalat(object sender, RoutedEventArgs e)
    {
        await ShowImalatDialog();
    }

    private async void OnEditImalat(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem item && item.Tag is ImalatRecord imalat)
        {
            await ShowImalatDialog(imalat);
        }
    }

    private async void OnDeleteImalat(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem item && item.Tag is ImalatRecord imalat)
        {
            if (await ConfirmDelete($"'{imalat.Ad}' kaydını silmek istediğinize emin misiniz?"))
            {
                try
                {
                    await AppServices.Imalat.DeleteImalatAsync(imalat.Id);
                    // Reloads the imalats of the oda selected when the delete finishes.
                    var selectedOda = OdaList.SelectedItem as OdaRecord;
                    if (selectedOda is not null)
                    {
                        await LoadImalatlar(selectedOda.Id);
                    }
                }
                catch (Exception ex)
                {
                    await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
            }
        }
    }

    /// <summary>
    /// Create and edit dialog for an imalat, with name, subcontractor and note fields. Nothing
    /// happens unless an oda is selected, and that oda is written as the parent on both paths.
    /// </summary>
    private async System.Threading.Tasks.Task ShowImalatDialog(ImalatRecord? existing = null)
    {
        var isEditing = existing != null;
        var selectedOda = OdaList.SelectedItem as OdaRecord;
        if (selectedOda != null)
        {
            var txtAd = new TextBox { Header = "İmalat Adı", Text = existing?.Ad ?? "", PlaceholderText = "Örn: Alçıpan Duvar" };
            
            // Taşeron Seçimi
            var cmbTaseron = new ComboBox { Header = "Taşeron Seçimi", HorizontalAlignment = HorizontalAlignment.Stretch, DisplayMemberPath = "FirmaAdi", PlaceholderText = "Taşeron Seçiniz..." };
            // The subcontractor list is fetched from AppServices.Contractors each time the dialog
            // opens. Any failure is swallowed and leaves the combo box empty, so the dialog still
            // opens.
            try
            {
                var projectId = AppServices.Project.CurrentProjectId;
                if (!string.IsNullOrEmpty(projectId))
                {
                    var taseronlar = await AppServices.Contractors.ListTaseronlarAsync(projectId);
                    cmbTaseron.ItemsSource = taseronlar;
                    // When editing, the item whose Id matches the record's TaseronId is
                    // preselected; with no match, nothing is selected.
                    if (isEditing && !string.IsNullOrEmpty(existing!.TaseronId))
                    {
                        foreach (var t in taseronlar)
                        {
                            if (t.Id == existing.TaseronId)
                            {
                                cmbTaseron.SelectedItem = t;
                                break;
                            }
                        }
                    }
                }
            }
            catch { }

            // Line endings are normalized in two steps. "a\r\nb" first becomes "a\nb" and then "a"
            // + Environment.NewLine + "b". Replacing "\r\n" first keeps the second step from
            // turning it into "\r" followed by a new line.
            var normalized = (existing?.Not ?? "").Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            var txtNot = new TextBox { Header = "Notlar", Text = normalized, PlaceholderText = "İmalatla ilgili notlar...", AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, Height = 120, VerticalContentAlignment = VerticalAlignment.Top };
            ScrollViewer.SetVerticalScrollBarVisibility(txtNot, ScrollBarVisibility.Auto);

            var panel = new StackPanel { Spacing = 12 };
            panel.Children.Add(txtAd);
            panel.Children.Add(cmbTaseron);
            panel.Children.Add(txtNot);

            var dialog = new ContentDialog
            {
                Title = isEditing ? "İmalatı Düzenle" : "Yeni İmalat Ekle",
                Content = panel,
                PrimaryButtonText = "Kaydet",
                CloseButtonText = "İptal",
                XamlRoot = this.XamlRoot
            };

            // Cancelling discards every field, including the note.
            if (await dialog.ShowAsync() == ContentDialogResult.Primary)
            {
                // An empty name closes the dialog without saving and without a message; the typed
                // note and subcontractor are lost.
                if (string.IsNullOrWhiteSpace(txtAd.Text)) return;

                // With no subcontractor chosen (the list can't be cleared, but it stays empty when
                // loading failed) an edit keeps the item's current one and a new item sends "".
                var selectedTaseronId = (cmbTaseron.SelectedItem as TaseronRecord)?.Id ?? existing?.TaseronId ?? "";

                try
                {
                    if (isEditing)
                    {
                        // The update sends no durum, so editing leaves the status as it was. The
                        // updater id is null when no user is signed in.
                        var updateData = new
                        {
                            proje_id = AppServices.Project.CurrentProjectId,
                            oda_id = selectedOda.Id,
                            ad = txtAd.Text,
                            not = txtNot.Text,
                            taseron_id = selectedTaseronId,
                            son_guncelleyen_id = AppServices.Session.User?.Id,
                            son_guncelleme_tarihi = DateTime.UtcNow
                        };
                        await AppServices.Imalat.UpdateImalatAsync(existing!.Id, updateData);
                    }
                    else
                    {
                        // A new imalat always starts with status "YAPILMADI", the same value
                        // UpdateStatus falls back to for a null status.
                        var createData = new
                        {
                            proje_id = AppServices.Project.CurrentProjectId,
                            oda_id = selectedOda.Id,
                            ad = txtAd.Text,
                            not = txtNot.Text,
                            taseron_id = selectedTaseronId,
                            durum = "YAPILMADI",
                            son_guncelleyen_id = AppServices.Session.User?.Id,
                            son_guncelleme_tarihi = DateTime.UtcNow
                        };
                        await AppServices.Imalat.CreateImalatAsync(createData);
                    }

                    // The list is reloaded from the server after either save, so the new or edited
                    // record appears as stored.
                    await LoadImalatlar(selectedOda.Id);
                }
                catch (Exception ex)
                {
                    await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
            }
        }
    }
}
