using System;

namespace Valletor.App
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public partial class App : global::Microsoft.UI.Xaml.Application
    {

        private MainWindow? m_window;

        /// <summary>
        /// Initializes the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
        {

            this.InitializeComponent();   

            AppServices.Init();

        }
        public static MainWindow MainWindowInstance =>
            ((App)Microsoft.UI.Xaml.Application.Current).m_window ?? throw new InvalidOperationException("MainWindow not initialized.");      

        /// <summary>
        /// Invoked when the application is launched.
        /// </summary>
        /// <param name="args">Details about the launch request and process.</param>
        protected override void OnLaunched(Microsoft.UI.Xaml.LaunchActivatedEventArgs args)
        {
            m_window = new MainWindow();
            m_window.Activate();

            Type startPage = AppServices.Session.IsAuthenticated
            ? typeof(Features.Projects.ProjectsPage)
            : typeof(Features.Login.LoginPage);

            m_window.Navigate(startPage, null, true);
        }
    }
}
