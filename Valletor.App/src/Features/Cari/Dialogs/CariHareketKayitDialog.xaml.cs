/*
 * Collects one current-account movement. The primary button handler checks the description, amount
 * and date, and when all pass it builds a CariHareketRecord in ResultRecord. A failed check shows
 * a message in ErrorText and cancels the click, so the dialog stays open. ResultRecord stays null
 * until a click passes every check.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml;
using System;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Cari.Dialogs;

public sealed partial class CariHareketKayitDialog : ContentDialog
{
    public CariHareketRecord? ResultRecord { get; private set; }

    public CariHareketKayitDialog()
    {
        this.InitializeComponent();
        TarihPicker.Date = DateTime.Now;
    }

    private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        ErrorText.Visibility = Microsoft.UI.Xaml.Visibility.Collapsed;
        
        var aciklama = AciklamaBox.Text?.Trim();
        // NumberBox reports an empty field as NaN, hence the NaN check below.
        var tutar = TutarBox.Value;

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

        string hareketTipi = "BORC";
        if (HareketTipiCombo.SelectedItem is ComboBoxItem tipItem && tipItem.Tag is string tipTag)
        {
            hareketTipi = tipTag;
        }
        else
        {
            // Fallback for an item without a string tag: index 0 gives BORC, and any other index,
            // including -1, gives ALACAK.
            hareketTipi = HareketTipiCombo.SelectedIndex == 0 ? "BORC" : "ALACAK";
        }

        // An item with no tag, or no selection, falls back to FATURA.
        var evrakTipi = (EvrakTipiCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? "FATURA";

        // Tutar and NetTutar both get the entered amount, and the date is stored as yyyy-MM-dd
        // text.
        ResultRecord = new CariHareketRecord
        {
            HareketTipi = hareketTipi,
            EvrakTipi = evrakTipi,
            EvrakTarihi = TarihPicker.Date.Value.DateTime.ToString("yyyy-MM-dd"),
            Aciklama = aciklama,
            Tutar = (decimal)tutar,
            NetTutar = (decimal)tutar
        };
    }

    private void ShowError(string message)
    {
        ErrorText.Text = message;
        ErrorText.Visibility = Microsoft.UI.Xaml.Visibility.Visible;
    }
}
