/*
 * Collects one payment or collection entry (description, amount, date, transaction type and
 * payment method) plus an optional attached file. The primary-button handler checks the fields in
 * a fixed order. On the first failure it shows a message and sets Cancel so the dialog stays open.
 * When every check passes, it builds ResultRecord. The file picker sets SelectedFile on its own
 * path, so the file is not part of the record, and the caller reads both properties after the
 * dialog closes.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using System;
using Windows.Storage.Pickers;
using WinRT.Interop;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Cari.Dialogs;

public sealed partial class OdemeTahsilatDialog : ContentDialog
{
    /// <summary>
    /// Stays null until the primary button passes validation; a dialog closed any other way leaves
    /// it null.
    /// </summary>
    public OdemeTahsilatRecord? ResultRecord { get; private set; }

    public OdemeTahsilatDialog()
    {
        this.InitializeComponent();
        // Defaults the date to today so the date check passes unless the user clears it.
        TarihPicker.Date = DateTime.Now;
    }

    private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // Hides any message left from an earlier rejected attempt before validating again.
        ErrorText.Visibility = Visibility.Collapsed;

        // Validasyon
        string aciklama = AciklamaBox.Text?.Trim();
        // An empty or unparsable amount arrives as NaN, so the check below rejects it along with
        // zero and negative values.
        double tutar = OdemeTutarBox.Value;

        if (string.IsNullOrEmpty(aciklama))
        {
            ShowError("Lütfen bir açıklama giriniz.");
            args.Cancel = true;
            return;
        }

        if (double.IsNaN(tutar) || tutar <= 0)
        {
            ShowError("Lütfen geçerli bir tutar giriniz.");
            args.Cancel = true;
            return;
        }

        if (TarihPicker.Date == null)
        {
            ShowError("Lütfen bir tarih seçiniz.");
            args.Cancel = true;
            return;
        }

        // Combobox seçimleri
        string islemTipi = "ODEME";
        // Falls back to "ODEME" when nothing is selected or the item's Tag is not a string; the
        // payment method falls back to "NAKIT" the same way.
        if (IslemTipiCombo.SelectedItem is ComboBoxItem itemTip)
        {
            islemTipi = itemTip.Tag as string ?? "ODEME";
        }

        string odemeYontemi = "NAKIT";
        if (OdemeYontemiCombo.SelectedItem is ComboBoxItem itemYontem)
        {
            odemeYontemi = itemYontem.Tag as string ?? "NAKIT";
        }

        ResultRecord = new OdemeTahsilatRecord
        {
            IslemTipi = islemTipi,
            OdemeYontemi = odemeYontemi,
            IslemTarihi = TarihPicker.Date.Value.DateTime.ToString("yyyy-MM-dd"),
            Aciklama = aciklama,
            Tutar = (decimal)tutar
        };
    }

    public Windows.Storage.StorageFile? SelectedFile { get; private set; }

    private async void OnFileButtonClick(object sender, RoutedEventArgs e)
    {
        try
        {
            var picker = new FileOpenPicker();
            // The desktop picker must be tied to the main window handle before it can be shown.
            var hwnd = WindowNative.GetWindowHandle(App.MainWindowInstance);
            InitializeWithWindow.Initialize(picker, hwnd);

            picker.ViewMode = PickerViewMode.List;
            picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            // The "*" filter lets any file type be picked.
            picker.FileTypeFilter.Add("*");

            var file = await picker.PickSingleFileAsync();
            // Null means the user cancelled, so any earlier selection and its label are kept.
            if (file != null)
            {
                SelectedFile = file;
                FileNameText.Text = file.Name;
                FileButton.Content = "Dosya Değiştir";
            }
        }
        catch (Exception ex)
        {
            // Picker errors are shown in the dialog's error text because an exception escaping
            // this async void handler cannot be caught by the caller.
            ShowError("Dosya seçimi hatası: " + ex.Message);
        }
    }

    private void ShowError(string message)
    {
        ErrorText.Text = message;
        ErrorText.Visibility = Visibility.Visible;
    }
}
