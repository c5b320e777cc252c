using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Shared;
using Valletor.App.Shared.Validation;
using Windows.UI;
using Windows.Storage.Pickers;
using Windows.Storage;
using WinRT.Interop;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml.Markup;

namespace Valletor.App.Features.Malzeme;

/// <summary>Malzemeler sayfası</summary>
public sealed partial class MalzemePage : Page
{
    public MalzemePage()
    {
        this.InitializeComponent();
        this.Loaded += OnLoaded;
    }

    /// <summary>
    /// The three loads are started without being awaited and run side by side; LoadData shows its
    /// own errors in a dialog.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e) { _ = LoadData(); _ = LoadCategoriesAsync(); _ = InitCategoryComboBox(); }

    // ================================================================
    // Data
    // ================================================================
    private async Task LoadData()
    {
        // Titles are set once per page instance; later reloads after saves and deletes skip this.
        if (!_isInitialized) {
            LblTitle.Text = AppStrings.Get("Malzeme.Title");
            BtnAdd.Content = AppStrings.Get("Malzeme.Add");
            _isInitialized = true;
        }
        // While this is set, OnInputChanged ignores text changes.
        _isLoading = true;
        BtnRefresh.IsEnabled = false;

        try
        {
            // Hem Stok hem Bitmiş Ürünleri aynı havuzda topluyoruz
            _allMalzemeler = await AppServices.Malzeme.ListMalzemelerAsync();
            // When no project is selected, an empty id is passed.
            _stokGirisleri = await AppServices.Malzeme.ListGirislerAsync(AppServices.Project.CurrentProjectId ?? "");
            // Operations are fetched only once and are kept across refreshes unless the list is
            // empty.
            if (_allOperasyonlar == null || _allOperasyonlar.Count == 0)
                _allOperasyonlar = await AppServices.Malzeme.ListOperasyonlarAsync();

            DataGrid.ItemsSource = _allMalzemeler;
        }
        catch (Exception ex)
        {
            await DialogHelper.ShowErrorAsync(ex, XamlRoot!);
        }
        finally
        {
            _isLoading = false;
            BtnRefresh.IsEnabled = true;
        }
    }

    // ================================================================
    // Auto-Calculation (Hesaplama)
    // ================================================================
    private void OnInputChanged(object sender, TextChangedEventArgs e)
    {
        if (_isLoading) return;
        if (double.TryParse(TxtMiktar.Text, out double miktar) && double.TryParse(TxtBirimFiyat.Text, out double birim))
        {
            double kdv = double.TryParse(TxtKdv.Text, out double k) ? k : 0;
            // For example, quantity 10, unit price 5 and KDV 20 give 10 * 5 * 1.2 = 60.00. An
            // unparseable KDV counts as 0.
            double toplam = miktar * birim * (1 + (kdv / 100));
            LblTutarV2.Text = $"{toplam:N2}";
        }
        else LblTutarV2.Text = "0.00";
    }

    // ================================================================
    // CRUD Operations
    // ================================================================
    private async void OnAdd(object sender, RoutedEventArgs e)
    {
        TxtResult.Text = ""; TxtMiktar.Text = "1"; TxtBirimFiyat.Text = "0"; TxtAciklama.Text = ""; 
        TxtKategoriProje.Text = ""; TxtTedarikciProje.Text = "";
        CmbEditCategory.SelectedItem = null;
        ChkMalzemeOnaylandi.IsChecked = true; // Yeni eklenenler varsayılan onaylı
        TxtDosyaYolu.Text = ""; _selectedFile = null; BtnFile.Content = "Belgeye Göz At...";
        TxtKdv.Text = "20"; TxtIskonto.Text = "0"; 
        TxtPlanlananUretimAdediV2.Text = "1"; TxtUretilenMiktarV2.Text = "0";

        DateOfMalzeme.Date = DateTimeOffset.Now;
        CmbMalzemeTipi.SelectedIndex = 0;
        CmbOlcuBirimi.SelectedIndex = -1;
        CmbParaBirimi.SelectedIndex = 0;
        CmbBomOperasyon.ItemsSource = _allOperasyonlar;
        CmbBomOperasyon.SelectedItem = null;
        EditPanel.Visibility = Visibility.Visible;
        // This keeps the method async without any real wait; everything above runs synchronously.
        await Task.CompletedTask;
    }

