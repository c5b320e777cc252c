/*
 * Loads a project's materials, stock entries, stock exits and contracts, and turns the entries and
 * exits into one activity log sorted newest first. RefreshAsync fills the page fields that other
 * parts of the page read, binds the stock list and both quick-entry material pickers, then calls
 * FilterContracts once the contract list is in place. Log rows carry a record type and id, which
 * the delete handler uses to confirm with the user and route the deletion to DeleteGiris or
 * DeleteCikis.
 */
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Malzeme;

public sealed partial class MalzemePage : Microsoft.UI.Xaml.Controls.Page
{
    /// <summary>
    /// Any failure in loading or building the log is shown to the user in an error dialog instead
    /// of being thrown from the page.
    /// </summary>
    private async Task RefreshAsync()
    {
        try
        {
            LoadingRing.IsActive = true;
            var projectId = AppServices.Project.CurrentProjectId;
            // Returning here still runs the finally block, so the loading ring is switched off
            // even when no project is selected.
            if (string.IsNullOrEmpty(projectId)) return;

            // All four requests start before any is awaited, so they run concurrently and the
            // total wait is roughly that of the slowest one.
            var malzemelerTask = AppServices.Malzeme.ListMalzemelerAsync(projectId);
            var girislerTask = AppServices.Malzeme.ListGirislerAsync(projectId);
            var cikislarTask = AppServices.Malzeme.ListCikislarAsync(projectId);
            var contractsTask = AppServices.Malzeme.ListSozlesmelerAsync(projectId);

            await Task.WhenAll(malzemelerTask, girislerTask, cikislarTask, contractsTask);

            // After WhenAll succeeds, each task has already completed, so these awaits return
            // results without waiting again.
            _allMalzemeler = await malzemelerTask;
            _allGirisler = await girislerTask;
            _allCikislar = await cikislarTask;
            _allContracts = await contractsTask;

            ListStok.ItemsSource = _allMalzemeler;
            cmbQuickGirisMalzeme.ItemsSource = _allMalzemeler;
            cmbQuickCikisMalzeme.ItemsSource = _allMalzemeler;

            // 1. Tüm kayıtları (Giriş ve Çıkış) tek bir log listesinde topluyoruz
            var allLogs = new List<LogItemViewModel>();

            foreach (var giris in _allGirisler)
            {
                // Contract deliveries are recognised only by this marker text in the description
                // and keep the whole description as the subtitle; other entries show the supplier
                // instead.
                var logTitle = (!string.IsNullOrEmpty(giris.Aciklama) && giris.Aciklama.Contains("Sözleşme Teslimatı")) ? giris.Aciklama : "Giriş - " + giris.Tedarikci;

                string kdvRate = "";
                string desc = giris.Aciklama ?? "";
                if (!string.IsNullOrEmpty(desc))
                {
                    // Pulls a "[KDV:...]" tag out of the description. For "Teslim [KDV:20] ok",
                    // kdvIdx is 7 and closeIdx is 14, so the tag is "[KDV:20]" and the rate is
                    // "20". Without a closing bracket the rate stays empty and the description is
                    // kept unchanged.
                    int kdvIdx = desc.IndexOf("[KDV:");
                    if (kdvIdx >= 0)
                    {
                        int closeIdx = desc.IndexOf("]", kdvIdx);
                        if (closeIdx > kdvIdx)
                        {
                            var tag = desc.Substring(kdvIdx, closeIdx - kdvIdx + 1);
                            // Skips the five-character "[KDV:" prefix and drops the closing
                            // bracket.
                            kdvRate = tag.Substring(5, tag.Length - 6);
                            // Replace removes every copy of the tag. Trim clears only the ends, so
                            // a space left in the middle remains.
                            desc = desc.Replace(tag, "").Trim();
                        }
                    }
                }
                // An unparsable date becomes DateTime.MinValue, which puts the row at the bottom
                // of the newest-first list.
                allLogs.Add(new LogItemViewModel
                {
                    Title = giris.Expand?.Malzeme?.MalzemeAdi ?? "Bilinmeyen Malzeme",
                    Subtitle = logTitle,
                    Date = DateTime.TryParse(giris.Tarih, out var dt) ? dt : DateTime.MinValue,
                    AmountDisplay = $"+{giris.Miktar}",
                    IconGlyph = "\uE710", // Plus icon
                    IconColor = new SolidColorBrush(Microsoft.UI.Colors.Green),
                    RecordId = giris.Id,
                    RecordType = (giris.Aciklama != null && giris.Aciklama.Contains("Sözleşme Teslimatı")) ? "teslimat" : "giris",
                    Files = (giris.Dosya != null && !string.IsNullOrEmpty(giris.Dosya)) ? new List<string> { giris.Dosya } : null,
                    UnitPrice = giris.BirimFiyat ?? 0,
                    TotalPrice = giris.ToplamTutar ?? 0,
                    KdvRate = kdvRate,
                    CleanDescription = desc
                });
            }

            foreach (var cikis in _allCikislar)
            {
                // Exit rows have no file, price or KDV data, so those fields keep their defaults.
                allLogs.Add(new LogItemViewModel
                {
                    Title = cikis.Expand?.Malzeme?.MalzemeAdi ?? "Bilinmeyen Malzeme",
                    Subtitle = "Çıkış - " + cikis.KullanimYeri,
                    Date = DateTime.TryParse(cikis.Tarih, out var dt) ? dt : DateTime.MinValue,
                    AmountDisplay = $"-{cikis.Miktar}",
                    IconGlyph = "\uE738", // Minus icon
                    IconColor = new SolidColorBrush(Microsoft.UI.Colors.Red),
                    RecordId = cikis.Id,
                    RecordType = "cikis",
                    Files = null
                });
            }

            ListLogs.ItemsSource = allLogs.OrderByDescending(x => x.Date).ToList();
            // Runs after _allContracts is assigned, because the contract filter reads that field.
            FilterContracts();
        }
        catch (Exception ex)
        {
            var dialog = new ContentDialog { Title = "Hata", Content = ex.Message, CloseButtonText = "OK", XamlRoot = this.XamlRoot };
            await dialog.ShowAsync();
        }
        finally
        {
            LoadingRing.IsActive = false;
        }
    }

