/*
 * Lists the signed-in user's projects and lets them open, add, edit or delete one, after first
 * checking the session against the server for a device mismatch. OnNavigatedTo runs that check,
 * then fills the user name and calls LoadProjectsAsync, which every create, edit, delete and
 * refresh path calls again to redraw the list. A mismatch instead shows a transfer-request dialog
 * and always ends in logout and navigation to the login page. Opening a project writes its id into
 * both the project store and the session before going to the project shell.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Media.Imaging;
using Valletor.App.Features.Login;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Shell;
using Windows.Foundation;

namespace Valletor.App.Features.Projects;

public sealed partial class ProjectsPage : Page
{
    public ProjectsPage()
    {
        this.InitializeComponent();
    }



    /// <summary>
    /// Any exception other than DeviceMismatchException is swallowed, so the page still shows the
    /// user and loads projects when validation fails for another reason.
    /// </summary>
    protected override async void OnNavigatedTo(NavigationEventArgs e)
    {
        try
        {
            // Server-authoritative cihaz kontrolü
            await AppServices.Auth.ValidateSessionAsync();
        }
        catch (DeviceMismatchException devEx)
        {
            // Kullanıcı başka cihazda: dialog ile cihaz değişimi talep edilebilir
            if (this.XamlRoot == null)
            {
                // ContentDialog needs a XamlRoot; if the page is not yet in the visual tree, the
                // dialog is deferred until Loaded fires.
                this.Loaded += async (s, args) => await HandleDeviceMismatchAsync(devEx);
            }
            else
            {
                await HandleDeviceMismatchAsync(devEx);
            }
            // Returning here skips filling the user name and loading projects, since the mismatch
            // flow always ends on the login page.
            return;
        }
        catch
        {
            // Genel sessizlik
        }

        var user = AppServices.Session.User;
        // Falls back to the literal "Kullanıcı" when there is no session user or it has no display
        // name.
        UserNameText.Text = user?.DisplayName ?? "Kullanıcı";

        await LoadProjectsAsync();
    }

    private async Task HandleDeviceMismatchAsync(DeviceMismatchException ex)
    {
        var dialog = new ContentDialog
        {
            Title = "Cihaz Uyuşmazlığı",
            Content = $"Bu hesap şu anda '{ex.User.RegisteredDeviceName}' cihazında aktif.\n\nYeni cihaza geçmek için yöneticiden onay talep edin.",
            PrimaryButtonText = "Transfer Talep Et",
            CloseButtonText = "Çıkış Yap",
            XamlRoot = this.XamlRoot ?? App.MainWindowInstance.Content.XamlRoot
        };

        var result = await dialog.ShowAsync();

        // Any result other than Primary, including a dismissed dialog, skips the request and goes
        // straight to logout below.
        if (result == ContentDialogResult.Primary)
        {
            try
            {
                await AppServices.Auth.RequestDeviceChangeAsync(
                    ex.User,
                    ex.NewDeviceId,
                    ex.NewDeviceName,
                    ex.Platform);

                var successDialog = new ContentDialog
                {
                    Title = "Talep Gönderildi",
                    Content = "Cihaz değişikliği talebiniz yöneticiye iletildi. Onay sonrası giriş yapabileceksiniz.",
                    CloseButtonText = "Tamam",
                    XamlRoot = this.XamlRoot ?? App.MainWindowInstance.Content.XamlRoot
                };
                await successDialog.ShowAsync();
            }
            catch (Exception reqEx)
            {
                // A failed request is reported but does not stop the logout that follows.
                var errDialog = new ContentDialog
                {
                    Title = "Talep Hatası",
                    Content = $"Transfer talebi oluşturulamadı: {reqEx.Message}",
                    CloseButtonText = "Tamam",
                    XamlRoot = this.XamlRoot ?? App.MainWindowInstance.Content.XamlRoot
                };
                await errDialog.ShowAsync();
            }
        }

        // Oturumu kapat ve login'e dön
        AppServices.Auth.Logout();
        // Runs on every path through this method, whether the request succeeded, failed or was
        // never made.
        AppServices.Project.CurrentProjectId = null;
        App.MainWindowInstance.Navigate(typeof(LoginPage), null, true);
    }

    private async Task LoadProjectsAsync()
    {
        try
        {
            // The old list is cleared first, so after a failed load the list stays empty and only
            // the error text shows.
            LoadingRing.IsActive = true;
            ErrorText.Visibility = Visibility.Collapsed;
            ProjectsList.ItemsSource = null;

            var projects = await AppServices.Projects.ListAsync(200);

            // PocketBase file token URL'leri resim için hazırla
            foreach (var project in projects)
            {
                // Rewrites each record's Resim in place so the list's image binding always gets a
                // URL: values starting with "http" are kept, other non-empty values go through
                // BuildProjectImageUrl, and empty ones get a placeholder image.
                if (!string.IsNullOrEmpty(project.Resim))
                {
                    // Zaten tam URL mi?
                    if (!project.Resim.StartsWith("http"))
                    {
                        project.Resim = AppServices.Projects.BuildProjectImageUrl(project);
                    }
                }
                else
                {
                    // Boşsa placeholder
                    var initial = !string.IsNullOrEmpty(project.Title) ? project.Title.Substring(0, 1).ToUpper() : "S";
                    // The placeholder shows the title's first letter upper-cased, e.g. "merkez"
                    // gives "M"; an empty title gives "S".
                    project.Resim = $"https://placehold.co/600x400/1e293b/38BDF8?text={initial}";
                }
            }

            ProjectsList.ItemsSource = projects;
        }
        catch (Exception ex)
        {
            ErrorText.Text = $"Hata: {ex.Message}";
            ErrorText.Visibility = Visibility.Visible;
        }
        finally
        {
            // Runs on success and failure alike, so the ring never stays spinning.
            LoadingRing.IsActive = false;
        }
    }

    // ==========================================
    // BİNDİNG ETKİLEŞİMLERİ
    // ==========================================
    private void OnProjectItemClick(object sender, ItemClickEventArgs e)
    {
        // Clicks on items that are not ProjectRecord are ignored.
        if (e.ClickedItem is ProjectRecord project)
        {
            OpenProject(project);
        }
    }

    /// <summary>
    /// Writes the selection to the project store and the session, saves the session, and only then
    /// navigates, so the values are in place before the shell page is created.
    /// </summary>
    private void OpenProject(ProjectRecord project)
    {
        // Proje bilgisini cihaz hafızasına yaz
        AppServices.Project.CurrentProjectId = project.Id;
        AppServices.Project.CurrentProjectName = project.Title;
        
        // Session'ı da kararlı tut
        AppServices.Session.CurrentProjeId = project.Id;
        AppServices.Session.Save();

        // Shell'e git
        App.MainWindowInstance.Navigate(typeof(ProjectShellPage), null, true);
    }

    private async void OnAddProject(object sender, RoutedEventArgs e)
    {
        // Calling with no record puts ShowProjectDialog in create mode.
        await ShowProjectDialog();
    }

    private async void OnEditContextClick(object sender, RoutedEventArgs e)
    {
        // The menu item's Tag must carry the ProjectRecord; otherwise the click does nothing.
        if (sender is MenuFlyoutItem flyoutItem && flyoutItem.Tag is ProjectRecord project)
        {
            await ShowProjectDialog(project);
        }
    }

    private async void OnDeleteContextClick(object sender, RoutedEventArgs e)
    {
        if (sender is MenuFlyoutItem flyoutItem && flyoutItem.Tag is ProjectRecord project)
        {
            // DefaultButton is Close, so pressing Enter cancels rather than deletes.
            var dialog = new ContentDialog
            {
                Title = "Projeyi Sil?",
                Content = $"'{project.Title}' projesini silmek istediğinize emin misiniz? Bu işlem geri alınamaz.",
                PrimaryButtonText = "Sil",
                CloseButtonText = "İptal",
                DefaultButton = ContentDialogButton.Close,
                XamlRoot = this.XamlRoot
            };

            if (await dialog.ShowAsync() == ContentDialogResult.Primary)
            {
                try
                {
                    await AppServices.Projects.DeleteAsync(project.Id);
                    // The list is reloaded only after the delete completes; if the delete throws,
                    // the old list stays on screen.
                    await LoadProjectsAsync();
                }
                catch (Exception ex)
                {
                    // LoadProjectsAsync handles its own errors, so only a failed delete lands here.
                    ErrorText.Text = $"Proje silinemedi: {ex.Message}";
                    ErrorText.Visibility = Visibility.Visible;
                }
            }
        }
    }

    // ==========================================
    // DIALOG AÇMA VE ŞIK REAKSİYONLAR
    // ==========================================
    private async Task ShowProjectDialog(ProjectRecord? existingProject = null)
    {
        // A null record means create, a non-null one means edit, and that choice drives both the
        // title and which service call is made.
        var isEdit = existingProject != null;

        var fieldTitle = new TextBox { Header = "Proje Adı", Text = existingProject?.Title ?? "" };
        var fieldLokasyon = new TextBox { Header = "Lokasyon", Text = existingProject?.Lokasyon ?? "" };

        var comboStatus = new ComboBox { Header = "Durum", HorizontalAlignment = HorizontalAlignment.Stretch };
        comboStatus.ItemsSource = new[] { "Aktif", "Beklemede", "Tamamlandı" };
        comboStatus.SelectedItem = existingProject?.Durum ?? "Aktif";

        // New projects default to today's local date in the format the header shows; the text is
        // not parsed or checked anywhere here.
        var fieldDate = new TextBox { Header = "Başlangıç Tarihi (YYYY-MM-DD)", Text = existingProject?.BaslangicTarihi?.ToString() ?? DateTime.Now.ToString("yyyy-MM-dd") };

        var stackPanel = new StackPanel { Spacing = 10 };
        stackPanel.Children.Add(fieldTitle);
        stackPanel.Children.Add(fieldLokasyon);
        stackPanel.Children.Add(comboStatus);
        stackPanel.Children.Add(fieldDate);

        var dialog = new ContentDialog
        {
            Title = isEdit ? "Projeyi Düzenle" : "Yeni Proje Ekle",
            Content = stackPanel,
            PrimaryButtonText = "Kaydet",
            CloseButtonText = "İptal",
            XamlRoot = this.XamlRoot
        };

        if (await dialog.ShowAsync() == ContentDialogResult.Primary)
        {
            try
            {
                // Values are taken raw from the controls, so an empty title, an unselected status
                // or a free-form date all reach the service unchanged.
                var data = new
                {
                    ad = fieldTitle.Text,
                    lokasyon = fieldLokasyon.Text,
                    durum = comboStatus.SelectedItem?.ToString(),
                    baslangic_tarihi = fieldDate.Text,
                    // Tenant ID atama — kayıt kullanıcının şirketine bağlı
                    sirket_id = AppServices.Session.User?.SirketId
                };

                if (isEdit)
                {
                    // The null-forgiving operator holds because isEdit is true only when
                    // existingProject is non-null.
                    await AppServices.Projects.UpdateAsync(existingProject!.Id, data);
                }
                else
                {
                    await AppServices.Projects.CreateAsync(data);
                }

                // The list is reloaded after a successful save so the new or changed record
                // appears with its image URL prepared.
                await LoadProjectsAsync();
            }
            catch (Exception ex)
            {
                // The dialog is already closed here; the message says nothing was saved.
                ErrorText.Text = $"Proje kaydedilemedi: {ex.Message}";
                ErrorText.Visibility = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// The task is discarded; LoadProjectsAsync catches its own exceptions and shows them in
    /// ErrorText.
    /// </summary>
    private void OnRefresh(object sender, RoutedEventArgs e) => _ = LoadProjectsAsync();

    private void OnLogout(object sender, RoutedEventArgs e)
    {
        AppServices.Auth.Logout();
        // Cihaz hafızasını sımsıkı sıfırla
        AppServices.Project.CurrentProjectId = null;
        // Unlike the mismatch path, both the project id and the name are cleared before returning
        // to login.
        AppServices.Project.CurrentProjectName = null;
        App.MainWindowInstance.Navigate(typeof(LoginPage), null, true);
    }
}
