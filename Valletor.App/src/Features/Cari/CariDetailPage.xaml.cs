/*
 * Code-behind for a WinUI page that builds its own view model and forwards user actions to that
 * view model's commands. On navigation, a non-empty string parameter is handed to the data-loading
 * command as the record id. Pivot tabs load their lists lazily the first time they are selected.
 * Context-menu handlers take the clicked row's record from the menu item's DataContext and pass it
 * to the matching command. Summary-card taps, filter buttons and the error bar only set view-model
 * properties or switch the pivot tab.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using System;

namespace Valletor.App.Features.Cari;

/// <summary>
/// Cari Detay sayfası kod-arkası dosyası.
/// Cari hesap bilgilerini, hareketlerini ve bakiye durumunu gösterir.
/// </summary>
public sealed partial class CariDetailPage : Page
{
    /// <summary>
    /// Getter-only, so it is created once in the constructor and stays the same object for the
    /// page's lifetime.
    /// </summary>
    public CariDetailViewModel ViewModel { get; }

    public CariDetailPage()
    {
        InitializeComponent();
        ViewModel = new CariDetailViewModel();
        // Makes the view model the DataContext, so DataContext-based bindings in the XAML resolve
        // against it.
        DataContext = ViewModel;
    }

    // ─────────────────────────────────────────────────────────
    // LIFECYCLE
    // ─────────────────────────────────────────────────────────

    protected override async void OnNavigatedTo(Microsoft.UI.Xaml.Navigation.NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);

        // Any non-string parameter becomes null here. A null or empty id skips loading entirely,
        // leaving the view model in its initial state.
        string? cariId = e.Parameter as string;
        if (!string.IsNullOrEmpty(cariId))
        {
            await ViewModel.LoadCariDataCommand.ExecuteAsync(cariId);
        }
    }

    // ─────────────────────────────────────────────────────────
    // PIVOT SELECTION CHANGED
    // ─────────────────────────────────────────────────────────

    private void OnPivotSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is not Pivot pivot) return;

        var selectedItem = pivot.SelectedItem as PivotItem;
        if (selectedItem == null) return;

        // The switch matches the header text literally, so these strings must equal the XAML
        // headers exactly, Turkish characters included. Any other tab triggers no load here.
        var header = selectedItem.Header?.ToString();

        // Load data for selected tab if not already loaded
        switch (header)
        {
            case "Ödemeler":
                // The empty-list check stops repeat loads, and the loading flag stops a second
                // load while one is running. A tab whose load returned zero items will reload
                // every time it is reselected.
                if (ViewModel.Odemeler.Count == 0 && !ViewModel.IsOdemelerLoading)
                {
                    // The task is discarded because this handler is synchronous. The load runs in
                    // the background and the handler returns at once.
                    _ = ViewModel.LoadOdemelerCommand.ExecuteAsync(null);
                }
                break;
            case "Çek/Senet":
                if (ViewModel.CekSenetler.Count == 0 && !ViewModel.IsCekSenetLoading)
                {
                    _ = ViewModel.LoadCekSenetlerCommand.ExecuteAsync(null);
                }
                break;
            case "Belgeler":
                if (ViewModel.Faturalar.Count == 0 && !ViewModel.IsFaturalarLoading)
                {
                    _ = ViewModel.LoadFaturalarCommand.ExecuteAsync(null);
                }
                break;
        }
    }

    // ─────────────────────────────────────────────────────────
    // CONTEXT MENU HANDLERS
    // ─────────────────────────────────────────────────────────

    private async void OnDeleteHareketClick(object sender, RoutedEventArgs e)
    {
        // Get the data context from the MenuFlyoutItem
        if (sender is MenuFlyoutItem menuItem && menuItem.DataContext is Infrastructure.PocketBase.CariHareketRecord record)
        {
            // If the DataContext is not a CariHareketRecord, the click does nothing. The same
            // pattern guards every menu handler below.
            await ViewModel.DeleteHareketCommand.ExecuteAsync(record);
        }
    }

    private async void OnDeleteCekSenetClick(object sender, RoutedEventArgs e)
    {
        // Get the data context from the MenuFlyoutItem
        if (sender is MenuFlyoutItem menuItem && menuItem.DataContext is Infrastructure.PocketBase.CekSenetRecord record)
        {
            await ViewModel.DeleteCekSenetCommand.ExecuteAsync(record);
        }
    }

    private async void OnEditCekSenetClick(object sender, RoutedEventArgs e)
    {
        // Get the data context from the MenuFlyoutItem
        if (sender is MenuFlyoutItem menuItem && menuItem.DataContext is Infrastructure.PocketBase.CekSenetRecord record)
        {
            await ViewModel.EditCekSenetCommand.ExecuteAsync(record);
        }
    }

    private async void OnEditHareketClick(object sender, RoutedEventArgs e)
    {
        // Get the data context from the MenuFlyoutItem
        if (sender is MenuFlyoutItem menuItem && menuItem.DataContext is Infrastructure.PocketBase.CariHareketRecord record)
        {
            await ViewModel.EditHareketCommand.ExecuteAsync(record);
        }
    }

    private async void OnDeleteOdemeClick(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem menuItem)
        {
            // Of all the menu actions here, only payment deletion asks for confirmation first.
            var odeme = menuItem.DataContext as Infrastructure.PocketBase.OdemeTahsilatRecord;
            if (odeme != null)
            {
                // Confirm deletion
                var dialog = new ContentDialog
                {
                    Title = "Ödeme Sil",
                    Content = "Bu ödeme/tahsilat kaydını silmek istediğinizden emin misiniz?",
                    PrimaryButtonText = "Sil",
                    CloseButtonText = "İptal",
                    XamlRoot = this.Content.XamlRoot
                };

                var result = await dialog.ShowAsync();
                // Closing the dialog or pressing İptal returns a result other than Primary, so
                // nothing is deleted.
                if (result == ContentDialogResult.Primary)
                {
                    await ViewModel.DeleteOdemeCommand.ExecuteAsync(odeme);
                }
            }
        }
    }

    private async void OnOpenOdemeDocumentClick(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem menuItem && menuItem.DataContext is Infrastructure.PocketBase.OdemeTahsilatRecord record)
        {
            await ViewModel.OpenOdemeDocumentCommand.ExecuteAsync(record);
        }
    }

    private async void OnOpenCekSenetDocumentClick(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem menuItem && menuItem.DataContext is Infrastructure.PocketBase.CekSenetRecord record)
        {
            await ViewModel.OpenCekSenetDocumentCommand.ExecuteAsync(record);
        }
    }

    private void OnFilterClick(object sender, RoutedEventArgs e)
    {
        if (sender is AppBarButton button && button.Tag is string filter)
        {
            // The button's Tag string is passed unchanged as the filter value, so XAML tags must
            // use the values the view model expects, such as the "BORC" and "ALACAK" used below.
            ViewModel.HareketFilter = filter;
        }
    }
    
    private void OnBorcCardTapped(object sender, TappedRoutedEventArgs e)
    {
        ViewModel.HareketFilter = "BORC";
        // Index 1 is assumed to be the Hareketler tab; if the pivot order changes, this index must
        // follow. Changing SelectedIndex also raises SelectionChanged, which runs
        // OnPivotSelectionChanged.
        MainPivot.SelectedIndex = 1; // Switch to Hareketler tab
    }
    
    private void OnAlacakCardTapped(object sender, TappedRoutedEventArgs e)
    {
        ViewModel.HareketFilter = "ALACAK";
        MainPivot.SelectedIndex = 1; // Switch to Hareketler tab
    }
    
    private void Border_PointerEntered(object sender, PointerRoutedEventArgs e)
    {
        if (sender is Border border)
        {
            // Subtle glow effect on hover
            border.BorderBrush = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.ColorHelper.FromArgb(60, 255, 255, 255));
        }
    }
    
    private void Border_PointerExited(object sender, PointerRoutedEventArgs e)
    {
        if (sender is Border border)
        {
            border.BorderBrush = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.ColorHelper.FromArgb(34, 255, 255, 255));
        }
    }

    private void OnInfoBarClosed(InfoBar sender, InfoBarClosedEventArgs args)
    {
        // Clears both the flag and the message, whereas OnCloseError below resets only HasError
        // and leaves ErrorMessage as it was.
        ViewModel.HasError = false;
        ViewModel.ErrorMessage = string.Empty;
    }

    private void OnCloseError(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            ViewModel.HasError = false;
        }
    }
}