    private async void OnEdit(object sender, RoutedEventArgs e)
    {
        await OpenEditFormAsync(DataGrid.SelectedItem as MalzemeRecord);
    }

    private async void OnDelete(object sender, RoutedEventArgs e)
    {
        var m = DataGrid.SelectedItem as MalzemeRecord;
        if (m == null) return;

        var confirmContent = new StackPanel { Spacing = 12 };
        confirmContent.Children.Add(new TextBlock
        {
            Text = $"\"{m.MalzemeAdi}\" silinecek. Eğer sözleşmeli bir ürünse, kalan sipariş miktarı tekrar 'Aktif' duruma alınacaktır. Onaylıyor musunuz?",
            TextWrapping = TextWrapping.Wrap
        });

        var chkBomRevoke = new CheckBox
        {
            Content = "Mükerrer Kayıt: Hammadde varsa aynı adlı Bitmiş Ürünü ağaçtan (BOM) temizle",
            FontSize = 12
        };
        confirmContent.Children.Add(chkBomRevoke);

        var dialog = new ContentDialog
        {
            Title = "Mükerrer Temizliği (Opsiyonel)",
            Content = confirmContent,
            PrimaryButtonText = "Sil",
            CloseButtonText = "İptal",
            DefaultButton = ContentDialogButton.Primary,
            XamlRoot = this.XamlRoot
        };

        if (await dialog.ShowAsync() != ContentDialogResult.Primary) return;

        try
        {
            if (chkBomRevoke.IsChecked == true)
            {
                // Names are compared trimmed and case-insensitive, and only type 1 records count.
                // Only the first match is deleted.
                var targetFinal = _allMalzemeler.FirstOrDefault(x => x.MalzemeAdi?.Trim().Equals(m.MalzemeAdi?.Trim(), StringComparison.OrdinalIgnoreCase) == true && x.MalzemeTipi == 1);
                if (targetFinal != null) await AppServices.Malzeme.DeleteMalzemeAsync(targetFinal.Id);
            }
            
            // Integration: If deleting malzeme, revert contract usage to Aktif
            await AppServices.Malzeme.CancelContractUsageAsync(m.Id, m.MalzemeAdi);

            await AppServices.Malzeme.DeleteMalzemeAsync(m.Id);
            HideEditForm(); await LoadData();
        }
        catch (Exception ex) { await DialogHelper.ShowErrorAsync(ex, XamlRoot!); }
    }

