/*
 * Provides the row model for the material movement and history lists, a file picker tied to the
 * main window, a status-to-brush converter, and the delivery entry and delivery history dialogs of
 * the materials page. On Save, the delivery entry dialog runs its steps in order. It writes a
 * delivery record, then a matching stock-entry record with the same file, then the material's
 * stock, then the contract's delivered total. It then reloads the page. An exception at any step
 * skips the later steps and shows an error dialog, but records already written stay in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media;
using WinRT.Interop;
using Valletor.App.Infrastructure.PocketBase;
using Windows.Storage;
using Microsoft.UI.Windowing;
using Microsoft.UI.Text;
using System.Threading.Tasks;
using Windows.UI;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.UI;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Media.Imaging;

namespace Valletor.App.Features.Malzeme;

// Veri Bağlama Sınıfı
public class LogItemViewModel
{
    public string Title { get; set; } = "";
    public string Subtitle { get; set; } = "";
    
    public DateTime Date { get; set; }
    /// <summary>
    /// Formatted with the current culture's short date pattern.
    /// </summary>
    public string DateDisplay => Date.ToShortDateString();

    public string AmountDisplay { get; set; } = "";
    public string IconGlyph { get; set; } = ""; // Simge
    public SolidColorBrush IconColor { get; set; } = new SolidColorBrush(Microsoft.UI.Colors.Transparent);
    
    public string RecordId { get; set; }
    public string RecordType { get; set; } // "Giriş" veya "Çıkış"
    public List<string> Files { get; set; }
    
    /// <summary>
    /// A null Files list gives false, because a null-conditional Count compared with 0 is false.
    /// </summary>
    public bool HasFiles => Files?.Count > 0;
    /// <summary>
    /// For example, three attached files give "📎 3"; with no files the text is empty.
    /// </summary>
    public string FileCountDisplay => HasFiles ? $"📎 {Files.Count}" : "";
    
    // Fiyat Bilgileri
    public double UnitPrice { get; set; }
    public double TotalPrice { get; set; }
    public string KdvRate { get; set; } = ""; // KDV Oranı (%)
    public string CleanDescription { get; set; } = ""; // Temizlenmiş Açıklama
    
    /// <summary>
    /// Only positive prices count, so zero or negative values hide the price row through
    /// PriceVisibility.
    /// </summary>
    public bool HasPriceInfo => UnitPrice > 0 || TotalPrice > 0;
    
    // UI Binding için görünürlük (XAML'de Visibility olmadığı için üretiyoruz)
    public Visibility PriceVisibility => HasPriceInfo ? Visibility.Visible : Visibility.Collapsed;
    
    /// <summary>
    /// Unlike HasPriceInfo, any non-zero unit price shows here, including a negative one. For
    /// example, 1250.5 with KdvRate "20" gives the amount with two decimals, then " TL + KDV (20)".
    /// Digit grouping and the decimal mark follow the current culture.
    /// </summary>
    public string PriceDetailDisplay => UnitPrice != 0 ? $"{UnitPrice:N2} TL{(string.IsNullOrEmpty(KdvRate) ? "" : " + KDV (" + KdvRate + ")")}" : "";
    /// <summary>
    /// An empty string for zero or negative totals lets a bound text block show nothing.
    /// </summary>
    public string TotalPriceDisplay => TotalPrice > 0 ? $"{TotalPrice:N2} TL" : "";

    // Hareketler listesinin satırı (MalzemePage.xaml)
    public string Tag { get; set; } = "";
    public string Quantity { get; set; } = "";
    public string Description { get; set; } = "";
    public string Icon { get; set; } = "";
    public string Color { get; set; } = "";

    // Düzenleme penceresi için kaydın kendisi (JSON) ve alanları
    public string JsonData { get; set; } = "";
    /// <summary>
    /// Nullable so that fields missing from a record stay distinct from zero or empty values.
    /// </summary>
    public double? RawBirimFiyat { get; set; }
    public string? RawIrsaliyeNo { get; set; }
    public string? RawTedarikci { get; set; }
    public string? RawKullanimYeri { get; set; }
    public string? RawPersonel { get; set; }
    public string? RawMalzemeAdi { get; set; }
    public string? RawOlcu { get; set; }
    public string? RawLokasyon { get; set; }
    public string? RawKategori { get; set; }
    public double? RawKritikStok { get; set; }
    public double? RawStokMiktari { get; set; }
}

/// <summary>
/// Tek dosya seçtirir; pencere tutamacı ana pencereden alınır. Vazgeçilirse null döner.
/// </summary>
public static class FilePickerHelper
{
    /// <summary>
    /// Returns null when the user cancels the picker.
    /// </summary>
    public static async Task<StorageFile?> PickFileAsync()
    {
        var picker = new Windows.Storage.Pickers.FileOpenPicker();
        // Desktop WinUI pickers must be bound to a window handle before they are shown; here the
        // handle comes from the app's main window.
        InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(App.MainWindowInstance));
        // The filter list cannot be empty, and "*" admits any file type.
        picker.FileTypeFilter.Add("*");
        return await picker.PickSingleFileAsync();
    }
}

public class StatusColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // A null or non-string value falls through to blue. Only the exact text "Arşiv" gives
        // grey, and each call creates a new brush.
        string status = value as string;
        if (status == "Arşiv") return new SolidColorBrush(Microsoft.UI.Colors.Gray);
        return new SolidColorBrush(Microsoft.UI.Colors.DodgerBlue);
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        // The converter is one-way; binding back from the target throws.
        throw new NotImplementedException();
    }
}

public sealed partial class MalzemePage : Page
{
    // --- TEDARİKÇİ TESLİMAT ---
    private async Task ShowTeslimatDialog(MalzemeSozlesmeRecord contract)
    {
        var stack = new StackPanel { Spacing = 12, Width = 350 };
        
        var dpTeslim = new CalendarDatePicker { Header = "Teslim Tarihi", Date = DateTime.Now, HorizontalAlignment = HorizontalAlignment.Stretch };
        var numMiktar = new NumberBox { Header = "Gelen Miktar", SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };
        var txtIrsaliye = new TextBox { Header = "İrsaliye No / Açıklama" };
        
        // The click handler below captures this variable. Each pick replaces it, and cancelling a
        // later pick resets it to null and restores the button label.
        StorageFile? selectedFile = null;
        var btnFile = new Button { Content = "İrsaliye Fotoğrafı", HorizontalAlignment = HorizontalAlignment.Stretch };
        btnFile.Click += async (s, ev) => { selectedFile = await FilePickerHelper.PickFileAsync(); btnFile.Content = selectedFile != null ? "Seçildi" : "İrsaliye Fotoğrafı"; };

        stack.Children.Add(dpTeslim);
        stack.Children.Add(numMiktar);
        stack.Children.Add(txtIrsaliye);
        stack.Children.Add(btnFile);

        var dialog = new ContentDialog { Title = "Teslimat Girişi", Content = stack, PrimaryButtonText = "Kaydet", CloseButtonText = "İptal", XamlRoot = this.XamlRoot };
        
        var result = await dialog.ShowAsync();
        
        // NumberBox reports NaN when the box is empty or holds text it cannot parse. The value is
        // read after the dialog closes.
        var miktar = numMiktar.Value; 
        
        // Save needs a date, because the user can clear the picker, and a positive number. Cancel
        // does nothing, and any other Save goes to the warning below.
        if (result == ContentDialogResult.Primary && dpTeslim.Date.HasValue && !double.IsNaN(miktar) && miktar > 0)
        {
            try 
            {
                LoadingRing.IsActive = true;
                var data = new Dictionary<string, object>
                {
                    { "sozlesme_id", contract.Id },
                    { "teslim_miktari", miktar },
                    { "teslim_tarihi", dpTeslim.Date.Value.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "santiye_ulasti", true },
                    { "aciklama", txtIrsaliye.Text ?? "" }
                };
                // The same selected file, or null, is passed to both create calls, so the delivery
                // and the stock entry each carry it.
                await AppServices.Malzeme.CreateTeslimatAsync(data, selectedFile);
                
                // 2. GİRİŞ KAYDI EKLE (Santiyeye geldi)
                var girisData = new Dictionary<string, object>
                {
                    { "proje_id", contract.ProjeId }, 
                    { "malzeme_id", contract.MalzemeId },
                    { "miktar", miktar },
                    { "birim_fiyat", contract.BirimFiyat ?? 0 },
                    { "tedarikci", contract.Tedarikci },
                    { "irsaliye_no", txtIrsaliye.Text ?? "" },
                    { "tarih", dpTeslim.Date.Value.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "aciklama", $"Sözleşme Teslimatı: {contract.Tedarikci}" }
                };
                
                // A missing contract unit price is sent as 0.
                await AppServices.Malzeme.CreateGirisAsync(girisData, selectedFile);

                // 3. Global Stoğu Güncelle
                var mal = _allMalzemeler.FirstOrDefault(m => m.Id == contract.MalzemeId);
                // If the material is not in the cached list, the stock update is skipped, while
                // both records above are already written.
                if (mal != null) 
                {
                    // The new stock builds on the cached value, not on a fresh read. For example,
                    // a cached 40 plus a delivery of 15 writes 55.
                    var yeniDepoStok = (mal.StokMiktari ?? 0) + miktar;
                    await AppServices.Malzeme.UpdateMalzemeAsync(contract.MalzemeId, new Dictionary<string, object> { { "stok_miktari", yeniDepoStok } });
                    // Keeps the cached material in step with what was written until LoadData
                    // refreshes it.
                    mal.StokMiktari = yeniDepoStok; 
                }

                // 4. Sözleşme İstatistiklerini Güncelle
                var yeniTeslim = (contract.TeslimEdilenMiktar ?? 0) + miktar;
                var upData = new Dictionary<string, object> { { "teslim_edilen_miktar", yeniTeslim } };
                // For example, an order of 100 with 80 delivered plus 25 more gives 105, so the
                // contract is marked complete. A null order quantity counts as 0, so any positive
                // delivery completes it.
                if (yeniTeslim >= (contract.SiparisMiktari ?? 0)) upData.Add("durum", "Tamamlandı");
                await AppServices.Malzeme.UpdateSozlesmeDurumAsync(contract.Id, upData);

                // The contract object passed in is not updated here; the reload brings in the new
                // delivered total and status.
                await LoadData();
                await new ContentDialog { Title = "Başarılı", Content = "Teslimat Kaydedildi.", CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
            catch (Exception ex)
            {
                await new ContentDialog { Title = "Hata", Content = "Teslimat kaydedilemedi:\n" + ex.Message, CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
            }
            finally { LoadingRing.IsActive = false; }
        }
        else if (result == ContentDialogResult.Primary) {
             // An empty box shows NaN as the value here.
             await new ContentDialog { Title = "Uyarı", Content = $"Lütfen geçerli bir miktar giriniz. (Değer: {miktar})", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
        }
    }

    // --- TESLİMAT ARŞİVİ ---
    private async Task ShowTeslimatArsiv(MalzemeSozlesmeRecord contract)
    {
        try 
        {
            // Exceptions from the fetch or from showing the dialog fall to the catch below.
            var list = await AppServices.Malzeme.ListTeslimatlarAsync(contract.Id);

            var stack = new StackPanel { Spacing = 8 };
            
            var dialog = new ContentDialog { Title = "Teslimat Geçmişi", CloseButtonText = "Kapat", XamlRoot = this.XamlRoot };

            // The ScrollViewer caps the dialog body at 300 pixels so that long content scrolls.
            dialog.Content = new ScrollViewer { Content = stack, MaxHeight = 300 };
            await dialog.ShowAsync();
        }
        catch (Exception ex)
        {
            await new ContentDialog { Title = "Hata", Content = "Teslimatlar yüklenemedi:\n" + ex.Message, CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
        }
    }
}
