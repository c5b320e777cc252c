/*
 * View model for a form that creates or edits one cari account record in the project held by
 * AppSession. The page calls InitializeForNewAsync or InitializeForEditAsync first, which sets the
 * mode that later steps read. The user then edits the bound properties, and in new mode each
 * change of type asks CariKodGenerator for a fresh code. SaveAsync validates, packs the fields
 * into one object and either updates the record or checks the code for uniqueness and then creates
 * it. Success navigates back, and a failure is shown in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Infrastructure.Storage;

namespace Valletor.App.Features.Cari;

public partial class CariFormViewModel : ObservableObject
{
    private readonly CariHesapService _cariService;
    private readonly CariKodGenerator _cariKodGen;
    private readonly ProjectsService _projectsService;
    private readonly AppSession _session;

    [ObservableProperty] private bool _isLoading;
    [ObservableProperty] private bool _isEditMode;
    [ObservableProperty] private string _pageTitle = "Yeni Cari Hesap";
    
    [ObservableProperty] private string _cariId = string.Empty;
    [ObservableProperty] private string _cariKodu = string.Empty;
    [ObservableProperty] private string _cariAdi = string.Empty;
    /// <summary>
    /// Starts on the first entry of CariTipleri. An initial value set here raises no change
    /// callback, so no code is generated until initialization runs.
    /// </summary>
    [ObservableProperty] private string _selectedCariTipi = "TASERON";
    [ObservableProperty] private string _vergiDairesi = string.Empty;
    [ObservableProperty] private string _vergiNo = string.Empty;
    [ObservableProperty] private string _telefon = string.Empty;
    [ObservableProperty] private string _email = string.Empty;
    [ObservableProperty] private string _adres = string.Empty;
    [ObservableProperty] private string _yetkiliKisi = string.Empty;
    [ObservableProperty] private string _bankaBilgileri = string.Empty;
    [ObservableProperty] private string _aciklama = string.Empty;
    [ObservableProperty] private bool _aktif = true;
    
    // Validation Errors
    [ObservableProperty] private string _cariAdiError = string.Empty;
    [ObservableProperty] private string _cariKoduError = string.Empty;

    public List<string> CariTipleri { get; } = ["TASERON", "TEDARIKCI", "MUSTERI", "PERSONEL", "DIGER"];

    public CariFormViewModel(
        CariHesapService cariService,
        CariKodGenerator cariKodGen,
        ProjectsService projectsService,
        AppSession session)
    {
        _cariService = cariService;
        _cariKodGen = cariKodGen;
        _projectsService = projectsService;
        _session = session;
    }

    /// <summary>
    /// Calls the generator directly because the default type raises no change event that would
    /// trigger it.
    /// </summary>
    public async Task InitializeForNewAsync()
    {
        IsEditMode = false;
        PageTitle = "Yeni Cari Hesap";
        await GenerateCariKoduAsync();
    }

    public async Task InitializeForEditAsync(string cariId)
    {
        // Set before SelectedCariTipi is assigned below, so OnSelectedCariTipiChanged sees edit
        // mode and leaves the stored code alone.
        IsEditMode = true;
        PageTitle = "Cari Hesap Düzenle";
        IsLoading = true;
        try
        {
            var cari = await _cariService.GetByIdAsync(cariId);
            // When no record is returned, every field keeps its previous value and CariId stays
            // empty.
            if (cari != null)
            {
                CariId = cari.Id;
                CariKodu = cari.CariKodu;
                CariAdi = cari.CariAdi;
                SelectedCariTipi = cari.CariTipi;
                VergiDairesi = cari.VergiDairesi ?? "";
                VergiNo = cari.VergiNo ?? "";
                Telefon = cari.Telefon ?? "";
                Email = cari.Email ?? "";
                Adres = cari.Adres ?? "";
                YetkiliKisi = cari.YetkiliKisi ?? "";
                BankaBilgileri = cari.BankaBilgileri ?? "";
                Aciklama = cari.Aciklama ?? "";
                Aktif = cari.Aktif;
            }
        }
        finally
        {
            IsLoading = false;
        }
    }

    partial void OnSelectedCariTipiChanged(string value)
    {
        if (!IsEditMode)
        {
            // Not awaited. Generator exceptions are caught inside GenerateCariKoduAsync, and a
            // stale result is dropped by the type check there.
            _ = GenerateCariKoduAsync();
        }
    }

    [RelayCommand]
    private async Task GenerateCariKoduAsync()
    {
        if (string.IsNullOrEmpty(_session.CurrentProjeId))
        {
            CariKodu = "PROJE-SECILMEDI";
            return;
        }

        // Quick type changes start overlapping generations; a result for a type that is no longer
        // selected is dropped, so it cannot overwrite the code of the current type.
        var cariTipi = SelectedCariTipi;
        try
        {
            var kod = await _cariKodGen.GenerateCariKoduAsync(_session.CurrentProjeId, cariTipi);
            // Example: the user picks TEDARIKCI and then MUSTERI before the first call returns.
            // That call's cariTipi is "TEDARIKCI", which no longer matches, so only the MUSTERI
            // code is kept.
            if (cariTipi == SelectedCariTipi) CariKodu = kod;
        }
        catch (Exception)
        {
            if (cariTipi == SelectedCariTipi) CariKodu = "AUTO-GEN-ERROR";
        }
    }

    /// <summary>
    /// Both checks always run, so each error message is either set or cleared. The method returns
    /// false if either field is blank or whitespace.
    /// It also returns false for the generator's marker texts and when no project is selected.
    /// </summary>
    private bool ValidateForm()
    {
        bool isValid = true;

        if (string.IsNullOrWhiteSpace(CariAdi))
        {
            CariAdiError = "Cari adı zorunludur";
            isValid = false;
        }
        else
        {
            CariAdiError = string.Empty;
        }

        // A blank code is reported before the project and marker checks, so at most one code error
        // is shown.
        if (string.IsNullOrWhiteSpace(CariKodu))
        {
            CariKoduError = "Cari kodu zorunludur";
            isValid = false;
        }
        else if (string.IsNullOrEmpty(_session.CurrentProjeId))
        {
            // The record would be stored without its proje_id.
            CariKoduError = "Proje seçili değil";
            isValid = false;
        }
        else if (CariKodu is "PROJE-SECILMEDI" or "AUTO-GEN-ERROR")
        {
            // Marker texts from GenerateCariKoduAsync are not codes.
            CariKoduError = "Cari kodu üretilemedi, lütfen bir kod giriniz";
            isValid = false;
        }
        else
        {
            CariKoduError = string.Empty;
        }

        return isValid;
    }

    [RelayCommand]
    private async Task SaveAsync()
    {
        if (!ValidateForm())
        {
            return;
        }

        IsLoading = true;
        try
        {
            // The snake_case names are handed unchanged to both UpdateAsync and CreateAsync.
            var data = new
            {
                proje_id = _session.CurrentProjeId!,
                cari_kodu = CariKodu,
                cari_adi = CariAdi,
                cari_tipi = SelectedCariTipi,
                vergi_dairesi = VergiDairesi,
                vergi_no = VergiNo,
                telefon = Telefon,
                email = Email,
                adres = Adres,
                yetkili_kisi = YetkiliKisi,
                banka_bilgileri = BankaBilgileri,
                aciklama = Aciklama,
                aktif = Aktif
            };

            if (IsEditMode)
            {
                await _cariService.UpdateAsync(CariId, data);
            }
            else
            {
                // The uniqueness check runs only for new records and is scoped to the current
                // project. On a duplicate, the return leaves the form open with the error shown,
                // and the finally block still clears IsLoading.
                var isUnique = await _cariService.IsCariKoduUniqueAsync(_session.CurrentProjeId!, CariKodu, null);
                if (!isUnique)
                {
                    CariKoduError = "Bu cari kodu zaten kullanılıyor";
                    return;
                }
                await _cariService.CreateAsync(data);
            }

            // Reached only after a successful save. After an exception the dialog is shown and the
            // form stays open with its values.
            App.MainWindowInstance.GoBack();
        }
        catch (Exception ex)
        {
            // A WinUI ContentDialog must be given a XamlRoot to appear, so it takes the main
            // window's content root.
            await new Microsoft.UI.Xaml.Controls.ContentDialog
            {
                Title = "Hata",
                Content = $"Kayıt hatası: {ex.Message}",
                CloseButtonText = "Tamam",
                XamlRoot = App.MainWindowInstance.Content.XamlRoot
            }.ShowAsync();
        }
        finally
        {
            IsLoading = false;
        }
    }

    [RelayCommand]
    private void Cancel()
    {
        // Leaves without saving and without validation. Edits are simply discarded with this view
        // model.
        App.MainWindowInstance.GoBack();
    }

    [RelayCommand]
    private async Task DeleteAsync()
    {
        // A new record has no CariId yet, so there is nothing to delete.
        if (!IsEditMode)
        {
            return;
        }

        IsLoading = true;
        try
        {
            await _cariService.DeleteAsync(CariId);
            // Navigation happens only when the delete succeeds. After an error the user stays on
            // the form.
            App.MainWindowInstance.GoBack();
        }
        catch (Exception ex)
        {
            await new Microsoft.UI.Xaml.Controls.ContentDialog
            {
                Title = "Hata",
                Content = $"Silme hatası: {ex.Message}",
                CloseButtonText = "Tamam",
                XamlRoot = App.MainWindowInstance.Content.XamlRoot
            }.ShowAsync();
        }
        finally
        {
            IsLoading = false;
        }
    }
}
