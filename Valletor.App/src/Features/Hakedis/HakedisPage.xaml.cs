/*
 * Loads the current project's TaseronRecord list and its records from AppServices in parallel,
 * maps each record to a HakedisItemViewModel, and shows them grouped by TaseronAdi in a list that
 * can be narrowed by search text and a subcontractor combo box. LoadDataAsync fills _allHakedis.
 * ApplyFilters narrows it into _currentFilteredList and rebuilds the grouped source and the count
 * and money totals. The add, delete and KDV-toggle handlers change data through the services and
 * then reload everything. The export handlers take the list's selected rows, or else the current
 * filtered list, and write either an HTML table saved as .xls or a QuestPDF landscape A4 report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Valletor.App.Infrastructure.PocketBase;

using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace Valletor.App.Features.Hakedis
{
    public sealed partial class HakedisPage : Page
    {
        /// <summary>
        /// The XAML list binds to this source. Each ApplyFilters call replaces its Source with a
        /// new collection of HakedisGroup objects keyed by TaseronAdi.
        /// </summary>
        public CollectionViewSource HakedisGroupSource { get; } = new CollectionViewSource();

        /// <summary>
        /// Holds every mapped record from the last load, newest Tarih first. ApplyFilters always
        /// starts from this full set, so clearing filters needs no reload.
        /// </summary>
        private List<HakedisItemViewModel> _allHakedis = new();
        /// <summary>
        /// Holds the result of the last ApplyFilters run, and the exports read it when no row is
        /// selected. It must be refreshed after any change to the filters or to _allHakedis, or
        /// exports will show stale rows.
        /// </summary>
        private List<HakedisItemViewModel> _currentFilteredList = new();
        /// <summary>
        /// This list is also the ItemsSource of the subcontractor filter combo box.
        /// </summary>
        private List<TaseronRecord> _allTaseronlar = new();

        public HakedisPage()
        {
            InitializeComponent();
            // QuestPDF needs a license type before it generates a document, so it is set here
            // once, before OnExportPdf can run.
            QuestPDF.Settings.License = LicenseType.Community;
            // Without this flag, the view source would treat each HakedisGroup as a single item
            // rather than as a group of rows.
            HakedisGroupSource.IsSourceGrouped = true;

            // A constructor cannot await, so the load starts unawaited. LoadDataAsync catches its
            // own exceptions, so failures show in EmptyText instead of escaping.
            LoadDataAsync();
        }

        private async Task LoadDataAsync()
        {
            try
            {
                LoadingRing.IsActive = true;
                EmptyText.Visibility = Visibility.Collapsed;

                // With no current project the method returns early. The finally still stops the
                // ring, and the list keeps whatever it showed before, with EmptyText hidden.
                var pid = AppServices.Project.CurrentProjectId ?? "";
                if (string.IsNullOrEmpty(pid)) return;

                // Both requests start before either is awaited, so they run concurrently. If
                // either one fails, WhenAll rethrows into the catch below.
                var taseronTask = AppServices.Contractors.ListTaseronlarAsync(pid);
                var hakedisTask = AppServices.Hakedis.ListByProjeAsync(pid);

                await Task.WhenAll(taseronTask, hakedisTask);

                // Reading Result here does not block, because WhenAll has already completed both
                // tasks.
                _allTaseronlar = taseronTask.Result;
                var records = hakedisTask.Result;

                // Combobox Setup
                CmbFilterTaseron.ItemsSource = _allTaseronlar;

                // Map records to ViewModels
                _allHakedis = records.Select(h =>
                {
                    // Expand carries the related records. When Metraj is missing, the display
                    // fields fall back to the record's own Aciklama and Miktar. Birim becomes
                    // "Yevmiye" only when the agreement type is "yevmiye", and is empty otherwise.
                    // BirimFiyat is 0 when there is no agreement. Konu takes Aciklama when it is
                    // non-empty, then the agreement's IsKonusu, then "Genel Hakediş".
                    var metraj = h.Expand?.Metraj;
                    var anlasma = h.Expand?.Anlasma;
                    return new HakedisItemViewModel
                    {
                        Id = h.Id,
                        OriginalRecord = h,
                        TaseronAdi = h.Expand?.Taseron?.FirmaAdi ?? "Tanımsız Taşeron",
                        
                        // Sade veri (Metraj yoksa manuele geçiş için)
                        Tarih = h.Tarih,
                        HamTutar = h.Tutar,
                        KdvEkle = h.KdvEkle,
                        TaseronId = h.TaseronId,
                        
                        // Görünen adlar
                        MetrajAnaBaslik = metraj?.AnaBaslik ?? "-",
                        ImalatAdi = metraj?.ImalatAdi ?? h.Aciklama,
                        ImalatYeri = metraj?.ImalatYeri ?? "-",
                        Miktar = metraj != null ? metraj.Miktar : h.Miktar,
                        Birim = metraj != null ? metraj.Birim : (anlasma?.AnlasmaTuru == "yevmiye" ? "Yevmiye" : ""),
                        BirimFiyat = anlasma?.BirimFiyat ?? 0,
                        Konu = !string.IsNullOrEmpty(h.Aciklama) ? h.Aciklama : (anlasma?.IsKonusu ?? "Genel Hakediş"),
                        Aciklama = h.Aciklama
                    };
                })
                .OrderByDescending(x => x.Tarih)
                .ToList();

                // Rebuilds the view from the fresh data while keeping the current search text and
                // combo selection.
                ApplyFilters();
            }
            catch (Exception ex)
            {
                // The error reuses the empty-state label, so a failed load shows the message where
                // the list would be.
                EmptyText.Text = "Hata: " + ex.Message;
                EmptyText.Visibility = Visibility.Visible;
            }
            finally
            {
                LoadingRing.IsActive = false;
            }
        }

        /// <summary>
        /// One handler serves both the search box and the combo box. The event arguments are typed
        /// as object so it can take either control's event.
        /// </summary>
        private void OnFilterChanged(object sender, object e)
        {
            ApplyFilters();
        }

        private void OnClearFilters(object sender, RoutedEventArgs e)
        {
            // After both inputs are reset, ApplyFilters is called explicitly so the list reflects
            // the cleared state.
            TxtSearch.Text = "";
            CmbFilterTaseron.SelectedItem = null;
            ApplyFilters();
        }

        private void ApplyFilters()
        {
            // Each filter wraps the sequence lazily. Nothing is evaluated until the ToList call
            // further down.
            IEnumerable<HakedisItemViewModel> filtered = _allHakedis;

            // Search
            var search = TxtSearch.Text?.ToLower() ?? "";
            // The search text is lowercased once, and each text field is lowercased before
            // Contains, so "abc" matches "ABC Yapı". Tarih is compared as its stored string
            // without lowercasing.
            if (!string.IsNullOrEmpty(search))
            {
                filtered = filtered.Where(x =>
                    (x.TaseronAdi.ToLower().Contains(search)) ||
                    (x.MetrajAnaBaslik.ToLower().Contains(search)) ||
                    (x.ImalatAdi.ToLower().Contains(search)) ||
                    (x.ImalatYeri.ToLower().Contains(search)) ||
                    (x.Konu.ToLower().Contains(search)) ||
                    (x.Tarih.Contains(search))
                );
            }

            // Taseron
            var selectedTaseron = CmbFilterTaseron.SelectedItem as TaseronRecord;
            // The subcontractor filter stacks on the search, so a row must pass both. It compares
            // TaseronId with the selected record's Id.
            if (selectedTaseron != null)
            {
                filtered = filtered.Where(x => x.TaseronId == selectedTaseron.Id);
            }

            // Convert to list for labeling
            var finalList = _currentFilteredList = filtered.ToList();

            // Create Groups
            var groups = finalList
                .GroupBy(x => x.TaseronAdi)
                .OrderBy(g => g.Key)
                .Select(g => new HakedisGroup(g.Key, g))
                .ToList();

            // A new ObservableCollection is created on every call, replacing the whole source
            // rather than updating it. GroupBy keeps the newest-first order of _allHakedis inside
            // each group, while the groups themselves are sorted by name. Rows without a
            // subcontractor gather under "Tanımsız Taşeron".
            HakedisGroupSource.Source = new System.Collections.ObjectModel.ObservableCollection<HakedisGroup>(groups);

            // Stats
            TxtTotalCount.Text = $"{finalList.Count} Kayıt";
            // The total sums each view model's FinalTutar. N2 gives two decimals with culture
            // grouping; for example, 1234.5 shows as "1,234.50" under an English culture.
            var total = finalList.Sum(x => x.FinalTutar);
            TxtTotalMoney.Text = $"{total:N2} ₺";

            // Empty State
            EmptyText.Visibility = finalList.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The list is reloaded only when the dialog reports IsSuccess, so cancelling leaves it
        /// untouched.
        /// </summary>
        private async void OnNewHakedis(object sender, RoutedEventArgs e)
        {
            var dialog = new HakedisEkleDialog();
            dialog.XamlRoot = this.XamlRoot;
            await dialog.ShowAsync();

            if (dialog.IsSuccess)
            {
                await LoadDataAsync();
            }
        }

        private async void OnDeleteHakedis(object sender, RoutedEventArgs e)
        {
            // The row button's DataContext is the bound view model. Any other sender is ignored.
            if (sender is Button btn && btn.DataContext is HakedisItemViewModel vm)
            {
                // Close is the default button, so pressing Enter cancels the deletion rather than
                // confirming it.
                var dialog = new ContentDialog
                {
                    Title = "Hakedişi Sil?",
                    Content = $"'{vm.ImalatAdi}' ({vm.ImalatYeri}) hakedişini silmek istediğinize emin misiniz? \n\nUYARI: Bu işlem geri alınamaz ve ilgili metraj tekrar 'Boşa' çıkar.",
                    PrimaryButtonText = "Sil",
                    CloseButtonText = "Vazgeç",
                    DefaultButton = ContentDialogButton.Close,
                    XamlRoot = this.XamlRoot
                };

                var result = await dialog.ShowAsync();
                if (result == ContentDialogResult.Primary)
                {
                    try
                    {
                        LoadingRing.IsActive = true;
                        // The record is deleted first, then the page reloads. LoadDataAsync
                        // catches its own errors, so the catch here reports only failures from the
                        // delete call.
                        await AppServices.Hakedis.DeleteHakedisAsync(vm.Id);
                        await LoadDataAsync();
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
            }
        }

        private async void OnEditHakedis(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn && btn.DataContext is HakedisItemViewModel vm)
            {
                // isAdding is the state to switch to: the opposite of the current KdvEkle. The
                // prompt wording follows from it.
                bool isAdding = !vm.KdvEkle;
                string message = isAdding ? "KDV (%20) EKLENSİN mi?" : "KDV KALDIRILSIN mı?";

                var dialog = new ContentDialog
                {
                    Title = "KDV Durumunu Değiştir",
                    Content = $"'{vm.ImalatAdi}' ({vm.ImalatYeri}) için {message}",
                    PrimaryButtonText = "Evet, Değiştir",
                    CloseButtonText = "İptal",
                    DefaultButton = ContentDialogButton.Primary,
                    XamlRoot = this.XamlRoot
                };

                var result = await dialog.ShowAsync();
                if (result == ContentDialogResult.Primary)
                {
                    try
                    {
                        LoadingRing.IsActive = true;
                        // The call passes the new desired state rather than a toggle request, and
                        // the reload then picks up the recomputed values.
                        await AppServices.Hakedis.UpdateKdvDurumuAsync(vm.Id, isAdding);
                        await LoadDataAsync();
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
            }
        }

        /// <summary>
        /// Selected rows take precedence over everything else. With nothing selected, the rows the
        /// page shows (search and subcontractor filter applied) are returned, so callers must not
        /// modify the list.
        /// </summary>
        private List<HakedisItemViewModel> GetItemsToExport()
        {
            // Check selection first
            if (HakedisList.SelectedItems.Count > 0)
            {
                // Cast expects every selected item to be a HakedisItemViewModel. Row order follows
                // SelectedItems.
                return HakedisList.SelectedItems.Cast<HakedisItemViewModel>().ToList();
            }

            return _currentFilteredList;
        }

        private async void OnExportExcel(object sender, RoutedEventArgs e)
        {
            try
            {
                var itemsToExport = GetItemsToExport();

                // When there is nothing to export, the method returns without a picker or any
                // message.
                if (!itemsToExport.Any()) return;

                // The footer total covers exactly the exported rows, not the whole filtered list
                // when only some rows are selected.
                double totalMoney = itemsToExport.Sum(x => x.FinalTutar);
                string taseronAdi = "";
                
                var selected = CmbFilterTaseron.SelectedItem as TaseronRecord;
                if (selected != null)
                {
                    // The subtitle appears only while the combo has a selection. The firm name is
                    // HTML-encoded so markup characters in it cannot break the page.
                    taseronAdi = $" <span style='font-size:14px; color:#555;'>({System.Net.WebUtility.HtmlEncode(selected.FirmaAdi)})</span>";
                }

                // Basit bir HTML tablosu oluşturup Excel'e açılması mümkün
                var html = new StringBuilder();
                // The Office namespaces and the mso-number-format styles let Excel open this HTML
                // as a worksheet and treat the marked cells as numbers, even though the file is
                // given the .xls extension.
                html.Append("<html xmlns:o='urn:schemas-microsoft-com:office:office' xmlns:x='urn:schemas-microsoft-com:office:excel' xmlns='http://www.w3.org/TR/REC-html40'>");
                html.Append("<head><meta charset='utf-8'><style>body{font-family:sans-serif;} table{border-collapse:collapse;width:100%;} th{background-color:#F97316;color:white;border:1px solid #ccc;padding:5px;text-align:left;} td{border:1px solid #ccc;padding:5px;vertical-align:middle;} .footer{font-weight:bold; background-color:#E5E7EB;}</style></head><body>");
                html.Append($"<h3>{System.Net.WebUtility.HtmlEncode(AppServices.Project.CurrentProjectName)} - Hakediş Listesi{taseronAdi}</h3>");
                html.Append("<table><thead><tr><th>Tarih</th><th>Konu</th><th>İmalat Yeri</th><th>Tür</th><th>Miktar</th><th>Birim Fiyat</th><th>KDV</th><th>Toplam</th></tr></thead><tbody>");

                foreach (var item in itemsToExport)
                {
                    html.Append("<tr>");
                    // Konu and ImalatYeri are encoded because they come from user data. The
                    // formatted date and the display values are written as they are.
                    html.Append($"<td>{item.TarihFormatted}</td>");
                    html.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.Konu)}</td>");
                    html.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.ImalatYeri)}</td>");
                    html.Append($"<td>{item.TurDisplay}</td>");
                    
                    // Miktar Column
                    if (item.TurDisplay == "Götürü")
                    {
                        html.Append($"<td>-</td>");
                    }
                    else if (item.TurDisplay == "Yevmiye")
                    {
                        html.Append($"<td style='mso-number-format:Standard;'>{item.Miktar}</td>");
                    }
                    else
                    {
                        html.Append($"<td style='mso-number-format:Standard;'>{item.Miktar}</td>");
                    }

                    // Birim Fiyat Column
                    if (item.TurDisplay == "Götürü")
                    {
                        html.Append($"<td>-</td>");
                    }
                    else
                    {
                        html.Append($"<td style='mso-number-format:Standard;'>{item.BirimFiyat}</td>");
                    }

                    html.Append($"<td>{item.KdvDisplay}</td>");
                    // Row totals are written as raw numbers so Excel can sum them. The footer
                    // below is formatted text with the currency sign.
                    html.Append($"<td style='mso-number-format:Standard;'>{item.FinalTutar}</td>");
                    html.Append("</tr>");
                }

                // Footer row
                html.Append("<tr class='footer'>");
                // This cell spans seven columns, so the total lands under the eighth column,
                // Toplam.
                html.Append($"<td colspan='7' style='text-align:right;'>GENEL TOPLAM</td>");
                html.Append($"<td style='mso-number-format:Standard;'>{totalMoney:N2} ₺</td>");
                html.Append("</tr>");

                html.Append("</tbody></table></body></html>");

                var picker = new FileSavePicker
                {
                    SuggestedStartLocation = PickerLocationId.DocumentsLibrary
                };
                picker.FileTypeChoices.Add("Excel Dosyası", new List<string>() { ".xls" });
                // The suggested name carries only the date, so two exports on the same day suggest
                // the same file name. The PDF name adds hours and minutes.
                picker.SuggestedFileName = $"Hakedis_Raporu_{DateTime.Now:yyyyMMdd}";

                // In a WinUI desktop app the picker must be tied to the owning window handle
                // before PickSaveFileAsync is called.
                var hwnd = WindowNative.GetWindowHandle(App.MainWindowInstance);
                InitializeWithWindow.Initialize(picker, hwnd);

                StorageFile file = await picker.PickSaveFileAsync();
                // The file is null when the user cancels the picker, and then nothing is written.
                if (file != null)
                {
                    // WriteTextAsync writes UTF-8 by default, which matches the meta charset in
                    // the head and keeps Turkish characters intact.
                    await FileIO.WriteTextAsync(file, html.ToString());
                }
            }
            catch (Exception ex)
            {
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }

        private async void OnExportPdf(object sender, RoutedEventArgs e)
        {
            try
            {
                var itemsToExport = GetItemsToExport();

                if (!itemsToExport.Any()) return;

                string taseronAdi = "";
                
                var selected = CmbFilterTaseron.SelectedItem as TaseronRecord;
                if (selected != null)
                {
                    // The PDF writes the plain firm name with QuestPDF text, so no HTML encoding
                    // is needed here.
                    taseronAdi = selected.FirmaAdi;
                }

                double totalMoney = itemsToExport.Sum(x => x.FinalTutar);

                var picker = new FileSavePicker
                {
                    SuggestedStartLocation = PickerLocationId.DocumentsLibrary
                };
                picker.FileTypeChoices.Add("PDF Dosyası", new List<string>() { ".pdf" });
                picker.SuggestedFileName = $"Hakedis_Raporu_{DateTime.Now:yyyyMMdd_HHmm}";

                var hwnd = WindowNative.GetWindowHandle(App.MainWindowInstance);
                InitializeWithWindow.Initialize(picker, hwnd);

                StorageFile file = await picker.PickSaveFileAsync();
                if (file != null)
                {
                    // The document is built only after a file has been chosen. GeneratePdf runs
                    // these layout callbacks synchronously.
                    var doc = Document.Create(container =>
                    {
                        container.Page(page =>
                        {
                            // Landscape A4 with 1 cm margins gives room for the eight columns.
                            page.Size(PageSizes.A4.Landscape());
                            page.Margin(1, Unit.Centimetre);
                            page.PageColor(Colors.White);
                            page.DefaultTextStyle(x => x.FontSize(9).FontFamily("Arial"));

                            page.Header().Row(row =>
                            {
                                row.RelativeItem().Column(col =>
                                {
                                    col.Item().Row(r =>
                                    {
                                        r.AutoItem().Text(AppServices.Project.CurrentProjectName ?? "Hakediş Raporu").FontSize(20).SemiBold().FontColor("#F97316");
                                        if (!string.IsNullOrEmpty(taseronAdi))
                                        {
                                            r.AutoItem().PaddingLeft(10).AlignBottom().Text($"({taseronAdi})").FontSize(12).FontColor("#666666").Italic();
                                        }
                                    });
                                    col.Item().Text($"Rapor Tarihi: {DateTime.Now:dd.MM.yyyy HH:mm}").FontSize(10).FontColor("#888888");
                                });
                                row.ConstantItem(150).AlignRight().Column(col =>
                                {
                                    col.Item().Text($"{itemsToExport.Count} İşlem").FontSize(12).SemiBold().AlignRight();
                                    // The "(Seçili Kayıtlar)" label uses the same check as
                                    // GetItemsToExport, so it appears exactly when the rows come
                                    // from the selection.
                                    if (HakedisList.SelectedItems.Count > 0)
                                    {
                                        col.Item().Text("(Seçili Kayıtlar)").FontSize(10).FontColor("#F97316").AlignRight();
                                    }
                                });
                            });

                            page.Content().PaddingVertical(10).Table(table =>
                            {
                                // Column widths are proportional to these weights, which add up to
                                // 10.2. For example, Konu gets 2/10.2, about 20% of the usable
                                // width.
                                table.ColumnsDefinition(columns =>
                                {
                                    columns.RelativeColumn(1.2f); // Tarih
                                    columns.RelativeColumn(2);   // Konu
                                    columns.RelativeColumn(1.5f); // Imalat Yeri
                                    columns.RelativeColumn(1);   // Tür
                                    columns.RelativeColumn(1);   // Miktar
                                    columns.RelativeColumn(1.2f); // Birim Fiyat
                                    columns.RelativeColumn(0.8f); // KDV
                                    columns.RelativeColumn(1.5f); // Tutar
                                });

                                // QuestPDF repeats a table header on every page the table spans.
                                table.Header(h =>
                                {
                                    h.Cell().Element(HeaderStyle).Text("Tarih");
                                    h.Cell().Element(HeaderStyle).Text("Konu");
                                    h.Cell().Element(HeaderStyle).Text("İmalat Yeri");
                                    h.Cell().Element(HeaderStyle).Text("Tür");
                                    h.Cell().Element(HeaderStyle).Text("Miktar");
                                    h.Cell().Element(HeaderStyle).Text("Birim Fiyat");
                                    h.Cell().Element(HeaderStyle).Text("KDV");
                                    h.Cell().Element(HeaderStyle).Text("Toplam Tutar").AlignRight();
                                });

                                // Cells fill the table row by row, eight per item. Their order
                                // must match the column definitions, or every later row shifts.
                                foreach (var item in itemsToExport)
                                {
                                    table.Cell().Element(CellStyle).Text(item.TarihFormatted);
                                    table.Cell().Element(CellStyle).Text(item.Konu).SemiBold();
                                    table.Cell().Element(CellStyle).Text(item.ImalatYeri);
                                    table.Cell().Element(CellStyle).Text(item.TurDisplay);
                                    
                                    // Miktar Column Logic
                                    if (item.TurDisplay == "Götürü")
                                    {
                                        table.Cell().Element(CellStyle).Text("-");
                                    }
                                    else
                                    {
                                        table.Cell().Element(CellStyle).Text(item.MiktarDisplay);
                                    }

                                    // Birim Fiyat Column Logic
                                    if (item.TurDisplay == "Götürü")
                                    {
                                        table.Cell().Element(CellStyle).Text("-");
                                    }
                                    else
                                    {
                                        table.Cell().Element(CellStyle).Text(item.BirimFiyatFormatted);
                                    }

                                    table.Cell().Element(CellStyle).Text(item.KdvDisplay);
                                    table.Cell().Element(CellStyle).Text(item.ToplamFormatted).SemiBold().AlignRight();
                                }

                                // Footer Row
                                table.Cell().ColumnSpan(7).Element(FooterStyle).Text("GENEL TOPLAM").AlignRight();
                                table.Cell().Element(FooterStyle).Text($"{totalMoney:N2} ₺").SemiBold().AlignRight();
                            });

                            // The footer shows the current page number over the total page count
                            // on each page.
                            page.Footer().AlignCenter().Text(x =>
                            {
                                x.CurrentPageNumber();
                                x.Span(" / ");
                                x.TotalPages();
                            });
                        });
                    });

                    // The PDF is written synchronously to the chosen path, and the file is then
                    // opened in the system's default viewer.
                    doc.GeneratePdf(file.Path);
                    await Windows.System.Launcher.LaunchFileAsync(file);
                }
            }
            catch (Exception ex)
            {
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
        }

        /// <summary>
        /// Header, row and footer styles are plain container transforms applied through Element, so
        /// every cell of a kind shares the same padding and borders.
        /// </summary>
        private static IContainer HeaderStyle(IContainer container)
        {
            return container.Background("#F3F4F6").BorderBottom(1).BorderColor("#D1D5DB").Padding(5)
                    .DefaultTextStyle(x => x.SemiBold());
        }
        /// <summary>
        /// Row cells get only a thin bottom border and padding, with no background.
        /// </summary>
        private static IContainer CellStyle(IContainer container)
        {
            return container.BorderBottom(1).BorderColor("#E5E7EB").Padding(5);
        }
        /// <summary>
        /// The footer's heavier top border and grey background set the grand total apart from the
        /// rows.
        /// </summary>
        private static IContainer FooterStyle(IContainer container)
        {
            return container.Background("#E5E7EB").BorderTop(2).BorderColor("#9CA3AF").Padding(5)
                    .DefaultTextStyle(x => x.SemiBold().FontSize(10));
        }
    }
}
