/*
 * Creates or edits a cheque or promissory-note record. A new dialog starts with today's issue date
 * and a due date 30 days later. SetRecord switches the dialog to edit mode, fills the fields from
 * an existing record and keeps that record so its identity fields carry into the result. The
 * document type combo shows or hides the bank and branch boxes. On the primary button the input is
 * validated, and the type and direction tags are merged into one IslemYonu code in ResultRecord; a
 * file picked separately is exposed as SelectedFile.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml;
using System;
using System.Collections.Generic;
using Windows.Storage;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Cari.Dialogs;

public sealed partial class CekSenetDialog : ContentDialog
{
    /// <summary>
    /// Set only by SetRecord; null means a new record, which leaves Id null in the result.
    /// </summary>
    private CekSenetRecord? _existingRecord;

    public CekSenetRecord? ResultRecord { get; private set; }
    public StorageFile? SelectedFile { get; private set; }

    public CekSenetDialog()
    {
        this.InitializeComponent();
        DuzenlemeTarihiPicker.Date = DateTime.Now;
        VadeTarihiPicker.Date = DateTime.Now.AddDays(30);
    }

    private void OnEvrakTipiChanged(object sender, SelectionChangedEventArgs e)
    {
        // The handler can fire while the XAML is still loading, before these named boxes are
        // assigned.
        if (BankaBox == null || SubeBox == null) return;

        if (EvrakTipiCombo.SelectedIndex == 1) // Senet
        {
            BankaBox.Visibility = Visibility.Collapsed;
            SubeBox.Visibility = Visibility.Collapsed;
        }
        else // Çek
        {
            BankaBox.Visibility = Visibility.Visible;
            SubeBox.Visibility = Visibility.Visible;
        }
    }

    public void SetRecord(CekSenetRecord record)
    {
        _existingRecord = record;
        Title = "Çek/Senet Düzenle";
        PrimaryButtonText = "Güncelle";

        BelgeNoBox.Text = record.CekSenetNo;
        BankaBox.Text = record.Banka;
        SubeBox.Text = record.Sube;
        KesideciBox.Text = record.KesideEden;
        AciklamaBox.Text = record.Aciklama;
        CekTutarBox.Value = (double)record.Tutar;

        if (DateTime.TryParse(record.DuzenlenmeTarihi, out var duzenlenme))
            DuzenlemeTarihiPicker.Date = duzenlenme;

        if (DateTime.TryParse(record.VadeTarihi, out var vade))
            VadeTarihiPicker.Date = vade;

        if (record.EvrakTipi == "SENET")
            EvrakTipiCombo.SelectedIndex = 1;
        else
            EvrakTipiCombo.SelectedIndex = 0;

        // VERILEN_CEK and VERILEN_SENET both select the second direction item; MUSTERI_CEKI or any
        // other value selects the first.
        if (record.IslemYonu.StartsWith("VERILEN"))
            IslemYonuCombo.SelectedIndex = 1;
        else
            IslemYonuCombo.SelectedIndex = 0;

        // Setting SelectedIndex to its current value raises no SelectionChanged, so the handler is
        // called directly to sync the bank and branch boxes; it never reads its event args, so
        // null is passed.
        OnEvrakTipiChanged(EvrakTipiCombo, null!);
    }

    private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        ErrorText.Visibility = Visibility.Collapsed;
        
        var belgeNo = BelgeNoBox.Text?.Trim() ?? string.Empty;
        var tutar = CekTutarBox.Value;

        if (string.IsNullOrEmpty(belgeNo))
        {
            ShowError("Lütfen belge numarasını giriniz.");
            args.Cancel = true;
            return;
        }

        if (double.IsNaN(tutar) || tutar <= 0)
        {
            ShowError("Lütfen geçerli bir tutar giriniz.");
            args.Cancel = true;
            return;
        }

        if (!DuzenlemeTarihiPicker.Date.HasValue || !VadeTarihiPicker.Date.HasValue)
        {
            ShowError("Lütfen tarihleri seçiniz.");
            args.Cancel = true;
            return;
        }

        string evrakTipiTag = "CEK";
        if (EvrakTipiCombo.SelectedItem is ComboBoxItem evrakItem && evrakItem.Tag is string strEvrak)
            evrakTipiTag = strEvrak;

        string islemYonuTag = "ALINAN";
        if (IslemYonuCombo.SelectedItem is ComboBoxItem yonuItem && yonuItem.Tag is string strYonu)
            islemYonuTag = strYonu;

        // Example: ALINAN with CEK gives MUSTERI_CEKI, and VERILEN with SENET gives VERILEN_SENET;
        // any tag other than ALINAN is treated as VERILEN.
        string finalIslemYonu = "";
        if (islemYonuTag == "ALINAN")
        {
            finalIslemYonu = evrakTipiTag == "CEK" ? "MUSTERI_CEKI" : "MUSTERI_SENEDI";
        }
        else // VERILEN
        {
            finalIslemYonu = evrakTipiTag == "CEK" ? "VERILEN_CEK" : "VERILEN_SENET";
        }

        // Identity and timestamp fields come from the edited record, or are empty strings for a
        // new one, so an update keeps the same Id; Durum keeps its old value, and a new record
        // starts as PORTFOY.
        ResultRecord = new CekSenetRecord
        {
            Id = _existingRecord?.Id,
            CariId = _existingRecord?.CariId ?? string.Empty,
            ProjeId = _existingRecord?.ProjeId ?? string.Empty,
            Created = _existingRecord?.Created ?? string.Empty,
            Updated = _existingRecord?.Updated ?? string.Empty,
            CollectionId = _existingRecord?.CollectionId ?? string.Empty,
            CollectionName = _existingRecord?.CollectionName ?? string.Empty,
            
            EvrakTipi = evrakTipiTag,
            IslemYonu = finalIslemYonu,
            CekSenetNo = belgeNo,
            Banka = BankaBox.Text?.Trim(),
            Sube = SubeBox.Text?.Trim(),
            KesideEden = KesideciBox.Text?.Trim(),
            DuzenlenmeTarihi = DuzenlemeTarihiPicker.Date.Value.DateTime.ToString("yyyy-MM-dd"),
            VadeTarihi = VadeTarihiPicker.Date.Value.DateTime.ToString("yyyy-MM-dd"),
            Aciklama = AciklamaBox.Text?.Trim(),
            Tutar = (decimal)tutar,
            Durum = _existingRecord?.Durum ?? "PORTFOY"
        };
    }

    /// <summary>
    /// async void because it is an event handler; the try block turns picker failures into a
    /// visible message instead of an unhandled exception.
    /// </summary>
    private async void OnFileButtonClick(object sender, RoutedEventArgs e)
    {
        try 
        {
            var picker = new Windows.Storage.Pickers.FileOpenPicker();
            // In a desktop WinUI app the picker must be tied to the main window handle before it
            // is shown.
            var hwnd = WinRT.Interop.WindowNative.GetWindowHandle(Valletor.App.App.MainWindowInstance);
            WinRT.Interop.InitializeWithWindow.Initialize(picker, hwnd);
            
            picker.ViewMode = Windows.Storage.Pickers.PickerViewMode.List;
            picker.SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary;
            picker.FileTypeFilter.Add("*");

            var file = await picker.PickSingleFileAsync();
            // A null result means the user cancelled, which keeps any earlier selection.
            if (file != null)
            {
                SelectedFile = file;
                FileNameText.Text = file.Name;
                FileButton.Content = "Dosya Değiştir";
            }
        }
        catch (Exception ex)
        {
            ShowError("Dosya seçimi hatası: " + ex.Message);
        }
    }

    private void ShowError(string message)
    {
        ErrorText.Text = message;
        ErrorText.Visibility = Visibility.Visible;
    }
}
