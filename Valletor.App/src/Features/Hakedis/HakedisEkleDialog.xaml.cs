/*
 * Collects one hakedis entry in a content dialog. On load it fills the taseron list for the
 * current project; picking a taseron loads its anlasma records and selects the first, and that
 * anlasma's AnlasmaTuru decides which of the metraj, yevmiye or goturu input panels is shown.
 * Selection and number changes all go through RecalculateTotal for a preview total, with 20% added
 * when ChkKdv is checked. The primary button checks the same inputs again, builds a HakedisRecord
 * and saves it through AppServices.Hakedis, keeping the dialog open on any validation or save
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Hakedis
{
    public sealed partial class HakedisEkleDialog : ContentDialog
    {
        /// <summary>
        /// Set to true only after CreateHakedisAsync returns without throwing, so the caller can
        /// tell a save happened once the dialog has closed.
        /// </summary>
        public bool IsSuccess { get; private set; }
        /// <summary>
        /// Holds the list from the last LoadMetrajlar call and is bound to LstMetraj; ResetUI
        /// unbinds the list but leaves this field as it is.
        /// </summary>
        private List<MetrajRecord> _loadedMetrajlar = new();

        public HakedisEkleDialog()
        {
            this.InitializeComponent();
            this.Loaded += OnLoaded;
            this.PrimaryButtonClick += OnPrimaryButtonClick;
            
            // The date defaults to today; the primary button rejects a missing date.
            PickerDate.Date = DateTimeOffset.Now;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a current project the subcontractor list stays empty. Load errors are
                // shown in the dialog's error text.
                var projId = AppServices.Project.CurrentProjectId;
                if (!string.IsNullOrEmpty(projId))
                {
                    var taseronlar = await AppServices.Contractors.ListTaseronlarAsync(projId);
                    CmbTaseron.ItemsSource = taseronlar;
                }
            }
            catch (Exception ex)
            {
                ShowError($"Hata: {ex.Message}");
            }
        }

        private async void OnTaseronChanged(object sender, SelectionChangedEventArgs e)
        {
            ResetUI();
            // Unbinds the old anlasma list first, so a taseron with no anlasma records leaves the
            // combo empty.
            CmbAnlasma.ItemsSource = null;
            
            if (CmbTaseron.SelectedItem is TaseronRecord taseron)
            {
                try
                {
                    SaveProgress.Visibility = Visibility.Visible;
                    var anlasmalar = await AppServices.Contractors.ListAnlasmalarAsync(taseron.Id);
                    // Setting index 0 below raises OnAnlasmaChanged, which shows the panel for
                    // that anlasma without another click.
                    CmbAnlasma.ItemsSource = anlasmalar;
                    
                    // Auto-select first
                    if (anlasmalar.Any()) CmbAnlasma.SelectedIndex = 0;
                }
                catch (Exception ex)
                {
                    ShowError($"Hata: {ex.Message}");
                }
                finally
                {
                    SaveProgress.Visibility = Visibility.Collapsed;
                }
            }
        }

        private async void OnAnlasmaChanged(object sender, SelectionChangedEventArgs e)
        {
            ResetUI();
            if (CmbAnlasma.SelectedItem is TaseronAnlasmaRecord anlasma)
            {
                // A null AnlasmaTuru counts as metraj, and ToLower makes the match
                // case-insensitive; any value other than goturu or yevmiye also lands in the
                // metraj branch here.
                string tur = anlasma.AnlasmaTuru?.ToLower() ?? "metraj";
                
                if (tur == "goturu")
                {
                    PanelGoturu.Visibility = Visibility.Visible;
                    TxtGoturuBakiye.Text = "Hesaplanıyor...";
                    
                    try
                    {
                        double paid = await AppServices.Hakedis.GetTotalPaidForAnlasmaAsync(anlasma.Id);
                        // Remaining balance is the agreed lump sum minus what has already been
                        // paid, e.g. 100,000 agreed and 40,000 paid gives 60,000; a missing
                        // GoturuBedel counts as 0.
                        double kalan = (anlasma.GoturuBedel ?? 0) - paid;
                        
                        TxtGoturuBakiye.Text = $"Anlaşma: {anlasma.GoturuBedel:N2} ₺ | Ödenen: {paid:N2} ₺\nKALAN BAKİYE: {kalan:N2} ₺";
                        // The primary button reads this Tag to reject amounts above the balance;
                        // when the balance cannot be computed it is 0.0, so every positive amount
                        // is then rejected.
                        NbGoturuTutar.Tag = kalan; // Store for validation
                    }
                    catch { TxtGoturuBakiye.Text = "Bakiye hesaplanamadı."; NbGoturuTutar.Tag = 0.0; }
                }
                else if (tur == "yevmiye")
                {
                    PanelYevmiye.Visibility = Visibility.Visible;
                    TxtBirimFiyatYevmiye.Text = $"Birim Yevmiye: {anlasma.BirimFiyat:N2} ₺";
                }
                else // metraj
                {
                    PanelMetraj.Visibility = Visibility.Visible;
                    await LoadMetrajlar();
                }
            }
        }

        /// <summary>
        /// Lists the metraj records not yet used in a hakedis for the current project and the
        /// selected taseron; it does nothing unless both a taseron and an anlasma are selected, and
        /// it shows the empty-list hint when nothing comes back.
        /// </summary>
        private async System.Threading.Tasks.Task LoadMetrajlar()
        {
            if (CmbTaseron.SelectedItem is TaseronRecord taseron && CmbAnlasma.SelectedItem is TaseronAnlasmaRecord)
            {
                try
                {
                    SaveProgress.Visibility = Visibility.Visible;
                     // Using current project
                    string projId = AppServices.Project.CurrentProjectId ?? "";
                    var list = await AppServices.Hakedis.GetUnusedMetrajlarAsync(projId, taseron.Id);
                    _loadedMetrajlar = list;
                    
                    LstMetraj.ItemsSource = _loadedMetrajlar;
                    TxtEmptyList.Visibility = list.Any() ? Visibility.Collapsed : Visibility.Visible;
                }
                catch (Exception ex)
                {
                    ShowError($"Hata: {ex.Message}");
                }
                finally { SaveProgress.Visibility = Visibility.Collapsed; }
            }
        }

        /// <summary>
        /// Runs on every taseron or anlasma change so panels, inputs, the total and errors from the
        /// previous choice do not carry over.
        /// </summary>
        private void ResetUI()
        {
            PanelMetraj.Visibility = Visibility.Collapsed;
            PanelYevmiye.Visibility = Visibility.Collapsed;
            PanelGoturu.Visibility = Visibility.Collapsed;
            
            LstMetraj.ItemsSource = null;
            NbGunSayisi.Value = 0;
            NbGoturuTutar.Value = 0;
            TxtAciklama.Text = "";
            UpdateTotalDisplay(0);
            ErrorText.Visibility = Visibility.Collapsed;
        }

        private void OnMetrajSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // These three handlers ignore their arguments and only redo the total from the current
            // control state.
            RecalculateTotal(null, null);
        }

        private void OnYevmiyeMiktarChanged(NumberBox sender, NumberBoxValueChangedEventArgs args)
        {
            RecalculateTotal(null, null);
        }
        
        private void OnGoturuTutarChanged(NumberBox sender, NumberBoxValueChangedEventArgs args)
        {
             RecalculateTotal(null, null);
        }

        /// <summary>
        /// Computes the preview shown in TxtTotal; an empty NumberBox yields NaN, which counts as
        /// 0. For metraj only the single selected item is used, e.g. Miktar 12.5 at BirimFiyat 400
        /// gives 5,000, or 6,000 with KDV checked. With no anlasma selected the shown total is left
        /// as it is.
        /// </summary>
        private void RecalculateTotal(object? sender, object? e)
        {
            if (CmbAnlasma.SelectedItem is not TaseronAnlasmaRecord anlasma) return;
            
            double total = 0;
            string tur = anlasma.AnlasmaTuru?.ToLower() ?? "metraj";
            
            if (tur == "metraj")
            {
                if (LstMetraj.SelectedItem is MetrajRecord metraj)
                {
                    total = metraj.Miktar * (anlasma.BirimFiyat ?? 0);
                }
            }
            else if (tur == "yevmiye")
            {
                double miktar = double.IsNaN(NbGunSayisi.Value) ? 0 : NbGunSayisi.Value;
                total = miktar * (anlasma.BirimFiyat ?? 0);
            }
            else if (tur == "goturu")
            {
                total = double.IsNaN(NbGoturuTutar.Value) ? 0 : NbGoturuTutar.Value;
            }
            
            // KDV
            if (ChkKdv.IsChecked == true)
            {
                // A flat 20% tax on the whole total; this applies to the preview only, as the
                // saved Tutar has no tax added.
                total *= 1.20; // 20% KDV
            }
            
            UpdateTotalDisplay(total);
        }

        private void UpdateTotalDisplay(double amount)
        {
            TxtTotal.Text = $"{amount:N2} ₺";
        }

        private async void OnPrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // The deferral keeps the dialog from closing while the save is awaited; it is
            // completed in the finally block on every path.
            var deferral = args.GetDeferral();
            try
            {
                ErrorText.Visibility = Visibility.Collapsed;

                // Validation
                if (!(CmbTaseron.SelectedItem is TaseronRecord taseron))
                {
                    // Setting Cancel keeps the dialog open so the user can correct the input.
                    ShowError("Lütfen bir taşeron seçiniz."); args.Cancel = true; return;
                }
                if (!(CmbAnlasma.SelectedItem is TaseronAnlasmaRecord anlasma))
                {
                    ShowError("Lütfen bir anlaşma seçiniz."); args.Cancel = true; return;
                }
                if (!PickerDate.Date.HasValue)
                {
                    ShowError("Lütfen tarih seçiniz."); args.Cancel = true; return;
                }

                string tur = anlasma.AnlasmaTuru?.ToLower() ?? "metraj";
                var ids = new List<string>();
                double finalMiktar = 0;
                double finalTutar = 0;

                if (tur == "metraj")
                {
                    if (!(LstMetraj.SelectedItem is MetrajRecord metraj))
                    {
                        ShowError("Lütfen 1 adet metraj seçiniz."); args.Cancel = true; return;
                    }
                    ids.Add(metraj.Id);
                    finalMiktar = metraj.Miktar;
                    // Tutar is stored before KDV; whether KDV applies is saved separately in
                    // KdvEkle.
                    finalTutar = finalMiktar * (anlasma.BirimFiyat ?? 0);
                }
                else if (tur == "yevmiye")
                {
                    finalMiktar = double.IsNaN(NbGunSayisi.Value) ? 0 : NbGunSayisi.Value;
                    if (finalMiktar <= 0) { ShowError("Lütfen geçerli bir gün sayısı giriniz."); args.Cancel = true; return; }
                    finalTutar = finalMiktar * (anlasma.BirimFiyat ?? 0);
                }
                else if (tur == "goturu")
                {
                    // The balance check compares this pre-KDV amount with the Tag set in
                    // OnAnlasmaChanged, e.g. 65,000 entered against 60,000 remaining is refused.
                    finalTutar = double.IsNaN(NbGoturuTutar.Value) ? 0 : NbGoturuTutar.Value;
                    if (finalTutar <= 0) { ShowError("Lütfen geçerli bir tutar giriniz."); args.Cancel = true; return; }
                    
                    // Balance check
                    if (NbGoturuTutar.Tag is double kalanBakiye && finalTutar > kalanBakiye)
                    {
                        ShowError($"Girdiğiniz tutar ({finalTutar:N2} ₺), kalan bakiyeden ({kalanBakiye:N2} ₺) fazla olamaz.");
                        args.Cancel = true; return;
                    }
                    // Goturu has no real quantity, so one unit stands for the whole amount.
                    finalMiktar = 1; // Virtual quantity for GÖTÜRÜ
                }

                SaveProgress.Visibility = Visibility.Visible;

                // The date is saved as a yyyy-MM-dd string; ids holds the chosen metraj id only
                // for metraj and stays empty for the other types.
                var record = new HakedisRecord
                {
                    ProjeId = AppServices.Project.CurrentProjectId ?? "",
                    TaseronId = taseron.Id,
                    AnlasmaId = anlasma.Id,
                    Tarih = PickerDate.Date.Value.ToString("yyyy-MM-dd"),
                    Tutar = finalTutar,
                    KdvEkle = ChkKdv.IsChecked == true,
                    Aciklama = TxtAciklama.Text,
                    Miktar = finalMiktar // Important for balance tracking
                };

                // The selected metraj id goes along with the record, so that metraj can drop out
                // of later unused lists.
                await AppServices.Hakedis.CreateHakedisAsync(record, ids);
                
                IsSuccess = true; 
            }
            catch (Exception ex)
            {
                ShowError($"Kaydetme hatası: {ex.Message}");
                // A failed save also keeps the dialog open and leaves IsSuccess false.
                args.Cancel = true;
            }
            finally
            {
                SaveProgress.Visibility = Visibility.Collapsed;
                deferral.Complete();
            }
        }
        
        /// <summary>
        /// Shows the message in the dialog; it is hidden again by ResetUI or at the start of the
        /// next primary button click.
        /// </summary>
        private void ShowError(string msg)
        {
            ErrorText.Text = msg;
            ErrorText.Visibility = Visibility.Visible;
        }
    }
}
