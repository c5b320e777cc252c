/*
 * Hosts the workspace for one selected project: a NavigationView sidebar (Nav) beside an inner
 * ContentFrame that shows the chosen feature page. When the page is navigated to, it sends the
 * user back to the project list if no project is selected, otherwise it shows the project title.
 * On first load it highlights the front-page menu item and loads that page. Each invoked sidebar
 * item is routed by its Tag string to a page type in ContentFrame, and unknown tags fall through
 * to a placeholder page. Other code can drive the same inner frame and its back stack through the
 * two public methods.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Navigation;
using System;
using Valletor.App.Features.ProjectFrontPage;
using Valletor.App.Features.Projects;
using Valletor.App.Features.Dosya;
using Valletor.App.Features.Imalat.RaporAnaliz;
using Valletor.App.Features.Imalat.SahaVeriGirisi;
using Valletor.App.Features.Metraj;
using Valletor.App.Features.Hakedis;
using Valletor.App.Features.Finans;
using Valletor.App.Features.Contractors;
using Valletor.App.Features.Cari;
using Valletor.App.Features.BetonTakip;
using Valletor.App.Features.IsMakina;
using Valletor.App.Features.Malzeme;

namespace Valletor.App.Shell
{
    public sealed partial class ProjectShellPage : Page
    {
        public ProjectShellPage() => InitializeComponent();

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Without a selected project the shell has nothing to show, so it leaves for
            // ProjectsPage with clearBackStack set and returns before touching the title.
            if (!AppServices.Project.HasProjectSelected)
            {
                App.MainWindowInstance.Navigate(typeof(ProjectsPage), null, clearBackStack: true);
                return;
            }

            // A null project name shows the fixed placeholder text instead of a blank title.
            ProjectTitle.Text = AppServices.Project.CurrentProjectName ?? "PROJE ADI YOK";
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again for the same page instance, so the null check keeps the
            // current content and selection after the first load.
            if (ContentFrame.Content == null)
            {
                // Initial selection + load
                Nav.SelectedItem = Nav.MenuItems[2]; // Ön Sayfa (frontpage)
                ContentFrame.Navigate(typeof(ProjectFrontPage));
            }
        }

        private void OnItemInvoked(NavigationView sender, NavigationViewItemInvokedEventArgs args)
        {
            // Only NavigationViewItem containers are handled; a null Tag yields a null string,
            // which NavigateByTag ignores.
            if (args.InvokedItemContainer is not NavigationViewItem item) return;

            var tag = item.Tag?.ToString();
            NavigateByTag(tag);
        }

        private void NavigateByTag(string? tag)
        {
            if (string.IsNullOrWhiteSpace(tag)) return;

            switch (tag)
            {
                // The project state is cleared and the session is saved before leaving, so the
                // next shell visit sees no selected project.
                case "back_to_projects":
                    // 1) SharedState temizle
                    AppServices.Project.CurrentProjectId = null;
                    AppServices.Project.CurrentProjectName = null;

                    // 2) Oturum bilgisi senkron kalsın
                    AppServices.Session.CurrentProjeId = null;
                    AppServices.Session.Save();

                    // 3) ProjectsPage'e dön
                    App.MainWindowInstance.Navigate(typeof(ProjectsPage), null, clearBackStack: true);
                    break;

                case "frontpage":
                    ContentFrame.Navigate(typeof(ProjectFrontPage));
                    break;

                case "finans":
                    ContentFrame.Navigate(typeof(FinansPage));
                    break;

                case "imalat_mahal":
                    ContentFrame.Navigate(typeof(SahaVeriGirisiPage));
                    break;

                case "beton_takip":
                    ContentFrame.Navigate(typeof(BetonTakipPage));
                    break;

                case "rapor_analiz":
                    ContentFrame.Navigate(typeof(SantiyeAnalizPage));
                    break;

                case "metraj":
                    ContentFrame.Navigate(typeof(MetrajPage));
                    break;

                case "hakedis":
                    ContentFrame.Navigate(typeof(HakedisPage));
                    break;

                case "taseronlar":
                    ContentFrame.Navigate(typeof(ContractorsPage));
                    break;

                case "cari":
                    ContentFrame.Navigate(typeof(CariListPage));
                    break;

                case "ismak":
                    ContentFrame.Navigate(typeof(IsMakinaPage));
                    break;

                case "malzeme":
                    ContentFrame.Navigate(typeof(MalzemePage));
                    break;

                case "dosyalar":
                    // Only the file manager receives a parameter, the current project id, which
                    // can be null.
                    ContentFrame.Navigate(typeof(FileManagerPage), AppServices.Project.CurrentProjectId);
                    break;

                default:
                    // Any other tag, for example "xyz", opens ComingSoonPage with that tag as its
                    // parameter.
                    ContentFrame.Navigate(typeof(ComingSoonPage), tag);
                    break;
            }
        }

        private void OnExitAppClicked(object sender, TappedRoutedEventArgs e)
        {
            Microsoft.UI.Xaml.Application.Current.Exit();
        }

        private void OnFullScreenToggleClicked(object sender, TappedRoutedEventArgs e)
        {
            App.MainWindowInstance.ToggleFullScreen();
        }

        /// <summary>
        /// Sidebar üzerinden belirli bir sayfaya geçiş yapar
        /// </summary>
        public void NavigateToContent(Type pageType, object? parameter = null)
        {
            // The sidebar selection is not updated here, so Nav can highlight a different item
            // than the page now shown.
            ContentFrame.Navigate(pageType, parameter);
        }

        /// <summary>
        /// İçerik çerçevesinin geri yığınında sayfa varsa geri gider.
        /// </summary>
        public bool TryGoBack()
        {
            // Returns false when the inner back stack is empty, so the caller can choose another
            // back action.
            if (ContentFrame.CanGoBack)
            {
                ContentFrame.GoBack();
                return true;
            }
            return false;
        }
    }
}
