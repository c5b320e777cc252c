/*
 * Holds the display strings for one analysis row, plus two computed values: whether a note is
 * present and which colored brush to show for the status.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml.Media;

namespace Valletor.App.Features.Imalat.RaporAnaliz;

public class AnalizItemViewModel
{
    public bool HasNot => !string.IsNullOrEmpty(Not);
    public string MahalAd { get; set; } = "-";
    public string MeskenAd { get; set; } = "-";
    public string OdaAd { get; set; } = "-";
    public string Ad { get; set; } = "";
    public string TaseronAdi { get; set; } = "";
    public string Durum { get; set; } = "";
    public string Not { get; set; } = "";
    public string GuncelleyenKisi { get; set; } = "-";
    public string GuncellemeTarihi { get; set; } = "-";

    /// <summary>
    /// Durum must match one of the three literals exactly, case included, so "yapildi" or the empty
    /// default falls through to gray; each read builds a new brush.
    /// </summary>
    public SolidColorBrush DurumRenk => Durum switch
    {
        "YAPILDI" => new SolidColorBrush(Colors.ForestGreen),
        "YAPILIYOR" => new SolidColorBrush(Colors.DarkOrange),
        "YAPILMADI" => new SolidColorBrush(Colors.Firebrick),
        _ => new SolidColorBrush(Colors.Gray)
    };
}
