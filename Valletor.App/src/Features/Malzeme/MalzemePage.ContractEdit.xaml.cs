/*
 * Edits a material contract's order and previews an attached file, each in a modal dialog on the
 * page's XamlRoot. EditSozlesmeAsync collects supplier, quantity and note in a form and validates
 * the quantity against the delivered amount. It then writes all three fields, plus a status change
 * when the quantity crosses the delivered total, through the Malzeme service and reloads the page
 * data. Failures from the update or reload appear in an error dialog.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Valletor.App.Features.Malzeme.Dialogs;
using Valletor.App.Infrastructure.PocketBase;
using Windows.Storage;
using Windows.Storage.Pickers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.UI.Xaml.Navigation;

namespace Valletor.App.Features.Malzeme;

public sealed partial class MalzemePage : Page
{
    /// <summary>
    /// Returns without saving when the dialog is cancelled or a check fails, and the loading ring
    /// is active only around the update and reload.
    /// </summary>
    private async Task EditSozlesmeAsync(MalzemeSozlesmeRecord contract)
    {
        // A null order quantity starts the box at 0, which the later check rejects unless the user
        // enters a positive value.
        var miktarNumBox = new NumberBox { Header = "Sipariş Miktarı", Value = contract.SiparisMiktari ?? 0, SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Inline };
        var tedarikciTbx = new TextBox { Header = "Tedarikçi", Text = contract.Tedarikci ?? "" };
        var aciklamaTbx = new TextBox { Header = "Açıklama", Text = contract.Aciklama ?? "" };

        var form = new StackPanel { Spacing = 12, Width = 350 };
        form.Children.Add(new TextBlock { Text = "Sipariş Düzenle", FontWeight = Microsoft.UI.Text.FontWeights.Bold, Margin = new Thickness(0,0,0,12) });
        form.Children.Add(tedarikciTbx);
        form.Children.Add(miktarNumBox);
        form.Children.Add(aciklamaTbx);

        var dlg = new ContentDialog
        {
            Title = contract.MalzemeAdi,
            Content = form,
            PrimaryButtonText = "Kaydet",
            CloseButtonText = "İptal",
            XamlRoot = this.XamlRoot
        };

        if (await dlg.ShowAsync() != ContentDialogResult.Primary) return;

        // A cleared NumberBox reports NaN, so an empty box is rejected just like zero or a
        // negative value.
        if (double.IsNaN(miktarNumBox.Value) || miktarNumBox.Value <= 0)
        {
            await new ContentDialog { Title = "Hata", Content = "Geçersiz miktar.", CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
            return;
        }

        // When TeslimEdilenMiktar is null this lifted comparison is false, so any positive
        // quantity passes.
        if (miktarNumBox.Value < contract.TeslimEdilenMiktar)
        {
            await new ContentDialog { Title = "Uyarı", Content = $"Yeni sipariş miktarı ({miktarNumBox.Value}), teslim edilen miktardan ({contract.TeslimEdilenMiktar}) küçük olamaz.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }.ShowAsync();
            return;
        }

        try
        {
            LoadingRing.IsActive = true;
            var updates = new Dictionary<string, object>
            {
                { "siparis_miktari", miktarNumBox.Value },
                { "tedarikci", tedarikciTbx.Text },
                { "aciklama", aciklamaTbx.Text }
            };

            // Status follows the quantity. With 50 delivered, a Tamamlandı contract raised to 60
            // reopens as Aktif, and an Aktif contract set to 50 becomes Tamamlandı. Any other
            // status is left unchanged.
            if (miktarNumBox.Value > (contract.TeslimEdilenMiktar ?? 0) && contract.Durum == "Tamamlandı") updates.Add("durum", "Aktif");
            else if (miktarNumBox.Value <= (contract.TeslimEdilenMiktar ?? 0) && contract.Durum == "Aktif") updates.Add("durum", "Tamamlandı");

            await AppServices.Malzeme.UpdateSozlesmeAsync(contract.Id, updates);
            // Reloads only after a successful update so the list shows the saved values, and an
            // exception from either call goes to the error dialog.
            await LoadData();
        }
        catch (Exception ex)
        {
            await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
        }
        finally { LoadingRing.IsActive = false; }
    }

    private async Task ShowFilePreviewAsync(string collection, string recordId, string fileName)
    {
        try
        {
            // The URL comes from the collection, record id and file name, and is loaded as a
            // bitmap capped at 600 in height.
            var fileUrl = AppServices.Malzeme.BuildFileUrl(collection, recordId, fileName);
            var img = new Microsoft.UI.Xaml.Controls.Image
            {
                Source = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage(new Uri(fileUrl)),
                Stretch = Microsoft.UI.Xaml.Media.Stretch.Uniform,
                MaxHeight = 600
            };

            var dlg = new ContentDialog
            {
                Title = fileName,
                Content = new ScrollViewer { Content = img, ZoomMode = ZoomMode.Enabled },
                CloseButtonText = "Kapat",
                XamlRoot = this.XamlRoot
            };
            await dlg.ShowAsync();
        }
        catch (Exception ex)
        {
            await new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }.ShowAsync();
        }
    }

}
