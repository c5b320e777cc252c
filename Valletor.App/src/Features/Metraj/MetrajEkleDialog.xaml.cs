/*
 * A dialog that creates a new quantity record or edits an existing one. On load it fills the
 * contractor list for the current project and, when editing, copies the record's values into the
 * form. The primary button checks the input, builds a request body, calls the create or update
 * service and exposes the returned record through ResultRecord. Failures appear in ErrorText and
 * keep the dialog open.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml;
using System;
using System.Linq;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Metraj
{
    public sealed partial class MetrajEkleDialog : Microsoft.UI.Xaml.Controls.ContentDialog
    {
        /// <summary>
        /// Null means create mode and non-null means edit mode; both loading and saving branch on
        /// it.
        /// </summary>
        private MetrajRecord? _recordToEdit;
        
        /// <summary>
        /// Set only when the save path finishes without an exception, so it stays null when the
        /// dialog is closed or the save fails.
        /// </summary>
        public MetrajRecord? ResultRecord { get; private set; }

        public MetrajEkleDialog(MetrajRecord? recordToEdit = null)
        {
            this.InitializeComponent();
            _recordToEdit = recordToEdit;

            if (_recordToEdit != null)
            {
                this.Title = "Metraj Düzenle";
                this.PrimaryButtonText = "Güncelle";
            }

            this.Loaded += OnLoaded;
            this.PrimaryButtonClick += OnPrimaryButtonClick;
            
        }
        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no current project, the contractor list and the edit fields are left empty.
                string projectId = AppServices.Project.CurrentProjectId ?? "";
                if (!string.IsNullOrEmpty(projectId))
                {
                    var taseronlar = await AppServices.Contractors.ListTaseronlarAsync(projectId);
                    CmbTaseron.ItemsSource = taseronlar;

                    if (_recordToEdit != null)
                    {
                        TxtAnaBaslik.Text = _recordToEdit.AnaBaslik;
                        TxtAltBaslik.Text = _recordToEdit.AltBaslik;
                        TxtImalatAdi.Text = _recordToEdit.ImalatAdi;
                        TxtKonum.Text = _recordToEdit.ImalatYeri;
                        NbMiktar.Value = _recordToEdit.Miktar;
                        TxtAciklama.Text = _recordToEdit.Aciklama;

                        // Birim
                        CmbBirim.SelectedItem = _recordToEdit.Birim;

                        // Taseron
                        if (!string.IsNullOrEmpty(_recordToEdit.TaseronId))
                        {
                            // The record's contractor is matched by Id against the freshly loaded
                            // list; with no match, FirstOrDefault yields null and nothing is
                            // selected.
                            CmbTaseron.SelectedItem = taseronlar.FirstOrDefault(t => t.Id == _recordToEdit.TaseronId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowError("Taşeron listesi yüklenemedi: " + ex.Message);
                // In edit mode the fields were never filled, so saving would overwrite the record
                // with blank values; only cancelling is left.
                IsPrimaryButtonEnabled = _recordToEdit == null;
            }
        }
        private async void OnPrimaryButtonClick(Microsoft.UI.Xaml.Controls.ContentDialog sender, Microsoft.UI.Xaml.Controls.ContentDialogButtonClickEventArgs args)
        {
            // The deferral keeps the dialog open while the awaited save runs, and it is completed
            // in finally on every path.
            var deferral = args.GetDeferral();
            try
            {
                ErrorText.Visibility = Visibility.Collapsed;
                SaveProgress.Visibility = Visibility.Visible;

                if (string.IsNullOrWhiteSpace(TxtImalatAdi.Text))
                {
                    ShowError("Lütfen imalat adını giriniz.");
                    // Cancelling the click keeps the dialog open so the user can correct the
                    // field.
                    args.Cancel = true;
                    return;
                }
                // An empty NumberBox reports NaN, so NaN is rejected here along with zero and
                // negative amounts.
                if (double.IsNaN(NbMiktar.Value) || NbMiktar.Value <= 0)
                {
                    ShowError("Lütfen geçerli bir miktar giriniz.");
                    args.Cancel = true;
                    return;
                }

                var selectedTaseron = CmbTaseron.SelectedItem as TaseronRecord;

                // A blank main heading becomes "Genel", a missing unit becomes "birim", and having
                // no contractor sends an empty id.
                var body = new
                {
                    proje_id = AppServices.Project.CurrentProjectId,
                    taseron_id = selectedTaseron?.Id ?? "",
                    ana_baslik = string.IsNullOrWhiteSpace(TxtAnaBaslik.Text) ? "Genel" : TxtAnaBaslik.Text.Trim(),
                    alt_baslik = TxtAltBaslik.Text?.Trim() ?? "",
                    imalat_adi = TxtImalatAdi.Text.Trim(),
                    imalat_yeri = TxtKonum.Text?.Trim() ?? "",
                    miktar = NbMiktar.Value,
                    birim = CmbBirim.SelectedItem?.ToString() ?? "birim",
                    aciklama = TxtAciklama.Text?.Trim() ?? ""
                };

                MetrajRecord? result;
                if (_recordToEdit == null)
                    result = await AppServices.Metraj.CreateAsync(body);
                else
                    result = await AppServices.Metraj.UpdateAsync(_recordToEdit.Id, body);

                // The selected contractor is attached as the expansion, so the returned record
                // carries the contractor object when one was chosen.
                if (result != null && selectedTaseron != null)
                {
                    result.Expand = new MetrajExpand { Taseron = selectedTaseron };
                }

                // A null result from the service is stored as it is, and the dialog still closes.
                ResultRecord = result;
            }
            catch (Exception ex)
            {
                ShowError("İşlem sırasında hata: " + ex.Message);
                args.Cancel = true;
            }
            finally
            {
                // The progress indicator is hidden here, so this also covers the early returns
                // from validation.
                SaveProgress.Visibility = Visibility.Collapsed;
                deferral.Complete();
            }
        }

        /// <summary>
        /// Replaces any earlier message; OnPrimaryButtonClick hides the text again at the start of
        /// each attempt.
        /// </summary>
        private void ShowError(string msg)
        {
            ErrorText.Text = msg;
            ErrorText.Visibility = Visibility.Visible;
        }
    }
}
