/*
 * Shows a modal history of the deliveries recorded against one material contract and lets the user
 * delete a delivery. The rows are built in code from the delivery list and placed in a scrolling
 * dialog. Deleting a delivery hides that dialog and asks for confirmation. It then removes the
 * delivery and one matching stock entry, lowers the contract's delivered amount and the material's
 * stock, and reloads the page data.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Valletor.App.Infrastructure.PocketBase;
using Windows.UI;
using Windows.Storage.Pickers;
using Windows.Storage;
using WinRT.Interop;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml.Markup;

namespace Valletor.App.Features.Malzeme;

/// <summary>Malzemeler sayfası</summary>
public sealed partial class MalzemePage : Page
{
    // ================================================================
    // Deliveries
    // ================================================================
    private async Task ShowTeslimatGecmisiDialog(MalzemeSozlesmeRecord contract)
    {
        if (contract == null) return;

        var stack = new StackPanel { Spacing = 8 };
        // Both locals are declared before the local function so the row click handlers can capture
        // them. `dialog` is assigned at the end, and the buttons that use it can only be clicked
        // once that dialog is showing.
        List<MalzemeTeslimatRecord> list = null!;
        ContentDialog dialog = null!;

        // Clears the panel and rebuilds one row per delivery. It is called only once, before the
        // dialog is created, so the rows are not rebuilt after a deletion.
        async Task LoadTeslimatlarAsync()
        {
            stack.Children.Clear();
            list = await AppServices.Malzeme.ListTeslimatlarAsync(contract.Id);

            // An empty list gets a single italic placeholder instead of rows.
            if (list.Count == 0) stack.Children.Add(new TextBlock { Text = "Henüz teslimat yok.", Opacity = 0.5, FontStyle = Windows.UI.Text.FontStyle.Italic });
            else
            {
                foreach (var t in list)
                {
                    var row = new Grid { Padding = new Thickness(12), Background = new SolidColorBrush(Windows.UI.Color.FromArgb(255, 50, 50, 55)), CornerRadius = new CornerRadius(8), Margin = new Thickness(0, 0, 0, 8) };
                    // The star column holds the text and expands; the auto column holds the delete
                    // button at its natural width.
                    row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    
                    // A date that fails to parse is shown as "-". A parsed date uses the current
                    // culture's short date format.
                    string tarihStr = DateTime.TryParse(t.TeslimTarihi, out var teslimTarihi) ? teslimTarihi.ToShortDateString() : "-";
                    var sp = new StackPanel { Spacing = 4 };
                    sp.Children.Add(new TextBlock { Text = $"{t.TeslimMiktari} {contract.Birim}", FontWeight = Microsoft.UI.Text.FontWeights.Bold, Foreground = new SolidColorBrush(Microsoft.UI.Colors.White), FontSize = 14 });
                    sp.Children.Add(new TextBlock { Text = $"{tarihStr} - {t.Aciklama}", FontSize = 11, Foreground = new SolidColorBrush(Microsoft.UI.Colors.LightGray) });
                    
                    // The attachment link appears only when the delivery has at least one waybill
                    // file. It passes the history dialog along to `ShowIrsaliye`.
                    if (t.IrsaliyeEvrak != null && t.IrsaliyeEvrak.Count > 0)
                    {
                        var hlBtn = new HyperlinkButton { Content = $"📎 {t.IrsaliyeEvrak.Count} dosya eklendi", FontSize = 10, Foreground = new SolidColorBrush(Windows.UI.Color.FromArgb(255, 100, 181, 246)), Padding = new Thickness(0) };
                        hlBtn.Click += async (s, e) => {
                             ShowIrsaliye(t, dialog);
                        };
                        sp.Children.Add(hlBtn);
                    }
                    
                    var delBtn = new Button { Content = "Sil", FontSize = 11, Background = new SolidColorBrush(Microsoft.UI.Colors.Firebrick), Foreground = new SolidColorBrush(Microsoft.UI.Colors.White), CornerRadius = new CornerRadius(4) };
                    delBtn.Click += async (s, e) => {
                        // The history dialog is hidden first because WinUI lets only one
                        // ContentDialog be open at a time. Showing the confirmation on top of it
                        // would fail.
                        dialog.Hide();
                        var confirmDialog = new ContentDialog
                        {
                            Title = "Silinsin mi?",
                            Content = "Bu teslimat kaydı silinecek ve sözleşme ilerlemesi geri alınacak.",
                            PrimaryButtonText = "Sil",
                            CloseButtonText = "İptal",
                            XamlRoot = this.XamlRoot
                        };
                        if (await confirmDialog.ShowAsync() == ContentDialogResult.Primary)
                        {
                            try 
                            {
                                await AppServices.Malzeme.DeleteTeslimatAsync(t.Id);

                                // İlgili Stok Girişi (Satinalma) kaydını bul ve sil
                                var girisler = await AppServices.Malzeme.ListGirislerAsync(AppServices.Project.CurrentProjectId ?? "");
                                // The stock entry to delete is the first one with the same
                                // material, the same supplier, a description containing "Sözleşme
                                // Teslimatı" and the same quantity. If nothing matches, no entry
                                // is deleted and the rest still runs.
                                var targetGiris = girisler.FirstOrDefault(g => g.MalzemeId == contract.MalzemeId && g.Tedarikci == contract.Tedarikci && g.Aciklama != null && g.Aciklama.Contains("Sözleşme Teslimatı") && g.Miktar == t.TeslimMiktari);
                                if (targetGiris != null)
                                {
                                    await AppServices.Malzeme.DeleteGirisAsync(targetGiris.Id);
                                }

                                // A missing delivery quantity counts as 0. For example, with 30
                                // delivered and a 50-unit delivery removed, 30 - 50 = -20 is
                                // clamped to 0. If 0 is below the ordered amount, the status is
                                // also set back to "Aktif".
                                double geriAlinan = t.TeslimMiktari ?? 0;
                                double newProgress = (contract.TeslimEdilenMiktar ?? 0) - geriAlinan;
                                if (newProgress < 0) newProgress = 0;
                                
                                var updates = new Dictionary<string, object?> { ["teslim_edilen_miktar"] = newProgress };
                                if (newProgress < contract.SiparisMiktari) updates.Add("durum", "Aktif");
                                
                                await AppServices.Malzeme.UpdateSozlesmeDurumAsync(contract.Id, updates);

                                // Stoktan revert et
                                var m = _allMalzemeler.FirstOrDefault(x => x.Id == contract.MalzemeId);
                                if (m != null)
                                {
                                    double newStok = (m.StokMiktari ?? 0) - geriAlinan;
                                    // The stock is written to the server only when the contract
                                    // has a material id. The cached material object is updated
                                    // either way, so the list stays consistent until the reload.
                                    if (!string.IsNullOrEmpty(contract.MalzemeId))
                                        await AppServices.Malzeme.UpdateMalzemeAsync(contract.MalzemeId, new() { ["stok_miktari"] = newStok });
                                    m.StokMiktari = newStok;
                                }

                                // The in-memory contract is updated so that callers holding this
                                // record see the reduced progress.
                                contract.TeslimEdilenMiktar = newProgress;
                                await LoadData(); // full refresh
                                
                                var sdialog = new ContentDialog { Title = "Başarılı", Content = "Teslimat ve hareket kaydı silindi, stok geri alındı.", CloseButtonText = "Tamam", XamlRoot = this.XamlRoot }; 
                                await sdialog.ShowAsync();
                            } 
                            catch (Exception ex)
                            {
                                // Any failure in the delete sequence stops the remaining steps and
                                // shows the error message. Steps that already finished are not
                                // undone.
                                var edialog = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot }; 
                                await edialog.ShowAsync();
                            }
                        }
                        else
                        {
                            // Cancelling reopens the history dialog that was hidden before the
                            // confirmation.
                            await dialog.ShowAsync();
                        }
                    };
                    
                    Grid.SetColumn(sp, 0); Grid.SetColumn(delBtn, 1);
                    row.Children.Add(sp); row.Children.Add(delBtn);
                    stack.Children.Add(row);
                }
            }
        }

        // Deliveries are loaded before the dialog is created. A load error is reported and the
        // history dialog is never shown.
        try
        {
            await LoadTeslimatlarAsync();
        }
        catch (Exception ex)
        {
            var edialog = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot };
            await edialog.ShowAsync();
            return;
        }

        dialog = new ContentDialog
        {
            Title = "Aktif Sipariş / Teslimat Geçmişi",
            Content = new ScrollViewer { Content = stack, MaxHeight = 400 },
            CloseButtonText = "Kapat",
            XamlRoot = this.XamlRoot
        };
        await dialog.ShowAsync();
    }
}
