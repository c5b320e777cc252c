/*
 * Lists the current project's concrete pour records grouped by their display date, lets the user
 * add or delete records through dialogs, shows an attached delivery note, and exports the loaded
 * list as an HTML-based .xls file or a QuestPDF report. LoadData is the one place that fills
 * GroupedList: it fetches records, wraps each date in a BetonGroup and assigns the list. Add and
 * delete call LoadData again after the service call succeeds. Both exports read back what
 * GroupedList holds through GetAllItems, so they show the last successful load rather than
 * querying the service again. Each handler catches its own errors and shows the message in a
 * ContentDialog.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using Valletor.App.Infrastructure.PocketBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage.Pickers;

namespace Valletor.App.Features.BetonTakip;

public sealed partial class BetonTakipPage : Page
{
	public BetonTakipPage()
	{
		InitializeComponent();
		// QuestPDF refuses to generate documents until a license type is set, so it is set here,
		// before OnExportPdf can run.
		QuestPDF.Settings.License = LicenseType.Community;
	}

	/// <summary>
	/// Runs on every navigation to the page, so records are fetched again each time; LoadData
	/// handles its own exceptions, which keeps this async void override from throwing.
	/// </summary>
	protected override async void OnNavigatedTo(Microsoft.UI.Xaml.Navigation.NavigationEventArgs e) => await LoadData();

	private async Task LoadData()
	{
		try
		{
			LoadingRing.IsActive = true;
			var pId = AppServices.Project.CurrentProjectId;
			// With no project selected this returns early; the finally block still stops the ring,
			// and the list keeps whatever it showed before.
			if (string.IsNullOrEmpty(pId)) return;

			// GroupBy keeps the order in which each key first appears, so group order follows the
			// service's record order. Records whose display dates are equal share one group even
			// if their underlying times differ.
			var all = await AppServices.Beton.ListBetonKayitlariAsync(pId);

			// Tarihe Göre Grupla
			var grouped = all.GroupBy(x => x.TarihDisplay)
							 .Select(g => new BetonGroup(g.Key, g.ToList()))
							 .ToList();

			// GetAllItems depends on this being a List<BetonGroup>; assigning another collection
			// type would make both exports see no items.
			GroupedList.ItemsSource = grouped;
		}
		catch (Exception ex)
		{
			await new ContentDialog { Title = "Yükleme Hatası", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
		}
		finally { LoadingRing.IsActive = false; }
	}

	// --- EKLEME ---
	private async void OnAddClicked(object sender, RoutedEventArgs e)
	{
		var datePicker = new CalendarDatePicker { Header = "Döküm Tarihi", Date = DateTime.Today, HorizontalAlignment = HorizontalAlignment.Stretch };

		var cmbTaseron = new ComboBox { Header = "Taşeron", HorizontalAlignment = HorizontalAlignment.Stretch, DisplayMemberPath = "FirmaAdi", PlaceholderText = "Seçiniz..." };
		// If the contractor list fails, the error is ignored and the combo stays empty, so the
		// saved record gets an empty taseron_id.
		try { cmbTaseron.ItemsSource = await AppServices.Contractors.ListTaseronlarAsync(AppServices.Project.CurrentProjectId); } catch { }

		var txtYer = new TextBox { Header = "İmalat Yeri", PlaceholderText = "Örn: A Blok 3. Kat Döşeme" };
		var txtKisim = new TextBox { Header = "Kısım", PlaceholderText = "Örn: 1-4 Aksları Arası" };
		var txtSinif = new TextBox { Header = "Beton Sınıfı", Text = "C30/37" };

		var numMiktar = new NumberBox { Header = "Miktar (m³)", Value = 0, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };

		// Dosya Seçme Butonu
		Windows.Storage.StorageFile? selectedFile = null;
		var btnFile = new Button { Content = "İrsaliye Yükle (PDF/Foto)", HorizontalAlignment = HorizontalAlignment.Stretch };
		// The handler writes to the local selectedFile, which the save step reads after the dialog
		// closes; it stays null if no file is picked.
		btnFile.Click += async (s, args) =>
		{
			var picker = new FileOpenPicker();
			// Desktop WinUI pickers must be tied to a window handle before use, or the pick call
			// fails.
			WinRT.Interop.InitializeWithWindow.Initialize(picker, WinRT.Interop.WindowNative.GetWindowHandle(App.MainWindowInstance));
			picker.ViewMode = PickerViewMode.Thumbnail;
			picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
			picker.FileTypeFilter.Add(".pdf");
			picker.FileTypeFilter.Add(".jpg");
			picker.FileTypeFilter.Add(".jpeg");
			picker.FileTypeFilter.Add(".png");

			var file = await picker.PickSingleFileAsync();
			// Cancelling returns null, so any earlier selection and button label are kept.
			if (file != null)
			{
				selectedFile = file;
				btnFile.Content = $"Seçildi: {file.Name}";
			}
		};

		var panel = new StackPanel { Spacing = 12 };
		panel.Children.Add(datePicker);
		panel.Children.Add(cmbTaseron);
		panel.Children.Add(txtYer);
		panel.Children.Add(txtKisim);
		panel.Children.Add(txtSinif);
		panel.Children.Add(numMiktar);
		panel.Children.Add(btnFile);

		var dialog = new ContentDialog { Title = "Yeni Beton Dökümü", Content = new ScrollViewer { Content = panel }, PrimaryButtonText = "Kaydet", CloseButtonText = "İptal", XamlRoot = this.XamlRoot };

		if (await dialog.ShowAsync() == ContentDialogResult.Primary)
		{
			// The user can clear the date picker; in that case the dialog closes without saving
			// anything.
			if (!datePicker.Date.HasValue) return;

			var data = new Dictionary<string, string>
			{
				["proje_id"] = AppServices.Project.CurrentProjectId ?? "",
				["tarih"] = datePicker.Date!.Value.ToString("yyyy-MM-dd HH:mm:ss"),
				["taseron_id"] = (cmbTaseron.SelectedItem as TaseronRecord)?.Id ?? "",
				["imalat_yeri"] = txtYer.Text,
				["kisim"] = txtKisim.Text,
				["beton_sinifi"] = txtSinif.Text,
				["beton_miktari"] = numMiktar.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)
			};

			try
			{
				// selectedFile is null when no delivery note was chosen.
				await AppServices.Beton.CreateBetonKaydiAsync(data, selectedFile);
				await LoadData();
			}
			catch (Exception ex)
			{
				await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
			}
		}
	}

	// --- SİLME ---
	private async void OnDeleteClicked(object sender, RoutedEventArgs e)
	{
		if (sender is Button btn && btn.Tag is BetonTakipRecord item)
		{
			// DefaultButton is Close, so pressing Enter cancels rather than deletes.
			var dialog = new ContentDialog { Title = "Silme Onayı", Content = "Bu kaydı silmek istediğinize emin misiniz?", PrimaryButtonText = "Sil", CloseButtonText = "İptal", DefaultButton = ContentDialogButton.Close, XamlRoot = this.XamlRoot };

			if (await dialog.ShowAsync() == ContentDialogResult.Primary)
			{
				try
				{
					await AppServices.Beton.DeleteBetonKaydiAsync(item.Id);
					await LoadData();
				}
				catch (Exception ex)
				{
					await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
				}
			}
		}
	}

	/// <summary>
	/// Flattens the groups back into one list in display order; before any successful load, or if
	/// ItemsSource holds another type, it returns an empty list.
	/// </summary>
	private List<BetonTakipRecord> GetAllItems()
	{
		if (GroupedList.ItemsSource is List<BetonGroup> groups)
			return groups.SelectMany(x => x.Items).ToList();
		return new List<BetonTakipRecord>();
	}

	// --- EXCEL EXPORT ---
	private async void OnExportExcel(object sender, RoutedEventArgs e)
	{
		try
		{
			var items = GetAllItems();
			// With no rows, the handler returns without a message and no file is created.
			if (!items.Any()) return;

			// Basit HTML tabanlı Excel (.xls) Oluşturma
			var sb = new StringBuilder();
			// The Office namespaces and the .xls extension chosen below let Excel open this HTML
			// as a worksheet.
			sb.Append("<html xmlns:o='urn:schemas-microsoft-com:office:office' xmlns:x='urn:schemas-microsoft-com:office:excel' xmlns='http://www.w3.org/TR/REC-html40'>");
			sb.Append("<head><meta charset='utf-8'><style>body{font-family:sans-serif;} table{border-collapse:collapse;width:100%;} th{background-color:#F97316;color:white;border:1px solid #ccc;padding:5px;text-align:left;} td{border:1px solid #ccc;padding:5px;vertical-align:middle;} .footer{font-weight:bold; background-color:#E5E7EB;}</style></head><body>");

			sb.Append($"<h3>{System.Net.WebUtility.HtmlEncode(AppServices.Project.CurrentProjectName)} - Beton Döküm Raporu</h3>");
			sb.Append("<table><thead><tr><th>Tarih</th><th>Taşeron</th><th>Yer</th><th>Kısım</th><th>Sınıf</th><th>Miktar (m³)</th><th>İrsaliye</th></tr></thead><tbody>");

			foreach (var x in items)
			{
				sb.Append("<tr>");
				sb.Append($"<td>{x.TarihDisplay}</td>");
				sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(x.TaseronAdi)}</td>");
				sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(x.ImalatYeri)}</td>");
				sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(x.Kisim)}</td>");
				sb.Append($"<td>{System.Net.WebUtility.HtmlEncode(x.BetonSinifi)}</td>");
				// mso-number-format:Standard makes Excel treat the cell as a number; a null amount
				// renders as an empty cell, and the decimal separator follows the current culture.
				sb.Append($"<td style='mso-number-format:Standard;'>{x.BetonMiktari}</td>");
				sb.Append($"<td>{(x.HasDosya ? "Var" : "-")}</td>");
				sb.Append("</tr>");
			}

			// Missing amounts count as zero, so 12.5, null and 7.5 give 20.
			double total = items.Sum(x => x.BetonMiktari ?? 0);
			// Spanning five columns puts the label under the first five headers, so the total sits
			// under Miktar and the last empty cell sits under İrsaliye.
			sb.Append("<tr class='footer'><td colspan='5' style='text-align:right'>TOPLAM</td>");
			sb.Append($"<td style='mso-number-format:Standard;'>{total}</td><td></td></tr>");
			sb.Append("</tbody></table></body></html>");

			var picker = new FileSavePicker
			{
				SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
				// XL dosyası olarak kaydederek Excel açmasını sağlıyoruz
			};
			picker.FileTypeChoices.Add("Excel Dosyası", new List<string>() { ".xls" });
			picker.SuggestedFileName = $"Beton_Takip_{DateTime.Now:yyyyMMdd}";

			WinRT.Interop.InitializeWithWindow.Initialize(picker, WinRT.Interop.WindowNative.GetWindowHandle(App.MainWindowInstance));
			var file = await picker.PickSaveFileAsync();

			if (file != null)
			{
				// WriteTextAsync writes UTF-8 by default, which matches the meta charset declared
				// in the head.
				await Windows.Storage.FileIO.WriteTextAsync(file, sb.ToString());
			}
		}
		catch (Exception ex)
		{
			await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
		}
	}

	// --- PDF EXPORT (QuestPDF) ---
	private async void OnExportPdf(object sender, RoutedEventArgs e)
	{
		try
		{
			var items = GetAllItems();
			if (!items.Any()) return;

			// The save location is chosen before the document is built, so cancelling skips the
			// layout work.
			var picker = new FileSavePicker { SuggestedStartLocation = PickerLocationId.DocumentsLibrary };
			picker.FileTypeChoices.Add("PDF Dosyası", new List<string>() { ".pdf" });
			picker.SuggestedFileName = $"Beton_Takip_{DateTime.Now:yyyyMMdd}";
			WinRT.Interop.InitializeWithWindow.Initialize(picker, WinRT.Interop.WindowNative.GetWindowHandle(App.MainWindowInstance));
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
								col.Item().Text(AppServices.Project.CurrentProjectName ?? "Beton Takip")
								   .FontSize(20).SemiBold().FontColor("#F97316");
								col.Item().Text($"Rapor Tarihi: {DateTime.Now:dd.MM.yyyy HH:mm}")
								   .FontSize(10).FontColor("#888888");
							});
							row.ConstantItem(150).AlignRight().Text($"{items.Count} Kayıt").SemiBold().FontSize(12);
						});

						page.Content().PaddingVertical(10).Table(table =>
						{
							table.ColumnsDefinition(columns =>
							{
								// Six relative widths match the six header and data cells per row;
								// this table has no delivery-note column, unlike the Excel export.
								columns.RelativeColumn(1.2f); // Tarih
								columns.RelativeColumn(2f);   // Taşeron
								columns.RelativeColumn(2f);   // Yer
								columns.RelativeColumn(1.5f); // Kısım
								columns.RelativeColumn(1f);   // Sınıf
								columns.RelativeColumn(1.2f); // Miktar
							});

							table.Header(h =>
							{
								static IContainer HeaderStyle(IContainer container) =>
									container.Background("#F3F4F6")
											 .BorderBottom(1).BorderColor("#D1D5DB")
											 .Padding(5).DefaultTextStyle(x => x.SemiBold());

								h.Cell().Element(HeaderStyle).Text("Tarih");
								h.Cell().Element(HeaderStyle).Text("Taşeron");
								h.Cell().Element(HeaderStyle).Text("İmalat Yeri");
								h.Cell().Element(HeaderStyle).Text("Kısım");
								h.Cell().Element(HeaderStyle).Text("Sınıf");
								h.Cell().Element(HeaderStyle).Text("Miktar (m³)").AlignRight();
							});

							foreach (var x in items)
							{
								// The static local function captures nothing, so declaring it
								// inside the loop adds no per-row state.
								static IContainer CellStyle(IContainer container) =>
									container.BorderBottom(1).BorderColor("#E5E7EB").Padding(5);

								table.Cell().Element(CellStyle).Text(x.TarihDisplay);
								table.Cell().Element(CellStyle).Text(x.TaseronAdi);
								table.Cell().Element(CellStyle).Text(x.ImalatYeri ?? "");
								table.Cell().Element(CellStyle).Text(x.Kisim ?? "");
								table.Cell().Element(CellStyle).Text(x.BetonSinifi ?? "");
								// N2 uses the current culture, so 7.5 may print as "7.50" or
								// "7,50".
								table.Cell().Element(CellStyle).Text($"{(x.BetonMiktari ?? 0):N2}").AlignRight();
							}

							// Footer Row
							double total = items.Sum(x => x.BetonMiktari ?? 0);
							static IContainer FooterStyle(IContainer container) =>
								container.Background("#E5E7EB")
										 .BorderTop(2).BorderColor("#9CA3AF")
										 .Padding(5).DefaultTextStyle(x => x.SemiBold().FontSize(10));

							// ColumnSpan(5) fills the first five columns, so the total lands in
							// the sixth, Miktar, column.
							table.Cell().ColumnSpan(5).Element(FooterStyle).Text("GENEL TOPLAM").AlignRight();
							table.Cell().Element(FooterStyle).Text($"{total:N2}").SemiBold().AlignRight();
						});

						// Renders as, for example, "2 / 5" on each page.
						page.Footer().AlignCenter().Text(x =>
						{
							x.CurrentPageNumber();
							x.Span(" / ");
							x.TotalPages();
						});
					});
				});

				// GeneratePdf writes to the path synchronously on the UI thread, then the file is
				// opened with its default app.
				document.GeneratePdf(file.Path);
				await Windows.System.Launcher.LaunchFileAsync(file);
			}
		}
		catch (Exception ex)
		{
			var d = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot };
			await d.ShowAsync();
		}
	}

	private async void OnFileClicked(object sender, RoutedEventArgs e)
	{
		if (sender is Button btn && btn.Tag is BetonTakipRecord item)
		{
			// An empty URL means the record has nothing to show, so no dialog opens.
			var url = AppServices.Beton.BuildFileUrl(item);
			if (string.IsNullOrEmpty(url)) return;

			FrameworkElement content;
			// Only a .pdf ending picks WebView2; any other URL is loaded as an image.
			if (url.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
				content = new WebView2 { Source = new Uri(url), MinHeight = 500, MinWidth = 600 };
			else
			{
				var img = new Microsoft.UI.Xaml.Controls.Image { Source = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage(new Uri(url)), Stretch = Microsoft.UI.Xaml.Media.Stretch.Uniform, MaxHeight = 600 };
				content = new ScrollViewer { Content = img };
			}

			var d = new ContentDialog { Title = $"İrsaliye: {item.TarihDisplay}", Content = content, CloseButtonText = "Kapat", XamlRoot = this.XamlRoot, MaxWidth = 1000 };
			await d.ShowAsync();
		}
	}
}

// ── Gruplama Helper Sınıfı ──
public class BetonGroup
{
	/// <summary>
	/// Holds one day's pours; the key is the display date the records were grouped by.
	/// </summary>
	public BetonGroup(string key, List<BetonTakipRecord> items)
	{
		DateDisplay = key;
		Items = items;
	}

	public string DateDisplay { get; }
	public List<BetonTakipRecord> Items { get; }
	/// <summary>
	/// Null amounts count as zero; 12.5 and 8 give "20.5 m³", with the separator taken from the
	/// current culture.
	/// </summary>
	public string TotalAmountDisplay => $"{Items.Sum(x => x.BetonMiktari ?? 0):N1} m³";
}
