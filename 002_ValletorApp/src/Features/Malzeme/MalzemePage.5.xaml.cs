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
    private async Task RefreshAsync()
    {
        try
        {
            LoadingRing.IsActive = true;
            var projectId = AppServices.Project.CurrentProjectId;
            // Returning inside the try still runs the finally block, so the loading ring is
            // switched off even with no project selected.
            if (string.IsNullOrEmpty(projectId)) return;

            // All four requests run at once. If any one fails, WhenAll throws before the fields
            // below are assigned, and the page keeps its previous data.
            var malzemelerTask = AppServices.Malzeme.ListMalzemelerAsync(projectId);
            var girislerTask = AppServices.Malzeme.ListGirislerAsync(projectId);
            var cikislarTask = AppServices.Malzeme.ListCikislarAsync(projectId);
            var contractsTask = AppServices.Malzeme.ListSozlesmelerAsync(projectId);

            await Task.WhenAll(malzemelerTask, girislerTask, cikislarTask, contractsTask);

            // These awaits only unwrap results that are already complete and do not issue new
            // requests.
            _allMalzemeler = await malzemelerTask;
            _allGirisler = await girislerTask;
            _allCikislar = await cikislarTask;
            _allContracts = await contractsTask;

            var maxGirisler = _allGirisler;
            var maxCikislar = _allCikislar;

            ListStok.ItemsSource = _allMalzemeler;
            cmbQuickGirisMalzeme.ItemsSource = _allMalzemeler;
            cmbQuickCikisMalzeme.ItemsSource = _allMalzemeler;

            // 1. Tüm kayıtları (Giriş ve Çıkış) tek bir log listesinde topluyoruz
            var allLogs = new List<LogItemViewModel>();

            foreach (var giris in maxGirisler)
            {
                // The subtitle uses the raw Aciklama, so a delivery subtitle still shows any KDV
                // tag. Only CleanDescription has it removed.
                var logTitle = (!string.IsNullOrEmpty(giris.Aciklama) && giris.Aciklama.Contains("Sözleşme Teslimatı")) ? giris.Aciklama : "Giriş - " + giris.Tedarikci;

                string kdvRate = "";
                string desc = giris.Aciklama ?? "";
                if (!string.IsNullOrEmpty(desc))
                {
                    // Only the first "[KDV:" tag is read. "Beton [KDV:20]" gives tag "[KDV:20]",
                    // kdvRate "20" and desc "Beton". Without a closing "]" after it, kdvRate stays
                    // empty and the tag stays in desc.
                    int kdvIdx = desc.IndexOf("[KDV:");
                    if (kdvIdx >= 0)
                    {
                        int closeIdx = desc.IndexOf("]", kdvIdx);
                        if (closeIdx > kdvIdx)
                        {
                            var tag = desc.Substring(kdvIdx, closeIdx - kdvIdx + 1);
                            // Skips the five characters of "[KDV:" and the closing "]", leaving
                            // only the text between them.
                            kdvRate = tag.Substring(5, tag.Length - 6);
                            // Replace drops every copy of the same tag text. Trim only cleans the
                            // two ends, so spaces left in the middle stay.
                            desc = desc.Replace(tag, "").Trim();
                        }
                    }
                }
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

            foreach (var cikis in maxCikislar)
            {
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

            // OrderByDescending is stable, so entries with equal dates keep insertion order: all
            // entries before exits. ToList gives the list a fixed snapshot.
            ListLogs.ItemsSource = allLogs.OrderByDescending(x => x.Date).ToList();
            // Runs after _allContracts is assigned above, so contract filtering sees the fresh
            // list.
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

    private async void Contract_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (e.ClickedItem is MalzemeSozlesmeRecord contract)
        {
            var deliverButton = new Button 
            { 
                Content = "Teslimat Al", 
                HorizontalAlignment = HorizontalAlignment.Stretch, 
                Style = (Style)Application.Current.Resources["AccentButtonStyle"] 
            };
            var editDetailsButton = new Button 
            { 
                Content = "Düzenle", 
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            var archiveButton = new Button 
            { 
                Content = "Arşivle / Kapat", 
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            var historyButton = new Button 
            { 
                Content = "Teslimat Geçmişi",
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            var deleteButton = new Button 
            { 
                Content = "Sil", 
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Background = new SolidColorBrush(Microsoft.UI.Colors.Firebrick),
                Foreground = new SolidColorBrush(Microsoft.UI.Colors.White)
            };

            var buttons = new StackPanel { Spacing = 12, Width = 350 };
            buttons.Children.Add(new TextBlock { Text = "Tedarikçi: " + contract.Tedarikci, Opacity = 0.7 });
            buttons.Children.Add(new TextBlock { Text = $"Sipariş: {contract.SiparisMiktari} {contract.Birim}", FontWeight = Microsoft.UI.Text.FontWeights.Bold });
            buttons.Children.Add(new TextBlock { Text = $"Teslim Edilen: {contract.TeslimEdilenMiktar} {contract.Birim}", FontWeight = Microsoft.UI.Text.FontWeights.Bold, Foreground = new SolidColorBrush(Microsoft.UI.Colors.Green) });
            buttons.Children.Add(new Microsoft.UI.Xaml.Controls.Border { Height = 1, Background = new SolidColorBrush(Microsoft.UI.Colors.Gray), Opacity = 0.2, Margin = new Microsoft.UI.Xaml.Thickness(0, 8, 0, 8) });

            // If either quantity is null, the lifted comparison is false and the delivery button
            // is not shown.
            if (contract.Durum != "Arşiv" && contract.TeslimEdilenMiktar < contract.SiparisMiktari)
            {
                buttons.Children.Add(deliverButton);
            }
            // After a contract is archived, only history and delete stay available.
            if (contract.Durum != "Arşiv")
            {
                buttons.Children.Add(editDetailsButton);
                buttons.Children.Add(archiveButton);
            }
            buttons.Children.Add(historyButton);
            buttons.Children.Add(deleteButton);

            var dialog = new ContentDialog 
            { 
                Title = contract.MalzemeAdi, 
                Content = buttons, 
                CloseButtonText = "Kapat",
                XamlRoot = this.XamlRoot 
            };

            // Handlers are attached to every button, but only the buttons added to the panel above
            // can be clicked.
            deliverButton.Click += async (s, args) =>
            {
                dialog.Hide();
                var giris = FindChild<Microsoft.UI.Xaml.Controls.Grid>(XamlRoot.Content, "GridBtnGiris");
                // The transaction type is switched to direct delivery only when the "GridBtnGiris"
                // grid exists in the window content.
                if (giris != null && RadioBtnDogrudanTeslimat != null) OnIslemTuruSelected(RadioBtnDogrudanTeslimat, null);
                if (ExpanderHizliGiris != null) ExpanderHizliGiris.IsExpanded = true;
                if (cmbSozlesme != null)
                {
                    cmbSozlesme.SelectedItem = contract;
                }
            };

            editDetailsButton.Click += async (s, args) =>
            {
                dialog.Hide();
                var panel = new StackPanel { Spacing = 12, Width = 350 };
                var tbTed = new TextBox { Header = "Tedarikçi", Text = contract.Tedarikci ?? "" };
                panel.Children.Add(tbTed);
                var tbSiparis = new NumberBox { Header = "Sipariş Miktarı", Value = contract.SiparisMiktari ?? 0, Minimum = 0.1 };
                panel.Children.Add(tbSiparis);
                var tbTeslim = new NumberBox { Header = "Teslim Edilen Miktar", Value = contract.TeslimEdilenMiktar ?? 0, Minimum = 0 };
                panel.Children.Add(tbTeslim);
                var tbTermin = new CalendarDatePicker { Header = "Teslim Tarihi" };
                if (contract.TerminTarihi != null && DateTime.TryParse(contract.TerminTarihi, out var d)) tbTermin.Date = d;
                panel.Children.Add(tbTermin);
                var tbCografik = new TextBox { Header = "Çografik Adresi", Text = contract.CografikAdres ?? "" };
                panel.Children.Add(tbCografik);
                
                var editDlg = new ContentDialog { Title = "Malzeme Kalemini Düzenle", PrimaryButtonText = "Kaydet", CloseButtonText = "İptal", Content = panel, XamlRoot = this.XamlRoot };
                if (await editDlg.ShowAsync() == ContentDialogResult.Primary)
                {
                    // Only these five fields are set on the update record.
                    var update = new MalzemeSozlesmeRecord
                    {
                        Tedarikci = tbTed.Text,
                        SiparisMiktari = tbSiparis.Value,
                        TeslimEdilenMiktar = tbTeslim.Value,
                        TerminTarihi = tbTermin.Date?.DateTime.ToString("yyyy-MM-dd"),
                        CografikAdres = tbCografik.Text
                    };
                    await AppServices.Malzeme.UpdateSozlesmeAsync(contract.Id, update);
                    await RefreshAsync();
                }
            };

            archiveButton.Click += async (s, args) =>
            {
                dialog.Hide();
                // Setting Durum to "Arşiv" is what hides the delivery, edit and archive buttons
                // the next time this dialog opens.
                var u = new MalzemeSozlesmeRecord { Durum = "Arşiv", ArsivSebebi = "Manuel" };
                await AppServices.Malzeme.UpdateSozlesmeAsync(contract.Id, u);
                await RefreshAsync();
            };

            historyButton.Click += (s, args) =>
            {
                dialog.Hide();
            };

            deleteButton.Click += async (s, args) =>
            {
                var confirm = new ContentDialog { Title = "Sil", Content = $"{contract.MalzemeAdi} sözleşmesi silinecek. Emin misiniz?", PrimaryButtonText = "Sil", CloseButtonText = "İptal", XamlRoot = this.XamlRoot };
                if (await confirm.ShowAsync() == ContentDialogResult.Primary)
                {
                    await AppServices.Malzeme.DeleteSozlesmeAsync(contract.Id);
                    // The contract dialog is hidden only after a confirmed delete. Cancelling
                    // leaves it as it was.
                    dialog.Hide();
                    await RefreshAsync();
                }
            };

            await dialog.ShowAsync();
        }
    }

    private async void LogDelete_Click(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem menuItem && menuItem.Tag is LogItemViewModel logItem)
        {
            if (logItem.RecordType == "giris")
            {
                // The leading "+" is trimmed from AmountDisplay so the message shows the plain
                // quantity.
                var cdlg = new ContentDialog { Title = "Giriş Kaydını Sil", Content = $"Bu giriş kaydı silinecek. Stoktan {logItem.AmountDisplay.TrimStart('+')} miktar düşülecek. Devam edilsin mi?", PrimaryButtonText = "Sil", CloseButtonText = "İptal", XamlRoot = this.XamlRoot };
                // The record is deleted only when the user confirmed and the entry has an id.
                if (await cdlg.ShowAsync() == ContentDialogResult.Primary && !string.IsNullOrEmpty(logItem.RecordId))
                {
                    await DeleteGiris(logItem.RecordId);
                }
            }
            else if (logItem.RecordType == "cikis")
            {
                // The leading "-" is trimmed so the message shows the quantity being returned to
                // stock.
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
