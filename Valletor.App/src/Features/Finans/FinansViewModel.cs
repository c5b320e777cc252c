/*
 * Loads the current project's record together with its progress payments (hakediş), material
 * entries and machine work records, and turns them into totals, a cost per unit of construction
 * area, and grouped lists and top-5 bar charts for binding. LoadDataAsync is the single entry
 * point: it fetches the four sources in parallel, sets the summary properties, and then hands each
 * list to its Process method, which rebuilds one chart collection and one detail collection.
 * Amounts feed both the totals and the groups through matching per-record formulas, so a change to
 * one formula should be made in both places.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI;
using Microsoft.UI.Xaml.Media;

namespace Valletor.App.Features.Finans;
using Valletor.App.Infrastructure;
using Valletor.App.Infrastructure.PocketBase;

/// <summary>
/// Each summary setter goes through SetProperty, so bound views update when a load assigns new
/// values; the six collections are created once and are only cleared and refilled, never replaced.
/// </summary>
public class FinansViewModel : ObservableObject
{
    /// <summary>
    /// Refreshed at the start of every LoadDataAsync from the current project; an empty value means
    /// no load runs.
    /// </summary>
    private string _projeId = "";
    private bool _isLoading;
    private string _error = "";
    
    // Summary Properties
    private double _grandTotal;
    private double _hakedisTotal;
    private double _malzemeTotal;
    private double _makinaTotal;
    /// <summary>
    /// The raw area is parsed from the project record's text by ParseDouble, so unreadable text
    /// becomes 0.
    /// </summary>
    private double _insaatAlani;
    private double _birimMaliyet;

    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }

    public string Error
    {
        get => _error;
        set => SetProperty(ref _error, value);
    }

    public double GrandTotal { get => _grandTotal; set => SetProperty(ref _grandTotal, value); }
    public double HakedisTotal { get => _hakedisTotal; set => SetProperty(ref _hakedisTotal, value); }
    public double MalzemeTotal { get => _malzemeTotal; set => SetProperty(ref _malzemeTotal, value); }
    public double MakinaTotal { get => _makinaTotal; set => SetProperty(ref _makinaTotal, value); }
    public double InsaatAlani { get => _insaatAlani; set => SetProperty(ref _insaatAlani, value); }
    public double BirimMaliyet { get => _birimMaliyet; set => SetProperty(ref _birimMaliyet, value); }

    // Chart Data
    public ObservableCollection<ChartItem> HakedisChartData { get; } = new();
    public ObservableCollection<ChartItem> MalzemeChartData { get; } = new();
    public ObservableCollection<ChartItem> MakinaChartData { get; } = new();

    // Detail Lists
    public ObservableCollection<FinansDetailItem> HakedisList { get; } = new();
    public ObservableCollection<FinansDetailItem> MalzemeList { get; } = new();
    public ObservableCollection<FinansDetailItem> MakinaList { get; } = new();

    public FinansViewModel()
    {
    }

    /// <summary>
    /// With no current project, it returns before touching IsLoading or any data, so the earlier
    /// figures stay on screen.
    /// </summary>
    public async Task LoadDataAsync()
    {
        _projeId = AppServices.Project.CurrentProjectId ?? "";
        if (string.IsNullOrEmpty(_projeId)) return;

        IsLoading = true;
        Error = "";

        try
        {
            // Fetch all data in parallel
            var taskProject = AppServices.PocketBase.GetAsync<ProjectRecord>($"/api/collections/{PbNames.ProjectsCollection}/records/{_projeId}", true);
            var taskHakedis = AppServices.Hakedis.ListByProjeAsync(_projeId);
            var taskMalzeme = AppServices.Malzeme.ListGirislerAsync(_projeId);
            var taskMakina = AppServices.IsMakina.ListByProjectAsync(_projeId);

            // If any of the four requests throws, WhenAll rethrows into the catch below and none
            // of the totals or lists are changed. The Result reads that follow only run once all
            // four tasks have finished.
            await Task.WhenAll(taskProject, taskHakedis, taskMalzeme, taskMakina);

            var project = taskProject.Result;
            var hakedisler = taskHakedis.Result;
            var malzemeler = taskMalzeme.Result;
            var makinalar = taskMakina.Result;

            // Calculate Totals
            // KdvEkle adds 20% VAT only to that payment, e.g. Tutar 1000 gives 1200.
            HakedisTotal = hakedisler.Sum(h => h.KdvEkle ? h.Tutar * 1.2 : h.Tutar);
            // A positive stored total wins; otherwise the amount is quantity × unit price with
            // missing values as 0, e.g. 10 × 25 = 250.
            MalzemeTotal = malzemeler.Sum(m => (m.ToplamTutar > 0) ? m.ToplamTutar.Value : (m.Miktar.GetValueOrDefault() * m.BirimFiyat.GetValueOrDefault()));
            // Every machine record gets 20% added, e.g. ToplamTutar 1000 counts as 1200; a missing
            // total counts as 0.
            MakinaTotal = makinalar.Sum(m => m.ToplamTutar.GetValueOrDefault() * 1.20);

            GrandTotal = HakedisTotal + MalzemeTotal + MakinaTotal;

            // Project Analysis
            InsaatAlani = ParseDouble(project.InsaatAlani);
            // Guards the division: for GrandTotal 500000 and area 1000 the unit cost is 500; an
            // area of 0 or an unparsed one gives 0.
            if (InsaatAlani > 0)
            {
                BirimMaliyet = GrandTotal / InsaatAlani;
            } else
            {
                BirimMaliyet = 0;
            }

            // Process Distributions
            ProcessHakedisData(hakedisler);
            ProcessMalzemeData(malzemeler);
            ProcessMakinaData(makinalar);
        }
        catch (Exception ex)
        {
            // The message is kept and the loading flag is still cleared by the finally block.
            Error = "Veri yüklenirken hata oluştu: " + ex.Message;
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Payments are grouped by the expanded subcontractor's company name, and those without one
    /// fall into "Diğer". Each group applies the same 20% VAT rule as HakedisTotal, and the groups
    /// are sorted from the largest total down.
    /// </summary>
    private void ProcessHakedisData(List<HakedisRecord> list)
    {
        HakedisList.Clear();
        HakedisChartData.Clear();

        // Group by Taseron
        var grouped = list.GroupBy(x => x.Expand?.Taseron?.FirmaAdi ?? "Diğer")
                          .Select(g => new {
                              Name = g.Key, 
                              Total = g.Sum(h => h.KdvEkle ? h.Tutar * 1.20 : h.Tutar)
                          })
                          .OrderByDescending(x => x.Total)
                          .ToList();

        // Chart (top 5)
        foreach(var item in grouped.Take(5))
        {
            // Because the groups are sorted in descending order, grouped[0] is the largest, so
            // shares fall from 1 downward, e.g. totals 800 and 200 give 1 and 0.25. If the largest
            // total is not positive, every share is 0.
            HakedisChartData.Add(new ChartItem { Name = item.Name, Value = item.Total, Share = grouped[0].Total > 0 ? item.Total / grouped[0].Total : 0, Color = GetChartColor() });
        }

        // List
        foreach(var item in grouped)
        {
            // The list keeps every group, including those beyond the five that are charted.
            HakedisList.Add(new FinansDetailItem {
                Title = item.Name,
                Subtitle = "Toplam Hakediş Ödemesi",
                Amount = item.Total
            });
        }
    }

    /// <summary>
    /// Entries without a positive stored total and without a positive price and quantity are
    /// dropped before grouping, but MalzemeTotal still adds their quantity × price, so the group
    /// sums can differ from it.
    /// </summary>
    private void ProcessMalzemeData(List<MalzemeGirisRecord> list)
    {
        MalzemeList.Clear();
        MalzemeChartData.Clear();

        // Group by Product
        // An entry with a positive ToplamTutar is kept as in MalzemeTotal, even without price or quantity.
        var grouped = list.Where(x => x.ToplamTutar > 0 || (x.BirimFiyat > 0 && x.Miktar.GetValueOrDefault() > 0))
                          .GroupBy(x => x.Expand?.Malzeme?.MalzemeAdi ?? "Diğer")
                          .Select(g => new {
                              Name = g.Key,
                              Total = g.Sum(m => (m.ToplamTutar > 0) ? m.ToplamTutar.Value : (m.Miktar.GetValueOrDefault() * m.BirimFiyat.GetValueOrDefault()))
                          })
                          .OrderByDescending(x => x.Total)
                          .ToList();

        // Chart
        foreach(var item in grouped.Take(5))
        {
             // The top five material groups get bar lengths relative to the largest group, as in
             // the payment chart.
             MalzemeChartData.Add(new ChartItem { Name = item.Name, Value = item.Total, Share = grouped[0].Total > 0 ? item.Total / grouped[0].Total : 0, Color = GetChartColor() });
        }

        // List
        foreach(var item in grouped)
        {
            MalzemeList.Add(new FinansDetailItem {
                Title = item.Name,
                Subtitle = "Toplam Malzeme Alımı",
                Amount = item.Total
            });
        }
    }

    /// <summary>
    /// Only records with a positive ToplamTutar are grouped, by the expanded agreement's IsKonusu,
    /// and each amount is increased by 20% as in MakinaTotal.
    /// </summary>
    private void ProcessMakinaData(List<MakinaCalismaRecord> list)
    {
        MakinaList.Clear();
        MakinaChartData.Clear();

        // Group by Anlaşma
        var grouped = list.Where(x => x.ToplamTutar > 0)
                          .GroupBy(x => x.Expand?.MakinaAnlasma?.IsKonusu ?? "Diğer")
                          .Select(g => new {
                              Name = g.Key,
                              Total = g.Sum(m => m.ToplamTutar.GetValueOrDefault() * 1.20)
                          })
                          .OrderByDescending(x => x.Total)
                          .ToList();

        // Chart
        foreach(var item in grouped.Take(5))
        {
             MakinaChartData.Add(new ChartItem { Name = item.Name, Value = item.Total, Share = grouped[0].Total > 0 ? item.Total / grouped[0].Total : 0, Color = GetChartColor() });
        }

        // List
        foreach(var item in grouped)
        {
            MakinaList.Add(new FinansDetailItem {
                Title = item.Name,
                Subtitle = "Toplam Çalışma Bedeli",
                Amount = item.Total
            });
        }
    }

    /// <summary>
    /// Every bar gets a new brush of the same colour, so each chart item owns its own brush
    /// instance.
    /// </summary>
    private SolidColorBrush GetChartColor()
    {
        return new SolidColorBrush(Colors.DodgerBlue);
    }

    /// <summary>
    /// Removes everything except digits, '.' and ',' before parsing, e.g. "1.250,5 m" becomes
    /// "1.250,5", which gives 1250.5. Empty or whitespace input returns 0.
    /// </summary>
    private double ParseDouble(string? input)
    {
        if (string.IsNullOrWhiteSpace(input)) return 0;
        // Keep only digits, dot and comma
        var clean = new string(input.Where(c => char.IsDigit(c) || c == '.' || c == ',')
                                    .ToArray());

        // The Turkish culture is tried first, reading '.' as the group separator and ',' as the
        // decimal mark.
        if (double.TryParse(clean, System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("tr-TR"), out double result))
            return result;
            
        // The invariant culture, with '.' as the decimal mark, is only tried when the Turkish
        // parse fails; if both fail, 0 is returned.
        if (double.TryParse(clean, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double resultInv))
            return resultInv;

        return 0;
    }
}

/// <summary>
/// One bar in a chart. Name and Value come from a group, and Color is always assigned when the view
/// model creates the item.
/// </summary>
public class ChartItem
{
    public string Name { get; set; } = "";
    public double Value { get; set; }
    /// <summary>
    /// Value as a share of the largest amount in its chart (0 to 1), the length of the bar.
    /// </summary>
    public double Share { get; set; }
    public SolidColorBrush Color { get; set; } = null!;
    /// <summary>
    /// Formatted with two decimals and group separators of the current culture, followed by the
    /// lira sign.
    /// </summary>
    public string ValueFormatted => $"{Value:N2} ₺";
}

/// <summary>
/// One row of a detail list: a group name, a fixed caption for its category, and that group's
/// total.
/// </summary>
public class FinansDetailItem
{
    public string Title { get; set; } = "";
    public string Subtitle { get; set; } = "";
    public double Amount { get; set; }
    public string AmountFormatted => $"{Amount:N2} ₺";
}
