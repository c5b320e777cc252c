/*
 * Loads the current project's accounts, works out each account's balance from its movements, and
 * exposes the list and totals for binding, along with search, navigation and a sync dialog.
 * LoadDataAsync is the main load path: a filter change starts it, a blank search falls back to it,
 * and it runs again after a sync that produced a summary. Both loads replace CariListesi and drive
 * the shared IsLoading flag. Only LoadDataAsync checks _loadVersion to drop results from a load
 * that a newer one has overtaken. For every account, its movements are fetched in turn and then
 * passed to the calculation service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Valletor.App.Shell;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Infrastructure.Storage;

namespace Valletor.App.Features.Cari
{
    /// <summary>
    /// Cari Listesi Görünüm Modeli.
    /// Cari hesapları yükler, filtreler ve bakiye özetlerini gösterir.
    /// </summary>
    public partial class CariListViewModel : ObservableObject
    {
        private readonly CariHesapService _cariService;
        private readonly CariHareketService _hareketService;
        /// <summary>
        /// Turns one account's movement list into total debit, total credit, balance, status code
        /// and colour code, which are copied into each row.
        /// </summary>
        private readonly CariHesaplamaServisi _hesaplama;
        /// <summary>
        /// Supplies CurrentProjeId, which scopes every load, search and sync in this class.
        /// </summary>
        private readonly AppSession _session;

        [ObservableProperty]
        private bool _isLoading;

        [ObservableProperty]
        private string _searchText = string.Empty;

        [ObservableProperty]
        private string _selectedFilter = "TUMU";

        [ObservableProperty]
        private ObservableCollection<CariListItemDto> _cariListesi = new();

        [ObservableProperty]
        private CariListItemDto? _selectedCari;

        [ObservableProperty]
        private int _toplamCariSayisi;

        [ObservableProperty]
        private decimal _toplamAlacak;

        [ObservableProperty]
        private decimal _toplamBorc;

        // Counts started loads, so a slower earlier load does not overwrite a newer one.
        private int _loadVersion;

        public CariListViewModel(
            CariHesapService cariService,
            CariHareketService hareketService,
            CariHesaplamaServisi hesaplama,
            AppSession session)
        {
            _cariService = cariService;
            _hareketService = hareketService;
            _hesaplama = hesaplama;
            _session = session;
        }

        /// <summary>
        /// Generated property hook, run on every filter change, so each change starts a new load;
        /// the task is discarded because LoadDataAsync catches its own exceptions.
        /// </summary>
        partial void OnSelectedFilterChanged(string value)
        {
            _ = LoadDataAsync();
        }

        [RelayCommand]
        private async Task LoadDataAsync()
        {
            // With no project selected, nothing is loaded and IsLoading is left untouched, so the
            // previous list stays on screen.
            if (string.IsNullOrEmpty(_session.CurrentProjeId))
                return;

            // Example: load A takes version 1, then a filter change starts load B with version 2;
            // when A finishes, 1 != 2, so A returns and B's result is the one shown.
            var version = ++_loadVersion;
            IsLoading = true;
            try
            {
                string? filter = SelectedFilter == "TUMU" ? null : SelectedFilter;
                var cariRecords = await _cariService.ListByProjeAsync(_session.CurrentProjeId, filter);

                var listItems = new List<CariListItemDto>();
                foreach (var cari in cariRecords)
                {
                    // One request per account, each awaited before the next, so N accounts cost N
                    // + 1 service calls in total.
                    var hareketler = await _hareketService.ListByCariAsync(cari.Id);
                    var bakiye = _hesaplama.HesaplaCariBakiyesi(hareketler);

                    listItems.Add(new CariListItemDto
                    {
                        CariId = cari.Id,
                        CariKodu = cari.CariKodu,
                        CariAdi = cari.CariAdi,
                        CariTipi = cari.CariTipi,
                        Telefon = cari.Telefon ?? "-",
                        VergiNo = cari.VergiNo ?? "-",
                        Aktif = cari.Aktif,
                        ToplamBorc = bakiye.ToplamBorc,
                        ToplamAlacak = bakiye.ToplamAlacak,
                        Bakiye = bakiye.Bakiye,
                        BakiyeDurum = bakiye.Durum,
                        BakiyeRenk = bakiye.RenkKodu
                    });
                }

                // A newer load (e.g. another filter) started meanwhile; its result wins.
                if (version != _loadVersion)
                    return;

                // The whole collection is replaced rather than cleared and refilled, so bindings
                // see a single property change.
                CariListesi = new ObservableCollection<CariListItemDto>(listItems);
                ToplamCariSayisi = CariListesi.Count;
                // Totals add Bakiye by status code. Example: ALACAKLI rows with 100 and 50 give
                // ToplamAlacak 150; rows with any other status count toward neither total.
                ToplamAlacak = CariListesi.Where(c => c.BakiyeDurum == "ALACAKLI").Sum(c => c.Bakiye);
                ToplamBorc = CariListesi.Where(c => c.BakiyeDurum == "BORCLU").Sum(c => c.Bakiye);
            }
            catch (Exception ex)
            {
                // Only the newest load reports, so overlapping failures open one dialog.
                if (version == _loadVersion)
                {
                    var errorDialog = new Microsoft.UI.Xaml.Controls.ContentDialog
                    {
                        Title = "Hata",
                        Content = $"Cari listesi yüklenemedi: {ex.Message}",
                        CloseButtonText = "Tamam",
                        XamlRoot = App.MainWindowInstance.Content.XamlRoot
                    };
                    await errorDialog.ShowAsync();
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        [RelayCommand]
        private async Task SearchAsync()
        {
            // An empty or whitespace-only search falls back to a normal filtered load, which also
            // recomputes the count and totals.
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                await LoadDataAsync();
                return;
            }

            IsLoading = true;
            try
            {
                // Matches by text within the project; SelectedFilter is not applied to search
                // results.
                var cariRecords = await _cariService.SearchAsync(_session.CurrentProjeId, SearchText);
                var listItems = new List<CariListItemDto>();
                foreach (var cari in cariRecords)
                {
                    var hareketler = await _hareketService.ListByCariAsync(cari.Id);
                    var bakiye = _hesaplama.HesaplaCariBakiyesi(hareketler);

                    listItems.Add(new CariListItemDto
                    {
                        CariId = cari.Id,
                        CariKodu = cari.CariKodu,
                        CariAdi = cari.CariAdi,
                        CariTipi = cari.CariTipi,
                        Telefon = cari.Telefon ?? "-",
                        VergiNo = cari.VergiNo ?? "-",
                        Aktif = cari.Aktif,
                        ToplamBorc = bakiye.ToplamBorc,
                        ToplamAlacak = bakiye.ToplamAlacak,
                        Bakiye = bakiye.Bakiye,
                        BakiyeDurum = bakiye.Durum,
                        BakiyeRenk = bakiye.RenkKodu
                    });
                }
                // Only the list is replaced here; ToplamCariSayisi, ToplamAlacak and ToplamBorc
                // keep the values from the last LoadDataAsync.
                CariListesi = new ObservableCollection<CariListItemDto>(listItems);
            }
            catch (Exception ex)
            {
                var errorDialog = new Microsoft.UI.Xaml.Controls.ContentDialog
                {
                    Title = "Hata",
                    Content = $"Arama yapılamadı: {ex.Message}",
                    CloseButtonText = "Tamam",
                    XamlRoot = App.MainWindowInstance.Content.XamlRoot
                };
                await errorDialog.ShowAsync();
            }
            finally
            {
                IsLoading = false;
            }
        }

        [RelayCommand]
        private void NavigateToDetail(CariListItemDto cari)
        {
            // Returns quietly when the command is invoked without a row.
            if (cari == null)
                return;

            // The row is marked as selected before navigation, and only its CariId is handed to
            // the detail page.
            SelectedCari = cari;
            App.MainWindowInstance.TryNavigateInShell(typeof(CariDetailPage), cari.CariId);
        }

        [RelayCommand]
        private void AddNewCari()
        {
            // Navigates to the form page with a null parameter.
            App.MainWindowInstance.TryNavigateInShell(typeof(CariFormPage), null);
        }

        [RelayCommand]
        private async Task OpenSyncDialogAsync()
        {
            // Every migration call needs a project id, so the dialog is not opened without one.
            if (string.IsNullOrEmpty(_session.CurrentProjeId))
            {
                var errorDialog = new Microsoft.UI.Xaml.Controls.ContentDialog
                {
                    Title = "Hata",
                    Content = "İşlem yapılacak proje seçili değil!",
                    CloseButtonText = "Tamam",
                    XamlRoot = App.MainWindowInstance.Content.XamlRoot
                };
                await errorDialog.ShowAsync();
                return;
            }

            var dialog = new Dialogs.CariEntegrasyonDialog
            {
                XamlRoot = App.MainWindowInstance.Content.XamlRoot
            };

            var result = await dialog.ShowAsync();
            // Only the primary button runs the sync; closing or any other result does nothing.
            if (result == Microsoft.UI.Xaml.Controls.ContentDialogResult.Primary)
            {
                IsLoading = true;
                try
                {
                    var summaryLines = new List<string>();
                    string projeId = _session.CurrentProjeId;

                    // Each ticked option runs in a fixed order, awaited one after another, and
                    // adds one line to the summary.
                    if (dialog.SyncTaseron)
                    {
                        var taseronResult = await AppServices.CariEntegrasyon.MigrateTaseronlarAsync(projeId);
                        summaryLines.Add($"Taşeronlar: {taseronResult.Message}");
                    }

                    if (dialog.SyncHakedis)
                    {
                        var hakedisResult = await AppServices.CariEntegrasyon.MigrateHakedislerAsync(projeId);
                        summaryLines.Add($"Hakedişler: {hakedisResult.Message}");
                    }

                    if (dialog.SyncMalzeme)
                    {
                        var malzemeResult = await AppServices.CariEntegrasyon.MigrateMalzemeGirisleriAsync(projeId);
                        summaryLines.Add($"Malzemeler: {malzemeResult.Message}");
                    }

                    if (dialog.SyncMakina)
                    {
                        var makinaResult = await AppServices.CariEntegrasyon.MigrateMakinaCalismalariAsync(projeId);
                        summaryLines.Add($"Makina Çalışmaları: {makinaResult.Message}");

                        // The VAT update runs only together with the machine sync and after its
                        // migration; it adds a line only when BasariliSayisi is above zero.
                        var updateVatResult = await AppServices.CariEntegrasyon.UpdateOldMakinaRecordsWithVATAsync(projeId);
                        if (updateVatResult.BasariliSayisi > 0)
                        {
                            summaryLines.Add($"Eski Makina Kayıtları KDV Güncelleme: {updateVatResult.Message}");
                        }
                    }

                    // If no option was ticked, there is no summary and no reload; otherwise the
                    // list reloads after the user closes the summary.
                    if (summaryLines.Any())
                    {
                        var summaryDialog = new Microsoft.UI.Xaml.Controls.ContentDialog
                        {
                            Title = "Senkronizasyon Tamamlandı",
                            Content = string.Join("\n", summaryLines),
                            CloseButtonText = "Tamam",
                            XamlRoot = App.MainWindowInstance.Content.XamlRoot
                        };
                        await summaryDialog.ShowAsync();
                        await LoadDataAsync();
                    }
                }
                catch (Exception ex)
                {
                    // The first exception skips all remaining steps, and summary lines from steps
                    // that already finished are not shown.
                    var errorDialog = new Microsoft.UI.Xaml.Controls.ContentDialog
                    {
                        Title = "Entegrasyon Hatası",
                        Content = ex.Message,
                        CloseButtonText = "Tamam",
                        XamlRoot = App.MainWindowInstance.Content.XamlRoot
                    };
                    await errorDialog.ShowAsync();
                }
                finally
                {
                    IsLoading = false;
                }
            }
        }
    }

    /// <summary>
    /// Cari Liste Öğesi Veri Transfer Nesnesi.
    /// </summary>
    public class CariListItemDto : ObservableObject
    {
        /// <summary>
        /// Plain auto-properties with no change notification; the view model builds new rows on
        /// each load instead of changing existing ones.
        /// </summary>
        public string CariId { get; set; } = string.Empty;
        public string CariKodu { get; set; } = string.Empty;
        public string CariAdi { get; set; } = string.Empty;
        public string CariTipi { get; set; } = string.Empty;
        public string Telefon { get; set; } = string.Empty;
        public string VergiNo { get; set; } = string.Empty;
        public bool Aktif { get; set; }

        public decimal ToplamBorc { get; set; }
        public decimal ToplamAlacak { get; set; }
        public decimal Bakiye { get; set; }
        public string BakiyeDurum { get; set; } = string.Empty;
        public string BakiyeRenk { get; set; } = string.Empty;

        /// <summary>
        /// Maps the stored type code to a Turkish label; any unlisted or empty code shows "Diğer".
        /// </summary>
        public string CariTipiDisplay => CariTipi switch
        {
            "TASERON" => "Taşeron",
            "TEDARIKCI" => "Tedarikçi",
            "MUSTERI" => "Müşteri",
            "PERSONEL" => "Personel",
            _ => "Diğer"
        };

        /// <summary>
        /// The N2 format uses the current culture, giving two decimals and group separators, with
        /// the lira sign appended after a space.
        /// </summary>
        public string BakiyeDisplay => $"{Bakiye:N2} ₺";
        /// <summary>
        /// Uses the same status codes as the view model's totals; any other code, including an
        /// empty one, is shown as "Denk".
        /// </summary>
        public string BakiyeDurumDisplay => BakiyeDurum switch
        {
            "ALACAKLI" => "Alacaklı (Bizim Borcumuz Var)",
            "BORCLU" => "Borçlu (Bize Borçlu / Alacağımız)",
            _ => "Denk"
        };
    }
}