    private async void OnSave(object sender, RoutedEventArgs e)
    {
        try
        {
            var errors = ValidationService.ValidateDisplayForm(TxtMalzemeAdi.Text, null, TxtBirimFiyat.Text, TxtMiktar.Text);
            if (errors.HasErrors) { TxtResult.Text = errors.FirstError ?? ""; return; }

            var data = new Dictionary<string, object?>
            {
                ["malzeme_adi"] = TxtMalzemeAdi.Text.Trim(),
                ["malzeme_tipi"] = CmbMalzemeTipi.SelectedIndex,
                ["stok_durumu"] = ((ComboBoxItem)CmbStokDurumu.SelectedItem).Content.ToString(),
                ["olcu_birimi"] = CmbOlcuBirimi.SelectedItem == null ? -1 : CmbOlcuBirimi.SelectedIndex,
                ["stok_miktari"] = double.Parse(_currentStock.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture)
            };

            bool isMaster = AppServices.Project != null && AppServices.Project.IsProjectMaster;

            // Onaysız ise ana stokta görünmesini engelle
            bool isApproved = ChkMalzemeOnaylandi.IsChecked == true;
            data["durum"] = isApproved ? "Onaylandı" : "Kaydedildi";
            
            AddIf(data, "birim_fiyat", TxtBirimFiyat.Text); 
            AddIf(data, "birim", ((ComboBoxItem)CmbOlcuBirimi.SelectedItem)?.Content?.ToString() ?? "Adet");
            AddIf(data, "kdv_orani", TxtKdv.Text); 
            AddIf(data, "iskonto", TxtIskonto.Text); 
            AddIf(data, "tedarikci", TxtTedarikciProje.Text);
            AddIf(data, "siparis_tarihi", DateOfMalzeme.Date.ToString("yyyy-MM-dd"));
            AddIf(data, "kategori", TxtKategoriProje.Text);
            AddIf(data, "aciklama", TxtAciklama.Text);
            
            data["para_birimi"] = ((ComboBoxItem)CmbParaBirimi.SelectedItem)?.Content?.ToString() ?? "TL";
            
            // A boxed int unboxes here. Type 1 stores production fields, and stock is taken from
            // the produced quantity: "12" gives 12, while a non-integer such as "12.5" keeps
            // _currentStock.
            if (data["malzeme_tipi"] as int? == 1)
            {
                AddIf(data, "planlanan_uretim_adedi", TxtPlanlananUretimAdediV2.Text);
                AddIf(data, "uretilen_miktar", TxtUretilenMiktarV2.Text);
                data["stok_miktari"] = int.TryParse(TxtUretilenMiktarV2.Text, out var um) ? um : _currentStock;
            }

            if (_selectedContractId != null) 
                data["sertifika_id"] = _selectedContractId;

            // The requester name is recorded only when a master user creates a record, never on
            // edit.
            if (isMaster && _currentEditId == null)
            {
                // Hammadde veritabanındaki tam AdSoyad (username) bilgisini giriş yapan kullanıcıyla ilişkilendiriyoruz
                data["talep_eden_ad"] = AppServices.Pb.Auth?.User?.FullName ?? "";
            }

            string mid;
            // If the create call returns nothing, mid stays empty, and any contract created below
            // gets an empty malzeme_id.
            if (_currentEditId == null) mid = (await AppServices.Malzeme.CreateMalzemeAsync(data))?.Id ?? "";
            else { mid = _currentEditId; await AppServices.Malzeme.UpdateMalzemeAsync(_currentEditId, data); }

            // Stok yanlis deger girip sonra o degeri silerse durum Aktif kalmasin diye
            if (!string.IsNullOrEmpty(_currentMalzemeRefId))
            {
                await AppServices.Malzeme.UpdateMalzemeAsync(_currentMalzemeRefId, new() { ["durum"] = "Aktif" });
            }

            // Otomatik sözleşme ekleme ve malzemeye bağlama (yalnızca yeni eklerken)
            if (_currentEditId == null)
            {
                if (!string.IsNullOrWhiteSpace(TxtSozlesmeAdi.Text))
                {
                    var milestonesData = new List<object>();
                    if (GridMilestones.ItemsSource is IEnumerable<MilestoneItem> milestones)
                    {
                        foreach (var m in milestones)
                        {
                            milestonesData.Add(new { 
                                miktar = int.TryParse(m.TxtMiktar, out int mi) ? mi : 0, 
                                baslangic = m.TxtBaslangic ?? "", 
                                bitis = m.TxtBitis ?? "", 
                                aciklama = m.TxtAciklama ?? "" 
                            });
                        }
                    }

                    var contractData = new Dictionary<string, object?>
                    {
                        ["malzeme_id"] = mid,
                        ["sozlesme_adi"] = TxtSozlesmeAdi.Text.Trim(),
                        ["siparis_miktari"] = int.TryParse(TxtSozlesmeSiparisMiktariV2.Text, out var cm) ? cm : 0,
                        ["milestones"] = System.Text.Json.JsonSerializer.Serialize(milestonesData),
                        ["durum"] = CmbSozlesmeDurumV2.Text,
                        ["tedarikci"] = TxtSozlesmeTedarikciV.Text,
                        ["sozlesme_tarihi"] = DateTime.Now.ToString("yyyy-MM-dd"),
                        ["aciklama"] = "Bitmiş Ürün Veri Tabanından İthalat"
                    };
                    await AppServices.Malzeme.CreateContractAsync(contractData);
                }
            }

            HideEditForm(); await LoadData();
        }
        catch (Exception ex) { TxtResult.Text = ex.Message; }
    }

