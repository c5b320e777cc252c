/*
 * Builds a filterable production report for the current project and exports it as PDF or Excel.
 * LoadInitialData caches the project's contractors and the mahal, mesken, oda and imalat records,
 * fetching each level from the ids of the level above. The four lists filter in memory, and
 * selecting items in a parent list narrows the child list. OnApplyFilter joins the four levels,
 * applies the selections and stores the flattened rows in _displayList. Both export handlers read
 * only _displayList, so they do nothing until Apply has produced at least one row.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using Valletor.App.Features.ProjectFrontPage;
using Valletor.App.Infrastructure.PocketBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using WinRT.Interop;

namespace Valletor.App.Features.Imalat.RaporAnaliz
{
    public sealed partial class SantiyeAnalizPage : Page
    {
        /// <summary>
        /// In-memory caches filled by LoadInitialData. The search boxes and list selections filter
        /// these lists without querying the server; only OnApplyFilter re-reads the imalat records.
        /// </summary>
        private List<MahalRecord> _allMahal = new();
        private List<MeskenRecord> _allMesken = new();
        private List<OdaRecord> _allOda = new();
        private List<TaseronRecord> _allTaseron = new();
        private List<ImalatRecord> _allImalat = new();
        /// <summary>
        /// Rows produced by the last OnApplyFilter, shown in AnalizList and read by both exports.
        /// OnClearFilter empties the grid but does not reset this list.
        /// </summary>
        private List<AnalizItemViewModel> _displayList = new();

        public SantiyeAnalizPage()
        {
            this.InitializeComponent();
            // QuestPDF reads this global setting when a document is generated, so it must be set
            // before OnExportPdf runs.
            QuestPDF.Settings.License = LicenseType.Community;
            // A constructor cannot await, so loading keeps running after the page is built.
            // Exceptions are caught inside LoadInitialData, which shows them in EmptyText, since
            // the page may not be in the visual tree yet for a dialog.
            LoadInitialData();
        }

        /// <summary>
        /// The fetches run one after another because each level is queried by the ids of the level
        /// above: mahal, then mesken, then oda, then imalat. When a level returns nothing, the
        /// deeper queries are skipped and those caches keep their current contents, which are empty
        /// on first load.
        /// </summary>
        private async Task LoadInitialData()
        {
            try
            {
                LoadingRing.IsActive = true;
                // With no current project the method returns before any fetch, so every list stays
                // empty and EmptyText is not changed.
                string projId = AppServices.Project.CurrentProjectId ?? "";
                if (string.IsNullOrEmpty(projId))
                {
                    LoadingRing.IsActive = false;
                    return;
                }

                // Contractors are fetched by project id, not through the mahal hierarchy, so they
                // load even when the project has no mahal records.
                _allTaseron = await AppServices.Contractors.ListTaseronlarAsync(projId);
                _allMahal = await AppServices.Imalat.GetMahallarByProjeAsync(projId);

                var mahalIds = _allMahal.Select(m => m.Id).ToList();
                if (mahalIds.Any())
                {
                    _allMesken = await AppServices.Imalat.GetMeskenlerByMahalListAsync(mahalIds);
                }

                var meskenIds = _allMesken.Select(m => m.Id).ToList();
                if (meskenIds.Any())
                {
                    _allOda = await AppServices.Imalat.GetOdalarByMeskenListAsync(meskenIds);
                }

                var odaIds = _allOda.Select(o => o.Id).ToList();
                if (odaIds.Any())
                {
                    _allImalat = await AppServices.Imalat.GetImalatlarByOdaListAsync(odaIds);
                }

                UpdateMahalList();
                UpdateTaseronList();
                // loadAll: true ignores any mahal or mesken selection, so every cached mesken and
                // oda is listed at start.
                UpdateMeskenList(loadAll: true);

                LoadingRing.IsActive = false;
            }
            catch (Exception ex)
            {
                LoadingRing.IsActive = false;
                EmptyText.Text = "Veriler yüklenemedi: " + ex.Message;
            }
        }

        private void OnSearchMahalChanged(object sender, TextChangedEventArgs e) => UpdateMahalList();

        private void UpdateMahalList()
        {
            // This is a case-insensitive substring match: both sides go through ToLower with the
            // same culture. An empty search box lists every record, including those with a null
            // Ad. With text entered, a record with a null Ad never matches. For example, "blok"
            // matches "A BLOK".
            ListMahal.ItemsSource = _allMahal
                .Where(m => (m.Ad?.ToLower().Contains(SearchMahal.Text?.ToLower() ?? "") ?? false) || string.IsNullOrEmpty(SearchMahal.Text))
                .ToList();
        }

        private void OnMahalSelectionChanged(object sender, SelectionChangedEventArgs e) => UpdateMeskenList();

        private void OnSearchMeskenChanged(object sender, TextChangedEventArgs e) => UpdateMeskenList();

        /// <summary>
        /// loadAll, or an empty mahal selection, lists every cached mesken. Otherwise only mesken
        /// whose MahalId is among the selected mahal ids are listed, and the search text then
        /// narrows that set.
        /// </summary>
        private void UpdateMeskenList(bool loadAll = false)
        {
            var selMahalIds = ListMahal.SelectedItems.Cast<MahalRecord>().Select(m => m.Id).ToList();

            // Example: with mahal M1 and M2 selected, only mesken with MahalId M1 or M2 pass. With
            // nothing selected, all of them pass.
            var filteredByMahal = loadAll || !selMahalIds.Any() ? _allMesken : _allMesken.Where(m => selMahalIds.Contains(m.MahalId)).ToList();

            ListMesken.ItemsSource = filteredByMahal
                .Where(m => (m.Ad?.ToLower().Contains(SearchMesken.Text?.ToLower() ?? "") ?? false) || string.IsNullOrEmpty(SearchMesken.Text))
                .ToList();

            // Cascades so that a mahal or search change also rebuilds the oda list, passing
            // loadAll through.
            UpdateOdaList(loadAll);
        }

        private void OnMeskenSelectionChanged(object sender, SelectionChangedEventArgs e) => UpdateOdaList();

        private void OnSearchOdaChanged(object sender, TextChangedEventArgs e) => UpdateOdaList();

        private void UpdateOdaList(bool loadAll = false)
        {
            var selMeskenIds = ListMesken.SelectedItems.Cast<MeskenRecord>().Select(m => m.Id).ToList();

            // The oda list follows only the mesken selection. With mahal items selected but no
            // mesken selected, every cached oda is still listed.
            var filteredByMesken = loadAll || !selMeskenIds.Any() ? _allOda : _allOda.Where(o => selMeskenIds.Contains(o.MeskenId)).ToList();

            ListOda.ItemsSource = filteredByMesken
                .Where(o => (o.Ad?.ToLower().Contains(SearchOda.Text?.ToLower() ?? "") ?? false) || string.IsNullOrEmpty(SearchOda.Text))
                .ToList();
        }

        private void OnSearchTaseronChanged(object sender, TextChangedEventArgs e) => UpdateTaseronList();

        /// <summary>
        /// Contractors are matched on FirmaAdi by the same lower-case substring rule used for the
        /// other lists.
        /// </summary>
        private void UpdateTaseronList()
        {
            ListTaseron.ItemsSource = _allTaseron
                .Where(t => (t.FirmaAdi?.ToLower().Contains(SearchTaseron.Text?.ToLower() ?? "") ?? false) || string.IsNullOrEmpty(SearchTaseron.Text))
                .ToList();
        }

        /// <summary>
        /// Resets every search box and selection, including the status list, and empties the result
        /// grid. The final UpdateMeskenList(loadAll: true) rebuilds the mesken and oda lists with
        /// no parent filter, whatever change handlers ran before it.
        /// </summary>
        private void OnClearFilter(object sender, RoutedEventArgs e)
        {
            SearchMahal.Text = "";
            SearchMesken.Text = "";
            SearchOda.Text = "";
            SearchTaseron.Text = "";

            ListMahal.SelectedItems.Clear();
            ListMesken.SelectedItems.Clear();
            ListOda.SelectedItems.Clear();
            ListTaseron.SelectedItems.Clear();
            ListDurum.SelectedItems.Clear();

            AnalizList.ItemsSource = null;
            EmptyText.Visibility = Visibility.Visible;
            TxtTotalCount.Text = "Toplam Kayıt: 0";

            UpdateMeskenList(loadAll: true);
        }

        private async void OnApplyFilter(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadingRing.IsActive = true;
                EmptyText.Visibility = Visibility.Collapsed;

                // Re-reads imalat for every cached oda so that Apply shows current statuses. When
                // the cache is empty, no fetch is made and the empty list is used.
                if (_allImalat.Any())
                {
                    var odaIds = _allOda.Select(o => o.Id).ToList();
                    if (odaIds.Any()) _allImalat = await AppServices.Imalat.GetImalatlarByOdaListAsync(odaIds);
                }

                // Selections are read at click time. An empty selection in any list means that
                // level is not filtered.
                var selMahal = ListMahal.SelectedItems.Cast<MahalRecord>().Select(x => x.Id).ToList();
                var selMesken = ListMesken.SelectedItems.Cast<MeskenRecord>().Select(x => x.Id).ToList();
                var selOda = ListOda.SelectedItems.Cast<OdaRecord>().Select(x => x.Id).ToList();
                var selTas = ListTaseron.SelectedItems.Cast<TaseronRecord>().Select(x => x.Id).ToList();
                // Cast<string> throws if ListDurum holds anything other than strings. That
                // exception is shown in the dialog by the catch below.
                var selDur = ListDurum.SelectedItems.Cast<string>().ToList();

                // These are inner joins, so an imalat is dropped when its oda, that oda's mesken
                // or that mesken's mahal is not in the caches. The query is lazy and runs only at
                // the ToList call below.
                var joined = _allImalat
                    .Join(_allOda, imalat => imalat.OdaId, oda => oda.Id, (imalat, oda) => new { imalat, oda })
                    .Join(_allMesken, c => c.oda.MeskenId, mesken => mesken.Id, (c, mesken) => new { c.imalat, c.oda, mesken })
                    .Join(_allMahal, c => c.mesken.MahalId, mahal => mahal.Id, (c, mahal) => new { c.imalat, c.oda, c.mesken, mahal });

                // Filters combine with AND across levels and OR within a level. Example: with
                // mahal A and contractors T1 and T2 selected, only rows in A whose TaseronId is T1
                // or T2 remain.
                if (selMahal.Any()) joined = joined.Where(x => selMahal.Contains(x.mahal.Id));
                if (selMesken.Any()) joined = joined.Where(x => selMesken.Contains(x.mesken.Id));
                if (selOda.Any()) joined = joined.Where(x => selOda.Contains(x.oda.Id));
                // Once any contractor is selected, imalat with no TaseronId are excluded.
                if (selTas.Any()) joined = joined.Where(x => !string.IsNullOrEmpty(x.imalat.TaseronId) && selTas.Contains(x.imalat.TaseronId!));
                // An imalat with a null or empty Durum is shown as "YAPILMADI" below, but it is
                // not matched when that status is selected here, because this filter checks the
                // raw Durum.
                if (selDur.Any()) joined = joined.Where(x => !string.IsNullOrEmpty(x.imalat.Durum) && selDur.Contains(x.imalat.Durum!));

                _displayList = joined.Select(x => 
                {
                    // The updater's name comes from the expanded relation. "Bilinmiyor" is used
                    // when the expansion or the name is missing.
                    string guncelleyen = x.imalat.Expand?.SonGuncelleyen?.Name ?? "Bilinmiyor";
                    string tarihStr = "-";
                    // Parsed with the current culture. A null or unparseable value leaves "-" in
                    // the date column.
                    if (DateTime.TryParse(x.imalat.SonGuncellemeTarihi, out var dt))
                    {
                        // Renders as day.month.year with a 24-hour time, the same form the PDF and
                        // Excel exports copy.
                        tarihStr = dt.ToString("dd.MM.yyyy HH:mm");
                    }
                    return new AnalizItemViewModel
                    {
                        MahalAd = x.mahal.Ad ?? "-",
                        MeskenAd = x.mesken.Ad ?? "-",
                        OdaAd = x.oda.Ad ?? "-",
                        Ad = x.imalat.Ad ?? "-",
                        TaseronAdi = x.imalat.TaseronAdi,
                        Durum = x.imalat.Durum ?? "YAPILMADI",
                        Not = x.imalat.Not ?? "",
                        GuncelleyenKisi = guncelleyen,
                        GuncellemeTarihi = tarihStr
                    };
                }).ToList();

                AnalizList.ItemsSource = _displayList;
                TxtTotalCount.Text = $"Toplam Kayıt: {_displayList.Count}";
            }
            catch (Exception ex)
            {
                // Any load, cast or join error ends here. The finally block still stops the
                // loading ring.
                await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            }
            finally
            {
                LoadingRing.IsActive = false;
            }
        }

        private async void OnExportPdf(object sender, RoutedEventArgs e)
        {
            // Without rows from a previous Apply, the click does nothing: no picker and no
            // message.
            if (_displayList == null || _displayList.Count == 0) return;

            var savePicker = new Windows.Storage.Pickers.FileSavePicker
            {
                SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary
            };
            savePicker.FileTypeChoices.Add("PDF Dosyası", new List<string>() { ".pdf" });
            // The yyyyMMdd_HHmm pattern gives an 8-digit date and a 4-digit time, so repeated
            // exports in the same minute suggest the same name.
            savePicker.SuggestedFileName = $"Santiye_Rapor_{DateTime.Now:yyyyMMdd_HHmm}";

            // In a desktop WinUI app the picker must be tied to a window handle before
            // PickSaveFileAsync can show.
            IntPtr hwnd = WindowNative.GetWindowHandle(App.MainWindowInstance);
            InitializeWithWindow.Initialize(savePicker, hwnd);

            // Null when the user cancels, in which case nothing is generated.
            StorageFile? file = await savePicker.PickSaveFileAsync();
            if (file != null)
            {
                // Document.Create only describes the layout. Rendering and any layout errors
                // happen at GeneratePdf below, inside the try.
                var doc = Document.Create(container =>
                {
                    container.Page(page =>
                    {
                        // Landscape A4 gives the nine columns more width.
                        page.Size(PageSizes.A4.Landscape());
                        page.Margin(1, Unit.Centimetre);
                        page.PageColor(Colors.White);
                        page.DefaultTextStyle(x => x.FontSize(10).FontFamily("Arial"));

                        page.Header()
                            .Row(row =>
                            {
                                row.RelativeItem().Column(col =>
                                {
                                    col.Item().Text(AppServices.Project.CurrentProjectName ?? "Şantiye Raporu").FontSize(20).SemiBold().FontColor("#F97316");
                                    col.Item().Text($"Rapor Tarihi: {DateTime.Now:dd.MM.yyyy HH:mm}").FontSize(10).FontColor("#888888");
                                });
                                // The record count sits in a fixed 100-point box at the right, and
                                // the title column takes the remaining width.
                                row.ConstantItem(100).AlignRight().Text($"{_displayList.Count} Kayıt").FontSize(12).SemiBold();
                            });

                        page.Content().PaddingVertical(10).Table(table =>
                        {
                            // Widths are relative. They sum to 12.7, so İmalat and Not each get
                            // 2/12.7, about 16% of the width. The table fills cells left to right,
                            // so each header and each data row must add exactly nine cells in this
                            // order, or later cells shift into the wrong columns.
                            table.ColumnsDefinition(columns =>
                            {
                                columns.RelativeColumn(1f); // Mahal
                                columns.RelativeColumn(1f); // Mesken
                                columns.RelativeColumn(1f); // Oda
                                columns.RelativeColumn(1.5f); // Taseron
                                columns.RelativeColumn(2f); // Imalat
                                columns.RelativeColumn(2f); // Not
                                columns.RelativeColumn(1f); // Durum
                                columns.RelativeColumn(1.2f); // Tarih
                                columns.RelativeColumn(1f); // Guncelleyen Kisi
                            });

                            table.Header(header =>
                            {
                                header.Cell().Element(CellStyle).Text("Mahal");
                                header.Cell().Element(CellStyle).Text("Mesken");
                                header.Cell().Element(CellStyle).Text("Oda");
                                header.Cell().Element(CellStyle).Text("Taşeron");
                                header.Cell().Element(CellStyle).Text("İmalat");
                                header.Cell().Element(CellStyle).Text("Not");
                                header.Cell().Element(CellStyle).Text("Durum");
                                header.Cell().Element(CellStyle).Text("Tarih");
                                header.Cell().Element(CellStyle).Text("Güncelleyen");

                                // A local static helper shared by the nine header cells: grey
                                // background, bottom border and semi-bold text.
                                static IContainer CellStyle(IContainer container) => container.Background("#F3F4F6").BorderBottom(1).BorderColor("#D1D5DB").Padding(3).DefaultTextStyle(x => x.SemiBold().FontColor("#000000"));
                            });

                            foreach (var r in _displayList)
                            {
                                // Declared inside the loop, but as a static local function it
                                // captures nothing and applies the same border, padding and
                                // alignment to every data cell.
                                static IContainer BlockStyle(IContainer container) =>
                                    container.BorderBottom(1).BorderColor("#E0E0E0").Padding(5).AlignLeft().AlignMiddle();

                                table.Cell().Element(BlockStyle).Text(r.MahalAd);
                                table.Cell().Element(BlockStyle).Text(r.MeskenAd);
                                table.Cell().Element(BlockStyle).Text(r.OdaAd);
                                table.Cell().Element(BlockStyle).Text(r.TaseronAdi);
                                table.Cell().Element(BlockStyle).Text(r.Ad).SemiBold();
                                table.Cell().Element(BlockStyle).Text(r.Not).Italic().FontColor("#555555");
                                
                                // YAPILDI is green and YAPILIYOR orange. Every other value,
                                // including the "YAPILMADI" fallback, is red. The Excel export
                                // repeats this mapping, so the two must change together.
                                string color = r.Durum == "YAPILDI" ? "#10B981" : (r.Durum == "YAPILIYOR" ? "#F97316" : "#EF4444");
                                table.Cell().Element(BlockStyle).Text(r.Durum).FontColor(color).SemiBold();
                                
                                table.Cell().Element(BlockStyle).Text(r.GuncellemeTarihi);
                                table.Cell().Element(BlockStyle).Text(r.GuncelleyenKisi);
                            }
                        });

                        // The footer prints "current / total" page numbers on every page.
                        page.Footer().AlignCenter().Text(x => { x.CurrentPageNumber(); x.Span(" / "); x.TotalPages(); });
                    });
                });

                // The PDF is written straight to file.Path and then opened with the default
                // handler for .pdf. Writing fails when the file is open in another program.
                try
                {
                    doc.GeneratePdf(file.Path);
                    await Windows.System.Launcher.LaunchFileAsync(file, new Windows.System.LauncherOptions { DisplayApplicationPicker = false });
                }
                catch (Exception ex)
                {
                    await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
            }
        }

        /// <summary>
        /// Writes the rows as an HTML table that uses the Office namespaces and saves it with an
        /// .xls extension, so spreadsheet programs can open it. Unlike the PDF export, the file is
        /// not opened after saving.
        /// </summary>
        private async void OnExportExcel(object sender, RoutedEventArgs e)
        {
            if (_displayList == null || _displayList.Count == 0) return;

            var sb = new System.Text.StringBuilder();
            sb.Append("<html xmlns:o='urn:schemas-microsoft-com:office:office' xmlns:x='urn:schemas-microsoft-com:office:excel' xmlns='http://www.w3.org/TR/REC-html40'>");
            // The utf-8 meta tag matches the Utf8 encoding used by WriteTextAsync, so Turkish
            // characters such as ş and ğ are read back correctly.
            sb.Append("<head><meta charset='utf-8'><style>body{font-family:sans-serif;} table{border-collapse:collapse;width:100%;} th{background-color:#F97316;color:white;border:1px solid #ccc;padding:5px; text-align:left; vertical-align:middle;} td{border:1px solid #ccc;padding:5px; text-align:left; vertical-align:middle;}</style></head><body>");
            sb.Append($"<h3>{System.Net.WebUtility.HtmlEncode(AppServices.Project.CurrentProjectName)} - İmalat Raporu</h3>");
            sb.Append("<table><thead><tr><th>Mahal</th><th>Mesken</th><th>Oda</th><th>Taşeron</th><th>İmalat</th><th>Not</th><th>Durum</th><th>Tarih</th><th>Güncelleyen</th></tr></thead><tbody>");

            foreach (var r in _displayList)
            {
                sb.Append("<tr>");
                // Every cell value is HTML-encoded, so a name containing '<' or '&' cannot break
                // the table markup.
                sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(r.MahalAd)}</td>");
                sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(r.MeskenAd)}</td>");
                sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(r.OdaAd)}</td>");
                sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(r.TaseronAdi)}</td>");
                sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(r.Ad)}</td>");
                sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(r.Not)}</td>");
                // The same status-to-colour mapping as the PDF table, applied here as inline CSS
                // on the cell.
                string color = r.Durum == "YAPILDI" ? "#10B981" : (r.Durum == "YAPILIYOR" ? "#F97316" : "#EF4444");
                sb.Append($"<td style='color:{color}; font-weight:bold;'>{System.Net.WebUtility.HtmlEncode(r.Durum)}</td>");
                sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(r.GuncellemeTarihi)}</td>");
                sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(r.GuncelleyenKisi)}</td>");
                sb.Append("</tr>");
            }

            sb.Append("</tbody></table></body></html>");

            var savePicker = new Windows.Storage.Pickers.FileSavePicker
            {
                SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary
            };
            savePicker.FileTypeChoices.Add("Excel Dosyası", new List<string>() { ".xls" });
            savePicker.SuggestedFileName = $"Santiye_Rapor_{DateTime.Now:yyyyMMdd_HHmm}";

            IntPtr hwnd = WindowNative.GetWindowHandle(App.MainWindowInstance);
            WinRT.Interop.InitializeWithWindow.Initialize(savePicker, hwnd);

            // The HTML is built before the picker opens. Cancelling returns null, and the string
            // is discarded without writing anything.
            StorageFile? file = await savePicker.PickSaveFileAsync();
            if (file != null)
            {
                try
                {
                    // Any write error, for example a file held open by another program, is shown
                    // in a dialog instead of escaping the async void handler.
                    await Windows.Storage.FileIO.WriteTextAsync(file, sb.ToString(), Windows.Storage.Streams.UnicodeEncoding.Utf8);
                }
                catch (Exception ex)
                {
                    await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
                }
            }
        }
    }
}
