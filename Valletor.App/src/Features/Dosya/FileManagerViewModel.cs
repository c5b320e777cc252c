/*
 * Browses a project's folder tree one level at a time, keeping the path from the root as a stack
 * of folder records in Breadcrumbs. The last entry is the current folder, and an empty stack means
 * the project root. Each navigation command edits that stack, then calls LoadCurrentFolder to
 * refill Folders and Files from AppServices.Dosya for the folder on top. InitializeAsync must run
 * first, because loading does nothing until a project id is set. Load and create failures are
 * reported through HasError and ErrorMessage instead of being thrown.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Dosya;

public partial class FileManagerViewModel : ObservableObject
{
    /// <summary>
    /// While this is empty, LoadCurrentFolder returns at once, so no listing happens before
    /// InitializeAsync.
    /// </summary>
    private string _projectId = string.Empty;
    private bool _isLoading;
    private bool _isUploading;
    private string _errorMessage = "";
    private bool _hasError;

    public ObservableCollection<DosyaKlasorRecord> Folders { get; } = new();
    public ObservableCollection<ProjeDosyaRecord> Files { get; } = new();
    public ObservableCollection<DosyaKlasorRecord> Breadcrumbs { get; } = new();

    public FileManagerViewModel()
    {
    }

    public string GetCurrentProjectId() => _projectId;

    public async Task InitializeAsync(string projectId)
    {
        _projectId = projectId;
        Breadcrumbs.Clear();
        await LoadCurrentFolder();
    }

    [RelayCommand]
    public async Task LoadCurrentFolder()
    {
        if (string.IsNullOrEmpty(_projectId)) return;

        try
        {
            IsLoading = true;
            HasError = false;

            // An empty path yields null, which both list calls receive as the project root.
            var currentFolderId = Breadcrumbs.Count > 0
                ? Breadcrumbs.Last().Id
                : null;

            var folders = await AppServices.Dosya.ListFoldersAsync(_projectId, currentFolderId);
            // Both lists are fetched before either collection is cleared, so a failed fetch leaves
            // the previous listing on screen.
            var files = await AppServices.Dosya.ListFilesAsync(_projectId, currentFolderId);

            Folders.Clear();
            foreach (var folder in folders)
                Folders.Add(folder);

            Files.Clear();
            foreach (var file in files)
                Files.Add(file);
        }
        catch (Exception ex)
        {
            HasError = true;
            ErrorMessage = ex.Message;
        }
        finally
        {
            IsLoading = false;
        }
    }

    [RelayCommand]
    public async Task OpenFolder(DosyaKlasorRecord folder)
    {
        Breadcrumbs.Add(folder);
        await LoadCurrentFolder();
    }

    [RelayCommand]
    public async Task NavigateUp()
    {
        if (Breadcrumbs.Count > 0)
        {
            Breadcrumbs.RemoveAt(Breadcrumbs.Count - 1);
            await LoadCurrentFolder();
        }
    }

    [RelayCommand]
    public async Task NavigateTo(DosyaKlasorRecord folder)
    {
        // Truncates the path so the chosen folder becomes the top. For example, with [A, B, C] and
        // B at index 1, C is removed, leaving [A, B]. A folder not in the path changes nothing and
        // causes no reload.
        var index = Breadcrumbs.IndexOf(folder);
        if (index >= 0)
        {
            while (Breadcrumbs.Count > index + 1)
                Breadcrumbs.RemoveAt(Breadcrumbs.Count - 1);
            await LoadCurrentFolder();
        }
    }

    [RelayCommand]
    public async Task NavigateHome()
    {
        Breadcrumbs.Clear();
        await LoadCurrentFolder();
    }

    [RelayCommand]
    public async Task CreateFolder(string folderName)
    {
        if (string.IsNullOrWhiteSpace(folderName)) return;

        try
        {
            // The new folder goes under the current folder, or under the root when the path is
            // empty.
            var parentId = Breadcrumbs.Count > 0 ? Breadcrumbs.Last().Id : null;
            var data = new Dictionary<string, object>
            {
                ["proje_id"] = _projectId,
                ["klasor_adi"] = folderName,
                ["ust_klasor"] = parentId ?? "",
                ["renk"] = "#FFC107",
                ["icon"] = "folder",
                ["baglam_id"] = _projectId,
                ["baglam_tipi"] = "proje_dosya"
            };

            // At the root, the parent key is dropped entirely rather than sent as an empty string.
            if (parentId == null)
                data.Remove("ust_klasor");

            await AppServices.Dosya.CreateFolderAsync(data);
            // Reloads so the new folder appears in Folders.
            await LoadCurrentFolder();
        }
        catch (Exception ex)
        {
            HasError = true;
            ErrorMessage = "Klasör oluşturulamadı: " + ex.Message;
        }
    }

    /// <summary>
    /// SetProperty raises change notification only when the value actually changes.
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }

    public bool IsUploading
    {
        get => _isUploading;
        set => SetProperty(ref _isUploading, value);
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    public bool HasError
    {
        get => _hasError;
        set => SetProperty(ref _hasError, value);
    }
}
