/*
 * Drives a WinUI page for the current project's Malzeme data: it loads Malzeme, contract, giris
 * and cikis records through AppServices and binds them to stock, contract and log lists. LoadData
 * is the single refresh path, and every change handler writes to the backend and then calls it, so
 * the cached lists are replaced whole rather than patched. Giris, cikis and per-material
 * edit-history records are merged into one date-sorted log, whose JsonData snapshots later supply
 * original values for audit and stock math. After each giris or cikis edit or delete, stock is
 * corrected using the cached StokMiktari.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Features.Malzeme.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace Valletor.App.Features.Malzeme
{
    public sealed partial class MalzemePage : Page
    {
        public MalzemePage()
        {
            this.InitializeComponent();
            // Adds the StatusColorConverter only when the page resources lack that key. A
            // converter declared in XAML is kept, and the key is never added twice.
            if (!Resources.ContainsKey("StatusColorConverter"))
            {
                Resources.Add("StatusColorConverter", new StatusColorConverter());
            }
        }

        /// <summary>
        /// Runs on every navigation to the page, so returning to it always refetches all four lists
        /// and the edit history. LoadData catches its own errors.
        /// </summary>
        protected override async void OnNavigatedTo(Microsoft.UI.Xaml.Navigation.NavigationEventArgs e) { await LoadData(); }

        #region Data Loading & Filtering
        /// <summary>
        /// Cached Malzeme list from the last LoadData. The edit and delete handlers look up
        /// materials here to read StokMiktari before writing a new stock value, so that value is
        /// only as fresh as the last reload.
        /// </summary>
        private List<MalzemeRecord> _allMalzemeler = new List<MalzemeRecord>();

        /// <summary>
        /// Unfiltered contract list. FilterContracts and the archive toggle derive ListContracts
        /// from it without refetching.
        /// </summary>
        private List<MalzemeSozlesmeRecord> _allContracts = new List<MalzemeSozlesmeRecord>();
        /// <summary>
        /// Cached giris and cikis records. DeleteGiris and DeleteCikis find the record to delete
        /// here, so they know its MalzemeId and Miktar for the stock correction.
        /// </summary>
        private List<MalzemeGirisRecord> _allGirisler = new List<MalzemeGirisRecord>();
        private List<MalzemeCikisRecord> _allCikislar = new List<MalzemeCikisRecord>();

        /// <summary>
        /// Set by the photo picker when the user chooses an image for the quick giris form.
        /// </summary>
        private Windows.Storage.StorageFile? _selectedGirisFile;

        /// <summary>
        /// Rebuilds every list on the page: it fetches the four collections in parallel, resets the
        /// contract filter and binds the stock list. It then builds one log from giris, cikis and
        /// edit-history records and binds it newest first. The loading ring stays on for the whole
        /// run, and the finally block turns it off even on failure. Any exception outside the
        /// per-material history loop aborts the rest of the build and is shown in an error dialog.
        /// </summary>
        private async Task LoadData()
        {
            try
            {
                LoadingRing.IsActive = true;

                // A null CurrentProjectId is passed as an empty string. All four requests are
                // started before any await, so they run concurrently.
                var malzemelerTask = AppServices.Malzeme.ListMalzemelerAsync(AppServices.Project.CurrentProjectId ?? "");
                var contractsTask = AppServices.Malzeme.ListSozlesmelerAsync(AppServices.Project.CurrentProjectId ?? "");
                var girislerTask = AppServices.Malzeme.ListGirislerAsync(AppServices.Project.CurrentProjectId ?? "");
                var cikislarTask = AppServices.Malzeme.ListCikislarAsync(AppServices.Project.CurrentProjectId ?? "");
                await Task.WhenAll(malzemelerTask, contractsTask, girislerTask, cikislarTask);

                // WhenAll has already completed every task, so Result returns at once instead of
                // blocking. If any request failed, WhenAll has already thrown into the catch
                // below.
                _allMalzemeler = malzemelerTask.Result.ToList();
                _allContracts = contractsTask.Result.ToList();
                _allGirisler = girislerTask.Result.ToList();
                _allCikislar = cikislarTask.Result.ToList();

                // Initial Filter
                FilterContracts();
                // Binds the whole cached list. OnSearchTextChanged later replaces this source with
                // a filtered copy.
                ListStok.ItemsSource = _allMalzemeler;

                // Build Logs
                var allLogs = new List<LogItemViewModel>();

                // Map Girisler
                foreach (var g in _allGirisler)
                {
                    // Material lookup is a linear scan per record. A record whose material is not
                    // in the list gets the title "Silinmiş Malzeme" and the unit "Adet". The date
                    // uses Tarih and falls back to Created. If Created cannot be parsed either,
                    // DateTime.Parse throws and the whole load goes to the catch.
                    var matMalzeme = _allMalzemeler.FirstOrDefault(m => m.Id == g.MalzemeId);
                    // JsonData keeps a serialized copy of the raw record, which OnEditLogClicked
                    // deserializes to recover the original values, including Miktar. With no
                    // Aciklama, the description shows BirimFiyat. Files comes from ParseFileNames
                    // on the Dosya string.
                    allLogs.Add(new LogItemViewModel
                    {
                        RecordId = g.Id,
                        RecordType = "giris",
                        Title = matMalzeme?.MalzemeAdi ?? "Silinmiş Malzeme",
                        Subtitle = $"Tedarikçi: {g.Tedarikci ?? "-"} | İrsaliye: {g.IrsaliyeNo ?? "-"}",
                        Tag = "GİRİŞ",
                        Quantity = $"+{g.Miktar} {matMalzeme?.Birim ?? "Adet"}",
                        Description = !string.IsNullOrEmpty(g.Aciklama) ? g.Aciklama : $"Fiyat: {g.BirimFiyat} TL",
                        Date = DateTime.TryParse(g.Tarih, out var gTarih) ? gTarih : DateTime.Parse(g.Created),
                        Icon = "\uE896", // Delivery
                        Color = "#2E7D32", // Green
                        JsonData = JsonSerializer.Serialize(g),
                        RawBirimFiyat = g.BirimFiyat,
                        RawIrsaliyeNo = g.IrsaliyeNo,
                        RawTedarikci = g.Tedarikci,
                        Files = ParseFileNames(g.Dosya)
                    });
                }

                // Map Cikislar
                foreach (var c in _allCikislar)
                {
                    // The receiver (TeslimAlan) is shown in the subtitle.
                    var matMalzeme = _allMalzemeler.FirstOrDefault(m => m.Id == c.MalzemeId);
                    // Cikis rows mirror giris rows but have a negative quantity, a BirimFiyat of 0
                    // and an empty file list.
                    allLogs.Add(new LogItemViewModel
                    {
                        RecordId = c.Id,
                        RecordType = "cikis",
                        Title = matMalzeme?.MalzemeAdi ?? "Silinmiş Malzeme",
                        Subtitle = $"Kullanım Yeri: {c.KullanimYeri ?? "-"} | Personel: {c.TeslimAlan ?? "-"}",
                        Tag = "ÇIKIŞ",
                        Quantity = $"-{c.Miktar} {matMalzeme?.Birim ?? "Adet"}",
                        Description = !string.IsNullOrEmpty(c.Aciklama) ? c.Aciklama : "-",
                        Date = DateTime.TryParse(c.Tarih, out var cTarih) ? cTarih : DateTime.Parse(c.Created),
                        Icon = "\uE898", // Out
                        Color = "#C62828", // Red
                        JsonData = JsonSerializer.Serialize(c),
                        RawBirimFiyat = 0,
                        RawIrsaliyeNo = null, // Cikis record does not have IrsaliyeNo mapped here.
                        RawKullanimYeri = c.KullanimYeri,
                        RawPersonel = c.TeslimAlan,
                        Files = new List<string>()
                    });
                }

                // Map Edits
                foreach (var m in _allMalzemeler)
                {
                    // History is fetched one material at a time, awaiting each call in turn, so
                    // load time grows with the number of materials. The empty catch drops the
                    // history of a failing material, including one with an unparsable Created
                    // date. The other materials and all giris and cikis rows still load.
                    try
                    {
                        var edits = await AppServices.AuditHistory.GetEditHistoryAsync("malzeme", m.Id);
                        foreach (var edit in edits)
                        {
                            // History entries that lack an EditRecord or its Id are skipped rather
                            // than shown.
                            if (edit.EditRecord == null || edit.EditRecord.Id == null) continue;
                            
                            // Edit rows use RecordType "records", which OnLogContextMenuOpening
                            // treats as read-only. The Raw* fields carry the material's current
                            // cached values, not the values from the time of the edit.
                            allLogs.Add(new LogItemViewModel
                            {
                                RecordId = edit.EditRecord.Id,
                                RecordType = "records",
                                Title = m.MalzemeAdi ?? "Bilinmeyen Malzeme",
                                Subtitle = $"Düzenleyen: {edit.EditRecord.PerformedBy ?? "Bilinmeyen"}",
                                Tag = "DÜZENLEME",
                                Quantity = "",
                                Description = edit.EditRecord.EditReason ?? "",
                                Date = DateTime.Parse(edit.EditRecord.Created),
                                Icon = "\uE70F", // Edit
                                Color = "#F59E0B", // Amber
                                JsonData = JsonSerializer.Serialize(edit),
                                RawMalzemeAdi = m.MalzemeAdi,
                                RawOlcu = m.Birim,
                                RawBirimFiyat = m.BirimFiyat,
                                RawLokasyon = m.Lokasyon,
                                RawKategori = m.Kategori,
                                RawKritikStok = m.MinStok,
                                RawStokMiktari = m.StokMiktari
                            });
                        }
                    }
                    catch { }
                }

                // Sorting runs once over the merged list, so giris, cikis and edit rows interleave
                // by date. For example, a cikis dated today appears above a giris dated yesterday.
                ListLogs.ItemsSource = allLogs.OrderByDescending(x => x.Date).ToList();
            }
            catch (Exception ex)
            {
                // The full exception goes to the debug output, while the user sees only its
                // message.
                System.Diagnostics.Debug.WriteLine($"Error loading malzeme data: {ex}");
                await new ContentDialog { Title = "Hata", Content = $"Veriler yüklenirken hata oluştu: {ex.Message}", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
            }
            finally
            {
                LoadingRing.IsActive = false;
            }
        }

        /// <summary>
        /// Default contract view: every contract whose Durum is not exactly "Arşiv". LoadData calls
        /// this, so each reload returns the list to the non-archived view.
        /// </summary>
        private void FilterContracts()
        {
            ListContracts.ItemsSource = _allContracts.Where(x => x.Durum != "Arşiv").ToList();
        }

        private void OnArchiveFilterChanged(object sender, RoutedEventArgs e)
        {
            if (sender is AppBarToggleButton btn)
            {
                // Checked shows only contracts with Durum "Arşiv", and unchecked shows all others,
                // which matches FilterContracts. The list is recomputed from the cache with no
                // server call.
                bool showArchive = btn.IsChecked == true;
                ListContracts.ItemsSource = _allContracts.Where(x => showArchive ? x.Durum == "Arşiv" : x.Durum != "Arşiv").ToList();
            }
        }

        #endregion

        #region AppBar Buttons (Quick Entry / Exit)
        
        // Xaml bindings for total calculation
        public void CalculateQuickEntryTotal()
        {
            // Handlers wired from XAML can fire while InitializeComponent is still assigning the
            // named controls, so the method returns early until all five exist.
            if (txtQuickGirisMiktar == null || txtQuickGirisFiyat == null || chkKdvEkle == null || cmbKdvOran == null || txtQuickGirisToplam == null) return;
            
            // NumberBox reports NaN when its text is empty. NaN and infinite values are treated as
            // zero, so the total never shows NaN.
            double miktar = txtQuickGirisMiktar.Value;
            double fiyat = txtQuickGirisFiyat.Value;
            
            if (double.IsNaN(miktar) || double.IsInfinity(miktar)) miktar = 0;
            if (double.IsNaN(fiyat) || double.IsInfinity(fiyat)) fiyat = 0;
            
            double ara = miktar * fiyat;
            
            if (chkKdvEkle.IsChecked == true)
            {
                // The rate comes from the selected ComboBoxItem's string content with "%" removed.
                // If nothing is selected, the content is not a string or parsing fails, the total
                // is shown without the rate.
                if (cmbKdvOran.SelectedItem is ComboBoxItem item && item.Content is string oran)
                {
                    if (double.TryParse(oran.Replace("%", ""), out double kdvOran))
                    {
                        // Example: miktar 4 and fiyat 25 give 100. With "%20" selected, kdvOran is
                        // 20 and the total becomes 100 × 1.2 = 120, shown after "Toplam:" with two
                        // decimals.
                        ara = ara * (1 + kdvOran / 100.0);
                    }
                }
            }
            txtQuickGirisToplam.Text = $"Toplam: {ara:N2} TL";
        }

        /// <summary>
        /// This handler and the two after it route number, checkbox and selection changes to the
        /// same recalculation.
        /// </summary>
        public void OnQuickEntryNumberChanged(Microsoft.UI.Xaml.Controls.NumberBox sender, Microsoft.UI.Xaml.Controls.NumberBoxValueChangedEventArgs args)
        {
            CalculateQuickEntryTotal();
        }

        public void OnQuickEntryCheckChanged(object sender, RoutedEventArgs e)
        {
            CalculateQuickEntryTotal();
        }

        public void OnQuickEntrySelectionChanged(object sender, Microsoft.UI.Xaml.Controls.SelectionChangedEventArgs e)
        {
            CalculateQuickEntryTotal();
        }

        #endregion

        #region Log Context Menu (Edit/Delete)
        /// <summary>
        /// Runs as a log row's context flyout opens and finds the row through the Target element's
        /// DataContext. Every menu item is shown for giris and cikis rows and collapsed for any
        /// other RecordType, which leaves edit-history rows with an empty menu.
        /// </summary>
        private void OnLogContextMenuOpening(object sender, object e)
        {
            if (sender is Microsoft.UI.Xaml.Controls.MenuFlyout menu)
            {
                var item = (menu.Target as FrameworkElement)?.DataContext as LogItemViewModel;
                // If the target carries no LogItemViewModel, item visibility is left as it was
                // last set.
                if (item != null)
                {
                    // Edits (RecordType "records") are read-only and cannot be edited or deleted
                    bool isNotEdit = item.RecordType == "giris" || item.RecordType == "cikis";
                    foreach (var subItem in menu.Items)
                    {
                        subItem.Visibility = isNotEdit ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Opens LogEditDialog for a giris or cikis row; rows of other types do nothing. An update
        /// needs a non-blank EditReason. It then writes the record, corrects the material's stock
        /// by the change in Miktar, records the change in the audit history and reloads.
        /// </summary>
        private async void OnEditLogClicked(object sender, RoutedEventArgs e)
        {
            if (sender is Microsoft.UI.Xaml.Controls.MenuFlyoutItem mfi && mfi.DataContext is LogItemViewModel vm)
            {
                if (vm.RecordType == "giris")
                {
                    var dialog = new LogEditDialog(vm) { XamlRoot = this.XamlRoot };
                    var res = await dialog.ShowAsync();
                    // ShouldDelete is checked before the dialog result, so a delete request wins
                    // even when Primary was pressed.
                    if (dialog.ShouldDelete)
                    {
                        await DeleteGiris(vm.RecordId);
                    }
                    else if (res == ContentDialogResult.Primary)
                    {
                        var reason = dialog.EditReason;
                        // A blank reason cancels the whole update after an error dialog. Nothing
                        // is sent to the server, and the loading ring is never started.
                        if (string.IsNullOrWhiteSpace(reason))
                        {
                            var errDlg = new ContentDialog { Title = "Hata", Content = "Değişiklik yapmak için lütfen geçerli bir 'Düzenleme Nedeni' yazın.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot };
                            await errDlg.ShowAsync();
                            return;
                        }
                        try
                        {
                            LoadingRing.IsActive = true;
                            var req = dialog.GetUpdateRequest();
                            // The original comes from the JsonData snapshot taken at the last
                            // LoadData, not from a fresh fetch. A null original Miktar counts as
                            // 0.
                            var originalRecord = System.Text.Json.JsonSerializer.Deserialize<MalzemeGirisRecord>(vm.JsonData);
                            var oldMiktar = originalRecord.Miktar ?? 0;

                            // The giris record is updated before the stock write, so a failure
                            // here leaves stock untouched and jumps to the catch.
                            await AppServices.Malzeme.UpdateGirisAsync(vm.RecordId, req);

                            // Adjust stock: remove old, add new
                            var mat = _allMalzemeler.FirstOrDefault(m => m.Id == req.MalzemeId);
                            // The difference goes only to the material named in the request and
                            // uses its cached StokMiktari. Example: old Miktar 10, new 15 and
                            // stock 100 give a stockDiff of 5 and a new stock of 105. Lowering
                            // Miktar to 4 instead gives 94.
                            if (mat != null)
                            {
                                double stockDiff = req.Miktar - oldMiktar;
                                var newStock = (mat.StokMiktari ?? 0) + stockDiff;
                                var updates = new Dictionary<string, object> { { "stok_miktari", newStock } };
                                await AppServices.Malzeme.UpdateMalzemeAsync(mat.Id, updates);
                            }

                            // The audit entry pairs the deserialized original with the update
                            // request under the malzeme source, grouped by material id, with
                            // priority HIGH.
                            await AppServices.AuditHistory.LogChangesAsync(origRecord: originalRecord, modifiedRecord: req, reason: reason, sourcePath: "malzeme", groupId: req.MalzemeId, priority: "HIGH");

                            // Reloading refreshes JsonData and the cached stock, so a second edit
                            // starts from the saved values.
                            await LoadData();
                        }
                        catch (Exception ex)
                        {
                            var errDlg = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "Tamam", XamlRoot = this.XamlRoot };
                            await errDlg.ShowAsync();
                        }
                        finally { LoadingRing.IsActive = false; }
                    }
                }
                else if (vm.RecordType == "cikis")
                {
                    // Same flow as giris, but with UpdateCikisAsync and the stock difference
                    // reversed.
                    var dialog = new LogEditDialog(vm) { XamlRoot = this.XamlRoot };
                    var res = await dialog.ShowAsync();
                    if (dialog.ShouldDelete)
                    {
                        await DeleteCikis(vm.RecordId);
                    }
                    else if (res == ContentDialogResult.Primary)
                    {
                        var reason = dialog.EditReason;
                        if (string.IsNullOrWhiteSpace(reason))
                        {
                            var errDlg = new ContentDialog { Title = "Hata", Content = "Değişiklik yapmak için lütfen geçerli bir 'Düzenleme Nedeni' yazın.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot };
                            await errDlg.ShowAsync();
                            return;
                        }
                        try
                        {
                            LoadingRing.IsActive = true;
                            var req = dialog.GetUpdateRequest();
                            var originalRecord = System.Text.Json.JsonSerializer.Deserialize<MalzemeCikisRecord>(vm.JsonData);
                            var oldMiktar = originalRecord.Miktar ?? 0;

                            await AppServices.Malzeme.UpdateCikisAsync(vm.RecordId, req);

                            // Adjust stock: add old back, remove new
                            var mat = _allMalzemeler.FirstOrDefault(m => m.Id == req.MalzemeId);
                            if (mat != null)
                            {
                                // A cikis takes stock away, so raising its Miktar lowers stock.
                                // Example: old 10, new 15 and stock 100 give a stockDiff of -5 and
                                // a stock of 95. With stock 3, the result -2 is clamped to 0.
                                double stockDiff = oldMiktar - req.Miktar;
                                var newStock = (mat.StokMiktari ?? 0) + stockDiff;
                                if (newStock < 0) newStock = 0;
                                var updates = new Dictionary<string, object> { { "stok_miktari", newStock } };
                                await AppServices.Malzeme.UpdateMalzemeAsync(mat.Id, updates);
                            }

                            await AppServices.AuditHistory.LogChangesAsync(origRecord: originalRecord, modifiedRecord: req, reason: reason, sourcePath: "malzeme", groupId: req.MalzemeId, priority: "HIGH");

                            await LoadData();
                        }
                        catch (Exception ex)
                        {
                            var errDlg = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "Tamam", XamlRoot = this.XamlRoot };
                            await errDlg.ShowAsync();
                        }
                        finally { LoadingRing.IsActive = false; }
                    }
                }
            }
        }

        /// <summary>
        /// The confirmation dialog's default button is Vazgeç, so pressing Enter cancels. Only
        /// giris and cikis rows show the dialog; other types return without it.
        /// </summary>
        private async void OnDeleteLogClicked(object sender, RoutedEventArgs e)
        {
            if (sender is Microsoft.UI.Xaml.Controls.MenuFlyoutItem mfi && mfi.DataContext is LogItemViewModel vm)
            {
                var dialog = new ContentDialog
                {
                    Title = "Sil",
                    CloseButtonText = "Vazgeç",
                    PrimaryButtonText = "Sil",
                    DefaultButton = ContentDialogButton.Close,
                    XamlRoot = this.XamlRoot
                };

                if (vm.RecordType == "giris")
                {
                    dialog.Content = "Bu giriş kaydını silmek istediğinize emin misiniz?";
                    var res = await dialog.ShowAsync();
                    if (res == ContentDialogResult.Primary) await DeleteGiris(vm.RecordId);
                }
                else if (vm.RecordType == "cikis")
                {
                    dialog.Content = "Bu çıkış kaydını silmek istediğinize emin misiniz?";
                    var res = await dialog.ShowAsync();
                    if (res == ContentDialogResult.Primary) await DeleteCikis(vm.RecordId);
                }
            }
        }

        /// <summary>
        /// Deletes a giris, removes its quantity from the material's stock and reloads. Example:
        /// stock 100 and a giris of 30 leave 70. No lower bound is applied here.
        /// </summary>
        private async Task DeleteGiris(string id)
        {
            try
            {
                LoadingRing.IsActive = true;
                // The id is looked up in the cached list. If it is not there, nothing is deleted
                // and nothing is reloaded. Errors are shown by the catch below.
                var giris = _allGirisler.FirstOrDefault(g => g.Id == id);
                if (giris != null)
                {
                    // The record is deleted before the stock write. A missing material skips the
                    // stock step, but the reload still runs.
                    await AppServices.Malzeme.DeleteGirisAsync(id);

                    // Adjust stock: remove the added quantity
                    var mat = _allMalzemeler.FirstOrDefault(m => m.Id == giris.MalzemeId);
                    if (mat != null)
                    {
                        var newStock = (mat.StokMiktari ?? 0) - (giris.Miktar ?? 0);
                        var updates = new Dictionary<string, object> { { "stok_miktari", newStock } };
                        await AppServices.Malzeme.UpdateMalzemeAsync(mat.Id, updates);
                    }

                    // LoadData's own finally already clears the ring, and the outer finally clears
                    // it again.
                    await LoadData();
                }
            }
            catch (Exception ex)
            {
                var errDlg = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "Tamam", XamlRoot = this.XamlRoot };
                await errDlg.ShowAsync();
            }
            finally { LoadingRing.IsActive = false; }
        }

        /// <summary>
        /// Mirrors DeleteGiris in reverse: removing a cikis returns its quantity to stock. For
        /// example, stock 70 plus a cikis of 20 gives 90.
        /// </summary>
        private async Task DeleteCikis(string id)
        {
            try
            {
                LoadingRing.IsActive = true;
                var cikis = _allCikislar.FirstOrDefault(c => c.Id == id);
                if (cikis != null)
                {
                    await AppServices.Malzeme.DeleteCikisAsync(id);

                    // Adjust stock: add the removed quantity back
                    var mat = _allMalzemeler.FirstOrDefault(m => m.Id == cikis.MalzemeId);
                    if (mat != null)
                    {
                        var newStock = (mat.StokMiktari ?? 0) + (cikis.Miktar ?? 0);
                        var updates = new Dictionary<string, object> { { "stok_miktari", newStock } };
                        await AppServices.Malzeme.UpdateMalzemeAsync(mat.Id, updates);
                    }

                    await LoadData();
                }
            }
            catch (Exception ex)
            {
                var errDlg = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "Tamam", XamlRoot = this.XamlRoot };
                await errDlg.ShowAsync();
            }
            finally { LoadingRing.IsActive = false; }
        }
        #endregion

        #region Contract Actions

        /// <summary>
        /// Builds a fresh context flyout for the clicked contract and opens it next to that item.
        /// </summary>
        private async void OnContractItemClick(object sender, ItemClickEventArgs e)
        {
            if (e.ClickedItem is MalzemeSozlesmeRecord contract)
            {
                // The flyout is rebuilt on every click. Archived contracts get "Aktif Et", and
                // others get the two delivery actions and "Arşivle / Kapat". Edit and delete are
                // offered in both cases.
                var flyout = new MenuFlyout();

                if (contract.Durum == "Arşiv")
                {
                    var actItem = new MenuFlyoutItem { Text = "Aktif Et", Icon = new FontIcon { Glyph = "\uE918" } };
                    actItem.Click += async (s, a) =>
                    {
                        if (contract != null)
                        {
                            // The contract is cloned through a JSON round trip before the status
                            // change, so the audit log gets a separate snapshot of the pre-change
                            // values.
                            var origRecord = System.Text.Json.JsonSerializer.Deserialize<MalzemeSozlesmeRecord>(System.Text.Json.JsonSerializer.Serialize(contract));
                            try
                            {
                                // Only the durum field is patched.
                                await AppServices.Malzeme.UpdateSozlesmeDurumAsync(contract.Id, "Aktif");
                                // The audit call passes no modified record and a fixed reason,
                                // with priority LOW.
                                await AppServices.AuditHistory.LogChangesAsync(origRecord: origRecord, modifiedRecord: null, reason: "Arşivden çıkarıldı", sourcePath: "malzeme_sozlesmeler", groupId: contract.Id, priority: "LOW");
                                await LoadData();
                            }
                            catch (Exception ex)
                            {
                                var errDlg = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "Tamam", XamlRoot = this.XamlRoot };
                                await errDlg.ShowAsync();
                            }
                        }
                    };
                    flyout.Items.Add(actItem);
                }
                else
                {
                    var tOzItem = new MenuFlyoutItem { Text = "Teslimat Özeti Gör", Icon = new FontIcon { Glyph = "\uE9D9" } };
                    tOzItem.Click += async (s, a) => await ShowTeslimatDialog(contract);
                    flyout.Items.Add(tOzItem);

                    var tGecItem = new MenuFlyoutItem { Text = "Teslimat Geçmişi", Icon = new FontIcon { Glyph = "\uE81C" } };
                    tGecItem.Click += async (s, a) => await ShowTeslimatGecmisiDialog(contract);
                    flyout.Items.Add(tGecItem);

                    var arsivItem = new MenuFlyoutItem { Text = "Arşivle / Kapat", Icon = new FontIcon { Glyph = "\uE7B8" } };
                    arsivItem.Click += async (s, a) =>
                    {
                        try
                        {
                            // Archiving sends durum and arsiv_sebebi together through the
                            // dictionary overload. Unlike reactivation, it writes no audit entry.
                            await AppServices.Malzeme.UpdateSozlesmeDurumAsync(contract.Id, new Dictionary<string, object> { { "durum", "Arşiv" }, { "arsiv_sebebi", "Manuel" } });
                            await LoadData();
                        }
                        catch (Exception ex)
                        {
                            var errDlg = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "Tamam", XamlRoot = this.XamlRoot };
                            await errDlg.ShowAsync();
                        }
                    };
                    flyout.Items.Add(arsivItem);
                }

                var editItem = new MenuFlyoutItem { Text = "Düzenle", Icon = new FontIcon { Glyph = "\uE70F" } };
                editItem.Click += async (s, a) => await EditSozlesmeAsync(contract);
                flyout.Items.Add(editItem);

                var delItem = new MenuFlyoutItem { Text = "Sil", Icon = new FontIcon { Glyph = "\uE74D" } };
                delItem.Click += async (s, a) => await DeleteContractAsync(contract);
                flyout.Items.Add(delItem);

                // ContainerFromItem returns null when the row has no realized container. In that
                // case the flyout anchors on the list itself.
                flyout.ShowAt(ListContracts.ContainerFromItem(contract) as FrameworkElement ?? ListContracts);
            }
        }
        #endregion

        #region Search & Quick Edits

        /// <summary>
        /// Matching ignores case by lowering both sides with the current culture. A null name is
        /// treated as empty, and an empty query matches every material because every string
        /// contains the empty string.
        /// </summary>
        private void OnSearchTextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            if (_allMalzemeler == null) return;
            string q = sender.Text.ToLower();
            ListStok.ItemsSource = _allMalzemeler.Where(x => (x.MalzemeAdi ?? "").ToLower().Contains(q)).ToList();
        }

        private void OnPivotSelectionChanged(object sender, Microsoft.UI.Xaml.Controls.SelectionChangedEventArgs e)
        {
        }
        #endregion

        #region Photo Picker Logic

        /// <summary>
        /// Desktop WinUI pickers need an owner window handle, taken here from the page's
        /// AppWindowId. Cancelling returns null and keeps any earlier selection. On success, the
        /// button widens to 100 and the second child of its StackPanel becomes visible.
        /// </summary>
        private async void OnQuickGirisFotoClicked(object sender, RoutedEventArgs e)
        {
            var picker = new FileOpenPicker();
            InitializeWithWindow.Initialize(picker, Microsoft.UI.Win32Interop.GetWindowFromWindowId(XamlRoot.ContentIslandEnvironment.AppWindowId));
            picker.FileTypeFilter.Add(".jpg");
            picker.FileTypeFilter.Add(".jpeg");
            picker.FileTypeFilter.Add(".png");
            picker.FileTypeFilter.Add(".heic");
            picker.SuggestedStartLocation = PickerLocationId.PicturesLibrary;

            var file = await picker.PickSingleFileAsync();
            if (file != null)
            {
                _selectedGirisFile = file;
                btnQuickGirisPhoto.Width = 100;
                var panel = btnQuickGirisPhoto.Content as StackPanel;
                if (panel != null) 
                {
                    panel.Children[1].Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The row's view model travels in the button's Tag. Only the first name in Files is
        /// opened, and always from the malzeme_giris collection.
        /// </summary>
        private async void OnLogFileClicked(object sender, RoutedEventArgs e)
        {
            if (sender is Microsoft.UI.Xaml.Controls.HyperlinkButton btn && btn.Tag is LogItemViewModel vm)
            {
                if (vm.HasFiles)
                {
                    string fileName = vm.Files[0]; // Open the first attached file
                    await ShowImageDialog("malzeme_giris", vm.RecordId, fileName);
                }
            }
        }

        /// <summary>
        /// Downloads a file through PocketBase's /api/files/{collection}/{record}/{filename} route
        /// and writes it to the temp folder. It then shows the file in a dialog whose primary
        /// button opens the Windows share sheet with that temp file.
        /// </summary>
        private async Task ShowImageDialog(string collection, string recordId, string fileName)
        {
            try
            {
                // The base URL's trailing slash is trimmed so the path joins with a single slash,
                // and the file name is escaped for use in a URL.
                string url = $"{AppServices.PocketBase.BaseUrl.TrimEnd('/')}/api/files/{collection}/{recordId}/{Uri.EscapeDataString(fileName)}";

                var httpClient = new System.Net.Http.HttpClient();
                byte[] data = await httpClient.GetByteArrayAsync(url);

                // The temp name is "LogPreview_" plus the file name, so previewing the same file
                // again overwrites the earlier copy.
                string tempFilePath = System.IO.Path.Combine(
                    System.IO.Path.GetTempPath(),
                    "LogPreview_" + fileName);
                await System.IO.File.WriteAllBytesAsync(tempFilePath, data);

                // The image loads from a file URI built from the temp path with backslashes turned
                // into forward slashes. It is capped at 600 by 600 with uniform stretch.
                var dialog = new ContentDialog
                {
                    Title = "Fatura Ekran Görüntüsü",
                    PrimaryButtonText = "Paylaş",
                    CloseButtonText = "Kapat",
                    DefaultButton = ContentDialogButton.Close,
                    XamlRoot = this.XamlRoot,
                    Content = new Microsoft.UI.Xaml.Controls.Image
                    {
                        Source = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage(new Uri($"file:///{tempFilePath.Replace("\\", "/")}")),
                        Stretch = Microsoft.UI.Xaml.Media.Stretch.Uniform,
                        MaxHeight = 600,
                        MaxWidth = 600
                    }
                };

                // A desktop app must tie the share UI to its window handle, so sharing goes
                // through DataTransferManagerInterop. When the share sheet asks for data, the
                // DataRequested handler supplies the title, a description and the temp file.
                dialog.PrimaryButtonClick += async (_, _) =>
                {
                    var file = await Windows.Storage.StorageFile.GetFileFromPathAsync(tempFilePath);

                    var windowHandle = Microsoft.UI.Win32Interop.GetWindowFromWindowId(XamlRoot.ContentIslandEnvironment.AppWindowId);

                    var dtm = Windows.ApplicationModel.DataTransfer.DataTransferManagerInterop.GetForWindow(windowHandle);
                    dtm.DataRequested += (s, args) =>
                    {
                        args.Request.Data.Properties.Title = fileName;
                        args.Request.Data.Properties.Description = "Valletor Malzeme Kaydı Ekran Görüntüsü";
                        args.Request.Data.SetStorageItems(new List<Windows.Storage.IStorageItem> { file });
                    };

                    Windows.ApplicationModel.DataTransfer.DataTransferManagerInterop.ShowShareUIForWindow(windowHandle);
                };

                await dialog.ShowAsync();
            }
            catch (Exception ex)
            {
                var err = new ContentDialog { Title = "Hata", Content = $"Görüntü yüklenirken hata: {ex.Message}", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot };
                await err.ShowAsync();
            }
        }

        #endregion

        #region Contract Edit/Delete Helpers

        /// <summary>
        /// Asks for confirmation and, on Sil, deletes the contract on the server and reloads. A
        /// null contract returns at once without showing a dialog.
        /// </summary>
        private async Task DeleteContract(MalzemeSozlesmeRecord contract)
        {
            if (contract == null) return;

            var dialog = new ContentDialog
            {
                Title = "Sözleşmeyi Sil",
                Content = "Bu sözleşmeyi silmek istediğinize emin misiniz? İlişkili tüm teslimatlar da silinir.",
                PrimaryButtonText = "Sil",
                CloseButtonText = "Vazgeç",
                XamlRoot = XamlRoot
            };
            var res = await dialog.ShowAsync();
            if (res == ContentDialogResult.Primary)
            {
                try
                {
                    LoadingRing.IsActive = true;
                    await AppServices.Malzeme.DeleteSozlesmeAsync(contract.Id);
                    await LoadData();
                }
                catch (Exception ex)
                {
                    var errDlg = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "Tamam", XamlRoot = XamlRoot };
                    await errDlg.ShowAsync();
                }
                finally { LoadingRing.IsActive = false; }
            }
        }

        #endregion
        /// <summary>
        /// Splits the Dosya string on whitespace, brackets, commas and quotes and keeps only tokens
        /// that contain a dot, so both a JSON array and a plain list work. Example:
        /// ["a.jpg","b.png"] yields a.jpg and b.png, and a token without a dot is dropped. Null or
        /// blank input yields an empty list.
        /// </summary>
        private List<string>? ParseFileNames(string? photosStr)
        {
            if (string.IsNullOrWhiteSpace(photosStr)) return new List<string>();
            try
            {
                var parts = photosStr.Split(new[] { ' ', '\n', '\r', '\t', '[', ']', ',', '"' }, StringSplitOptions.RemoveEmptyEntries);
                return parts.Where(p => p.Contains(".")).ToList();
            }
            catch { return new List<string>(); }
        }
    }
}
