/*
 * Loads the current project's records and shows them grouped by their display date. The page lets
 * the user add a record, view a record's attached receipt, delete a record, and export the loaded
 * records as an .xls-named HTML table or as a PDF. Navigation to the page, a successful create and
 * a successful delete all go through LoadData, which sets GroupedList.ItemsSource. GetAllItems
 * reads that same grouped list back, so both exports cover what is on screen. The add dialog is
 * built in code: it loads subcontractors first, then loads the machine agreements of the chosen
 * subcontractor, and prices the entered hours and minutes with that agreement's unit price.
 * IsMakinaGroup holds one date group with computed totals, and DurationConverter turns decimal
 * hours back into hours and minutes for display.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Media.Imaging;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Converters;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace Valletor.App.Features.IsMakina;

public sealed partial class IsMakinaPage : Page
{
    public IsMakinaPage()
    {
        // Must run first, because the named elements that LoadData and the handlers use, such as
        // LoadingRing and GroupedList, are created by it.
        this.InitializeComponent();

        // QuestPDF Community Lisansı
        QuestPDF.Settings.License = QuestPDF.Infrastructure.LicenseType.Community;

        // Each converter is added only when its key is missing, so a resource already registered
        // under the same key is kept instead of being added a second time.
        if (!Resources.ContainsKey("DurationConverter")) Resources.Add("DurationConverter", new DurationConverter());
        if (!Resources.ContainsKey("CurrencyConverter")) Resources.Add("CurrencyConverter", new CurrencyConverter());
    }

    /// <summary>
    /// The override forces async void here; it runs on every navigation to the page, so returning
    /// to the page always shows a freshly loaded list.
    /// </summary>
    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        await LoadData();
    }

    private async System.Threading.Tasks.Task LoadData()
    {
        try
        {
            // The ring is switched on before the project check, so the finally block stops it on
            // every path, the early return below included.
            LoadingRing.IsActive = true;
            var projectId = AppServices.Project.CurrentProjectId;
            // With no current project, GroupedList keeps whatever it showed before; finally still
            // stops the ring.
            if (string.IsNullOrEmpty(projectId)) return;

            // Records are grouped by their display date text, so two dates that render the same
            // fall into one group; GroupBy keeps groups in the order of their first record and
            // keeps records in the order the service returned them.
            var items = await AppServices.IsMakina.ListByProjectAsync(projectId);

            // Gruplama: ItemsControl üzerinde hiyerarşik veri
            var grouped = items.GroupBy(x => x.TarihDisplay)
                               .Select(g => new IsMakinaGroup(g.Key, g.ToList()))
                               .ToList();

            // GetAllItems only recognises a List<IsMakinaGroup> here; any other collection type
            // would make both exports find no items.
            GroupedList.ItemsSource = grouped;
        }
        catch (Exception ex)
        {
            // Failures from the list call or the grouping end up in this modal dialog, and finally
            // still stops the ring afterwards.
            var d = new ContentDialog { Title = "Yükleme Hatası", Content = ex.Message, CloseButtonText = "OK", XamlRoot = XamlRoot };
            await d.ShowAsync();
        }
        finally
        {
            LoadingRing.IsActive = false;
        }
    }

    private async void OnAddClicked(object sender, RoutedEventArgs e)
    {
        // The picker starts on today's date; its value is checked for null again after the dialog
        // closes, because the user can clear it.
        var dateInput = new CalendarDatePicker { Header = "Çalışma Tarihi", Date = DateTime.Today, HorizontalAlignment = HorizontalAlignment.Stretch };

        var cmbTaseron = new ComboBox
        {
            Header = "Taşeron Seçimi",
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DisplayMemberPath = "FirmaAdi",
            PlaceholderText = "Önce taşeron seçiniz..."
        };

        // Starts disabled and only becomes usable once the SelectionChanged handler below has
        // loaded agreements for a chosen subcontractor.
        var cmbMakina = new ComboBox
        {
            Header = "Makina/Araç Seçimi",
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DisplayMemberPath = "IsKonusu",
            PlaceholderText = "Makina seçiniz...",
            IsEnabled = false
        };

        try
        {
            // Without the subcontractor list no record can be saved from this dialog, so a
            // failure is shown and the dialog is not opened.
            var taseronlar = await AppServices.Contractors.ListTaseronlarAsync(AppServices.Project.CurrentProjectId);
            // The records are bound directly, so DisplayMemberPath shows FirmaAdi while
            // SelectedItem stays the whole TaseronRecord that the save step needs.
            cmbTaseron.ItemsSource = taseronlar;
        }
        catch (Exception ex)
        {
            var d = new ContentDialog { Title = "Yükleme Hatası", Content = ex.Message, CloseButtonText = "OK", XamlRoot = XamlRoot };
            await d.ShowAsync();
            return;
        }

        // Saat / Dakika kutucukları
        var numHours = new NumberBox { Header = "Saat", Value = 0, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline, Minimum = 0, Maximum = 24 };
        // Hours are capped at 24 and minutes at 59, so the largest entry is 24 h 59 min, which
        // becomes about 24.98 decimal hours at save time.
        var numMins = new NumberBox { Header = "Dakika", Value = 0, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline, Minimum = 0, Maximum = 59 };


        var txtAciklama = new TextBox { Header = "Açıklama / Çalışma Yeri", PlaceholderText = "Örn: Temel kazısı", Height = 60, TextWrapping = TextWrapping.Wrap };

        // Captured by the file button's handler and read after the dialog closes; it stays null
        // when no receipt is chosen, and CreateAsync then receives null.
        StorageFile? selectedFile = null;
        var btnFile = new Button { Content = "Fiş Yükle", HorizontalAlignment = HorizontalAlignment.Stretch };

        // Clears and disables the machine list before loading, so an agreement from the previously
        // chosen subcontractor can never stay selected. If the load fails, the list stays empty
        // and disabled, the error shows under it (the dialog is open, so no second dialog), and
        // saving is then blocked by the check after the dialog. A load that finishes after the
        // user has chosen another subcontractor is dropped.
        cmbTaseron.SelectionChanged += async (s, args) =>
        {
            cmbMakina.ItemsSource = null;
            cmbMakina.IsEnabled = false;
            cmbMakina.Description = null;
            
            if (cmbTaseron.SelectedItem is TaseronRecord taseron)
            {
                try 
                {
                    var anlasmalar = await AppServices.IsMakina.ListAgreementsByTaseronAsync(taseron.Id);
                    if (cmbTaseron.SelectedItem != taseron) return;
                    cmbMakina.ItemsSource = anlasmalar;
                    cmbMakina.IsEnabled = true;
                } 
                catch (Exception ex)
                {
                    if (cmbTaseron.SelectedItem == taseron) cmbMakina.Description = "Anlaşmalar yüklenemedi: " + ex.Message;
                }
            }
        };

        btnFile.Click += async (s, args) =>
        {
            var picker = new FileOpenPicker();
            // A picker in a desktop WinUI app has no window of its own, so it must be tied to the
            // main window's handle before it is shown.
            InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(App.MainWindowInstance));
            picker.ViewMode = PickerViewMode.Thumbnail;
            picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            // Only these three extensions can be picked; OnFileClicked later checks for a .pdf
            // ending only, so every other file is shown as an image.
            picker.FileTypeFilter.Add(".jpg");
            picker.FileTypeFilter.Add(".png");
            picker.FileTypeFilter.Add(".pdf");

            var file = await picker.PickSingleFileAsync();
            // Cancelling returns null and keeps the earlier choice and button text; picking again
            // replaces the file.
            if (file != null)
            {
                selectedFile = file;
                btnFile.Content = "Seçildi: " + file.Name;
            }
        };

        // Hours and minutes sit side by side in fixed 140-wide grids, and the dialog wraps this
        // panel in a ScrollViewer so the lower fields stay reachable in short windows.
        var panel = new StackPanel
        {
            Spacing = 12,
            Width = 400,
            Children = {
                dateInput,
                cmbTaseron,
                cmbMakina,
                new StackPanel { Orientation = Orientation.Horizontal, Spacing = 12, Children = { new Grid{Width=140, Children={numHours}}, new Grid{Width=140, Children={numMins}} } },
                txtAciklama,
                btnFile
            }
        };

        var dialog = new ContentDialog
        {
            Title = "Yeni Makina Çalışması",
            Content = new ScrollViewer { Content = panel },
            PrimaryButtonText = "Kaydet",
            CloseButtonText = "İptal",
            XamlRoot = XamlRoot
        };

        // Only the primary button saves; closing the dialog or pressing the close button discards
        // all input, including a picked file.
        if (await dialog.ShowAsync() == ContentDialogResult.Primary)
        {
            // When the date, subcontractor or agreement is missing, this returns silently with no
            // record and no message; it is also how a failed agreement load blocks saving.
            if (dateInput.Date == null || cmbTaseron.SelectedItem is not TaseronRecord taseron || cmbMakina.SelectedItem is not TaseronAnlasmaRecord anlasma) return;

            double hours = numHours.Value;
            double mins = numMins.Value;
            // Example: 2 hours and 30 minutes give 2 + 30/60 = 2.5 hours.
            double sure = hours + (mins / 60.0);

            double fiyat = anlasma.BirimFiyat ?? 0;
            // With a unit price of 400, 2.5 hours give a total of 1000; an agreement with no price
            // gives 0, and the record is still saved with that total.
            double toplamTutar = sure * fiyat;

            // Both date fields get the same value. The numbers use the invariant culture, so the
            // decimal separator is always a point, as in "2.5", whatever the regional settings
            // are. The description is sent as typed, even when empty.
            var data = new Dictionary<string, string>
            {
                { "proje_id", AppServices.Project.CurrentProjectId ?? "" },
                { "tarih", dateInput.Date.Value.ToString("yyyy-MM-dd HH:mm:ss") },
                { "calisma_tarihi", dateInput.Date.Value.ToString("yyyy-MM-dd HH:mm:ss") },
                { "taseron_id", taseron.Id },
                { "makina_anlasma_id", anlasma.Id },
                { "calisma_suresi", sure.ToString(CultureInfo.InvariantCulture) },
                { "toplam_tutar", toplamTutar.ToString(CultureInfo.InvariantCulture) },
                { "aciklama", txtAciklama.Text }
            };

            try
            {
                // Reloads only after a successful create. A failed save leaves the list unchanged
                // and shows the error.
                await AppServices.IsMakina.CreateAsync(data, selectedFile);
                await LoadData();
            }
            catch (Exception ex)
            {
                var d = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = XamlRoot };
                await d.ShowAsync();
            }
        }
    }

    private async void OnFileClicked(object sender, RoutedEventArgs e)
    {
        // The record arrives through the button's Tag, which the list template supplies; a sender
        // without such a Tag is ignored.
        if (sender is Button btn && btn.Tag is MakinaCalismaRecord calisma)
        {
            string url = AppServices.IsMakina.BuildFileUrl(calisma);
            // An empty URL means there is no attachment to show, so no dialog opens.
            if (string.IsNullOrEmpty(url)) return;

            FrameworkElement content;
            // The choice rests on the URL ending alone, compared case-insensitively so ".PDF" also
            // goes to the web view; every other URL is loaded as a bitmap.
            if (url.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                content = new WebView2 { Source = new Uri(url), MinHeight = 500, MinWidth = 600 };
            }
            else
            {
                // The image is scaled uniformly to at most 600 high and scrolls inside the dialog
                // when it is larger than the visible area.
                content = new ScrollViewer
                {
                    Content = new Image
                    {
                        Source = new BitmapImage(new Uri(url)),
                        Stretch = Stretch.Uniform,
                        MaxHeight = 600
                    }
                };
            }

            // MaxWidth is raised so the 600-wide PDF view fits; the title shows the record's date
            // and machine.
            var d = new ContentDialog
            {
                Title = $"Fiş: {calisma.TarihDisplay} - {calisma.MakinaAdi}",
                Content = content,
                CloseButtonText = "Kapat",
                XamlRoot = XamlRoot,
                MaxWidth = 1000
            };
            await d.ShowAsync();
        }
    }

    private async void OnDeleteClicked(object sender, RoutedEventArgs e)
    {
        if (sender is Button btn && btn.Tag is MakinaCalismaRecord calisma)
        {
            // Nothing is deleted unless the user confirms with the primary button.
            var d = new ContentDialog { Title = "Sil", Content = "Silinsin mi?", PrimaryButtonText = "Evet", CloseButtonText = "Hayır", XamlRoot = XamlRoot };
            if (await d.ShowAsync() == ContentDialogResult.Primary)
            {
                try
                {
                    // The list is reloaded only after a successful delete; on failure the error
                    // dialog opens and the list still shows the record.
                    await AppServices.IsMakina.DeleteAsync(calisma.Id);
                    await LoadData();
                }
                catch (Exception ex)
                {
                    var err = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = XamlRoot };
                    await err.ShowAsync();
                }
            }
        }
    }

    private List<MakinaCalismaRecord> GetAllItems()
    {
        // Flattens the groups back into one list in display order. Before the first successful
        // load, or when ItemsSource holds anything else, the result is empty and both exports
        // return without doing anything.
        if (GroupedList.ItemsSource is List<IsMakinaGroup> groups) return groups.SelectMany(g => g.Items).ToList();
        return new List<MakinaCalismaRecord>();
    }

    // ════════════════════════════════════════════════════════════════
    //  EXPORT EXCEL (Renk ve Formatlama HTML ile)
    // ════════════════════════════════════════════════════════════════
    private async void OnExportExcel(object sender, RoutedEventArgs e)
    {
        try
        {
            var items = GetAllItems();
            // An empty list exits before the save picker opens, so no empty report is written.
            if (!items.Any()) return;

            var htmlBuilder = new System.Text.StringBuilder();
            // The content is HTML with the Office namespaces declared; saved under the .xls name
            // chosen below, Excel opens it as a sheet and keeps the styling.
            htmlBuilder.Append("<html xmlns:o='urn:schemas-microsoft-com:office:office' xmlns:x='urn:schemas-microsoft-com:office:excel' xmlns='http://www.w3.org/TR/REC-html40'>");
            htmlBuilder.Append("<head><meta charset='utf-8'><style>body{font-family:sans-serif;} table{border-collapse:collapse;width:100%;} th{background-color:#F97316;color:white;border:1px solid #ccc;padding:5px;text-align:left;} td{border:1px solid #ccc;padding:5px;vertical-align:middle;} .footer{font-weight:bold; background-color:#E5E7EB;}</style></head><body>");

            // The project name and the free-text columns are HTML-encoded, so characters such as <
            // or & appear as text instead of being read as markup.
            htmlBuilder.Append($"<h3>{System.Net.WebUtility.HtmlEncode(AppServices.Project.CurrentProjectName)} - İş Makinası Raporu</h3>");
            htmlBuilder.Append("<table><thead><tr><th>Tarih</th><th>Taşeron</th><th>Makina/Araç</th><th>Açıklama</th><th>Süre (Saat)</th><th>Tutar (TL)</th></tr></thead><tbody>");

            foreach (var item in items)
            {
                htmlBuilder.Append("<tr>");
                htmlBuilder.Append($"<td>{item.TarihDisplay}</td>");
                htmlBuilder.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.TaseronAdi)}</td>");
                htmlBuilder.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.MakinaAdi)}</td>");
                htmlBuilder.Append($"<td>{System.Net.WebUtility.HtmlEncode(item.Aciklama)}</td>");
                // Values are written with N2 in the current culture, and the mso-number-format
                // style makes Excel read the cell as a number; a null duration or amount formats
                // as an empty cell, while the totals below count it as 0.
                htmlBuilder.Append($"<td style='mso-number-format:Standard;'>{item.CalismaSuresi:N2}</td>");
                htmlBuilder.Append($"<td style='mso-number-format:Currency;'>{item.ToplamTutar:N2}</td>");
                htmlBuilder.Append("</tr>");
            }

            double toplamSure = items.Sum(x => x.CalismaSuresi ?? 0);
            double toplamTutar = items.Sum(x => x.ToplamTutar ?? 0);

            // The label spans the first four columns, so the two totals line up under the duration
            // and amount headers.
            htmlBuilder.Append("<tr class='footer'><td colspan='4' style='text-align:right'>TOPLAM</td>");
            htmlBuilder.Append($"<td style='mso-number-format:Standard;'>{toplamSure:N2}</td>");
            htmlBuilder.Append($"<td style='mso-number-format:Currency;'>{toplamTutar:N2}</td></tr>");

            htmlBuilder.Append("</tbody></table></body></html>");

            var picker = new FileSavePicker { SuggestedStartLocation = PickerLocationId.DocumentsLibrary };
            picker.FileTypeChoices.Add("Excel Dosyası", new List<string> { ".xls" });
            picker.SuggestedFileName = $"IsMakina_Raporu_{DateTime.Now:yyyyMMdd}";
            InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(App.MainWindowInstance));

            var file = await picker.PickSaveFileAsync();
            // Cancelling the picker returns null, and nothing is written.
            if (file != null)
            {
                // Written as UTF-8 to match the meta charset in the head, so characters outside
                // ASCII come out as written.
                await Windows.Storage.FileIO.WriteTextAsync(file, htmlBuilder.ToString(), Windows.Storage.Streams.UnicodeEncoding.Utf8);
            }
        }
        catch (Exception ex)
        {
            var d = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = XamlRoot };
            await d.ShowAsync();
        }
    }

    // ════════════════════════════════════════════════════════════════
    //  EXPORT PDF (QuestPDF Tasarımı)
    // ════════════════════════════════════════════════════════════════
    private async void OnExportPdf(object sender, RoutedEventArgs e)
    {
        try
        {
            var items = GetAllItems();
            if (!items.Any()) return;

            // Here the save location is asked before the document is built, so cancelling skips
            // PDF generation entirely.
            var picker = new FileSavePicker { SuggestedStartLocation = PickerLocationId.DocumentsLibrary };
            picker.FileTypeChoices.Add("PDF Dosyası", new List<string> { ".pdf" });
            picker.SuggestedFileName = $"IsMakina_Raporu_{DateTime.Now:yyyyMMdd}";
            InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(App.MainWindowInstance));

            var file = await picker.PickSaveFileAsync();

            if (file != null)
            {
                // GeneratePdf runs synchronously on the UI thread and writes straight to the
                // picked file's path, so the page does not respond while a large report renders.
                Document.Create(container =>
                {
                    container.Page(page =>
                    {
                        // Landscape A4 gives the six columns room, and all text defaults to
                        // 9-point Arial unless a style overrides it.
                        page.Size(PageSizes.A4.Landscape());
                        page.Margin(1, Unit.Centimetre);
                        page.PageColor(QuestPDF.Helpers.Colors.White);
                        page.DefaultTextStyle(x => x.FontSize(9).FontFamily("Arial"));

                        page.Header().Row(row =>
                        {
                            row.RelativeItem().Column(col =>
                            {
                                // Falls back to a fixed report title when no project name is set.
                                col.Item().Text(AppServices.Project.CurrentProjectName ?? "İş Makinası Raporu").FontSize(20).SemiBold().FontColor("#F97316");
                                col.Item().Text($"Rapor Tarihi: {DateTime.Now:dd.MM.yyyy HH:mm}").FontSize(10).FontColor("#888888");
                            });

                            // Counts the exported records, not the date groups.
                            row.ConstantItem(150).AlignRight().Text($"{items.Count} Kayıt").FontSize(12).SemiBold();
                        });

                        page.Content().PaddingVertical(10).Table(table =>
                        {
                            // Widths are shares of the available width and add up to 9.9, so the
                            // description column gets 2.5/9.9, about a quarter, and the duration
                            // column about a tenth.
                            table.ColumnsDefinition(c =>
                            {
                                c.RelativeColumn(1.2f); // Tarih
                                c.RelativeColumn(2f);   // Taşeron
                                c.RelativeColumn(2f);   // Makina
                                c.RelativeColumn(2.5f); // Açıklama
                                c.RelativeColumn(1f);   // Süre
                                c.RelativeColumn(1.2f); // Tutar
                            });

                            // QuestPDF repeats a table's header on every page the table runs onto.
                            table.Header(h =>
                            {
                                h.Cell().Element(HeaderStyle).Text("Tarih");
                                h.Cell().Element(HeaderStyle).Text("Taşeron");
                                h.Cell().Element(HeaderStyle).Text("Makina/Araç");
                                h.Cell().Element(HeaderStyle).Text("Açıklama");
                                h.Cell().Element(HeaderStyle).Text("Süre (Saat)").AlignRight();
                                h.Cell().Element(HeaderStyle).Text("Tutar (TL)").AlignRight();
                            });

                            // Cells fill the table left to right, so each record must add exactly
                            // six cells to keep to its own row, in the same order as the column
                            // definitions.
                            foreach (var item in items)
                            {
                                table.Cell().Element(CellStyle).Text(item.TarihDisplay);
                                table.Cell().Element(CellStyle).Text(item.TaseronAdi);
                                table.Cell().Element(CellStyle).Text(item.MakinaAdi);
                                table.Cell().Element(CellStyle).Text(item.Aciklama ?? "");
                                // GetValueOrDefault prints a missing value as zero, whereas the
                                // Excel export leaves such a cell empty.
                                table.Cell().Element(CellStyle).Text($"{item.CalismaSuresi.GetValueOrDefault():N2}").AlignRight();
                                table.Cell().Element(CellStyle).Text($"{item.ToplamTutar.GetValueOrDefault():N2}").AlignRight();
                            }

                            double toplamSure = items.Sum(x => x.CalismaSuresi ?? 0);
                            double toplamTutar = items.Sum(x => x.ToplamTutar ?? 0);

                            // The four spanned cells plus the two totals fill exactly one
                            // six-column row.
                            table.Cell().ColumnSpan(4).Element(FooterStyle).Text("TOPLAM").AlignRight();
                            table.Cell().Element(FooterStyle).Text($"{toplamSure:N2}").AlignRight();
                            table.Cell().Element(FooterStyle).Text($"{toplamTutar:N2}").AlignRight();
                        });

                        // Prints "current / total" page numbers centred at the bottom of every
                        // page.
                        page.Footer().AlignCenter().Text(x =>
                        {
                            x.CurrentPageNumber();
                            x.Span(" / ");
                            x.TotalPages();
                        });
                    });
                }).GeneratePdf(file.Path);

                // Opens the finished file with the system's default handler for PDF files.
                await Windows.System.Launcher.LaunchFileAsync(file);
            }
        }
        catch (Exception ex)
        {
            var d = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = XamlRoot };
            await d.ShowAsync();
        }
    }

    // PDF Kolon Stilleri
    static IContainer HeaderStyle(IContainer container) => container.Background("#F3F4F6").BorderBottom(1).BorderColor("#D1D5DB").Padding(5).DefaultTextStyle(x => x.SemiBold());
    /// <summary>
    /// Body cells get only a thin light bottom border and padding, so they keep the page's default
    /// 9-point text.
    /// </summary>
    static IContainer CellStyle(IContainer container) => container.BorderBottom(1).BorderColor("#E5E7EB").Padding(5);
    /// <summary>
    /// The totals row stands apart through a shaded background, a thicker top border and 10-point
    /// semibold text.
    /// </summary>
    static IContainer FooterStyle(IContainer container) => container.Background("#E5E7EB").BorderTop(2).BorderColor("#9CA3AF").Padding(5).DefaultTextStyle(x => x.SemiBold().FontSize(10));
}

// ── Gruplama Helper Sınıfı ──
public class IsMakinaGroup : ObservableObject
{
    /// <summary>
    /// The date text that all records in the group share; DateDisplay holds the same string.
    /// </summary>
    public string Key { get; }
    public List<MakinaCalismaRecord> Items { get; }
    /// <summary>
    /// Recomputed from Items on every read, with null amounts counted as 0; for example, amounts
    /// 1000, null and 250 give 1250, which TotalAmountDisplay formats with two decimals in the
    /// current culture behind a ₺ sign.
    /// </summary>
    public double TotalAmount => Items.Sum(x => x.ToplamTutar ?? 0);
    public string TotalAmountDisplay => $"₺{TotalAmount:N2}";

    /// <summary>
    /// Sums decimal hours with nulls counted as 0, in the same unit that DurationConverter turns
    /// into hours and minutes.
    /// </summary>
    public double TotalHours => Items.Sum(x => x.CalismaSuresi ?? 0);

    public IsMakinaGroup(string key, List<MakinaCalismaRecord> items)
    {
        Key = key;
        Items = items;
        DateDisplay = key;
    }

    public string DateDisplay { get; }
}

// ── Süre Gösterimi ──
/// <summary>
/// Writes the decimal hours saved by OnAddClicked back as hours and minutes: 2.5 → "2 sa 30 dk";
/// null gives an empty text.
/// </summary>
public class DurationConverter : Microsoft.UI.Xaml.Data.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // Only a boxed double matches, so null, and also an int or float value, gives empty text.
        if (value is not double saat) return "";
        // Rounds to whole minutes before splitting, so 1.9999 hours becomes 120 minutes and "2 sa
        // 0 dk" instead of a fractional 59.99 minutes.
        var toplamDakika = (int)Math.Round(saat * 60);
        // Integer division gives the hours and the remainder gives the minutes: 150 minutes give 2
        // and 30.
        return $"{toplamDakika / 60} sa {toplamDakika % 60} dk";
    }

    /// <summary>
    /// Only one-way display bindings are supported; a binding that writes back would throw here.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, string language)
        => throw new NotSupportedException();
}
