using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

namespace Valletor.App.Features.Cari;

/// <summary>
/// Cari Listesi sayfası: projenin cari hesapları, bakiyeleri ve toplamları.
/// </summary>
public sealed partial class CariListPage : Page
{
    public CariListViewModel ViewModel { get; }

    public CariListPage()
    {
        // Built before InitializeComponent, since the filter box raises SelectionChanged while loading.
        ViewModel = new CariListViewModel(
            AppServices.CariHesap,
            AppServices.CariHareket,
            AppServices.CariHesaplama,
            AppServices.Session);
        InitializeComponent();
        DataContext = ViewModel;
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        // Reloads on every visit, so balances changed on the detail page show on return.
        await ViewModel.LoadDataCommand.ExecuteAsync(null);
    }

    private void OnFilterChanged(object sender, SelectionChangedEventArgs e)
    {
        // Tag is TUMU or a cari_tipi value; the view model reloads when it changes.
        if (sender is ComboBox combo && combo.SelectedItem is ComboBoxItem item && item.Tag is string tag)
            ViewModel.SelectedFilter = tag;
    }

    private void OnCariItemClick(object sender, ItemClickEventArgs e)
    {
        if (e.ClickedItem is CariListItemDto cari)
            ViewModel.NavigateToDetailCommand.Execute(cari);
    }
}
