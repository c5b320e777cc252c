using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace Valletor.App.Features.Finans
{
    public sealed partial class FinansPage : Page
    {
        public FinansViewModel ViewModel { get; }

        public FinansPage()
        {
            this.InitializeComponent();
            // Set before the page loads, since the x:Bind paths read ViewModel.
            ViewModel = new FinansViewModel();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Not awaited, so navigation returns at once; reloads on every visit.
            _ = ViewModel.LoadDataAsync();
        }
    }
}
