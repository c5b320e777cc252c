/*
 * Backs the detail page for one cari account. It loads the account record, its movements,
 * payments/collections, cheques/notes and invoices through AppServices, and exposes each as an
 * observable collection with its own loading flag and message. LoadCariDataAsync stores the id and
 * then loads the movements, which repairs cheque links, sorts the rows, recomputes the balance and
 * colors, and rebuilds the filtered list; RefreshAllDataAsync then loads the other three lists.
 * Commands that add, change or remove records under the account write through a service, then
 * reload the affected list and the movements, and most of them also reload the account. The
 * display and empty-state properties are plain getters, so each loader raises their names by hand.
 * Document commands fetch an attached file by its PocketBase file path, then either preview it as
 * an image or save it with a picker and open it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.UI.Xaml;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Features.Cari.Dialogs;
using Microsoft.UI.Xaml.Controls;
using WinRT.Interop;

namespace Valletor.App.Features.Cari;

/// <summary>
/// Cari Detail ViewModel
/// Detay sayfası için business logic
/// </summary>
public partial class CariDetailViewModel : ObservableObject
{
    /// <summary>
    /// Going back is left entirely to the main window; this view model keeps no navigation state of
    /// its own.
    /// </summary>
    [RelayCommand]
    private void GoBack() => App.MainWindowInstance.GoBack();

    // ═══════════════════════════════════════════════
    // PROPERTIES - Cari
    // ═══════════════════════════════════════════════

    [ObservableProperty]
    private CariHesapRecord? _cariHesap;

    /// <summary>
    /// Cari hesap ID
    /// </summary>
    [ObservableProperty]
    private string _cariId = string.Empty;

    // ═══════════════════════════════════════════════
    // PROPERTIES - Bakiye
    // ═══════════════════════════════════════════════

    [ObservableProperty]
    private decimal _toplamBorc = decimal.Zero;

    /// <summary>
    /// Like ToplamBorc and Bakiye, this is set only in HesaplaBakiye: from the calculation
    /// service's result when movements exist, otherwise to zero.
    /// </summary>
    [ObservableProperty]
    private decimal _toplamAlacak = decimal.Zero;

    [ObservableProperty]
    private decimal _bakiye = decimal.Zero;

    /// <summary>
    /// HesaplaBakiye sets DENKLEŞİK itself for an empty list; otherwise the value is whatever the
    /// calculation service returns, and that value selects both BakiyeRenk and BakiyeBrush.
    /// </summary>
    [ObservableProperty]
    private string _bakiyeDurum = string.Empty; // BORCLU, ALACAKLI, DENKLEŞİK

    /// <summary>
    /// Stays at this gray until HesaplaBakiye first runs.
    /// </summary>
    [ObservableProperty]
    private string _bakiyeRenk = "#666666"; // Warnings, error, success

    // TR-Populated formatted strings for XAML binding (avoid StringFormat issues)
    public string ToplamBorcDisplay => ToplamBorc.ToString("N2", new System.Globalization.CultureInfo("tr-TR")) + "₺";
    /// <summary>
    /// Computed on every read with Turkish grouping and decimal separators, so 1234.5 becomes
    /// "1.234,50₺". As plain getters they change on screen only when HesaplaBakiye or a command
    /// raises their names.
    /// </summary>
    public string ToplamAlacakDisplay => ToplamAlacak.ToString("N2", new System.Globalization.CultureInfo("tr-TR")) + "₺";
    public string BakiyeDisplay => Bakiye.ToString("N2", new System.Globalization.CultureInfo("tr-TR")) + "₺";

    /// <summary>
    /// Starts gray and is replaced by a new brush on each balance calculation.
    /// </summary>
    [ObservableProperty]
    private Microsoft.UI.Xaml.Media.SolidColorBrush _bakiyeBrush = new(Microsoft.UI.Colors.Gray);

    // ═══════════════════════════════════════════════
    // PROPERTIES - Cari Hareketler
    // ═══════════════════════════════════════════════

    [ObservableProperty]
    private ObservableCollection<CariHareketRecord> _hareketler = new();

    /// <summary>
    /// Setting this flag does not notify ShowHareketlerEmptyState, so the loaders raise that
    /// property by hand after changing it.
    /// </summary>
    [ObservableProperty]
    private bool _isHareketlerLoading;

    /// <summary>
    /// Empty after a load that returned rows; otherwise it holds either the no-records text or the
    /// load error text.
    /// </summary>
    [ObservableProperty]
    private string _hareketlerMessage = string.Empty;

    // ═══════════════════════════════════════════════
    // PROPERTIES - Ödeme/Tahsilat
    // ═══════════════════════════════════════════════

    [ObservableProperty]
    private ObservableCollection<OdemeTahsilatRecord> _odemeler = new();

    [ObservableProperty]
    private bool _isOdemelerLoading;

    [ObservableProperty]
    private string _odemelerMessage = string.Empty;

    // ═══════════════════════════════════════════════
    // PROPERTIES - Çek/Senet
    // ═══════════════════════════════════════════════

    [ObservableProperty]
    private ObservableCollection<CekSenetRecord> _cekSenetler = new();

    [ObservableProperty]
    private bool _isCekSenetLoading;

    [ObservableProperty]
    private string _cekSenetMessage = string.Empty;

    // ═══════════════════════════════════════════════
    // PROPERTIES - Faturalar
    // ═══════════════════════════════════════════════

    [ObservableProperty]
    private ObservableCollection<FaturaEvrakRecord> _faturalar = new();

    [ObservableProperty]
    private bool _isFaturalarLoading;

    [ObservableProperty]
    private string _faturalarMessage = string.Empty;

    // ═══════════════════════════════════════════════
    // PROPERTIES - Genel
    // ═══════════════════════════════════════════════

    [ObservableProperty]
    private string _errorMessage = string.Empty;

    /// <summary>
    /// Set by ShowError and cleared only by ClearError, which runs at the start of
    /// LoadCariDataAsync, so an error from another command stays visible until the next account
    /// load.
    /// </summary>
    [ObservableProperty]
    private bool _hasError;

    /// <summary>
    /// Any value other than BORC or ALACAK, including the default TUMU, shows every movement.
    /// </summary>
    [ObservableProperty]
    private string _hareketFilter = "TUMU"; // TUMU, BORC, ALACAK

    /// <summary>
    /// Holds the movements chosen by HareketFilter. ApplyHareketFilter replaces it with a new
    /// collection on every filter change and every movement load, rather than editing it in place.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<CariHareketRecord> _filteredHareketler = new();

    /// <summary>
    /// Each change of the filter rebuilds FilteredHareketler at once from the current Hareketler.
    /// </summary>
    partial void OnHareketFilterChanged(string value) => ApplyHareketFilter();

    /// <summary>
    /// These Has/Show getters read the collections and loading flags with no automatic
    /// notification. HasHareketler reads the filtered list, so it is false when the filter hides
    /// every row.
    /// </summary>
    public bool HasHareketler => FilteredHareketler.Count > 0;
    public bool ShowHareketlerEmptyState => !IsHareketlerLoading && FilteredHareketler.Count == 0;

    public bool HasOdemeler => Odemeler.Count > 0;
    /// <summary>
    /// The empty state needs both conditions, so it stays hidden while a load is running even if
    /// the list is already empty.
    /// </summary>
    public bool ShowOdemelerEmptyState => !IsOdemelerLoading && Odemeler.Count == 0;

    public bool HasCekSenetler => CekSenetler.Count > 0;
    public bool ShowCekSenetEmptyState => !IsCekSenetLoading && CekSenetler.Count == 0;

    public bool HasFaturalar => Faturalar.Count > 0;
    public bool ShowFaturalarEmptyState => !IsFaturalarLoading && Faturalar.Count == 0;


    // ═══════════════════════════════════════════════
    // PROPERTIES - Transaction State
    // ═══════════════════════════════════════════════

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private string _busyMessage = string.Empty;

    // ═══════════════════════════════════════════════
    // CONSTRUCTORS
    // ═══════════════════════════════════════════════

    public CariDetailViewModel()
    {
        // FilteredHareketler starts as the very same instance as Hareketler, so until the first
        // filter pass the page shows the unfiltered, initially empty list.
        FilteredHareketler = Hareketler;
    }

    // ═══════════════════════════════════════════════
    // COMMANDS - Veri Yükleme
    // ═══════════════════════════════════════════════

    /// <summary>
    /// Cari detay sayfasını yükle (Cari bilgi + Hareketler + vs.)
    /// </summary>
    [RelayCommand]
    private async Task LoadCariDataAsync(string cariId)
    {
        try
        {
            // Any earlier error is cleared first, so a failure from a previous action does not
            // linger over freshly loaded data.
            ClearError();
            // Writes the backing field directly, so no change notification for CariId is raised;
            // the CariId property still returns this value to EditCari and the add commands. Every
            // loader below reads this id.
            _cariId = cariId;

            // Cari bilgilerini yükle
            CariHesap = await AppServices.CariHesap.GetByIdAsync(cariId);

            // When no account comes back, the movements are not loaded, and the earlier lists and
            // totals stay as they were.
            if (CariHesap == null)
            {
                ShowError("Cari hesap bulunamadı.");
                return;
            }

            // Hareketleri yükle ve bakiye hesapla
            await LoadHareketlerAsync();
        }
        catch (Exception ex)
        {
            // Only failures in the account fetch land here. LoadHareketlerAsync catches its own
            // errors and reports them in HareketlerMessage instead.
            ShowError($"Veri yükleme hatası: {ex.Message}");
        }
    }

    /// <summary>
    /// Hareketler komutlarını yeniden yükle
    /// </summary>
    [RelayCommand]
    private async Task RefreshAllDataAsync()
    {
        // Does nothing until LoadCariDataAsync has stored an id.
        if (string.IsNullOrEmpty(_cariId)) return;

        // Called directly rather than through the command. The four loads run one after another,
        // and the other three lists still load when the account itself was not found.
        await LoadCariDataAsync(_cariId);
        await LoadOdemelerAsync();
        await LoadCekSenetlerAsync();
        await LoadFaturalarAsync();
    }

    /// <summary>
    /// Cari'yi düzenle
    /// </summary>
    [RelayCommand]
    private void EditCari()
    {
        // The form loads the account by its id and offers save and delete in edit mode.
        App.MainWindowInstance.TryNavigateInShell(typeof(CariFormPage), CariId);
    }

    /// <summary>
    /// Cari'yi sil
    /// </summary>
    [RelayCommand]
    private async Task DeleteCariAsync()
    {
        // Nothing is deleted before the account record has been loaded.
        if (CariHesap == null) return;

        try
        {
            // Only the remote delete happens; the page's account, lists and totals are left as
            // they were.
            await AppServices.CariHesap.DeleteAsync(_cariId);
        }
        catch (Exception ex)
        {
            ShowError($"Silme hatası: {ex.Message}");
        }
    }

    // ═══════════════════════════════════════════════
    // COMMANDS - Hareket İşlemleri
    // ═══════════════════════════════════════════════

    private async Task LoadHareketlerAsync()
    {
        // Called by LoadCariDataAsync and after each change that affects movements. It is the only
        // caller of HesaplaBakiye, so every balance update passes through here.
        IsHareketlerLoading = true;
        HareketlerMessage = string.Empty;

        try
        {
            var hareketler = await AppServices.CariHareket.ListByCariAsync(_cariId);
            // A null or empty result clears the existing collection in place, so the balance below
            // drops to zero.
            if (hareketler == null || hareketler.Count == 0)
            {
                HareketlerMessage = "Henüz hareket kaydı bulunmuyor.";
                Hareketler.Clear();
            }
            else
            {
                // The repair runs on the raw list before sorting and changes those record objects
                // in place, so the sorted collection already carries the filled due dates and
                // cheque links.
                await FixMissingCekSenetRelations(hareketler);
                // Newest EvrakTarihi first; the collection is replaced rather than refilled.
                Hareketler = new(hareketler.OrderByDescending(h => h.EvrakTarihi));
            }

            // The balance uses the full list, not the filtered one, so switching between BORC and
            // ALACAK never changes the totals.
            HesaplaBakiye();
            ApplyHareketFilter();
            OnPropertyChanged(nameof(HasHareketler));
            OnPropertyChanged(nameof(ShowHareketlerEmptyState));
        }
        catch (Exception ex)
        {
            // On failure the previous movements, totals and filtered list stay unchanged; only the
            // message reports the error.
            HareketlerMessage = $"Hareketler yüklenemedi: {ex.Message}";
        }
        finally
        {
            IsHareketlerLoading = false;
            // The flag above was raised while loading was still true, so it is raised again now.
            OnPropertyChanged(nameof(ShowHareketlerEmptyState));
        }
    }

    /// <summary>
    /// Eksik cek_senet_id ve VadeTarihi ilişkilerini gerçek zamanlı düzelt (auto-repair)
    /// </summary>
    private async Task FixMissingCekSenetRelations(List<CariHareketRecord> hareketler)
    {
        // Çek/senet ilgisi olan hareketleri bul
        var needsFix = hareketler
            .Where(h => h.BaglantiTipi == "cek_senet" && (h.Expand?.cek_senet_id is null || string.IsNullOrEmpty(h.VadeTarihi)))
            .ToList();

        // A movement qualifies when its link type is cek_senet and either the expanded cheque or
        // its due date is missing. A cheque-linked row that has a due date but no expand still
        // qualifies. When none qualify, no cheque list is fetched.
        if (!needsFix.Any()) return;

        try
        {
            // CekSenetler koleksiyonu daha önce yüklenmişse onu kullan (cache)
            IList<CekSenetRecord> allCekSenetler;
            
            // A non-empty CekSenetler is reused as the lookup. The cheque commands reload
            // CekSenetler before the movements, so after those changes the reused list already
            // reflects them.
            if (CekSenetler != null && CekSenetler.Count > 0)
            {
                // Cache kullanıyoruz - hızlı!
                allCekSenetler = CekSenetler;
            }
            else
            {
                // Cache yok - ilk kez yükle (bu durumda potansiyel gecikme olabilir)
                var loaded = await AppServices.CekSenet.ListByCariAsync(_cariId);
                // The fetched list also fills the cheque tab, in the order the service returned it
                // rather than sorted by due date as LoadCekSenetlerAsync does. Only HasCekSenetler
                // is raised here, and CekSenetMessage is untouched.
                CekSenetler = new(loaded);
                allCekSenetler = loaded;
                OnPropertyChanged(nameof(HasCekSenetler));
            }
            
            // Repair işlemi
            foreach (var hareket in needsFix)
            {
                // The cheque is matched by its Id against the movement's BaglantiId; a movement
                // with no match is left as it was.
                var cekSenet = allCekSenetler.FirstOrDefault(c => c.Id == hareket.BaglantiId);

                if (cekSenet != null)
                {
                    // VadeTarihi'ni doldur
                    if (string.IsNullOrEmpty(hareket.VadeTarihi))
                    {
                        // A due date already on the movement is kept; only an empty one is copied
                        // from the cheque.
                        hareket.VadeTarihi = cekSenet.VadeTarihi;
                    }

                    // Expand'ı doldur
                    if (hareket.Expand == null)
                        hareket.Expand = new CariHareketExpand();

                    // The expanded cheque is set on every match, replacing any value already
                    // there.
                    hareket.Expand.cek_senet_id = cekSenet;
                }
            }
        }
        catch (Exception)
        {
            // Hata olsa bile hareketleri göster
        }
    }

    private void ApplyHareketFilter()
    {
        // With no movements, a fresh empty collection is assigned, which also ends the sharing set
        // up in the constructor.
        if (Hareketler == null || Hareketler.Count == 0)
        {
            FilteredHareketler = new();
            OnPropertyChanged(nameof(HasHareketler));
            OnPropertyChanged(nameof(ShowHareketlerEmptyState));
            return;
        }

        // Each branch is copied into a new collection, so for TUMU FilteredHareketler is a
        // separate copy of Hareketler. Matching is exact and case-sensitive, so a type such as
        // "borc" appears only under TUMU.
        FilteredHareketler = new(
            HareketFilter switch
            {
                "BORC" => Hareketler.Where(h => h.HareketTipi == "BORC"),
                "ALACAK" => Hareketler.Where(h => h.HareketTipi == "ALACAK"),
                _ => Hareketler
            }
        );
        // Raised here too, because a filter change alone alters the filtered count that these
        // properties read.
        OnPropertyChanged(nameof(HasHareketler));
        OnPropertyChanged(nameof(ShowHareketlerEmptyState));
    }



    [RelayCommand]
    private async Task AddHareketAsync()
    {
        // The dialog returns a new record; the account id and project id are filled in here before
        // it is saved.
        var dialog = new CariHareketKayitDialog();
        
        // Set XamlRoot immediately after creation
        if (App.MainWindowInstance.Content != null)
        {
            // A WinUI ContentDialog needs a XamlRoot before ShowAsync; here it takes the main
            // window's.
            dialog.XamlRoot = App.MainWindowInstance.Content.XamlRoot;
        }

        var result = await dialog.ShowAsync();
        // Only the primary button together with a produced record leads to a save; cancel or a
        // missing record ends the command silently.
        if (result == ContentDialogResult.Primary && dialog.ResultRecord != null)
        {
            var hareket = dialog.ResultRecord;
            hareket.CariId = CariId;
            
            // Cari hareketlerinin ProjeId'sini Cari hesabın kendi ProjeId'si ile eşleştir
            // (Cari hesap detay sayfasına girildiğinde, zaten seçili projede olduğu varsayılır,
            // ancak güvenli bir şekilde cari objesinden al)
            if (CariHesap != null && !string.IsNullOrEmpty(CariHesap.ProjeId))
            {
                // The account's own project wins. The current selection is the fallback when the
                // account has no project or has not been loaded.
                hareket.ProjeId = CariHesap.ProjeId;
            }
            else
            {
                hareket.ProjeId = AppServices.Project.CurrentProjectId ?? string.Empty;
            }

            if (string.IsNullOrEmpty(hareket.ProjeId))
            {
                // The dialog's input is discarded in this case; nothing is written.
                ShowError("Hata: Proje seçili değil. Lütfen önce bir proje seçiniz.");
                return;
            }
            
            try
            {
                // LoadHareketlerAsync below resets this flag in its own finally block, and the
                // finally block here resets it again.
                IsHareketlerLoading = true;
                await AppServices.CariHareket.CreateAsync(hareket);
                await LoadHareketlerAsync();
                // Reloading the account runs the movement load again inside it, ending with a
                // freshly computed balance.
                await LoadCariDataCommand.ExecuteAsync(CariId);
            }
            catch (Exception ex)
            {
                // A failed save shows in both the page-wide error and the movement list message.
                ShowError($"Kayıt eklenemedi: {ex.Message}");
                HareketlerMessage = $"Hata: {ex.Message}";
            }
            finally { IsHareketlerLoading = false; }
        }
    }


    /// <summary>
    /// Hareketi düzenle
    /// NOT: Düzenleme yasaktır
    /// </summary>
    [RelayCommand]
    private async Task EditHareketAsync(CariHareketRecord hareket)
    {
        // Düzenleme yasak - özet bilgiler tamamlanıp raporlanmış olabilir
        await Task.CompletedTask;
    }

    /// <summary>
    /// Hareketi sil
    /// </summary>
    [RelayCommand]
    private async Task DeleteHareketAsync(CariHareketRecord hareket)
    {
        if (hareket == null) return;

        // KONTROL: Kaynak tipi olan kayıtlar (hakediş, stok, makina çalışması vb.) 
        // gözükmez kurallar tarafından oluşturulmuştur - silinmeyecek
        if (!string.IsNullOrEmpty(hareket.BaglantiTipi))
        {
            // Kaynak tipi belirle
            string kaynakModulu = hareket.BaglantiTipi switch
            {
                "hakedis" => "Hakediş",
                "malzeme_giris" => "Malzeme Girişi",
                "makina_calisma" => "Makina Çalışması",
                _ => "Otomatik Kayıt"
            };

            // Any non-empty link type blocks deletion, including types outside the three named
            // ones, which are reported as Otomatik Kayıt. Only movements with no link type reach
            // the delete below.
            ShowError(
                $"Bu hareket '{kaynakModulu}' modülünden otomatik oluşturulduğu için silinemez.\n" +
                $"\n" +
                $"Silmek için kaynak kaydı silmeniz gerekiyor.\n" +
                $"Aksi takdirde senkronizasyon yenilendiğinde tekrar oluşacaktır."
            );
            return;
        }

        // Manuel kayıtlar (ödeme, fatura vb.) silinebilir
        try
        {
            // Afterward only the movements reload; that reload recomputes the balance, but the
            // account record is not fetched again.
            await AppServices.CariHareket.DeleteAsync(hareket.Id);
            await LoadHareketlerAsync();
        }
        catch (Exception ex)
        {
            ShowError($"Hareket silme hatası: {ex.Message}");
        }
    }

    // ═══════════════════════════════════════════════
    // COMMANDS - Ödeme/Tahsilat İşlemleri
    // ═══════════════════════════════════════════════

    /// <summary>
    /// Ödeme/Tahsilatları yükle
    /// </summary>
    [RelayCommand]
    private async Task LoadOdemelerAsync()
    {
        // Same pattern as the movement load: clear the message, fetch for the stored id, then
        // either clear in place when there are no rows or replace with a list sorted newest
        // IslemTarihi first.
        IsOdemelerLoading = true;
        OdemelerMessage = string.Empty;

        try
        {
            var odemeler = await AppServices.OdemeTahsilat.ListByCariAsync(_cariId);
            if (odemeler == null || odemeler.Count == 0)
            {
                OdemelerMessage = "Henüz ödeme/tahsilat kaydı bulunmuyor.";
                Odemeler.Clear();
            }
            else
            {
                Odemeler = new(odemeler.OrderByDescending(o => o.IslemTarihi));
            }
        }
        catch (Exception ex)
        {
            // On failure the payments already shown remain, and only the message changes.
            OdemelerMessage = $"Ödemeler yüklenemedi: {ex.Message}";
        }
        finally
        {
            IsOdemelerLoading = false;
            // Raised in finally so that, on success and on failure alike, the flags reflect both
            // the list and the cleared loading flag.
            OnPropertyChanged(nameof(HasOdemeler));
            OnPropertyChanged(nameof(ShowOdemelerEmptyState));
        }
    }

    /// <summary>
    /// Ödeme/Tahsilat dialog'u aç
    /// </summary>
    [RelayCommand]
    private async Task OpenYeniOdemeDialog()
    {
        var dialog = new OdemeTahsilatDialog();

        if (App.MainWindowInstance.Content != null)
            dialog.XamlRoot = App.MainWindowInstance.Content.XamlRoot;

        var result = await dialog.ShowAsync();
        if (result == ContentDialogResult.Primary && dialog.ResultRecord != null)
        {
            var odeme = dialog.ResultRecord;
            odeme.CariId = CariId;
            // Unlike AddHareketAsync, the project comes only from the current selection, with no
            // fallback to the account's project and no check for an empty value.
            odeme.ProjeId = AppServices.Project.CurrentProjectId ?? string.Empty;

            try
            {
                // Dosya ile OdemeTahsilatRecord ve CariHareketRecord kaydet
                await AppServices.OdemeTahsilat.CreateWithHareketAsync(odeme, AppServices.CariHareket, dialog.SelectedFile);
                // The payments, the movements and the account are reloaded in turn, which
                // recomputes the totals.
                await LoadOdemelerAsync();
                await LoadHareketlerAsync();
                await LoadCariDataCommand.ExecuteAsync(CariId);
                OnPropertyChanged(nameof(ToplamBorcDisplay));
                OnPropertyChanged(nameof(ToplamAlacakDisplay));
                OnPropertyChanged(nameof(BakiyeDisplay));
            }
            catch (Exception ex) { ShowError($"İşlem sırasında hata oluştu: {ex.Message}"); }
        }
    }

    /// <summary>
    /// Ödeme/Tahsilat'ı sil
    /// </summary>
    [RelayCommand]
    private async Task DeleteOdemeAsync(OdemeTahsilatRecord odeme)
    {
        if (odeme == null) return;

        try
        {
            // The payment service also receives the movement service; payments, movements and the
            // account are then reloaded in that order.
            await AppServices.OdemeTahsilat.DeleteWithHareketAsync(odeme.Id, AppServices.CariHareket);
            await LoadOdemelerAsync();
            await LoadHareketlerAsync();
            await LoadCariDataCommand.ExecuteAsync(CariId);
            OnPropertyChanged(nameof(ToplamBorcDisplay));
            OnPropertyChanged(nameof(ToplamAlacakDisplay));
            OnPropertyChanged(nameof(BakiyeDisplay));
        }
        catch (Exception ex)
        {
            ShowError($"Ödeme silme hatası: {ex.Message}");
        }
    }

    // ═══════════════════════════════════════════════
    // COMMANDS - Çek/Senet İşlemleri
    // ═══════════════════════════════════════════════

    /// <summary>
    /// Çek/Senetleri yükle
    /// </summary>
    [RelayCommand]
    private async Task LoadCekSenetlerAsync()
    {
        // Sorted latest VadeTarihi first. This is also the list that the movement repair reuses as
        // its lookup.
        IsCekSenetLoading = true;
        CekSenetMessage = string.Empty;

        try
        {
            var ceksenetler = await AppServices.CekSenet.ListByCariAsync(_cariId);
            if (ceksenetler == null || ceksenetler.Count == 0)
            {
                CekSenetMessage = "Henüz çek/senet kaydı bulunmuyor.";
                CekSenetler.Clear();
            }
            else
            {
                CekSenetler = new(ceksenetler.OrderByDescending(c => c.VadeTarihi));
            }
        }
        catch (Exception ex)
        {
            CekSenetMessage = $"Çek/Senetler yüklenemedi: {ex.Message}";
        }
        finally
        {
            IsCekSenetLoading = false;
            OnPropertyChanged(nameof(HasCekSenetler));
            OnPropertyChanged(nameof(ShowCekSenetEmptyState));
        }
    }

    /// <summary>
    /// Çek/Senet dialog'u aç
    /// </summary>
    [RelayCommand]
    private async Task OpenYeniCekSenetDialog()
    {
        var dialog = new CekSenetDialog();

        if (App.MainWindowInstance.Content != null)
            dialog.XamlRoot = App.MainWindowInstance.Content.XamlRoot;

        var result = await dialog.ShowAsync();
        if (result == ContentDialogResult.Primary && dialog.ResultRecord != null)
        {
            var cheque = dialog.ResultRecord;
            cheque.CariId = CariId;
            cheque.ProjeId = AppServices.Project.CurrentProjectId ?? string.Empty;

            try
            {
                await AppServices.CekSenet.CreateWithFileAndHareketAsync(cheque, AppServices.CariHareket, dialog.SelectedFile);
                // Cheques reload before the movements, so the repair in LoadHareketlerAsync finds
                // the new cheque in the reused CekSenetler list.
                await LoadCekSenetlerAsync();
                await LoadHareketlerAsync();
                await LoadCariDataCommand.ExecuteAsync(CariId);
            }
            catch (Exception ex) { ShowError($"Kayıt hatası: {ex.Message}"); }
        }
    }

    /// <summary>
    /// Çek/Senet'i sil
    /// </summary>
    [RelayCommand]
    private async Task DeleteCekSenetAsync(CekSenetRecord record)
    {
        if (record == null) return;

        try
        {
            await AppServices.CekSenet.DeleteWithHareketAsync(record.Id, AppServices.CariHareket);
            // Cheques reload first, as in creation, so the repair's reused list no longer holds
            // the deleted cheque.
            await LoadCekSenetlerAsync();
            await LoadHareketlerAsync();
            await LoadCariDataCommand.ExecuteAsync(CariId);
            OnPropertyChanged(nameof(ToplamBorcDisplay));
            OnPropertyChanged(nameof(ToplamAlacakDisplay));
            OnPropertyChanged(nameof(BakiyeDisplay));
        }
        catch (Exception ex)
        {
            ShowError($"Silme hatası: {ex.Message}");
        }
    }

    /// <summary>
    /// Çek/Senet düzenini aç
    /// </summary>
    [RelayCommand]
    private async Task EditCekSenetAsync(CekSenetRecord record)
    {
        if (record == null) return;

        var dialog = new CekSenetDialog();
        // The existing record is loaded into the dialog before it is shown.
        dialog.SetRecord(record); // Mevcut veriyi dialog'a gönder

        if (App.MainWindowInstance.Content != null)
            dialog.XamlRoot = App.MainWindowInstance.Content.XamlRoot;

        var result = await dialog.ShowAsync();
        if (result == ContentDialogResult.Primary && dialog.ResultRecord != null)
        {
            // CariId and ProjeId are not reassigned here; the update saves whatever the dialog's
            // record carries.
            var updated = dialog.ResultRecord;

            try
            {
                await AppServices.CekSenet.UpdateWithFileAndHareketAsync(updated, AppServices.CariHareket, dialog.SelectedFile);
                // Cheques again reload before the movements, so the repair sees the updated
                // cheque.
                await LoadCekSenetlerAsync();
                await LoadHareketlerAsync();
                await LoadCariDataCommand.ExecuteAsync(CariId); // Update Balance
                OnPropertyChanged(nameof(ToplamBorcDisplay));
                OnPropertyChanged(nameof(ToplamAlacakDisplay));
                OnPropertyChanged(nameof(BakiyeDisplay));
            }
            catch (Exception ex) { ShowError($"Güncelleme hatası: {ex.Message}"); }
        }
    }

    // ═══════════════════════════════════════════════
    // COMMANDS - Fatura İşlemleri
    // ═══════════════════════════════════════════════

    /// <summary>
    /// Faturalar yükle
    /// </summary>
    [RelayCommand]
    private async Task LoadFaturalarAsync()
    {
        // Sorted newest FaturaTarihi first. DownloadFileAsync also drives IsFaturalarLoading, so
        // this flag changes during document saves started from any tab.
        IsFaturalarLoading = true;
        FaturalarMessage = string.Empty;

        try
        {
            var faturalar = await AppServices.FaturaEvrak.ListByCariAsync(_cariId);
            if (faturalar == null || faturalar.Count == 0)
            {
                FaturalarMessage = "Henüz fatura kaydı bulunmuyor.";
                Faturalar.Clear();
            }
            else
            {
                Faturalar = new(faturalar.OrderByDescending(f => f.FaturaTarihi));
            }
        }
        catch (Exception ex)
        {
            FaturalarMessage = $"Faturalar yüklenemedi: {ex.Message}";
        }
        finally
        {
            IsFaturalarLoading = false;
            OnPropertyChanged(nameof(HasFaturalar));
            OnPropertyChanged(nameof(ShowFaturalarEmptyState));
        }
    }

    /// <summary>
    /// Yeni Fatura dialog'u aç
    /// </summary>
    [RelayCommand]
    private async Task OpenYeniFaturaDialog()
    {
        var dialog = new YeniFaturaDialog();

        if (App.MainWindowInstance.Content != null)
            dialog.XamlRoot = App.MainWindowInstance.Content.XamlRoot;

        var result = await dialog.ShowAsync();
        if (result == ContentDialogResult.Primary && dialog.ResultRecord != null)
        {
            var fatura = dialog.ResultRecord;
            fatura.CariId = CariId;
            fatura.ProjeId = AppServices.Project.CurrentProjectId ?? string.Empty;

            try
            {
                await AppServices.FaturaEvrak.CreateAsync(fatura);
                await LoadFaturalarAsync();
                // The movement and account reloads refresh the balance after the invoice is saved.
                await LoadHareketlerAsync();
                await LoadCariDataCommand.ExecuteAsync(CariId); // Bakiyeyi Yenile
            }
            catch (Exception ex) { ShowError($"Fatura kayıt hatası: {ex.Message}"); }
        }
    }

    /// <summary>
    /// Fatura detayını görüntüle
    /// </summary>
    [RelayCommand]
    private void ViewFaturaDetay(FaturaEvrakRecord fatura)
    {
    }

    /// <summary>
    /// Odeme belgesini aç
    /// </summary>
    [RelayCommand]
    private async Task OpenOdemeDocumentAsync(OdemeTahsilatRecord record)
    {
        // A record without attachments ends the command with no message.
        if (record is null || !record.HasDosya) return;
        try
        {
            // Only the first attached file is opened; any further files on the payment cannot be
            // reached from here.
            var fileName = record.Dosyalar.FirstOrDefault();
            if (string.IsNullOrEmpty(fileName)) return;

            var collection = record.CollectionId;
            var id = record.Id;
            // PocketBase serves record files at /api/files/{collection}/{record id}/{file name},
            // so collection c1, record r1 and file a.pdf give /api/files/c1/r1/a.pdf.
            var apiPath = $"/api/files/{collection}/{id}/{fileName}";

            // Resim dosyası mı kontrol et
            if (IsImageFile(fileName))
            {
                // The viewer is handed the save-and-open routine as a callback. The image bytes
                // come from the loader passed to LoadImageAsync, which runs before the dialog is
                // shown.
                var imageViewer = new ImageViewerDialog(async () => await DownloadFileAsync(fileName, apiPath));
                
                if (App.MainWindowInstance.Content != null)
                    imageViewer.XamlRoot = App.MainWindowInstance.Content.XamlRoot;
                
                await imageViewer.LoadImageAsync(async () => await AppServices.PocketBase.GetStreamAsync(apiPath, true));
                await imageViewer.ShowAsync();
            }
            else
            {
                // PDF ve diğer dosyalar - WinUI 3'ün StorageFile API'si kullan
                await DownloadFileAsync(fileName, apiPath);
            }
        }
        catch (Exception ex) { ShowError($"Belge işlemi hatası: {ex.Message}"); }
    }

    /// <summary>
    /// Çek/Senet belgesini aç
    /// </summary>
    [RelayCommand]
    private async Task OpenCekSenetDocumentAsync(CekSenetRecord record)
    {
        if (record is null || !record.HasDosya) return;
        try
        {
            // Cheques carry a single file name in Dosya, where payments keep a Dosyalar list; the
            // rest matches OpenOdemeDocumentAsync.
            var fileName = record.Dosya;
            if (string.IsNullOrEmpty(fileName)) return;

            var collection = record.CollectionId;
            var id = record.Id;
            var apiPath = $"/api/files/{collection}/{id}/{fileName}";

            // Resim dosyası mı kontrol et
            if (IsImageFile(fileName))
            {
                var imageViewer = new ImageViewerDialog(async () => await DownloadFileAsync(fileName, apiPath));
                
                if (App.MainWindowInstance.Content != null)
                    imageViewer.XamlRoot = App.MainWindowInstance.Content.XamlRoot;
                
                await imageViewer.LoadImageAsync(async () => await AppServices.PocketBase.GetStreamAsync(apiPath, true));
                await imageViewer.ShowAsync();
            }
            else
            {
                // PDF ve diğer dosyalar - WinUI 3'ün StorageFile API'si kullan
                await DownloadFileAsync(fileName, apiPath);
            }
        }
        catch (Exception ex) { ShowError($"Belge işlemi hatası: {ex.Message}"); }
    }

    private bool IsImageFile(string fileName)
    {
        // GetExtension keeps the dot and returns an empty string when there is none, so
        // "Dekont.JPG" gives ".jpg" and matches, while "rapor.pdf" or a name without a dot does
        // not.
        var ext = System.IO.Path.GetExtension(fileName)?.ToLowerInvariant();
        return ext is ".jpg" or ".jpeg" or ".png" or ".bmp" or ".gif" or ".webp";
    }

    /// <summary>
    /// Dosyayı WinUI 3'ün StorageFile API'si kullanılarak indir
    /// </summary>
    private async Task DownloadFileAsync(string fileName, string apiPath)
    {
        try
        {
            var savePicker = new Windows.Storage.Pickers.FileSavePicker();
            // In a desktop WinUI app the picker must be tied to the main window's handle before it
            // is shown, or the picker call fails.
            var hwnd = WinRT.Interop.WindowNative.GetWindowHandle(App.MainWindowInstance);
            WinRT.Interop.InitializeWithWindow.Initialize(savePicker, hwnd);

            // Dosyanın uzantısından kaydetme türünü belirle
            var extension = System.IO.Path.GetExtension(fileName);
            // A name without an extension gets .dat, so the picker's type list still has an entry.
            if (string.IsNullOrEmpty(extension))
                extension = ".dat";

            savePicker.SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.Downloads;
            savePicker.FileTypeChoices.Add("Dosya", new List<string>() { extension });
            savePicker.SuggestedFileName = fileName;

            // A cancelled picker returns null, and the method ends without downloading.
            var file = await savePicker.PickSaveFileAsync();
            if (file is not null)
            {
                // Dosyayı indir ve kaydet
                IsFaturalarLoading = true;

                // The IsFaturalarLoading flag raised just above is the busy flag for every
                // download, whichever tab started it.
                using (var fileStream = await AppServices.PocketBase.GetStreamAsync(apiPath, true))
                using (var outputStream = await file.OpenAsync(Windows.Storage.FileAccessMode.ReadWrite))
                using (var writeStream = outputStream.AsStreamForWrite())
                {
                    // Opening an existing file for ReadWrite keeps its old bytes, so the stream is
                    // truncated first; otherwise a shorter download would leave the tail of the
                    // earlier file behind.
                    writeStream.SetLength(0);
                    await fileStream.CopyToAsync(writeStream);

                    // The flag is cleared before launching, so it does not stay raised while the
                    // default app opens the file.
                    IsFaturalarLoading = false;

                    // İndirme tamamlandıktan sonra dosyayı aç
                    await Windows.System.Launcher.LaunchFileAsync(file);
                }
            }
        }
        catch (Exception ex)
        {
            // Failures after the flag was raised, in the fetch, the copy or the launch, reset it
            // here.
            IsFaturalarLoading = false;
            ShowError($"İndirme hatası: {ex.Message}");
        }
    }

    // ═══════════════════════════════════════════════
    // PRIVATE: Bakiye Hesaplama
    // ═══════════════════════════════════════════════

    private void HesaplaBakiye()
    {
        // With no movements, the totals are zeroed and the state set to DENKLEŞİK here, without
        // calling the calculation service.
        if (Hareketler == null || Hareketler.Count == 0)
        {
            ToplamBorc = decimal.Zero;
            ToplamAlacak = decimal.Zero;
            Bakiye = decimal.Zero;
            BakiyeDurum = "DENKLEŞİK";
        }
        else
        {
            // Service kullanarak bakiye hesapla
            var result = AppServices.CariHesaplama.HesaplaCariBakiyesi(Hareketler.ToList());

            // The totals and state come straight from the service result, computed over a list
            // copy of the full, unfiltered movements.
            ToplamBorc = result.ToplamBorc;
            ToplamAlacak = result.ToplamAlacak;
            Bakiye = result.Bakiye;
            BakiyeDurum = result.Durum;
        }
        
        // Hex color for bindings. BORCLU maps to light green, ALACAKLI to red, and anything else
        // (DENKLEŞİK among them) to green.
        BakiyeRenk = BakiyeDurum switch
        {
            "BORCLU" => "#69F0AE", // Light Green
            "ALACAKLI" => "#FF5252", // Red
            _ => "#4CAF50"         // Green
        };

        // The brush repeats BakiyeRenk's colors as ARGB bytes at full opacity, so either binding
        // shows the same color.
        BakiyeBrush = BakiyeDurum switch
        {
            "BORCLU" => new(Microsoft.UI.ColorHelper.FromArgb(255, 0x69, 0xF0, 0xAE)), // Light Green
            "ALACAKLI" => new(Microsoft.UI.ColorHelper.FromArgb(255, 255, 82, 82)),    // Red
            _ => new(Microsoft.UI.ColorHelper.FromArgb(255, 76, 175, 80))              // Green
        };
        
        // UI content formatted value triggers
        OnPropertyChanged(nameof(ToplamBorcDisplay));
        OnPropertyChanged(nameof(ToplamAlacakDisplay));
        OnPropertyChanged(nameof(BakiyeDisplay));
    }

    // ═══════════════════════════════════════════════
    // PRIVATE: Error Handling
    // ═══════════════════════════════════════════════

    private void ShowError(string message)
    {
        ErrorMessage = message;
        HasError = true;
    }

    private void ClearError()
    {
        ErrorMessage = string.Empty;
        HasError = false;
    }
}
