/*
 * Shows the current project's quantity (metraj) records in a grouped, filterable list and exports
 * them to PDF or to an HTML-based .xls file. LoadDataAsync fetches the records and the taseron
 * list in parallel and maps them into view models in _allMetraj. Every load, filter change, add,
 * edit or delete ends in ApplyFilters, which rebuilds _currentFilteredList and the grouped binding
 * source. Add and edit update the in-memory list from the dialog's result without refetching,
 * while delete calls the service first and then removes the row locally. Both exports take their
 * rows from GetItemsToExport and add totals per unit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.System;
using WinRT.Interop;
using System.Collections.ObjectModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Navigation;
using Valletor.App.Features.ProjectFrontPage;
using Valletor.App.Infrastructure.PocketBase;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using AppServices = Valletor.App.AppServices;

namespace Valletor.App.Features.Metraj;

public sealed partial class MetrajPage : Page
{
    /// <summary>
    /// Full mapped record set for the current project. Filtering never shrinks it; only a reload,
    /// add, edit or delete changes it.
    /// </summary>
    private List<MetrajItemViewModel> _allMetraj = new();
    private List<TaseronRecord> _allTaseronlar = new();
    /// <summary>
    /// Source for the grouped list view. ApplyFilters replaces its Source with a fresh collection
    /// of MetrajGroup on every call.
    /// </summary>
    public CollectionViewSource MetrajGroupSource { get; } = new CollectionViewSource();

    // Export için gerekli olan, o an filtrelenmiş listeyi tutan değişken.
    private List<MetrajItemViewModel> _currentFilteredList = new();

    public MetrajPage()
    {
        InitializeComponent();

        // QuestPDF Lisans ayarı
        QuestPDF.Settings.License = QuestPDF.Infrastructure.LicenseType.Community;

        // Grouping must be on before any Source is set, because ApplyFilters assigns a collection
        // of groups whose inner items are the rows.
        MetrajGroupSource.IsSourceGrouped = true;
        // Not awaited, so the constructor returns while loading continues. Exceptions are caught
        // inside LoadDataAsync, and OnNavigatedTo starts the same load again, so each navigation
        // refetches.
        LoadDataAsync();
    }
    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        LoadDataAsync();
    }

    private async Task LoadDataAsync()
    {
        try
        {
            LoadingRing.IsActive = true;
            EmptyText.Visibility = Visibility.Collapsed;

            var projeId = AppServices.Project.CurrentProjectId ?? "";
            // With no current project there is nothing to load: the ring stops and the empty text shows.
            if (string.IsNullOrEmpty(projeId)) { LoadingRing.IsActive = false; EmptyText.Visibility = Visibility.Visible; return; }

            // Both requests start before either is awaited, so they run concurrently. Task.WhenAll
            // rethrows a failure from either one, which ends up in the catch block below.
            var taskMetraj = AppServices.Metraj.ListByProjeAsync(projeId);
            var taskTaseron = AppServices.Contractors.ListTaseronlarAsync(projeId);

            await Task.WhenAll(taskMetraj, taskTaseron);

            // Reading Result does not block here, because both tasks have completed once WhenAll
            // returns.
            var data = taskMetraj.Result;
            _allTaseronlar = taskTaseron.Result;

            // An empty or whitespace AnaBaslik becomes "Diğer", so every row has a group key. A
            // null AltBaslik or TaseronId becomes "", so sorting and the taseron comparison always
            // get a string.
            _allMetraj = data.Select(m => new MetrajItemViewModel
            {
                Id = m.Id,
                OriginalRecord = m,
                AnaBaslik = string.IsNullOrWhiteSpace(m.AnaBaslik) ? "Diğer" : m.AnaBaslik,
                AltBaslik = m.AltBaslik ?? "",
                ImalatAdi = m.ImalatAdi,
                ImalatYeri = m.ImalatYeri,
                Miktar = m.Miktar,
                Birim = m.Birim,
                TaseronId = m.TaseronId ?? "",
                // Taseron adı expand'den gelir
                TaseronAdi = m.Expand?.Taseron?.FirmaAdi ?? "-",
                HakedisId = m.HakedisId
            }).ToList();

            // The combo items are TaseronRecord objects, and ApplyFilters matches them against
            // rows by Id.
            CmbTaseron.ItemsSource = _allTaseronlar;

            ApplyFilters();

            LoadingRing.IsActive = false;
        }
        catch (Exception ex)
        {
            LoadingRing.IsActive = false;
            // The exception message replaces the empty-state text and is shown in place of the
            // list.
            EmptyText.Text = "Hata oluştu: " + ex.Message;
            EmptyText.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Shared handler for the search box and the taseron combo. Typing sender and args as object
    /// lets one method serve both event signatures.
    /// </summary>
    private void OnFilterChanged(object sender, object e) => ApplyFilters();

    private void OnClearFilters(object sender, RoutedEventArgs e)
    {
        // Clearing the controls can raise their own change events. The explicit ApplyFilters call
        // rebuilds the list in any case.
        TxtSearch.Text = "";
        CmbTaseron.SelectedItem = null;
        ApplyFilters();
    }

    private void ApplyFilters()
    {
        IEnumerable<MetrajItemViewModel> filtered = _allMetraj;

        // Case-insensitive substring search: the query and each field are lowercased before
        // comparing. For example, "Beton" matches an ImalatAdi of "C30 beton dökümü". A match in
        // any of the four fields keeps the row, and a null field counts as no match.
        string search = TxtSearch.Text?.ToLower() ?? "";
        if (!string.IsNullOrEmpty(search))
        {
            filtered = filtered.Where(x =>
                (x.ImalatAdi?.ToLower().Contains(search) ?? false) ||
                (x.AnaBaslik?.ToLower().Contains(search) ?? false) ||
                (x.AltBaslik?.ToLower().Contains(search) ?? false) ||
                (x.ImalatYeri?.ToLower().Contains(search) ?? false)
            );
        }

        // The taseron filter narrows the search result further, so both filters apply together.
        // With no selection there is no taseron filter; rows without a taseron have TaseronId ""
        // and never match a selected taseron.
        if (CmbTaseron.SelectedItem is TaseronRecord selectedTas)
        {
            filtered = filtered.Where(x => x.TaseronId == selectedTas.Id);
        }

        // Materialized once, so the count, the grouping and later exports all use the same
        // snapshot.
        _currentFilteredList = filtered.ToList();

        // Groups are ordered by their AnaBaslik key, and rows inside each group by AltBaslik, then
        // ImalatAdi. For example, keys "Kaba İnşaat" and "Diğer" put the "Diğer" group first.
        var groups = _currentFilteredList
            .GroupBy(x => x.AnaBaslik)
            .OrderBy(g => g.Key)
            .Select(g => new MetrajGroup(g.Key, g.OrderBy(i => i.AltBaslik).ThenBy(i => i.ImalatAdi)))
            .ToList();

        // A new ObservableCollection is assigned on each call instead of editing the old one, so
        // the view rebinds to the new grouping as a whole.
        MetrajGroupSource.Source = new ObservableCollection<MetrajGroup>(groups);

        TxtTotalCount.Text = _currentFilteredList.Count.ToString();

        // The empty text appears whenever the filters leave zero rows, even when the project
        // itself has records.
        EmptyText.Visibility = _currentFilteredList.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
    }

    private async void OnNewMetraj(object sender, RoutedEventArgs e)
    {
        // A null argument opens the dialog for a new record. ResultRecord is read only when the
        // user confirms with the primary button and the result is not null.
        var dialog = new MetrajEkleDialog(null) { XamlRoot = this.XamlRoot };
        if (await dialog.ShowAsync() == ContentDialogResult.Primary && dialog.ResultRecord is not null)
        {
            var rec = dialog.ResultRecord;
            // The row is added locally without refetching, using the same defaults for AnaBaslik,
            // AltBaslik and TaseronId as LoadDataAsync.
            _allMetraj.Add(new MetrajItemViewModel
            {
                Id = rec.Id,
                OriginalRecord = rec,
                AnaBaslik = string.IsNullOrWhiteSpace(rec.AnaBaslik) ? "Diğer" : rec.AnaBaslik,
                AltBaslik = rec.AltBaslik ?? "",
                ImalatAdi = rec.ImalatAdi,
                ImalatYeri = rec.ImalatYeri,
                Miktar = rec.Miktar,
                Birim = rec.Birim,
                TaseronId = rec.TaseronId ?? "",
                TaseronAdi = rec.Expand?.Taseron?.FirmaAdi ?? "-"
            });
            // Re-filtering means the new row appears only if it passes the current search and
            // taseron filter.
            ApplyFilters();
        }
    }

    private async void OnEditItem(object sender, RoutedEventArgs e)
    {
        // The row's button carries the view model as its DataContext. Clicks from any other sender
        // are ignored.
        if (sender is Button btn && btn.DataContext is MetrajItemViewModel item)
        {
            var dialog = new MetrajEkleDialog(item.OriginalRecord) { XamlRoot = this.XamlRoot };
            if (await dialog.ShowAsync() == ContentDialogResult.Primary && dialog.ResultRecord is not null)
            {
                var updatedRec = dialog.ResultRecord;

                // The row is found again by Id and updated in place. If it is no longer in
                // _allMetraj, nothing is changed, but the list is still refreshed.
                var existing = _allMetraj.FirstOrDefault(x => x.Id == updatedRec.Id);
                if (existing != null)
                {
                    existing.OriginalRecord = updatedRec;
                    existing.AnaBaslik = string.IsNullOrWhiteSpace(updatedRec.AnaBaslik) ? "Diğer" : updatedRec.AnaBaslik;
                    existing.AltBaslik = updatedRec.AltBaslik ?? "";
                    existing.ImalatAdi = updatedRec.ImalatAdi;
                    existing.ImalatYeri = updatedRec.ImalatYeri;
                    existing.Miktar = updatedRec.Miktar;
                    existing.Birim = updatedRec.Birim;
                    existing.TaseronId = updatedRec.TaseronId ?? "";
                    // The name is resolved in order: the expanded taseron name if present, else
                    // "-" when the record has no taseron, else the previous name is kept. For
                    // example, an edit that returns no expand data but still has a TaseronId keeps
                    // the old name.
                    existing.TaseronAdi = updatedRec.Expand?.Taseron?.FirmaAdi
                                   ?? (string.IsNullOrEmpty(updatedRec.TaseronId) ? "-" : existing.TaseronAdi);
                }
                ApplyFilters();
            }
        }
    }

    private async void OnDeleteItem(object sender, RoutedEventArgs e)
    {
        // The message is built before the type check, so a sender without a MetrajItemViewModel
        // gives empty quotes. Close is the default button, so pressing Enter cancels.
        var dialog = new ContentDialog
        {
            Title = "Metrajı Sil?",
            Content = $"'{((sender as Button)?.DataContext is MetrajItemViewModel item ? item.ImalatAdi : "")}' kaydını silmek istediğinize emin misiniz?",
            PrimaryButtonText = "Sil",
            CloseButtonText = "Vazgeç",
            DefaultButton = ContentDialogButton.Close,
            XamlRoot = this.XamlRoot
        };

        // The type check is evaluated first, so the dialog is shown only when the sender carries a
        // row.
        if ((sender as Button)?.DataContext is MetrajItemViewModel itemToRemove && await dialog.ShowAsync() == ContentDialogResult.Primary)
        {
            try
            {
                LoadingRing.IsActive = true;
                // The server delete runs first. Local removal happens only if it did not throw, so
                // a failed delete leaves the row visible and shows the error dialog instead.
                await AppServices.Metraj.DeleteAsync(itemToRemove.Id);

                var removeTarget = _allMetraj.FirstOrDefault(x => x.Id == itemToRemove.Id);
                if (removeTarget != null) _allMetraj.Remove(removeTarget);

                ApplyFilters();
            }
            catch (Exception ex)
            {
                var err = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot };
                await err.ShowAsync();
            }
            finally
            {
                // Runs on both the success and the error path, so the ring always stops after the
                // attempt.
                LoadingRing.IsActive = false;
            }
        }
    }

    private List<MetrajItemViewModel> GetItemsToExport()
    {
        // Selected rows take precedence over the filter. Both export methods sort the rows again,
        // so selection order does not reach the report rows.
        if (MetrajList.SelectedItems.Count > 0)
        {
            return MetrajList.SelectedItems.Cast<MetrajItemViewModel>().ToList();
        }
        // Returns the page's own filtered list instance rather than a new list.
        return _currentFilteredList;
    }

    private async void OnExportPdf(object sender, RoutedEventArgs e)
    {
        try
        {
            var itemsToExport = GetItemsToExport();
            // An empty export returns silently, without opening a file picker.
            if (!itemsToExport.Any()) return;

            // Totals are kept per unit, because quantities in different units cannot be added. For
            // example, 10 m² + 5 m² and 3 m³ give two totals: 15 m² and 3 m³, listed in the order
            // each unit first appears.
            var unitSummaries = itemsToExport
                .GroupBy(x => x.Birim)
                .Select(g => new { Birim = g.Key, Toplam = g.Sum(x => x.Miktar) })
                .ToList();

            var sortedData = itemsToExport
                .OrderBy(x => x.AnaBaslik)
                .ThenBy(x => x.AltBaslik)
                .ThenBy(x => x.ImalatAdi)
                .ToList();

            var picker = new FileSavePicker
            {
                SuggestedStartLocation = PickerLocationId.DocumentsLibrary
            };
            picker.FileTypeChoices.Add("PDF Dosyası", new List<string>() { ".pdf" });
            // The suggested name carries a timestamp in year-month-day, underscore, hour-minute
            // form, so repeated exports do not collide by default.
            picker.SuggestedFileName = $"Metraj_Raporu_{DateTime.Now:yyyyMMdd_HHmm}";

            // A WinUI desktop picker needs an owner window handle. Without the
            // InitializeWithWindow call, PickSaveFileAsync fails.
            var hwnd = WindowNative.GetWindowHandle(App.MainWindowInstance!);
            InitializeWithWindow.Initialize(picker, hwnd);

            // The result is null when the user cancels, and then nothing is generated or written.
            var file = await picker.PickSaveFileAsync();
            if (file != null)
            {
                var document = Document.Create(container =>
                {
                    container.Page(page =>
                    {
                        page.Size(PageSizes.A4.Landscape());
                        page.Margin(1, Unit.Centimetre);
                        page.PageColor(Colors.White);
                        page.DefaultTextStyle(x => x.FontSize(9).FontFamily("Arial"));

                        page.Header().Row(row =>
                        {
                            row.RelativeItem().Column(col =>
                            {
                                // Falls back to "Metraj Raporu" when there is no current project
                                // name.
                                col.Item().Text(AppServices.Project.CurrentProjectName ?? "Metraj Raporu")
                                   .FontSize(20).SemiBold().FontColor("#F97316");
                                col.Item().Text($"Rapor Tarihi: {DateTime.Now:dd.MM.yyyy HH:mm}").FontSize(10).FontColor("#888888");
                            });
                            row.ConstantItem(150).AlignRight().Column(col =>
                            {
                                col.Item().Text($"{itemsToExport.Count} Kalem").SemiBold().FontSize(12).AlignRight();
                                // The "(Seçili Kayıtlar)" label follows the same selection check
                                // as GetItemsToExport, so it appears exactly when selected rows
                                // were exported.
                                if (MetrajList.SelectedItems.Count > 0)
                                    col.Item().Text("(Seçili Kayıtlar)").FontSize(10).FontColor("#F97316").AlignRight();
                            });
                        });

                        page.Content().PaddingVertical(10).Table(table =>
                        {
                            // Six relative columns match the six header cells below. Widths are
                            // proportional, so İmalat Adı gets 2 of the 8.1 total parts.
                            table.ColumnsDefinition(columns =>
                            {
                                columns.RelativeColumn(1.2f); 
                                columns.RelativeColumn(1.2f); 
                                columns.RelativeColumn(1.5f); 
                                columns.RelativeColumn(2);    
                                columns.RelativeColumn(1.2f); 
                                columns.RelativeColumn(1);    
                            });

                            table.Header(header =>
                            {
                                header.Cell().Element(HeaderStyle).Text("Ana Başlık");
                                header.Cell().Element(HeaderStyle).Text("Alt Başlık");
                                header.Cell().Element(HeaderStyle).Text("Taşeron");
                                header.Cell().Element(HeaderStyle).Text("İmalat Adı");
                                header.Cell().Element(HeaderStyle).Text("Mahal/Yer");
                                header.Cell().Element(HeaderStyle).Text("Miktar");
                            });

                            // Each item fills exactly six cells in column order, which keeps the
                            // table rows aligned with the column definitions.
                            foreach (var item in sortedData)
                            {
                                table.Cell().Element(CellStyle).Text(item.AnaBaslik).SemiBold();
                                table.Cell().Element(CellStyle).Text(item.AltBaslik);
                                table.Cell().Element(CellStyle).Text(item.TaseronAdi).Italic().FontColor("#444444");
                                table.Cell().Element(CellStyle).Text(item.ImalatAdi).SemiBold();
                                table.Cell().Element(CellStyle).Text(item.ImalatYeri);
                                // Quantity and unit share one cell as two auto-width spans, so the
                                // unit sits right after the number.
                                table.Cell().Element(CellStyle).Row(r =>
                                {
                                    r.AutoItem().Text($"{item.Miktar} ").SemiBold();
                                    r.AutoItem().Text(item.Birim).FontColor("#666666");
                                });
                            }

                            // The label spans the first five columns, so the per-unit totals land
                            // in the Miktar column, one line per unit.
                            table.Cell().ColumnSpan(5).Element(FooterStyle).Text("GENEL TOPLAM").AlignRight();
                            table.Cell().Element(FooterStyle).Column(col =>
                            {
                                foreach (var summary in unitSummaries)
                                {
                                    col.Item().Row(r =>
                                    {
                                        // The N2 format gives two decimals with current-culture
                                        // separators, e.g. 15 becomes 15.00 or 15,00.
                                        r.AutoItem().Text($"{summary.Toplam:N2} ").SemiBold();
                                        r.AutoItem().Text(summary.Birim).FontSize(9).FontColor("#666666");
                                    });
                                }
                            });
                        });

                        // Prints "current / total" page numbers on every page.
                        page.Footer().AlignCenter().Text(text =>
                        {
                            text.CurrentPageNumber();
                            text.Span(" / ");
                            text.TotalPages();
                        });
                    });
                });

                // The PDF is written directly to the chosen path and then opened with the default
                // viewer for the file.
                document.GeneratePdf(file.Path);
                await Launcher.LaunchFileAsync(file);
            }
        }
        catch (Exception ex)
        {
            var err = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot };
            await err.ShowAsync();
        }
    }

    /// <summary>
    /// Shared by all six header cells, giving them a shaded background, a bottom border and
    /// semibold text.
    /// </summary>
    private static IContainer HeaderStyle(IContainer container) =>
        container.Background("#F3F4F6").BorderBottom(1).BorderColor("#D1D5DB").Padding(5)
                 .DefaultTextStyle(x => x.SemiBold());

    private static IContainer CellStyle(IContainer container) =>
        container.BorderBottom(1).BorderColor("#E5E7EB").Padding(5);

    private static IContainer FooterStyle(IContainer container) =>

        container.Background("#E5E7EB").BorderTop(2).BorderColor("#9CA3AF").Padding(5)
                 .DefaultTextStyle(x => x.SemiBold().FontSize(10));

    private async void OnExportExcel(object sender, RoutedEventArgs e)
    {
        try
        {
            var itemsToExport = GetItemsToExport();
            if (!itemsToExport.Any()) return;

            var unitSummaries = itemsToExport
                .GroupBy(x => x.Birim)
                .Select(g => new { Birim = g.Key, Toplam = g.Sum(x => x.Miktar) })
                .ToList();
            // Joins the per-unit totals into one string, e.g. "15.00 m² + 3.00 m³"; the decimal
            // separator follows the current culture.
            var footerSummaryText = string.Join(" + ", unitSummaries.Select(x => $"{x.Toplam:N2} {x.Birim}"));

            StringBuilder html = new StringBuilder();
            // The Office namespaces on an HTML document let Excel open it as a spreadsheet when it
            // is saved with an .xls extension.
            html.Append("<html xmlns:o='urn:schemas-microsoft-com:office:office' xmlns:x='urn:schemas-microsoft-com:office:excel' xmlns='http://www.w3.org/TR/REC-html40'>");
            html.Append("<head><meta charset='utf-8'><style>body{font-family:sans-serif;} table{border-collapse:collapse;width:100%;} th{background-color:#F97316;color:white;border:1px solid #ccc;padding:5px;text-align:left;} td{border:1px solid #ccc;padding:5px;vertical-align:middle;} .footer{font-weight:bold; background-color:#E5E7EB;}</style></head><body>");
            // The project name and the text fields below are HTML-encoded, so characters such as <
            // or & do not break the markup.
            html.Append($"<h3>{System.Net.WebUtility.HtmlEncode(AppServices.Project.CurrentProjectName)} - Metraj Listesi</h3>");
            if (MetrajList.SelectedItems.Count > 0) html.Append("<p>(Sadece seçili kayıtlar dışa aktarıldı)</p>");

            html.Append("<table><thead><tr><th>Ana Başlık</th><th>Alt Başlık</th><th>Taşeron</th><th>İmalat Adı</th><th>Mahal/Yer</th><th>Miktar</th><th>Birim</th></tr></thead><tbody>");

            // Rows are sorted by AnaBaslik, then AltBaslik only. Within the same AltBaslik, rows
            // keep the order of the export list.
            foreach (var item in itemsToExport.OrderBy(x => x.AnaBaslik).ThenBy(x => x.AltBaslik))
            {
                html.Append("<tr>");
                html.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.AnaBaslik)}</td>");
                html.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.AltBaslik)}</td>");
                html.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.TaseronAdi)}</td>");
                html.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.ImalatAdi)}</td>");
                html.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.ImalatYeri)}</td>");
                // Miktar is written as a number without encoding, and mso-number-format asks Excel
                // to treat the cell as numeric.
                html.Append($"<td style='mso-number-format:Standard;'>{item.Miktar}</td>");
                html.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.Birim)}</td>");
                html.Append("</tr>");
            }

            html.Append("<tr class='footer'>");
            // This table has seven columns: the label spans the first five, and the joined totals
            // span Miktar and Birim.
            html.Append("<td colspan='5' style='text-align:right;'>GENEL TOPLAM</td>");
            html.Append($"<td colspan='2' style='text-align:left;'>{System.Net.WebUtility.HtmlEncode(footerSummaryText)}</td>");
            html.Append("</tr>");

            html.Append("</tbody></table></body></html>");

            FileSavePicker picker = new FileSavePicker { SuggestedStartLocation = PickerLocationId.DocumentsLibrary };
            picker.FileTypeChoices.Add("Excel Dosyası", new[] { ".xls" });
            picker.SuggestedFileName = $"Metraj_Listesi_{DateTime.Now:yyyyMMdd_HHmm}";
            var hwnd = WindowNative.GetWindowHandle(App.MainWindowInstance!);
            InitializeWithWindow.Initialize(picker, hwnd);
            StorageFile file = await picker.PickSaveFileAsync();
            if (file != null)
            {
                // Written as UTF-8 to match the meta charset in the head, so Turkish characters
                // open correctly. Unlike the PDF export, the file is not opened afterwards.
                await FileIO.WriteTextAsync(file, html.ToString(), Windows.Storage.Streams.UnicodeEncoding.Utf8);
            }
        }
        catch (Exception ex)
        {
            var err = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot };
            await err.ShowAsync();
        }
    }
}
