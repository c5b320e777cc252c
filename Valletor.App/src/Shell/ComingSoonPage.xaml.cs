using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

namespace Valletor.App.Shell
{
    /// <summary>
    /// Sayfası olmayan menü etiketleri için yer tutucu; etiket navigasyon parametresi olarak gelir.
    /// </summary>
    public sealed partial class ComingSoonPage : Page
    {
        public ComingSoonPage() => InitializeComponent();

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            TagText.Text = e.Parameter?.ToString() ?? "";
        }
    }
}