    // ================================================================
    // Helpers
    // ================================================================
    private void AddButton_Click(object sender, RoutedEventArgs e) => OnAdd(null!, null!);
    // ================================================================
    // File & Export
    // ================================================================
    private async void OnSelectFile(object sender, RoutedEventArgs e)
    {
        var picker = new FileOpenPicker();
        // Desktop WinUI 3 pickers need the owner window handle before they are shown.
        WinRT.Interop.InitializeWithWindow.Initialize(picker, WinRT.Interop.WindowNative.GetWindowHandle(App.MainWindowInstance));
        picker.ViewMode = PickerViewMode.Thumbnail;
        picker.FileTypeFilter.Add(".jpg"); picker.FileTypeFilter.Add(".png");
        _selectedFile = await picker.PickSingleFileAsync();
        if (_selectedFile != null) BtnFile.Content = _selectedFile.Name;
    }

    private async void OnExportPdf(object sender, RoutedEventArgs e)
    {
        var malzeme = DataGrid.SelectedItem as MalzemeRecord;
        if (malzeme == null) { await new ContentDialog { Title = AppStrings.Get("Dialog.WarningTitle"), Content = "Lütfen önce listeden bir malzeme seçin.", CloseButtonText = AppStrings.Get("Dialog.OkButton"), XamlRoot = XamlRoot }.ShowAsync(); return; }
        try
        {
            var picker = new Windows.Storage.Pickers.FileSavePicker();
            picker.SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary;
            picker.FileTypeChoices.Add("PDF", new List<string> { ".pdf" });
            WinRT.Interop.InitializeWithWindow.Initialize(picker, WinRT.Interop.WindowNative.GetWindowHandle(App.MainWindowInstance));
            picker.SuggestedFileName = $"Malzeme_{malzeme.SatinAlmaKodu ?? "000"}";
            var file = await picker.PickSaveFileAsync();
            if (file != null)
            {
                // The attached document is downloaded before rendering and may be null.
                string? yolaDegeri = await AppServices.Pb.DownloadFileAsync(malzeme, "belge");
                Valletor.App.Features.Malzeme.MalzemePdfService.Export(file.Path, malzeme, yolaDegeri);
                await new ContentDialog { Title = AppStrings.Get("Dialog.SuccessTitle"), Content = "PDF başarıyla oluşturuldu.", CloseButtonText = AppStrings.Get("Dialog.OkButton"), XamlRoot = XamlRoot }.ShowAsync();
            }
        }
        catch (Exception ex) { await DialogHelper.ShowErrorAsync(ex, XamlRoot!); }
    }

