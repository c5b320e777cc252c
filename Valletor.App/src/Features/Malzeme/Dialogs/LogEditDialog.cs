using System.Collections.Generic;
using System.Text.Json;
using Microsoft.UI.Xaml.Controls;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Malzeme.Dialogs;

/// <summary>
/// Hareketler listesindeki bir giriş ya da çıkış kaydını düzenler. Kaydet (Primary) yeni değerleri,
/// Sil (Secondary) ShouldDelete'i verir; düzenleme nedeni sayfada kontrol edilir.
/// </summary>
public sealed class LogEditDialog : ContentDialog
{
    private readonly LogItemViewModel _vm;
    private readonly string _malzemeId;
    private readonly double _toplamOrani;
    private readonly NumberBox _miktar;
    private readonly NumberBox _birimFiyat = new() { Header = "Birim Fiyat", SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };
    private readonly TextBox _tedarikci = new() { Header = "Tedarikçi" };
    private readonly TextBox _irsaliyeNo = new() { Header = "İrsaliye No" };
    private readonly TextBox _kullanimYeri = new() { Header = "Kullanım Yeri" };
    private readonly TextBox _teslimAlan = new() { Header = "Teslim Alan" };
    private readonly TextBox _neden = new() { Header = "Düzenleme Nedeni" };

    public bool ShouldDelete { get; private set; }
    public string EditReason => _neden.Text;

    public LogEditDialog(LogItemViewModel vm)
    {
        _vm = vm;
        double? miktar;
        var panel = new StackPanel { Spacing = 12, Width = 350 };
        if (vm.RecordType == "giris")
        {
            var g = JsonSerializer.Deserialize<MalzemeGirisRecord>(vm.JsonData)!;
            _malzemeId = g.MalzemeId ?? "";
            miktar = g.Miktar;
            // The stored total keeps the VAT share of quantity × price, so a new quantity or price
            // is totalled with the same share. For example, 10 × 25 stored as 300 keeps × 1.2.
            _toplamOrani = (g.Miktar ?? 0) * (g.BirimFiyat ?? 0) > 0 ? (g.ToplamTutar ?? 0) / ((g.Miktar ?? 0) * (g.BirimFiyat ?? 0)) : 1;
            _birimFiyat.Value = vm.RawBirimFiyat ?? 0;
            _tedarikci.Text = vm.RawTedarikci ?? "";
            _irsaliyeNo.Text = vm.RawIrsaliyeNo ?? "";
        }
        else
        {
            var c = JsonSerializer.Deserialize<MalzemeCikisRecord>(vm.JsonData)!;
            _malzemeId = c.MalzemeId ?? "";
            miktar = c.Miktar;
            _kullanimYeri.Text = vm.RawKullanimYeri ?? "";
            _teslimAlan.Text = vm.RawPersonel ?? "";
        }
        _miktar = new NumberBox { Header = "Miktar", Value = miktar ?? 0, Minimum = 0, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };

        panel.Children.Add(new TextBlock { Text = vm.Title });
        panel.Children.Add(_miktar);
        if (vm.RecordType == "giris")
        {
            panel.Children.Add(_birimFiyat);
            panel.Children.Add(_tedarikci);
            panel.Children.Add(_irsaliyeNo);
        }
        else
        {
            panel.Children.Add(_kullanimYeri);
            panel.Children.Add(_teslimAlan);
        }
        panel.Children.Add(_neden);

        Title = vm.RecordType == "giris" ? "Giriş Kaydını Düzenle" : "Çıkış Kaydını Düzenle";
        Content = new ScrollViewer { Content = panel };
        PrimaryButtonText = "Kaydet";
        SecondaryButtonText = "Sil";
        CloseButtonText = "İptal";
        SecondaryButtonClick += (s, e) => ShouldDelete = true;
    }

    /// <summary>
    /// The fields to patch on the record; MalzemeId and Miktar are what the page needs for the stock.
    /// </summary>
    public MalzemeHareketGuncelleme GetUpdateRequest()
    {
        // A cleared NumberBox reports NaN, which is saved as 0.
        double miktar = double.IsNaN(_miktar.Value) ? 0 : _miktar.Value;
        var req = new MalzemeHareketGuncelleme { ["malzeme_id"] = _malzemeId, ["miktar"] = miktar };
        if (_vm.RecordType == "giris")
        {
            double fiyat = double.IsNaN(_birimFiyat.Value) ? 0 : _birimFiyat.Value;
            req["birim_fiyat"] = fiyat;
            req["toplam_tutar"] = miktar * fiyat * _toplamOrani;
            req["tedarikci"] = _tedarikci.Text;
            req["irsaliye_no"] = _irsaliyeNo.Text;
        }
        else
        {
            req["kullanim_yeri"] = _kullanimYeri.Text;
            req["teslim_alan"] = _teslimAlan.Text;
        }
        return req;
    }
}

/// <summary>
/// A movement's update: the fields sent as they are, plus the material and quantity read back.
/// </summary>
public sealed class MalzemeHareketGuncelleme : Dictionary<string, object>
{
    public string MalzemeId => (string)this["malzeme_id"];
    public double Miktar => (double)this["miktar"];
}
