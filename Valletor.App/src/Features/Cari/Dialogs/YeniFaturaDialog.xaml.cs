/*
 * Collects an invoice's type, number, date, amounts and note in a dialog, and builds a
 * FaturaEvrakRecord only when the primary button is pressed with valid input. The subtotal, VAT
 * rate and VAT amount boxes feed each other through ValueChanged handlers, which share one
 * reentrancy flag. Without it, their own writes would set off further recalculation.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Valletor.App.Infrastructure.PocketBase;
using System;

namespace Valletor.App.Features.Cari.Dialogs;

public sealed partial class YeniFaturaDialog : ContentDialog
{
    /// <summary>
    /// Writing a NumberBox value raises ValueChanged again, so this flag stays set while a handler
    /// writes, and any nested handler returns at once.
    /// </summary>
    private bool _isRecalculating = false;

    // Caller reads this after result returned
    public FaturaEvrakRecord? ResultRecord { get; private set; }

    public YeniFaturaDialog()
    {
        InitializeComponent();
        FaturaTarihiPicker.Date = DateTime.Now;
    }

    /// <summary>
    /// Checks run in order: number, total, date. The first failure shows its message and sets
    /// Cancel so the dialog stays open. ResultRecord is set only after all checks pass.
    /// </summary>
    private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        ErrorText.Visibility = Visibility.Collapsed;

        var no = FaturaNoBox.Text?.Trim() ?? string.Empty;
        var genelToplam = GenelToplamBox.Value;

        if (string.IsNullOrEmpty(no))
        {
            ShowError("Lütfen Fatura Numarası giriniz.");
            args.Cancel = true;
            return;
        }
        if (double.IsNaN(genelToplam) || genelToplam <= 0)
        {
            ShowError("Lütfen geçerli bir tutar giriniz.");
            args.Cancel = true;
            return;
        }
        if (FaturaTarihiPicker.Date == null)
        {
            ShowError("Lütfen fatura tarihini seçiniz.");
            args.Cancel = true;
            return;
        }

        // Falls back to "ALIS" when nothing is selected or the selected item's Tag is not a
        // string.
        string tip = "ALIS";
        if (FaturaTipiCombo.SelectedItem is ComboBoxItem item && item.Tag is string tag)
        {
            tip = tag;
        }

        // The date is stored as yyyy-MM-dd. A cleared subtotal or VAT box becomes 0 through
        // ToDecimal, while the total was already checked to be a positive number.
        ResultRecord = new FaturaEvrakRecord
        {
            FaturaTipi = tip,
            FaturaNo = no,
            FaturaTarihi = ((DateTimeOffset)FaturaTarihiPicker.Date!).DateTime.ToString("yyyy-MM-dd"),
            AraToplam = ToDecimal(AraToplamBox.Value),
            KdvToplam = ToDecimal(KdvToplamBox.Value),
            GenelToplam = (decimal)GenelToplamBox.Value,
            Aciklama = AciklamaBox.Text?.Trim()
        };
    }

    private static decimal ToDecimal(double value)
    {
        return double.IsNaN(value) ? 0m : (decimal)value;
    }

    private void AraToplamBox_ValueChanged(NumberBox sender, NumberBoxValueChangedEventArgs args)
    {
        Recalculate();
    }

    private void KdvOranBox_ValueChanged(NumberBox sender, NumberBoxValueChangedEventArgs args)
    {
        Recalculate();
    }

    private void KdvToplamBox_ValueChanged(NumberBox sender, NumberBoxValueChangedEventArgs args)
    {
        if (_isRecalculating) return;
        _isRecalculating = true;
        // Hand edits to the VAT amount keep the rate unchanged and only refresh the total.
        // A cleared box reports NaN and counts as 0 here, as in ToDecimal, so the total stays a number.
        GenelToplamBox.Value = (double.IsNaN(AraToplamBox.Value) ? 0 : AraToplamBox.Value) + (double.IsNaN(KdvToplamBox.Value) ? 0 : KdvToplamBox.Value);
        _isRecalculating = false;
    }

    /// <summary>
    /// Example: a subtotal of 1000 at a rate of 20 gives VAT 200 and a total of 1200. If either
    /// input is NaN, no box is changed.
    /// </summary>
    private void Recalculate()
    {
        if (_isRecalculating) return;
        _isRecalculating = true;

        var ara = AraToplamBox.Value;
        var oran = KdvOranBox.Value;

        if (!double.IsNaN(ara) && !double.IsNaN(oran))
        {
            double kdv = ara * (oran / 100.0);
            KdvToplamBox.Value = kdv;
            GenelToplamBox.Value = ara + kdv;
        }

        _isRecalculating = false;
    }

    private void ShowError(string message)
    {
        ErrorText.Text = message;
        ErrorText.Visibility = Visibility.Visible;
    }
}
