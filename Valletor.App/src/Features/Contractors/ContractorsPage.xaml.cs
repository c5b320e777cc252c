/*
 * Lists the current project's contractors and shows the agreements of the one picked in
 * TaseronList. Loading the page fills the contractor list from AppServices.Contractors. A
 * selection stores the record in _selectedTaseron, fills the detail texts and loads that
 * contractor's agreements. The add, edit and delete handlers build their ContentDialogs in code,
 * send anonymous objects with snake_case fields to the service, and then reload the list they
 * changed. Every service failure ends in the same "Hata" dialog that shows the exception message.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System;
using System.Threading.Tasks;
using AppServices = Valletor.App.AppServices;
using Valletor.App.Infrastructure.PocketBase; // TaseronRecord ve TaseronAnlasmaRecord'u görmesi için

namespace Valletor.App.Features.Contractors;

public sealed partial class ContractorsPage : Page
{
    /// <summary>
    /// The contractor shown in the detail panel, or null when none is selected. The edit, delete
    /// and add-agreement handlers do nothing while it is null, and LoadAnlasmalar compares its Id
    /// to throw away stale results.
    /// </summary>
    private TaseronRecord? _selectedTaseron;

    /// <summary>
    /// The first fetch waits for Loaded rather than running here, so the error dialog in
    /// LoadTaseronlar has a XamlRoot to attach to.
    /// </summary>
    public ContractorsPage()
    {
        InitializeComponent();
        // Page yüklendiğinde verileri çek
        Loaded += async (s, e) => await LoadTaseronlar();
    }

    /// <summary>
    /// This produces the same text as AnlasmaFormatConverter for unit-priced agreements.
    /// </summary>
    public string FormatAnlasmaText(double? price, string? unit)
    {
        // A missing price counts as zero and a blank unit becomes "-". So (null, " ") gives "0.00₺
        // / -", and (1234.5, "m2") gives "1,234.50₺ / m2", with N2 using the current culture's
        // separators.
        double safePrice = price ?? 0;
        string safeUnit = string.IsNullOrWhiteSpace(unit) ? "-" : unit;
        
        return $"{safePrice:N2}₺ / {safeUnit}";
    }

    private async Task LoadTaseronlar()
    {
        try
        {
            LoadingRing.IsActive = true;
            
            // With no current project the method returns at once and the list keeps its old items.
            // The finally block still stops the ring.
            var projectId = AppServices.Project.CurrentProjectId;
            if (string.IsNullOrEmpty(projectId)) return;

            var taseronlar = await AppServices.Contractors.ListTaseronlarAsync(projectId);
            
            TaseronList.ItemsSource = taseronlar;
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

    private async void OnTaseronSelected(object sender, SelectionChangedEventArgs e)
    {
        // The cast gives null when the selection is cleared, so the page goes back to the empty
        // message and forgets the selected contractor.
        var taseron = TaseronList.SelectedItem as TaseronRecord;

        if (taseron == null)
        {
            DetailPanel.Visibility = Visibility.Collapsed;
            EmptyMessage.Visibility = Visibility.Visible;
            _selectedTaseron = null;
            return;
        }

        // This is stored before the await below, so LoadAnlasmalar can tell whether this
        // contractor is still the selected one when its results arrive.
        _selectedTaseron = taseron;
        DetailPanel.Visibility = Visibility.Visible;
        EmptyMessage.Visibility = Visibility.Collapsed;

        TxtDetayFirma.Text = taseron.FirmaAdi;
        TxtDetayYetkili.Text = taseron.Yetkili;
        TxtDetayTelefon.Text = taseron.Telefon;

        await LoadAnlasmalar(taseron.Id);
    }

    /// <summary>
    /// Fetches the agreements of taseronId. It is called after a selection, after an agreement is
    /// added and after one is deleted. Both the result and the error are applied only if taseronId
    /// is still the selected contractor.
    /// </summary>
    private async Task LoadAnlasmalar(string taseronId)
    {
        try
        {
            var anlasmalar = await AppServices.Contractors.ListAnlasmalarAsync(taseronId);
            // A slower load for a contractor that is no longer selected must not overwrite the list.
            if (_selectedTaseron?.Id != taseronId) return;
            AnlasmaList.ItemsSource = anlasmalar;
        }
        catch (Exception ex)
        {
            if (_selectedTaseron?.Id != taseronId) return;
            // The previous contractor's agreements must not stay under the new header.
            AnlasmaList.ItemsSource = null;
            await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
        }
    }

    private async void OnAddTaseron(object sender, RoutedEventArgs e)
    {
        await ShowTaseronDialog();
    }

    private async void OnEditTaseron(object sender, RoutedEventArgs e)
    {
        if (_selectedTaseron != null)
            await ShowTaseronDialog(_selectedTaseron);
    }

    private async void OnDeleteTaseron(object sender, RoutedEventArgs e)
    {
        if (_selectedTaseron == null) return;
        // DefaultButton is Close, so pressing Enter cancels instead of deleting.
        var dialog = new ContentDialog { Title = "Taşeronu Sil", Content = "Bu taşeronu ve bağlı tüm anlaşmaları silmek istediğinize emin misiniz?", PrimaryButtonText = "Sil", CloseButtonText = "İptal", XamlRoot = this.XamlRoot, DefaultButton = ContentDialogButton.Close };
        var result = await dialog.ShowAsync();
        if (result == ContentDialogResult.Primary)
        {
            try
            {
                // The detail panel and selection are cleared only after the delete succeeds. On
                // failure the contractor stays shown and the error dialog opens.
                await AppServices.Contractors.DeleteTaseronAsync(_selectedTaseron.Id);
                DetailPanel.Visibility = Visibility.Collapsed;
                EmptyMessage.Visibility = Visibility.Visible;
                _selectedTaseron = null;
                await LoadTaseronlar();
            }
            catch (Exception ex)
            {
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }
    }

    private async void OnAddAnlasma(object sender, RoutedEventArgs e)
    {
        if (_selectedTaseron == null) return;

        // The combo holds display strings, and each one is mapped to a stored code once the dialog
        // is saved. SelectedIndex 0 is set before the handler below is attached, so the first
        // layout is the Metraj one that the initial headers already match.
        var cmbTur = new ComboBox { Header = "Anlaşma Türü", HorizontalAlignment = HorizontalAlignment.Stretch, ItemsSource = new[] { "Metraj", "Yevmiye", "Götürü" }, SelectedIndex = 0 };
        var txtIs = new TextBox { Header = "İş Konusu" };
        var txtFiyat = new NumberBox { Header = "Birim Fiyat (₺)", MinWidth = 200, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline, PlaceholderText = "0.00", Minimum = 0 };
        // The value is shown with at least one integer digit and two decimals, rounded half up at
        // 0.01. For example, 12.345 is shown as 12.35.
        txtFiyat.NumberFormatter = new Windows.Globalization.NumberFormatting.DecimalFormatter { IntegerDigits = 1, FractionDigits = 2, NumberRounder = new Windows.Globalization.NumberFormatting.IncrementNumberRounder { Increment = 0.01, RoundingAlgorithm = Windows.Globalization.NumberFormatting.RoundingAlgorithm.RoundHalfUp } };
        var txtBirim = new TextBox { Header = "Birim (adet, m2, m3)" };
        var calTarih = new CalendarDatePicker { Header = "Anlaşma Tarihi", HorizontalAlignment = HorizontalAlignment.Stretch };

        // Only the labels and the unit box change here. The values are read again after the dialog
        // closes.
        cmbTur.SelectionChanged += (s, args) =>
        {
            var turVal = cmbTur.SelectedValue as string ?? "Metraj";
            if (turVal == "Götürü")
            {
                txtFiyat.Header = "Toplam Anlaşma Bedeli (₺)";
                txtBirim.Visibility = Visibility.Collapsed;
            }
            else if (turVal == "Yevmiye")
            {
                txtFiyat.Header = "Günlük Yevmiye Ücreti (₺)";
                txtBirim.Visibility = Visibility.Collapsed;
            }
            else
            {
                txtFiyat.Header = "Birim Fiyat (₺)";
                txtBirim.Visibility = Visibility.Visible;
            }
        };

        var panel = new StackPanel { Spacing = 10 };
        panel.Children.Add(cmbTur);
        panel.Children.Add(txtIs);
        panel.Children.Add(txtFiyat);
        panel.Children.Add(txtBirim);
        panel.Children.Add(calTarih);

        var dialog = new ContentDialog { Title = "Yeni Anlaşma Ekle", Content = panel, PrimaryButtonText = "Kaydet", CloseButtonText = "İptal", XamlRoot = this.XamlRoot };
        var result = await dialog.ShowAsync();

        if (result == ContentDialogResult.Primary)
        {
            // An empty NumberBox reports NaN, which is saved as 0.
            var rawFiyat = double.IsNaN(txtFiyat.Value) ? 0 : txtFiyat.Value;
            var turVal = cmbTur.SelectedValue as string ?? "Metraj";
            
            string turCode = "metraj";
            double birimFiyat = 0;
            double goturuTutar = 0;

            // Götürü saves the amount as goturu_bedel with birim_fiyat 0. Yevmiye and Metraj save
            // it as birim_fiyat with goturu_bedel 0. For example, Götürü with 50000 gives
            // birim_fiyat 0 and goturu_bedel 50000.
            if (turVal == "Götürü")
            {
                turCode = "goturu";
                goturuTutar = rawFiyat;
                birimFiyat = 0;
            }
            else if (turVal == "Yevmiye")
            {
                turCode = "yevmiye";
                birimFiyat = rawFiyat;
                // For a daily-wage agreement the unit is written into the hidden text box, so the
                // birim field built below reads "Yevmiye".
                txtBirim.Text = "Yevmiye";
            }
            else
            {
                turCode = "metraj";
                birimFiyat = rawFiyat;
            }

            // The date is written as year-month-day, or as an empty string when no date was
            // picked.
            var data = new {
                taseron_id = _selectedTaseron.Id,
                is_konusu = txtIs.Text,
                anlasma_turu = turCode,
                birim_fiyat = birimFiyat,
                goturu_bedel = goturuTutar,
                birim = txtBirim.Text,
                tarih = calTarih.Date?.ToString("yyyy-MM-dd") ?? ""
            };
            
            try
            {
                await AppServices.Contractors.CreateAnlasmaAsync(data);
                await LoadAnlasmalar(_selectedTaseron.Id);
            }
            catch (Exception ex)
            {
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }
    }

    private async void OnDeleteAnlasma(object sender, RoutedEventArgs e)
    {
        // The agreement id comes from the button's Tag, and nothing happens unless it is a string.
        // Unlike deleting a contractor, this asks for no confirmation.
        if (sender is Button btn && btn.Tag is string id)
        {
            try
            {
                await AppServices.Contractors.DeleteAnlasmaAsync(id);
                if (_selectedTaseron != null) await LoadAnlasmalar(_selectedTaseron.Id);
            }
            catch (Exception ex)
            {
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }
    }

    /// <summary>
    /// Handles both create and edit. A null existing means a new contractor; otherwise the fields
    /// start with its values. Both paths send proje_id as the current project id.
    /// </summary>
    private async Task ShowTaseronDialog(TaseronRecord? existing = null)
    {
        var txtFirma = new TextBox { Header = "Firma Adı", Text = existing?.FirmaAdi ?? "" };
        var txtYetkili = new TextBox { Header = "Yetkili Kişi", Text = existing?.Yetkili ?? "" };
        var txtTelefon = new TextBox { Header = "Telefon", Text = existing?.Telefon ?? "" };

        var panel = new StackPanel { Spacing = 10 };
        panel.Children.Add(txtFirma);
        panel.Children.Add(txtYetkili);
        panel.Children.Add(txtTelefon);

        var dialog = new ContentDialog { Title = existing == null ? "Yeni Taşeron" : "Taşeronu Düzenle", Content = panel, PrimaryButtonText = "Kaydet", CloseButtonText = "İptal", XamlRoot = this.XamlRoot };
        var result = await dialog.ShowAsync();

        if (result == ContentDialogResult.Primary)
        {
            var data = new { 
                proje_id = AppServices.Project.CurrentProjectId, 
                firma_adi = txtFirma.Text, 
                yetkili = txtYetkili.Text, 
                telefon = txtTelefon.Text 
            };
            
            try
            {
                if (existing == null) await AppServices.Contractors.CreateTaseronAsync(data);
                else await AppServices.Contractors.UpdateTaseronAsync(existing.Id, data);
                
                await LoadTaseronlar();
            }
            catch (Exception ex)
            {
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }
    }

    /// <summary>
    /// A binding converter that takes a whole TaseronAnlasmaRecord, not a single field. Any other
    /// value becomes an empty string. A unit-priced agreement gives the same text as
    /// FormatAnlasmaText, while a lump sum of 50000 shows as "50,000.00₺".
    /// </summary>
    public class AnlasmaFormatConverter : Microsoft.UI.Xaml.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is TaseronAnlasmaRecord anlasma)
            {
                // A lump sum keeps its amount in GoturuBedel (BirimFiyat is 0) and has no unit.
                if (anlasma.AnlasmaTuru == "goturu")
                    return $"{anlasma.GoturuBedel ?? 0:N2}₺";
                double price = anlasma.BirimFiyat ?? 0;
                string unit = string.IsNullOrWhiteSpace(anlasma.Birim) ? "-" : anlasma.Birim;
                return $"{price:N2}₺ / {unit}";
            }
            // Hata fırlatmak yerine boş string dönüyoruz ki uygulama çökmesin
            return ""; 
        }
        /// <summary>
        /// The conversion works one way only; converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, string language) => throw new NotSupportedException();
    }
   
}