    private async void OnExportAllPdf(object sender, RoutedEventArgs e)
    {
        // Only what the grid currently holds is exported. Items that are not MalzemeRecord are
        // skipped, and nothing happens when the list is empty.
        var data = DataGrid.ItemsSource as System.Collections.IEnumerable;
        if (data == null) return;
        var list = new List<MalzemeRecord>();
        foreach (var item in data) if (item is MalzemeRecord m) list.Add(m);
        if (list.Count == 0) return;
        try
        {
            var picker = new Windows.Storage.Pickers.FileSavePicker();
            picker.SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary;
            picker.FileTypeChoices.Add("PDF", new List<string> { ".pdf" });
            WinRT.Interop.InitializeWithWindow.Initialize(picker, WinRT.Interop.WindowNative.GetWindowHandle(App.MainWindowInstance));
            picker.SuggestedFileName = "Malzeme_Listesi";
            var file = await picker.PickSaveFileAsync();
            if (file != null)
            {
                Valletor.App.Features.Malzeme.MalzemePdfService.ExportAll(file.Path, list);
                await new ContentDialog { Title = AppStrings.Get("Dialog.SuccessTitle"), Content = "Liste PDF'e aktarıldı.", CloseButtonText = AppStrings.Get("Dialog.OkButton"), XamlRoot = XamlRoot }.ShowAsync();
            }
        }
        catch (Exception ex) { await DialogHelper.ShowErrorAsync(ex, XamlRoot!); }
    }
    // ================================================================
    // Deliveries
    // ================================================================
    private async void OnShowTeslimatlar(object sender, RoutedEventArgs e)
    {
        var contract = DataGrid.SelectedItem as MalzemeSozlesmeRecord;
        if (contract == null) return;

        var stack = new StackPanel { Spacing = 8 };
        List<MalzemeTeslimatRecord> list = null!;
        // This is assigned below, after the rows are built. The click handlers read it only once
        // the dialog is showing, so it is set by then.
        ContentDialog dialog = null!;

        async Task LoadTeslimatlarAsync()
        {
            stack.Children.Clear();
            list = await AppServices.Malzeme.ListTeslimatlarAsync(contract.Id);

            if (list.Count == 0) stack.Children.Add(new TextBlock { Text = "Henüz teslimat yok.", Opacity = 0.5, FontStyle = Windows.UI.Text.FontStyle.Italic });
            else
            {
                foreach (var t in list)
                {
                    var row = new Grid { Padding = new Thickness(12), Background = new SolidColorBrush(Windows.UI.Color.FromArgb(255, 50, 50, 55)), CornerRadius = new CornerRadius(8), Margin = new Thickness(0, 0, 0, 8) };
                    row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    
                    // The date is parsed with the current culture; an unparseable value shows as
                    // "-".
                    string tarihStr = DateTime.TryParse(t.TeslimTarihi, out var d2) ? d2.ToShortDateString() : "-";
                    var sp = new StackPanel { Spacing = 4 };
                    sp.Children.Add(new TextBlock { Text = $"{t.TeslimMiktari} {contract.Birim}", FontWeight = Microsoft.UI.Text.FontWeights.Bold, Foreground = new SolidColorBrush(Microsoft.UI.Colors.White), FontSize = 14 });
                    sp.Children.Add(new TextBlock { Text = $"{tarihStr} - {t.Aciklama}", FontSize = 11, Foreground = new SolidColorBrush(Microsoft.UI.Colors.LightGray) });
                    
                    if (t.IrsaliyeEvrak != null && t.IrsaliyeEvrak.Count > 0)
                    {
                        var hlBtn = new HyperlinkButton { Content = $"📎 {t.IrsaliyeEvrak.Count} dosya eklendi", FontSize = 10, Foreground = new SolidColorBrush(Windows.UI.Color.FromArgb(255, 100, 181, 246)), Padding = new Thickness(0) };
                        hlBtn.Click += async (s, e) => {
                             // Only the first attached entry is shown, whatever the count on the
                             // link says.
                             await this.ShowInfoAsync("Bilgi", t.IrsaliyeEvrak[0]);
                        };
                        sp.Children.Add(hlBtn);
                    }
                    
                    var delBtn = new Button { Content = "Sil", FontSize = 11, Background = new SolidColorBrush(Microsoft.UI.Colors.Firebrick), Foreground = new SolidColorBrush(Microsoft.UI.Colors.White), CornerRadius = new CornerRadius(4) };
                    delBtn.Click += async (s, e) => {
                        // Only one ContentDialog can be open at a time, so the list dialog is
                        // hidden before the confirmation is shown. It is shown again only on
                        // cancel; after a delete it stays closed.
                        dialog.Hide();
                        var confirmDialog = new ContentDialog
                        {
                            Title = "Silinsin mi?",
                            Content = "Bu teslimat kaydı silinecek ve sözleşme ilerlemesi geri alınacak.",
                            PrimaryButtonText = "Sil",
                            CloseButtonText = "İptal",
                            XamlRoot = this.XamlRoot
                        };
                        if (await confirmDialog.ShowAsync() == ContentDialogResult.Primary)
                        {
                            try 
                            {
                                await AppServices.Malzeme.DeleteTeslimatAsync(t.Id);

                                // İlgili Stok Girişi (Satinalma) kaydını bul ve sil
                                var girisler = await AppServices.Malzeme.ListGirislerAsync(AppServices.Project.CurrentProjectId ?? "");
                                // Entries carry no delivery id, so matching is by material,
                                // supplier, the "Sözleşme Teslimatı" text and exact quantity. When
                                // several entries match, the first one returned is deleted. If
                                // none matches, only the delivery and progress are reverted.
                                var targetGiris = girisler.FirstOrDefault(g => g.MalzemeId == contract.MalzemeId && g.Tedarikci == contract.Tedarikci && g.Aciklama != null && g.Aciklama.Contains("Sözleşme Teslimatı") && g.Miktar == t.TeslimMiktari);
                                if (targetGiris != null)
                                {
                                    await AppServices.Malzeme.DeleteGirisAsync(targetGiris.Id);
                                }

                                // Progress never goes below zero. For example, 5 delivered minus a
                                // 8 delivery gives 0.
                                double rev = t.TeslimMiktari ?? 0;
                                double newProgress = (contract.TeslimEdilenMiktar ?? 0) - rev;
                                if (newProgress < 0) newProgress = 0;
                                
                                var updates = new Dictionary<string, object?> { ["teslim_edilen_miktar"] = newProgress };
                                // The contract is set back to Aktif only when progress falls below
                                // the order quantity; otherwise durum is left unchanged.
                                if (newProgress < contract.SiparisMiktari) updates.Add("durum", "Aktif");
                                
                                await AppServices.Malzeme.UpdateSozlesmeDurumAsync(contract.Id, updates);

                                // Stoktan revert et
                                var m = _allMalzemeler.FirstOrDefault(x => x.Id == contract.MalzemeId);
                                if (m != null)
                                {
                                    double newStok = (m.StokMiktari ?? 0) - rev;
                                    if (!string.IsNullOrEmpty(contract.MalzemeId))
                                        await AppServices.Malzeme.UpdateMalzemeAsync(contract.MalzemeId, new() { ["stok_miktari"] = newStok });
                                    // The cached record is kept in step until the LoadData below
                                    // replaces _allMalzemeler.
                                    m.StokMiktari = newStok;
                                }

                                contract.TeslimEdilenMiktar = newProgress;
                                await LoadData(); // full refresh
                                
                                var sdialog = new ContentDialog { Title = "Başarılı", Content = "Teslimat ve hareket kaydı silindi, stok geri alındı.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }; 
                                await sdialog.ShowAsync();
                            } 
                            catch (Exception ex)
                            {
                                var edialog = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }; 
                                await edialog.ShowAsync();
                            }
                        }
                        else
                        {
                            await dialog.ShowAsync();
                        }
                    };
                    
                    Grid.SetColumn(sp, 0); Grid.SetColumn(delBtn, 1);
                    row.Children.Add(sp); row.Children.Add(delBtn);
                    stack.Children.Add(row);
                }
            }
        }

        await LoadTeslimatlarAsync();

        dialog = new ContentDialog
        {
            Title = "Aktif Sipariş / Teslimat Geçmişi",
            Content = new ScrollViewer { Content = stack, MaxHeight = 400 },
            CloseButtonText = "Kapat",
            XamlRoot = this.XamlRoot
        };
        await dialog.ShowAsync();
    }
    private async void OnHareketEkle(object sender, RoutedEventArgs e)
    {
        var contract = DataGrid.SelectedItem as MalzemeSozlesmeRecord;
        if (contract == null) return;

        // Kaç birimlik sipariş (parti) girilecek?
        var adetBox = new NumberBox { Header = "Sipariş Miktarı (Parti)", Minimum = 1, Maximum = contract.KalanMiktar, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };
        var totalText = new TextBlock { Text = $"Kalan: {contract.KalanMiktar} {contract.Birim}", FontSize = 12, Opacity = 0.8 };

        // Tek tek her bir parti için kullanıcıdan giriş alınacak nested alanlar
        var bolumlerPanel = new StackPanel { Spacing = 12, Margin = new Thickness(0,12,0,0) };

        // Değişiklik tetikleyicisi
        adetBox.ValueChanged += (s, args) => {
            bolumlerPanel.Children.Clear();
            // A cleared box gives NaN, which builds no rows.
            int adet = (int)Math.Round(double.IsNaN(args.NewValue) ? 0 : args.NewValue);
            for (int i = 1; i <= adet; i++)
            {
                int partisira = i;
                var partHeader = new TextBlock { Text = $"Sipariş #{partisira} Bilgileri", FontWeight = Microsoft.UI.Text.FontWeights.SemiBold, FontSize = 11, Opacity = 0.8, Margin = new Thickness(0,4,0,-4) };
                bolumlerPanel.Children.Add(partHeader);

                var mb = new NumberBox { Header = $"Miktar (1-{contract.KalanMiktar})", Value = 1, Minimum = 1, Maximum = contract.KalanMiktar, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };
                var db = new DatePicker { Header = "Teslim Tarihi", Date = DateTimeOffset.Now, Width = 220 };
                var ab = new TextBox { Header = "Açıklama", Width = 180 };

                var rowParti = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 10 };
                rowParti.Children.Add(mb);
                rowParti.Children.Add(db);
                rowParti.Children.Add(ab);
                bolumlerPanel.Children.Add(rowParti);
            }
        };

