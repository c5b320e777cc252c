/*
 * Handles two quick-entry forms on the materials page: one records a material exit (çıkış), the
 * other a material entry (giriş) with unit price, optional KDV and an optional photo chosen
 * through BtnQuickGirisPhoto_Click. Each save handler validates its inputs and writes a movement
 * record through AppServices.Malzeme. It then writes the material's new stock, computed from the
 * StokMiktari held by the selected combo item, resets its form and calls LoadData. The photo
 * handler only stores the picked file in _selectedGirisFile, which the entry handler sends with
 * the record and clears after a successful save.
 */
using System;
using System.Collections.Generic;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using Windows.Storage;
using Infrastructure = Valletor.App.Infrastructure;

namespace Valletor.App.Features.Malzeme
{
    public sealed partial class MalzemePage : Page
    {
        /// <summary>
        /// Exit path: a missing selection only shows a warning. A quantity that is zero, negative,
        /// NaN or infinite stops before any write; an empty NumberBox reports NaN.
        /// </summary>
        private async void OnQuickCikisClicked(object sender, RoutedEventArgs e)
        {
            if (cmbQuickCikisMalzeme.SelectedItem is Infrastructure.PocketBase.MalzemeRecord mal)
            {
                double miktar = txtQuickCikisMiktar.Value;
                if (double.IsNaN(miktar) || double.IsInfinity(miktar) || miktar <= 0)
                {
                    await new ContentDialog { Title = "Uyarı", Content = "Lütfen geçerli bir miktar giriniz.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
                    return;
                }

                try
                {
                    LoadingRing.IsActive = true;
                    // Disabled until this save ends, so a second click cannot start from the same
                    // cached stock.
                    ((Button)sender).IsEnabled = false;
                    // The ?? fallbacks send empty strings when there is no current project, unit
                    // or signed-in user. The timestamp is local time in a 24-hour format.
                    var data = new Dictionary<string, object> {
                        { "proje_id", AppServices.Project.CurrentProjectId ?? "" },
                        { "malzeme_id", mal.Id },
                        { "miktar", miktar },
                        { "birim", mal.Birim ?? "" },
                        { "kullanim_yeri", txtQuickCikisYer.Text },
                        { "tarih", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                        { "aciklama", txtQuickCikisAciklama.Text },
                        { "teslim_alan", AppServices.Session.User?.DisplayName ?? "" }
                    };

                    // The record is written before the stock. If either call throws, the catch
                    // shows the exception message and the finally re-enables the button. A record
                    // created before the failure stays in place.
                    await AppServices.Malzeme.CreateCikisAsync(data);

                    // Stok güncelleme
                    double newStok = (mal.StokMiktari ?? 0) - miktar;
                    // Stock is clamped at zero: with 3 in stock and 5 taken out, 3 - 5 = -2 is
                    // saved as 0. A null StokMiktari counts as 0.
                    if (newStok < 0) newStok = 0;
                    await AppServices.Malzeme.UpdateMalzemeAsync(mal.Id, new Dictionary<string, object> { { "stok_miktari", newStok } });

                    // NaN empties the quantity box. The selected material and usage place are kept
                    // for the next exit.
                    txtQuickCikisMiktar.Value = double.NaN;
                    txtQuickCikisAciklama.Text = "";
                    
                    await LoadData();
                    await new ContentDialog { Title = "Başarılı", Content = "Çıkış kaydı eklendi.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
                }
                catch (Exception ex)
                {
                    await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
                finally
                {
                    LoadingRing.IsActive = false;
                    ((Button)sender).IsEnabled = true;
                }
            }
            else
            {
                await new ContentDialog { Title = "Uyarı", Content = "Lütfen bir malzeme seçiniz.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }

        private async void OnQuickGirisClicked(object sender, RoutedEventArgs e)
        {
            if (cmbQuickGirisMalzeme.SelectedItem is Infrastructure.PocketBase.MalzemeRecord mal)
            {
                double miktar = txtQuickGirisMiktar.Value;
                double fiyat = txtQuickGirisFiyat.Value;

                bool kdvEkle = chkKdvEkle.IsChecked ?? false;
                double kdvOran = 0;
                if (kdvEkle)
                {
                    // The rate comes from the selected ComboBoxItem's string content with the
                    // percent sign removed, so "%20" parses as 20 and becomes 0.2. If the text
                    // does not parse, the rate stays 0.
                    if (cmbKdvOran.SelectedItem is ComboBoxItem selectedItem && selectedItem.Content is string kdvStr)
                    {
                        if (double.TryParse(kdvStr.Replace("%", ""), out double oran))
                        {
                            kdvOran = oran / 100.0;
                        }
                    }
                }

                // The total is computed before validation but only used after it passes. Example:
                // 10 units at 5 with %20 selected gives 10 * 5 * 1.2 = 60. Without KDV the total
                // is 50.
                double toplam = miktar * fiyat * (1 + kdvOran);

                if (double.IsNaN(miktar) || double.IsInfinity(miktar) || miktar <= 0)
                {
                    await new ContentDialog { Title = "Uyarı", Content = "Lütfen geçerli bir miktar giriniz.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
                    return;
                }

                // A price of zero is accepted, unlike the quantity, which must be positive.
                if (double.IsNaN(fiyat) || double.IsInfinity(fiyat) || fiyat < 0)
                {
                    await new ContentDialog { Title = "Uyarı", Content = "Lütfen geçerli bir birim fiyat giriniz.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
                    return;
                }

                try
                {
                    LoadingRing.IsActive = true;
                    ((Button)sender).IsEnabled = false;

                    string finalAciklama = txtQuickGirisAciklama.Text;
                    if (kdvEkle)
                    {
                        // The KDV rate is not sent as its own field; it is kept only as a prefix
                        // in the description, turned back into a percentage from kdvOran.
                        finalAciklama = $"[KDV:%{kdvOran * 100}] {finalAciklama}";
                    }

                    var data = new Dictionary<string, object> {
                        { "proje_id", AppServices.Project.CurrentProjectId ?? "" },
                        { "malzeme_id", mal.Id },
                        { "miktar", miktar },
                        { "birim_fiyat", fiyat },
                        { "toplam_tutar", toplam },
                        { "tedarikci", txtQuickGirisTedarikci.Text },
                        { "irsaliye_no", txtQuickGirisIrsaliye.Text },
                        { "tarih", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                        { "aciklama", finalAciklama }
                    };

                    // _selectedGirisFile is null when no photo was picked and is passed on
                    // unchanged.
                    await AppServices.Malzeme.CreateGirisAsync(data, _selectedGirisFile);

                    // Stok güncelleme
                    double newStok = (mal.StokMiktari ?? 0) + miktar;
                    await AppServices.Malzeme.UpdateMalzemeAsync(mal.Id, new Dictionary<string, object> { { "stok_miktari", newStok } });

                    txtQuickGirisMiktar.Value = double.NaN;
                    txtQuickGirisFiyat.Value = double.NaN;
                    txtQuickGirisAciklama.Text = "";
                    txtQuickGirisIrsaliye.Text = "";
                    txtQuickGirisToplam.Text = "Toplam: 0 TL";
                    // Clearing the file keeps this photo from being attached to the next entry.
                    _selectedGirisFile = null;
                    if (btnQuickGirisPhoto != null)
                    {
                        // Drops any Width set on the photo button and, when its content is a
                        // StackPanel, hides that panel's second child.
                        btnQuickGirisPhoto.ClearValue(FrameworkElement.WidthProperty);
                        var panel = btnQuickGirisPhoto.Content as StackPanel;
                        if (panel != null) panel.Children[1].Visibility = Visibility.Collapsed;
                    }
                    
                    await LoadData();
                    await new ContentDialog { Title = "Başarılı", Content = "Giriş kaydı eklendi.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
                }
                catch (Exception ex)
                {
                     await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
                finally
                {
                    LoadingRing.IsActive = false;
                    ((Button)sender).IsEnabled = true;
                }
            }
            else
            {
                await new ContentDialog { Title = "Uyarı", Content = "Lütfen bir malzeme seçiniz.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }

        private async void BtnQuickGirisPhoto_Click(object sender, RoutedEventArgs e)
        {
            var picker = new Windows.Storage.Pickers.FileOpenPicker();
            // A file picker in a desktop WinUI app must be tied to the owner window handle before
            // it can be shown.
            WinRT.Interop.InitializeWithWindow.Initialize(picker, WinRT.Interop.WindowNative.GetWindowHandle(App.MainWindowInstance));
            picker.ViewMode = Windows.Storage.Pickers.PickerViewMode.Thumbnail;
            picker.FileTypeFilter.Add(".jpg");
            picker.FileTypeFilter.Add(".png");
            picker.FileTypeFilter.Add(".jpeg");

            var file = await picker.PickSingleFileAsync();
            // A cancelled pick returns null and leaves any earlier selection and button text in
            // place.
            if (file != null)
            {
                _selectedGirisFile = file;
                btnQuickGirisPhoto.Content = "📷 " + file.Name;
            }
        }
    }
}
