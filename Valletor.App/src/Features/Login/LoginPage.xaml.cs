/*
 * Handles the login page: it checks that an email and password were entered, calls the shared auth
 * service, and navigates to the projects page on success. A device-mismatch failure opens a dialog
 * flow that can send a device-change request to the administrator. Any other exception's message
 * is shown in the error bar. The clicked button is disabled during the attempt and re-enabled in
 * the finally block, so a second click cannot start another login while one is pending.
 */
using System;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Login;

public sealed partial class LoginPage : Page
{
    public LoginPage()
    {
        InitializeComponent();
    }

    private async void OnLoginClick(object sender, RoutedEventArgs e)
    {
        // Only the email is trimmed. The password is used as typed, so a whitespace-only password
        // is rejected but surrounding spaces are otherwise kept.
        var email = EmailBox.Text.Trim();
        var password = PasswordBox.Password;

        if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(password))
        {
            ErrorBar.Message = "Lütfen e-posta ve şifre girin.";
            ErrorBar.IsOpen = true;
            return;
        }

        // Hides the error from an earlier attempt so a stale message does not stay visible.
        ErrorBar.IsOpen = false;
        ((Button)sender).IsEnabled = false;

        try
        {
            await AppServices.Auth.LoginAsync(email, password);
            Frame.Navigate(typeof(Projects.ProjectsPage));
        }
        catch (DeviceMismatchException ex)
        {
            // This handler must stay before the general catch, or mismatches would only reach the
            // error bar.
            await HandleDeviceMismatchAsync(ex);
        }
        catch (Exception ex)
        {
            ErrorBar.Message = ex.Message;
            ErrorBar.IsOpen = true;
        }
        finally
        {
            ((Button)sender).IsEnabled = true;
        }
    }

    /// <summary>
    /// Passes the user, new device id, name and platform from the exception unchanged to
    /// RequestDeviceChangeAsync. Cancelling or dismissing the dialog does nothing.
    /// </summary>
    private async Task HandleDeviceMismatchAsync(DeviceMismatchException ex)
    {
        const string requestTransfer = "Transfer Talep Et";
        const string cancel = "İptal";

        // In WinUI 3 a ContentDialog needs XamlRoot set before ShowAsync, so each dialog here
        // copies the page's root.
        var dialog = new ContentDialog
        {
            Title = "Cihaz Uyuşmazlığı",
            Content = $"Bu hesap şu anda '{ex.User.RegisteredDeviceName}' cihazında aktif.\n\nYeni cihaza geçmek için yöneticiden onay talep edin.",
            PrimaryButtonText = requestTransfer,
            CloseButtonText = cancel,
            XamlRoot = XamlRoot,
        };

        var result = await dialog.ShowAsync();

        if (result == ContentDialogResult.Primary)
        {
            try
            {
                await AppServices.Auth.RequestDeviceChangeAsync(
                    ex.User, ex.NewDeviceId, ex.NewDeviceName, ex.Platform);

                var info = new ContentDialog
                {
                    Title = "Talep Gönderildi",
                    Content = "Cihaz değişikliği talebiniz yöneticiye iletildi. Onay sonrası giriş yapabileceksiniz.",
                    CloseButtonText = "Tamam",
                    XamlRoot = XamlRoot,
                };
                await info.ShowAsync();
            }
            catch (Exception exc)
            {
                // A failed request is reported in its own dialog and is not rethrown, so the login
                // handler's finally still re-enables the button.
                var err = new ContentDialog
                {
                    Title = "Talep Hatası",
                    Content = $"Transfer talebi oluşturulamadı: {exc.Message}",
                    CloseButtonText = "Tamam",
                    XamlRoot = XamlRoot,
                };
                await err.ShowAsync();
            }
        }
    }
}