    private async void LogDelete_Click(object sender, RoutedEventArgs e)
    {
        // The clicked menu item's Tag carries the log row, so the row's record type selects which
        // kind of record is deleted.
        if (sender is MenuFlyoutItem menuItem && menuItem.Tag is LogItemViewModel logItem)
        {
            // A contract delivery is a stock entry too, so it is deleted the same way.
            if (logItem.RecordType == "giris" || logItem.RecordType == "teslimat")
            {
                // The amount in the message is the row's display text with its leading plus sign
                // removed.
                var cdlg = new ContentDialog { Title = "Giriş Kaydını Sil", Content = $"Bu giriş kaydı silinecek. Stoktan {logItem.AmountDisplay.TrimStart('+')} miktar düşülecek. Devam edilsin mi?", PrimaryButtonText = "Sil", CloseButtonText = "İptal", XamlRoot = this.XamlRoot };
                // No delete is attempted when the user cancels or the row has no record id.
                if (await cdlg.ShowAsync() == ContentDialogResult.Primary && !string.IsNullOrEmpty(logItem.RecordId))
                {
                    await DeleteGiris(logItem.RecordId);
                }
            }
            else if (logItem.RecordType == "cikis")
            {
                // Exit rows show a leading minus, so that sign is trimmed for the message.
                var cdlg = new ContentDialog { Title = "Çıkış Kaydını Sil", Content = $"Bu çıkış kaydı silinecek. Stoka {logItem.AmountDisplay.TrimStart('-')} miktar eklenecek. Devam edilsin mi?", PrimaryButtonText = "Sil", CloseButtonText = "İptal", XamlRoot = this.XamlRoot };
                if (await cdlg.ShowAsync() == ContentDialogResult.Primary && !string.IsNullOrEmpty(logItem.RecordId))
                {
                    await DeleteCikis(logItem.RecordId);
                }
            }
        }
    }

    private async void LogEdit_Click(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem menuItem && menuItem.Tag is LogItemViewModel)
        {
            var editDlg = new ContentDialog 
            { 
                Title = "Bilgi", 
                Content = "Düzenleme özelliği henüz aktif değil.", 
                CloseButtonText = "Tamam",
                XamlRoot = this.XamlRoot
            };
            await editDlg.ShowAsync();
        }
    }
}
