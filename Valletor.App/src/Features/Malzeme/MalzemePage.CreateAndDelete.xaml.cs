/*
 * Code-built dialogs let the user create supply orders/contracts, define new materials, and record
 * stock issues. A row's order, material or issue can also be deleted. Most handlers follow one
 * shape: build controls into a ContentDialog, await ShowAsync, act only on the primary button,
 * check the entered values, pack them into a string-keyed dictionary, call a method on
 * AppServices.Malzeme, then await LoadData so the page shows the service's new state. Exceptions
 * from the service call or the reload are caught and shown in a dialog with the exception message.
 * The order context menu reuses OnDeleteSozlesme by giving its delete item the record as
 * DataContext, which is where that handler looks for it.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Malzeme
{
    public sealed partial class MalzemePage : Page
    {
        /// <summary>
        /// Runs when the primary button is pressed. If no material is selected or the date picker
        /// was cleared, the dialog simply closes and nothing is saved or reported. Otherwise
        /// quantity and price are checked, the total is computed, and the record is sent before the
        /// lists are reloaded.
        /// </summary>
        private async void OnNewContractClicked(object sender, RoutedEventArgs e)
        {
            // The date starts at the current time, but the user can clear the picker, which is why
            // Date.HasValue is tested before Date.Value is used.
            var datePicker = new CalendarDatePicker { Header = "Sipariş Tarihi", Date = DateTime.Now, HorizontalAlignment = HorizontalAlignment.Stretch };
            // Items are the page's _allMalzemeler list; DisplayMemberPath shows each item's
            // MalzemeAdi, and SelectedItem is later pattern-matched to MalzemeRecord to get its Id
            // and Birim.
            var malzemeCombo = new ComboBox { Header = "Malzeme", HorizontalAlignment = HorizontalAlignment.Stretch, DisplayMemberPath = "MalzemeAdi", ItemsSource = _allMalzemeler, PlaceholderText = "Seçiniz..." };
            var txtTedarikci = new TextBox { Header = "Tedarikçi" };
            // No initial Value is set here, so an untouched or cleared NumberBox reports NaN; the
            // NaN checks below turn that into a warning instead of sending it.
            var nbMiktar = new NumberBox { Header = "Sipariş Miktarı", SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };
            var nbFiyat = new NumberBox { Header = "Birim Fiyat (TL)", SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };
            var txtAciklama = new TextBox { Header = "Açıklama" };

            var sp = new StackPanel { Spacing = 12, Width = 350 };
            sp.Children.Add(datePicker);
            sp.Children.Add(malzemeCombo);
            sp.Children.Add(txtTedarikci);
            sp.Children.Add(nbMiktar);
            sp.Children.Add(nbFiyat);
            sp.Children.Add(txtAciklama);

            // The ScrollViewer lets the fixed-width 350 panel scroll when the dialog is shorter
            // than the form. XamlRoot must be set for a ContentDialog to show in WinUI 3, and
            // every dialog in this code copies it from the page.
            var dialog = new ContentDialog { Title = "Yeni Sipariş / Sözleşme", Content = new ScrollViewer { Content = sp }, PrimaryButtonText = "Oluştur", CloseButtonText = "İptal", XamlRoot = XamlRoot };
            
            var result = await dialog.ShowAsync();
            if (result == ContentDialogResult.Primary)
            {
                // Both conditions must hold; the pattern match also gives the typed
                // selectedMalzeme used for malzeme_id and birim below.
                if (malzemeCombo.SelectedItem is MalzemeRecord selectedMalzeme && datePicker.Date.HasValue)
                {
                    // Validasyon
                    var miktar = nbMiktar.Value;
                    var fiyat = nbFiyat.Value;
                    
                    // Quantity must be finite and strictly positive: 0 or -3 is rejected, 2.5
                    // passes. Each warning returns early, so the form's input is discarded and the
                    // user must reopen it.
                    if (double.IsNaN(miktar) || double.IsInfinity(miktar) || miktar <= 0)
                    {
                        var warnDialog = new ContentDialog { Title = "Uyarı", Content = "Lütfen geçerli bir sipariş miktarı giriniz.", CloseButtonText = "Tamam", XamlRoot = XamlRoot };
                        await warnDialog.ShowAsync();
                        return;
                    }
                    
                    // Unlike quantity, a price of exactly 0 is allowed; only negative or
                    // non-finite values are rejected.
                    if (double.IsNaN(fiyat) || double.IsInfinity(fiyat) || fiyat < 0)
                    {
                        var warnDialog = new ContentDialog { Title = "Uyarı", Content = "Lütfen geçerli bir birim fiyat giriniz (0 olabilir).", CloseButtonText = "Tamam", XamlRoot = XamlRoot };
                        await warnDialog.ShowAsync();
                        return;
                    }
                    
                    // Taşma kontrolü
                    double toplamTutar = miktar * fiyat;
                    // Two finite inputs can still overflow when multiplied: 1e200 * 1e200 gives
                    // Infinity, which is caught here so the stored total is always a finite
                    // number.
                    if (double.IsNaN(toplamTutar) || double.IsInfinity(toplamTutar))
                    {
                        var warnDialog = new ContentDialog { Title = "Uyarı", Content = "Hesaplanan toplam tutar çok büyük. Lütfen daha küçük değerler giriniz.", CloseButtonText = "Tamam", XamlRoot = XamlRoot };
                        await warnDialog.ShowAsync();
                        return;
                    }

                    // These keys are the field names passed to CreateSozlesmeAsync. A missing
                    // project id becomes an empty string. The picked date is formatted as
                    // "yyyy-MM-dd HH:mm:ss", e.g. 2.5 units at 40 gives toplam_tutar 100. Every
                    // new order starts with teslim_edilen_miktar 0.0 and durum "Aktif".
                    var data = new System.Collections.Generic.Dictionary<string, object>
                    {
                        ["proje_id"] = AppServices.Project.CurrentProjectId ?? "",
                        ["malzeme_id"] = selectedMalzeme.Id,
                        ["tedarikci"] = txtTedarikci.Text,
                        ["siparis_tarihi"] = datePicker.Date.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["siparis_miktari"] = miktar,
                        ["birim"] = selectedMalzeme.Birim ?? "",
                        ["birim_fiyat"] = fiyat,
                        ["toplam_tutar"] = toplamTutar,
                        ["teslim_edilen_miktar"] = 0.0,
                        ["durum"] = "Aktif",
                        ["aciklama"] = txtAciklama.Text
                    };
                    // LoadData runs only after the create call succeeds; a failure in either step
                    // ends up in the same error dialog.
                    try
                    {
                        await AppServices.Malzeme.CreateSozlesmeAsync(data);
                        await LoadData();
                    }
                    catch (Exception ex)
                    {
                        var errorDialog = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = XamlRoot };
                        await errorDialog.ShowAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Defines a new material. Only the trimmed name is checked; the rest of the fields are
        /// sent as entered, with the loading ring shown during the save and reload.
        /// </summary>
        private async void OnNewMalzemeClicked(object sender, RoutedEventArgs e)
        {
            var txtAdi = new TextBox { Header = "Malzeme Adı", PlaceholderText = "Örn: Çimento, Tuğla..." };
            // IsEditable lets the user type a unit that is not in the list, so cmbBirim.Text, not
            // SelectedItem, is what gets stored.
            var cmbBirim = new ComboBox { Header = "Birim", HorizontalAlignment = HorizontalAlignment.Stretch, IsEditable = true, PlaceholderText = "Seçiniz veya yazınız" };
            cmbBirim.Items.Add("Adet");
            cmbBirim.Items.Add("Kg");
            cmbBirim.Items.Add("Ton");
            cmbBirim.Items.Add("m²");
            cmbBirim.Items.Add("m³");
            cmbBirim.Items.Add("Metre");
            cmbBirim.Items.Add("Paket");
            cmbBirim.Items.Add("Torba");
            var txtKat = new TextBox { Header = "Kategori", PlaceholderText = "Örn: İnşaat, Elektrik, Tesisat..." };
            // Both stock fields default to 0, so leaving them untouched sends 0 for the critical
            // minimum and the starting stock.
            var nbMin = new NumberBox { Header = "Kritik Stok (Min)", Value = 0, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };
            var nbStok = new NumberBox { Header = "Başlangıç Stok Miktarı", Value = 0, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };
            var txtAciklama = new TextBox { Header = "Açıklama" };
            
            var sp = new StackPanel { Spacing = 12, Width = 350 };
            sp.Children.Add(txtAdi);
            sp.Children.Add(cmbBirim);
            sp.Children.Add(txtKat);
            sp.Children.Add(nbMin);
            sp.Children.Add(nbStok);
            sp.Children.Add(txtAciklama);

            var dialog = new ContentDialog { Title = "Yeni Malzeme Tanımla", Content = new ScrollViewer { Content = sp }, PrimaryButtonText = "Kaydet", CloseButtonText = "İptal", XamlRoot = XamlRoot };
            
            var result = await dialog.ShowAsync();
            if (result == ContentDialogResult.Primary)
            {
                // Trim makes a whitespace-only name count as empty and is also the form that gets
                // stored, e.g. "  Çimento " is saved as "Çimento".
                var malzemeAdi = txtAdi.Text.Trim();
                if (string.IsNullOrEmpty(malzemeAdi))
                {
                    var warnDialog = new ContentDialog { Title = "Uyarı", Content = "Malzeme adı boş olamaz.", CloseButtonText = "Tamam", XamlRoot = XamlRoot };
                    await warnDialog.ShowAsync();
                    return;
                }

                try
                {
                    // Turning the ring on inside the try means the finally block switches it off
                    // after success, after the error dialog, or on any exception.
                    LoadingRing.IsActive = true;
                    var data = new System.Collections.Generic.Dictionary<string, object>
                    {
                        ["proje_id"] = AppServices.Project.CurrentProjectId ?? "",
                        ["malzeme_adi"] = malzemeAdi,
                        ["birim"] = cmbBirim.Text,
                        ["kategori"] = txtKat.Text,
                        ["min_stok"] = nbMin.Value,
                        ["stok_miktari"] = nbStok.Value,
                        ["aciklama"] = txtAciklama.Text
                    };

                    await AppServices.Malzeme.CreateMalzemeAsync(data);
                    await LoadData();
                    
                    // The success message appears only after the reload has finished, so the new
                    // material is already in the lists when it shows.
                    var successDialog = new ContentDialog
                    {
                        Title = "Başarılı",
                        Content = "Malzeme başarıyla tanımlandı.",
                        CloseButtonText = "Tamam",
                        XamlRoot = XamlRoot
                    };
                    await successDialog.ShowAsync();
                }
                catch (Exception ex)
                {
                    var errorDialog = new ContentDialog
                    {
                        Title = "Hata",
                        Content = ex.Message,
                        CloseButtonText = "OK",
                        XamlRoot = XamlRoot
                    };
                    await errorDialog.ShowAsync();
                }
                finally
                {
                    LoadingRing.IsActive = false;
                }
            }
        }

        /// <summary>
        /// Records a stock issue for the material bound to the clicked element. The sender's
        /// DataContext must be a MalzemeRecord, as it is for a control inside a material row
        /// template; otherwise the handler does nothing.
        /// </summary>
        private async void OnIssueClick(object sender, RoutedEventArgs e)
        {
            if (sender is not FrameworkElement fe || fe.DataContext is not MalzemeRecord malzeme) return;

            // Starts at 1 with a minimum of 0.1, so a quick confirm issues one unit.
            var nbMiktar = new NumberBox { Header = "Çıkış Yapılacak Miktar", Value = 1, Minimum = 0.1, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };
            var txtPersonel = new TextBox { Header = "Teslim Alan", PlaceholderText = "Örn: Ahmet Usta" };
            var txtAciklama = new TextBox { Header = "Açıklama" };

            var sp = new StackPanel { Spacing = 12, Width = 300 };
            // Shows name, current stock and unit as of the last load, e.g. "Çimento (12 Torba)",
            // so the user can see the limit checked below.
            sp.Children.Add(new TextBlock { Text = $"{malzeme.MalzemeAdi} ({malzeme.StokMiktari} {malzeme.Birim})" });
            sp.Children.Add(nbMiktar);
            sp.Children.Add(txtPersonel);
            sp.Children.Add(txtAciklama);

            var dialog = new ContentDialog { Title = "Malzeme Çıkışı", Content = sp, PrimaryButtonText = "Çıkış Yap", CloseButtonText = "İptal", XamlRoot = XamlRoot };
            
            var result = await dialog.ShowAsync();
            if (result == ContentDialogResult.Primary)
            {
                // Value is read only after the dialog closes, so it reflects what was in the box
                // when the primary button was pressed.
                var miktar = nbMiktar.Value;
                
                // Validasyon - NaN kontrolü
                if (double.IsNaN(miktar) || double.IsInfinity(miktar))
                {
                    // Only non-finite values are rejected here; a NaN from a cleared box is the
                    // usual case.
                    var errorDialog = new ContentDialog { Title = "Geçersiz Değer", Content = "Lütfen geçerli bir miktar giriniz.", CloseButtonText = "Tamam", XamlRoot = XamlRoot };
                    await errorDialog.ShowAsync();
                    return;
                }
                
                // The limit is the StokMiktari of the record captured at click time: with stock 5,
                // issuing 6 is refused while exactly 5 passes.
                if (miktar > malzeme.StokMiktari)
                {
                    var errorDialog = new ContentDialog { Title = "Stok Yetersiz", Content = $"Mevcut stoktan daha fazla çıkış yapamazsınız. Mevcut: {malzeme.StokMiktari}", CloseButtonText = "Tamam", XamlRoot = XamlRoot };
                    await errorDialog.ShowAsync();
                    return;
                }

                // The issue date is the current local time when the user confirms, not a value the
                // user picks.
                var data = new System.Collections.Generic.Dictionary<string, object>
                {
                    ["proje_id"] = AppServices.Project.CurrentProjectId ?? "",
                    ["malzeme_id"] = malzeme.Id,
                    ["tarih"] = DateTimeOffset.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["miktar"] = miktar,
                    ["teslim_alan"] = txtPersonel.Text,
                    ["aciklama"] = txtAciklama.Text
                };
                // As with orders, the list reload happens only if CreateCikisAsync succeeds.
                try
                {
                    await AppServices.Malzeme.CreateCikisAsync(data);
                    await LoadData();
                }
                catch (Exception ex)
                {
                    var errorDialog = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = XamlRoot };
                    await errorDialog.ShowAsync();
                }
            }
        }

        #region CRUD & Context Menu
        
        /// <summary>
        /// Deletes an order after confirmation. It is wired directly to row controls and is also
        /// called from the context menu, in both cases reading the record from the sender's
        /// DataContext. A null supplier is shown as "Bilinmeyen" in the prompt.
        /// </summary>
        private async void OnDeleteSozlesme(object sender, RoutedEventArgs e)
        {
            if (sender is not FrameworkElement fe || fe.DataContext is not MalzemeSozlesmeRecord record) return;
            
            // Onay dialogu göster
            var confirmDialog = new ContentDialog
            {
                Title = "Siparişi Sil",
                Content = $"'{record.Tedarikci ?? "Bilinmeyen"}' tedarikçisli siparişi silmek istediğinizden emin misiniz?\n\nBu işlem geri alınamaz.",
                PrimaryButtonText = "Sil",
                CloseButtonText = "İptal",
                XamlRoot = XamlRoot
            };
            
            var result = await confirmDialog.ShowAsync();
            // Any result other than Primary, including the close button or dismissing the dialog,
            // cancels without touching data.
            if (result != ContentDialogResult.Primary) return;
            
            try
            {
                // The ring stays active through both the delete and the reload, and the finally
                // block clears it on every path.
                LoadingRing.IsActive = true;
                await AppServices.Malzeme.DeleteSozlesmeAsync(record.Id);
                await LoadData();
                
                // Başarı mesajı
                var successDialog = new ContentDialog
                {
                    Title = "Başarılı",
                    Content = "Sipariş başarıyla silindi.",
                    CloseButtonText = "Tamam",
                    XamlRoot = XamlRoot
                };
                await successDialog.ShowAsync();
            }
            catch (Exception ex)
            {
                var errorDialog = new ContentDialog
                {
                    Title = "Hata",
                    Content = $"Silme işlemi sırasında hata: {ex.Message}",
                    CloseButtonText = "Tamam",
                    XamlRoot = XamlRoot
                };
                await errorDialog.ShowAsync();
            }
            finally
            {
                LoadingRing.IsActive = false;
            }
        }
        
        /// <summary>
        /// Builds a fresh menu each time for the order under the context request. The record comes
        /// from the DataContext of args.OriginalSource, which inside a templated row is the bound
        /// MalzemeSozlesmeRecord; requests from elsewhere in the list are ignored.
        /// </summary>
        private async void OnSozlesmeContextInvoked(ListView sender, ContextRequestedEventArgs args)
        {
            if (args.OriginalSource is not FrameworkElement fe || fe.DataContext is not MalzemeSozlesmeRecord record) return;
            
            var flyout = new MenuFlyout();
            
            var editItem = new MenuFlyoutItem
            {
                Text = "Düzenle",
                Icon = new SymbolIcon(Symbol.Edit)
            };
            // The lambda captures this request's record, so the edit always targets the row that
            // was right-clicked even if the selection changes.
            editItem.Click += async (s, e) => await EditSozlesmeAsync(record);
            flyout.Items.Add(editItem);
            
            // Setting DataContext to the record is what lets OnDeleteSozlesme find it, since that
            // handler reads the record from the sender rather than from the list.
            var deleteItem = new MenuFlyoutItem
            {
                Text = "Sil",
                Icon = new SymbolIcon(Symbol.Delete),
                Foreground = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.Colors.Red),
                DataContext = record
            };
            // The menu item itself is passed as sender; the new RoutedEventArgs is only a
            // placeholder because the handler does not read e.
            deleteItem.Click += (s, e) => OnDeleteSozlesme(s, new RoutedEventArgs());
            flyout.Items.Add(deleteItem);
            
            // The flyout is anchored to the ListView as a whole, not to the clicked row.
            flyout.ShowAt(sender);
        }
        
        #endregion
        
        #region Delete Handlers
        
        /// <summary>
        /// Same confirm, delete, reload and report sequence as for orders, applied to a material
        /// row's MalzemeRecord; a null name shows as "Bilinmeyen".
        /// </summary>
        private async void OnDeleteMalzeme(object sender, RoutedEventArgs e)
        {
            if (sender is not FrameworkElement fe || fe.DataContext is not MalzemeRecord record) return;
            
            var confirmDialog = new ContentDialog
            {
                Title = "Malzemeyi Sil",
                Content = $"'{record.MalzemeAdi ?? "Bilinmeyen"}' malzemesini silmek istediğinizden emin misiniz?\n\nBu işlem geri alınamaz.",
                PrimaryButtonText = "Sil",
                CloseButtonText = "İptal",
                XamlRoot = XamlRoot
            };
            
            var result = await confirmDialog.ShowAsync();
            // Cancel or dismiss leaves the material untouched.
            if (result != ContentDialogResult.Primary) return;
            
            try
            {
                LoadingRing.IsActive = true;
                // Deletion is by record Id. The confirmation text only warns that this cannot be
                // undone.
                await AppServices.Malzeme.DeleteMalzemeAsync(record.Id);
                await LoadData();
                
                var successDialog = new ContentDialog
                {
                    Title = "Başarılı",
                    Content = "Malzeme başarıyla silindi.",
                    CloseButtonText = "Tamam",
                    XamlRoot = XamlRoot
                };
                await successDialog.ShowAsync();
            }
            catch (Exception ex)
            {
                var errorDialog = new ContentDialog
                {
                    Title = "Hata",
                    Content = $"Silme işlemi sırasında hata: {ex.Message}",
                    CloseButtonText = "Tamam",
                    XamlRoot = XamlRoot
                };
                await errorDialog.ShowAsync();
            }
            finally
            {
                LoadingRing.IsActive = false;
            }
        }
        
        /// <summary>
        /// Deletes a stock-issue record bound to the sender. The prompt carries no record details
        /// and states that the issued quantity will return to stock.
        /// </summary>
        private async void OnDeleteCikis(object sender, RoutedEventArgs e)
        {
            if (sender is not FrameworkElement fe || fe.DataContext is not MalzemeCikisRecord record) return;
            
            var confirmDialog = new ContentDialog
            {
                Title = "Çıkışı Sil",
                Content = "Bu çıkış kaydını silmek istediğinizden emin misiniz?\n\nÇıkış miktarı stoğa geri eklenecektir.\nBu işlem geri alınamaz.",
                PrimaryButtonText = "Sil",
                CloseButtonText = "İptal",
                XamlRoot = XamlRoot
            };
            
            var result = await confirmDialog.ShowAsync();
            if (result != ContentDialogResult.Primary) return;
            
            try
            {
                LoadingRing.IsActive = true;
                // Only the Id is sent. Any change to stock levels is left to DeleteCikisAsync, and
                // the page learns of it through the following LoadData.
                await AppServices.Malzeme.DeleteCikisAsync(record.Id);
                // Reloading here refreshes the issue list and the materials' displayed stock
                // before the success message appears.
                await LoadData();
                
                var successDialog = new ContentDialog
                {
                    Title = "Başarılı",
                    Content = "Çıkış kaydı silindi ve stok güncellendi.",
                    CloseButtonText = "Tamam",
                    XamlRoot = XamlRoot
                };
                await successDialog.ShowAsync();
            }
            catch (Exception ex)
            {
                // The exception message is prefixed so the user can tell the failure came from
                // deletion.
                var errorDialog = new ContentDialog
                {
                    Title = "Hata",
                    Content = $"Silme işlemi sırasında hata: {ex.Message}",
                    CloseButtonText = "Tamam",
                    XamlRoot = XamlRoot
                };
                await errorDialog.ShowAsync();
            }
            finally
            {
                LoadingRing.IsActive = false;
            }
        }
        
        #endregion
    }
}
