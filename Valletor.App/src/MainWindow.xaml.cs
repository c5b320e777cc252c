/*
 * Hosts the app's single root frame, sets the window icon and title, and switches between full
 * screen and a maximized normal window. Navigation goes straight to the root frame, but
 * TryNavigateInShell and GoBack first try the project shell page when it is the frame's content.
 * If the shell handles the request, the root frame is left alone.
 */
using System;
using System.IO;
using Microsoft.UI;
using Microsoft.UI.Windowing;

namespace Valletor.App
{
    public sealed partial class MainWindow : global::Microsoft.UI.Xaml.Window
    {
        public MainWindow()
        {
            this.InitializeComponent();

            var appWindow = AppWindow.GetFromWindowId(
                    Win32Interop.GetWindowIdFromWindow(WinRT.Interop.WindowNative.GetWindowHandle(this)));

            // The icon is optional, and when the file is missing the window keeps its default
            // icon.
            var iconPath = Path.Combine(AppContext.BaseDirectory, "Assets/app.ico");
            
            if (File.Exists(iconPath))
                appWindow.SetIcon(iconPath);

            this.Title = "Valletor - Şantiye Yönetim Sistemi";
        }

        public void SetFullScreen()
        {
            var appWindow = AppWindow.GetFromWindowId(
                    Win32Interop.GetWindowIdFromWindow(WinRT.Interop.WindowNative.GetWindowHandle(this)));
            appWindow.SetPresenter(AppWindowPresenterKind.FullScreen);
        }

        public void ToggleFullScreen()
        {
            var appWindow = AppWindow.GetFromWindowId(
                    Win32Interop.GetWindowIdFromWindow(WinRT.Interop.WindowNative.GetWindowHandle(this)));

            // Leaving full screen restores a normal overlapped window and then maximizes it,
            // rather than returning to its earlier size.
            if (appWindow.Presenter.Kind == AppWindowPresenterKind.FullScreen)
            {
                appWindow.SetPresenter(AppWindowPresenterKind.Overlapped);
                if (appWindow.Presenter is OverlappedPresenter presenter)
                    presenter.Maximize();
            }
            else
                appWindow.SetPresenter(AppWindowPresenterKind.FullScreen);
        }
        public void Navigate(Type pageType, object? parameter = null, bool clearBackStack = false)
        {
            RootFrame.Navigate(pageType, parameter);

            // The back stack is cleared after navigating, so for example after login the back
            // button can't return to the login page.
            if (clearBackStack)
                RootFrame.BackStack.Clear();
        }
        public void TryNavigateInShell(Type pageType, object? parameter = null)
        {
            // When the shell is showing, the page loads inside its content area and the shell
            // stays on screen.
            if (RootFrame.Content is Shell.ProjectShellPage shell)
            {
                shell.NavigateToContent(pageType, parameter);
                return;
            }

            Navigate(pageType, parameter);
        }
        public void GoBack()
        {
            // Shell içinde gezinmeyi tercih et
            if (RootFrame.Content is Shell.ProjectShellPage shell)
            {
                // If the shell has no inner history to go back to, control falls through to the
                // root frame's own back stack.
                if (shell.TryGoBack())
                    return;
            }

            // Eski davranış (emniyet)
            if (RootFrame.CanGoBack)
                RootFrame.GoBack();
        }
    }
}
