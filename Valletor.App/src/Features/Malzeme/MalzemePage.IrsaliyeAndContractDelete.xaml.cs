/*
 * Adds two actions to the material page: viewing a delivery's waybill image and deleting a
 * contract. ShowIrsaliye hides the dialog that called it, shows the image or an error, then
 * reopens that dialog. DeleteContractAsync lists the contract's deliveries first. If there are
 * any, it asks for confirmation, then removes each delivery and one matching stock-entry record,
 * lowers the material's stock, and finally deletes the contract and reloads the page. With no
 * deliveries it only confirms and deletes. Failures appear in error dialogs, and the loading ring
 * is on while the server work runs.
 */
using Valletor.App.Infrastructure.PocketBase;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valletor.App.Features.Malzeme;

public sealed partial class MalzemePage : Page
{
    private async void ShowIrsaliye(MalzemeTeslimatRecord t, ContentDialog dialog)
    {
        // WinUI allows only one ContentDialog open at a time, so the caller must be hidden before
        // the viewer or error dialog can be shown.
        dialog.Hide();
        try
        {
            // With no waybill files nothing is shown, and the caller dialog simply reappears.
            if (t.IrsaliyeEvrak != null && t.IrsaliyeEvrak.Count > 0)
            {
                // Coklu dosya destegindeki ilk dosyayi indir
                var fileName = t.IrsaliyeEvrak[0];
                // The URL is built from the collection name, record id and file name, and
                // BitmapImage loads the image from it.
                var url = AppServices.Malzeme.BuildFileUrl("malzeme_teslimatlari", t.Id, fileName);

                var img = new Image
                {
                    Source = new Microsoft.UI.Xaml.Media.Imaging.BitmapImage(new Uri(url)),
                    Stretch = Microsoft.UI.Xaml.Media.Stretch.Uniform,
                    MaxHeight = 600
                };

                var viewerDialog = new ContentDialog
                {
                    Title = "İrsaliye - " + fileName,
                    Content = new ScrollViewer
                    {
                        Content = img,
                        ZoomMode = ZoomMode.Enabled
                    },
                    CloseButtonText = "Kapat",
                    XamlRoot = this.XamlRoot
                };
                await viewerDialog.ShowAsync();
            }
        }
        catch (Exception ex)
        {
            var errDialog = new ContentDialog { Title = "Hata", Content = "İrsaliye yüklenemedi: " + ex.Message, CloseButtonText = "Tamam", XamlRoot = this.XamlRoot };
            await errDialog.ShowAsync();
        }

        // Reached after success, after an empty file list or after an error, so the original
        // dialog returns once the viewer or error dialog closes.
        await dialog.ShowAsync();
    }

    private async Task DeleteContractAsync(MalzemeSozlesmeRecord contract)
    {
        List<MalzemeTeslimatRecord> deliveries;
        try
        {
            // If listing fails, the error is shown and the method returns before anything is
            // deleted.
            deliveries = await AppServices.Malzeme.ListTeslimatlarAsync(contract.Id);
        }
        catch (Exception ex)
        {
            var errDialog = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot };
            await errDialog.ShowAsync();
            return;
        }
        if (deliveries.Count > 0)
        {
            var warnDialog = new ContentDialog
            {
                Title = "Dikkat",
                Content = "Bu siparişe bağlı " + deliveries.Count + " adet teslimat var.\n\n" +
                          "Silerseniz bu teslimatlar silinecek ve stoktan düşülecek (geri alınacak).\n\n" +
                          "Devam etmek istiyor musunuz?",
                PrimaryButtonText = "Evet, Sil",
                CloseButtonText = "İptal",
                XamlRoot = this.XamlRoot
            };
            var wResult = await warnDialog.ShowAsync();
            // Any result other than the primary button, including a dismissed dialog, cancels the
            // whole deletion.
            if (wResult != ContentDialogResult.Primary) return;

            try
            {
                LoadingRing.IsActive = true;
                // Holds the running stock across iterations because _allMalzemeler is not
                // refreshed inside the loop. For example, stock 100 with deliveries of 30 and 20
                // gives 70, then 50.
                double? kalanStok = null;
                foreach (var d in deliveries)
                {
                    await AppServices.Malzeme.DeleteTeslimatAsync(d.Id);

                    // Bu teslimata bagli giris kaydini bul ve sil
                    {
                        // Entries are listed again for each delivery, so an entry deleted in an
                        // earlier pass cannot match again. An empty string is passed when no
                        // project is selected.
                        var girisler = await AppServices.Malzeme.ListGirislerAsync(AppServices.Project.CurrentProjectId ?? "");
                        // Takes the first entry with the same material, supplier and quantity
                        // whose description contains the marker text, so at most one entry goes
                        // per delivery.
                        var bagli = girisler.FirstOrDefault(g =>
                            g.MalzemeId == contract.MalzemeId &&
                            g.Tedarikci == contract.Tedarikci &&
                            g.Miktar == d.TeslimMiktari &&
                            g.Aciklama != null && g.Aciklama.Contains("Sözleşme Teslimatı"));
                        if (bagli != null)
                        {
                            await AppServices.Malzeme.DeleteGirisAsync(bagli.Id);
                        }
                    }

                    // Malzeme stok miktarini dus (geri al)
                    var mal = _allMalzemeler.FirstOrDefault(x => x.Id == contract.MalzemeId);
                    if (mal != null)
                    {
                        // A missing delivered amount counts as 0 and leaves the stock unchanged.
                        var teslimMiktari = d.TeslimMiktari ?? 0;
                        var yeniStok = (kalanStok ?? mal.StokMiktari ?? 0) - teslimMiktari;
                        kalanStok = yeniStok;
                        if (!string.IsNullOrEmpty(contract.MalzemeId))
                        {
                            await AppServices.Malzeme.UpdateMalzemeAsync(contract.MalzemeId, new Dictionary<string, object>
                            {
                                ["stok_miktari"] = yeniStok
                            });
                        }
                    }
                }

                // The contract is deleted only after every delivery is handled. An exception
                // midway keeps the contract, while the earlier deletions and stock updates stay in
                // place.
                await AppServices.Malzeme.DeleteSozlesmeAsync(contract.Id);
                await LoadData();
            }
            catch (Exception ex)
            {
                var errDialog = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot };
                await errDialog.ShowAsync();
            }
            finally
            {
                // Runs on both success and failure, so the ring never stays active.
                LoadingRing.IsActive = false;
            }
            return;
        }

        // Contracts without deliveries need only a plain confirmation, with no stock changes.
        var dialog = new ContentDialog
        {
            Title = "Sil",
            Content = "Sipariş silinecek. Emin misiniz?",
            PrimaryButtonText = "Sil",
            CloseButtonText = "İptal",
            XamlRoot = this.XamlRoot
        };
        var result = await dialog.ShowAsync();
        if (result != ContentDialogResult.Primary) return;

        try
        {
            LoadingRing.IsActive = true;
            await AppServices.Malzeme.DeleteSozlesmeAsync(contract.Id);
            await LoadData();
        }
        catch (Exception ex)
        {
            var errDialog = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot };
            await errDialog.ShowAsync();
        }
        finally
        {
            LoadingRing.IsActive = false;
        }
    }
}