        var hpStack = new StackPanel { Spacing = 8 };
        var fileList = new List<string>();
        var filePickerBtn = new Button { Content = "Sipariş Ekleri Seç (IRSALIYE, FATURA, TokenFile)", HorizontalAlignment = HorizontalAlignment.Stretch };
        var fileText = new TextBlock { Text = "Henüz dosya eklenmedi.", FontSize = 11, Opacity = 0.7 };
        
        filePickerBtn.Click += async (s, args) => {
            var picker = new FileOpenPicker();
            InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(App.MainWindowInstance));
            picker.ViewMode = PickerViewMode.Thumbnail;
            picker.FileTypeFilter.Add(".jpg");
            picker.FileTypeFilter.Add(".png");
            picker.FileTypeFilter.Add(".pdf");
            picker.FileTypeFilter.Add(".doc");
            picker.FileTypeFilter.Add(".docx");
            var files = await picker.PickMultipleFilesAsync();
            if (files != null && files.Count > 0) {
                // A new selection replaces the earlier one, and cancelling the picker clears it.
                fileList.Clear();
                foreach (var f in files) fileList.Add(f.Path);
                fileText.Text = $"{files.Count} dosya yüklendi.";
            } else {
                fileList.Clear();
                fileText.Text = "Henüz dosya eklenmedi.";
            }
        };
        hpStack.Children.Add(filePickerBtn);
        hpStack.Children.Add(fileText);

        // Genel Bilgi: (Tedarikçi) eklendi
        var tedBox = new TextBox { Header = "Tedarikçi", Text = contract.Tedarikci, PlaceholderText = "Tedarikçi" };
        
        var dStack = new StackPanel { Spacing = 16 };
        dStack.Children.Add(adetBox);
        dStack.Children.Add(tedBox);
        dStack.Children.Add(bolumlerPanel);
        dStack.Children.Add(hpStack);

        // Varsayılan olarak 1 satır ekle
        adetBox.Value = 1;

        var dialog = new ContentDialog
        {
            Title = $"Malzeme Siparişi/Teslimatı: {contract.MalzemeAdi}",
            Content = new ScrollViewer { Content = dStack, MaxHeight = 500 },
            PrimaryButtonText = "Kaydet",
            CloseButtonText = "İptal",
            XamlRoot = this.XamlRoot
        };
        
        if (await dialog.ShowAsync() != ContentDialogResult.Primary) return;

        try
        {
            // The count is read from the box again and must match the rows the handler last built.
            // An empty box counts as 1 here but builds no rows.
            int adet = (int)Math.Round(double.IsNaN(adetBox.Value) ? 1 : adetBox.Value);
            for (int i = 0; i < adet; i++)
            {
                int partisiraNo = i + 1;
                
                // Formdaki UI bileşenlerini index'e göre bul
                var rowPanel = (StackPanel)bolumlerPanel.Children[(i * 2) + 1];
                var mb = (NumberBox)rowPanel.Children[0];
                var db = (DatePicker)rowPanel.Children[1];
                var ab = (TextBox)rowPanel.Children[2];

                int girilenMiktar = (int)Math.Round(double.IsNaN(mb.Value) ? 0 : mb.Value);
                // Each part is checked on its own against KalanMiktar. Parts before a failing one
                // have already been saved when this returns.
                if (girilenMiktar <= 0 || girilenMiktar > contract.KalanMiktar) 
                {
                    await this.ShowInfoAsync("Hata", $"Sipariş #{partisiraNo}: Miktar 1 ile {contract.KalanMiktar} arasında olmalıdır.");
                    return;
                }

                var data = new Dictionary<string, object?>
                {
                    ["malzeme_id"] = contract.MalzemeId,
                    ["sozlesme_id"] = contract.Id,
                    ["teslim_miktari"] = girilenMiktar,
                    ["teslim_tarihi"] = db.Date.ToString("yyyy-MM-dd"),
                    ["aciklama"] = string.IsNullOrWhiteSpace(ab.Text) ? $"Sipariş Teslimatı Parti-{partisiraNo}" : ab.Text.Trim() + $" (Parti-{partisiraNo})",
                    ["durum_bildirimi"] = $"Sipariş tedarikçiden ulaştı. Parti-{partisiraNo}, Miktar: {girilenMiktar}",
                    ["belge_yolu"] = "messages/" + contract.Id
                };

                var record = await AppServices.Malzeme.CreateTeslimatAsync(data);
                
                // Seçilen dosyaları teslimat kaydına yükle
                if (record != null && fileList.Count > 0)
                {
                    // The same selected files are uploaded to every part's delivery record.
                    await AppServices.Malzeme.UploadTeslimatFilesAsync(record.Id, fileList);
                }

                // Stok girişini ekle (muhasebe/ana ekrana yansıma)
                var girisData = new Dictionary<string, object?>
                {
                    ["malzeme_id"] = contract.MalzemeId,
                    ["miktar"] = (double)girilenMiktar,
                    ["tedarikci"] = tedBox.Text.Trim(),
                    ["guncelleme_tarihi"] = db.Date.ToString("yyyy-MM-dd"),
                    ["durum_bildirimi"] = $"Sipariş tedarikçiden ulaştı (Sözleşme Teslimatı - Parti-{partisiraNo})",
                    ["birim_fiyat"] = contract.BirimFiyat ?? 0,
                    ["aciklama"] = "Sözleşme Teslimatı"
                };
                // The delivery delete looks up this entry by the fixed text "Sözleşme Teslimatı",
                // the material id, the contract's supplier and the quantity. Changing the text or
                // these values changes what that lookup can find.
                await AppServices.Malzeme.CreateGirisAsync(girisData);

                // The running total is kept on the contract object so the next part adds to it.
                // For example, 10 already delivered plus parts of 3 and 4 gives 13 and then 17.
                // Status becomes Tamamlandı once the total reaches SiparisMiktari.
                double yeniTeslim = (contract.TeslimEdilenMiktar ?? 0) + girilenMiktar;
                contract.TeslimEdilenMiktar = yeniTeslim;
                
                var updates = new Dictionary<string, object?> { ["teslim_edilen_miktar"] = yeniTeslim };
                if (yeniTeslim >= contract.SiparisMiktari)
                {
                    updates.Add("durum", "Tamamlandı");
                }
                await AppServices.Malzeme.UpdateSozlesmeDurumAsync(contract.Id, updates);

                // Stoktan da artır (Milestone centrik yeni hesap)
                var m = _allMalzemeler.FirstOrDefault(x => x.Id == contract.MalzemeId);
                if (m != null)
                {
                    // The cached record is updated after each part so the next part builds on it.
                    // For example, stock 50 with parts of 3 and 4 is written as 53 and then 57.
                    double newStok = (m.StokMiktari ?? 0) + girilenMiktar;
                    if (!string.IsNullOrEmpty(contract.MalzemeId))
                        await AppServices.Malzeme.UpdateMalzemeAsync(contract.MalzemeId, new() { ["stok_miktari"] = newStok });
                    m.StokMiktari = newStok;
                }
            }

            await LoadData();
        }
        catch (Exception ex)
        {
            await this.ShowInfoAsync("Hata", ex.Message);
        }
    }
}
