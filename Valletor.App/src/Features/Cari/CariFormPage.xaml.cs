/*
 * Page hosting the Cari form, which builds its view model from shared app services, binds it as
 * the data context, and on each navigation loads either an existing record or a new one.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

namespace Valletor.App.Features.Cari;

public sealed partial class CariFormPage : Page
{
    public CariFormViewModel ViewModel { get; }

    public CariFormPage()
    {
        InitializeComponent();
        ViewModel = new CariFormViewModel(
            AppServices.CariHesap,
            AppServices.CariKodGen,
            AppServices.Projects,
            AppServices.Session);
        // The view model exists before any navigation, so OnNavigatedTo can use it.
        DataContext = ViewModel;
    }

    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);

        try
        {
            // Edit mode needs a non-empty string parameter. Null, an empty string or any other
            // type starts a new record.
            if (e.Parameter is string cariKodu && !string.IsNullOrEmpty(cariKodu))
                await ViewModel.InitializeForEditAsync(cariKodu);
            else
                await ViewModel.InitializeForNewAsync();
        }
        catch (System.Exception ex)
        {
            // A failed fetch must not escape this async void handler.
            await new ContentDialog
            {
                Title = "Hata",
                Content = $"Veri yükleme hatası: {ex.Message}",
                CloseButtonText = "Tamam",
                XamlRoot = App.MainWindowInstance.Content.XamlRoot
            }.ShowAsync();
        }
    }
}
