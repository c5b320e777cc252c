/*
 * Rows hold one record's raw fields and derive display strings from them. A grouping list collects
 * rows under a key and adds up their totals for a grouped view.
 */
namespace Valletor.App.Features.Hakedis;

public class HakedisItemViewModel
{
    // Basic Info
    public string Id { get; set; } = "";
    public string TaseronAdi { get; set; } = "";
    public string TaseronId { get; set; } = "";
    /// <summary>
    /// Parsed only for display, as dd.MM.yyyy; text that fails to parse is shown unchanged.
    /// </summary>
    public string Tarih { get; set; } = "";
    public string MetrajAnaBaslik { get; set; } = "-";
    public string ImalatAdi { get; set; } = "-";
    public string ImalatYeri { get; set; } = "-";
    public string Birim { get; set; } = ""; // Raw unit (e.g. 'm2', 'Yevmiye')
    public string Konu { get; set; } = "";
    public string Aciklama { get; set; } = "";
    
    // Formatting Props
    public string TarihFormatted => DateTime.TryParse(Tarih, out var d) ? d.ToString("dd.MM.yyyy") : Tarih;
    
    // Financials
    public string TutarFormatted => $"{FinalTutar:N2} ₺";
    
    public bool KdvEkle { get; set; }
    public double HamTutar { get; set; }
    /// <summary>
    /// With KdvEkle set, 20% is added on top, so a HamTutar of 1000 gives 1200; otherwise the raw
    /// amount passes through.
    /// </summary>
    public double FinalTutar => KdvEkle ? HamTutar * 1.20 : HamTutar;
    public string ToplamFormatted => $"{FinalTutar:N2} ₺";
    public string KdvDisplay => KdvEkle ? "Var" : "Yok";
    
    public double Miktar { get; set; }
    /// <summary>
    /// Yevmiye shows the plain day count (2.5 Gün), an empty unit shows a dash, and any other unit
    /// gets two decimals (12.50 m2).
    /// </summary>
    public string MiktarDisplay => Birim == "Yevmiye" ? $"{Miktar} Gün" : (string.IsNullOrEmpty(Birim) ? "-" : $"{Miktar:N2} {Birim}");

    public double BirimFiyat { get; set; }
    public string BirimFiyatFormatted => $"{BirimFiyat:N2} ₺";
    
    /// <summary>
    /// Uses the same unit test as MiktarDisplay, so the two strings always agree.
    /// </summary>
    public string TurDisplay => Birim == "Yevmiye" ? "Yevmiye" : (string.IsNullOrEmpty(Birim) ? "Götürü" : "Metraj");

    // Reference to the original record
    public Infrastructure.PocketBase.HakedisRecord? OriginalRecord { get; set; }
}

public class HakedisGroup : List<HakedisItemViewModel>
{
    public string Key { get; }
    public string CountDisplay => $"({Count} İşlem)";
    
    /// <summary>
    /// Recomputed on each read from the current items, using the VAT-inclusive FinalTutar.
    /// </summary>
    public double TotalAmount => this.Sum(x => x.FinalTutar);
    public string TotalAmountDisplay => $"{TotalAmount:N2} ₺";

    public HakedisGroup(string key, IEnumerable<HakedisItemViewModel> items) : base(items)
    {
        Key = key;
    }
}
