/*
 * Holds the app's shared services as static properties, created together the first time any member
 * of the class is used. The App constructor calls Init before OnLaunched reads
 * Session.IsAuthenticated to choose the start page. Static initializers run in the order they are
 * written, so Session exists before PocketBase is built over it, and PocketBase exists before
 * every service that receives it. UserEmail and IsAuthenticated only read through to Session.
 */
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Valletor.Infrastructure.State;
namespace Valletor.App;

public static class AppServices
{
    public static string? UserEmail => Session.User?.Email; 
    public static bool IsAuthenticated => Session.IsAuthenticated;
    /// <summary>
    /// Touching Session here runs every static initializer below first, so all services are built
    /// before Load runs.
    /// </summary>
    public static void Init() => Session.Load();
    public static Infrastructure.Storage.AppSession Session { get; } = new Infrastructure.Storage.AppSession();
    public static ProjectContext Project { get; } = new ProjectContext();
    /// <summary>
    /// Every service below gets this one client, built over the same Session that AuthService
    /// receives. The backend URL comes from the VALLETOR_BACKEND_URL setting, else the fixed one.
    /// </summary>
    public static Infrastructure.PocketBase.PocketBaseClient PocketBase { get; }  = new Infrastructure.PocketBase.PocketBaseClient(Environment.GetEnvironmentVariable("VALLETOR_BACKEND_URL") ?? "https://beta.backend.example", Session);


    /// <summary>
    /// Auth receives the same Session instance the client was built with, so both work from one
    /// session.
    /// </summary>
    public static Infrastructure.PocketBase.AuthService Auth { get; } = new(PocketBase, Session);
    public static Infrastructure.PocketBase.ProjectsService Projects { get; } = new(PocketBase);
    public static Infrastructure.PocketBase.MetrajService Metraj { get; } = new(PocketBase);
    public static Infrastructure.PocketBase.HakedisService Hakedis { get; } = new(PocketBase);
    public static Infrastructure.PocketBase.MetrajService.NoteService Notes { get; } = new(PocketBase);
    public static Infrastructure.PocketBase.ContractorsService Contractors { get; } = new(PocketBase);
    public static Infrastructure.PocketBase.ImalatService Imalat { get; } = new Infrastructure.PocketBase.ImalatService(PocketBase);
    public static Infrastructure.PocketBase.BetonService Beton { get; } = new Infrastructure.PocketBase.BetonService(PocketBase);
    public static Infrastructure.IsMakinaService IsMakina { get; } = new Infrastructure.IsMakinaService(PocketBase);
    public static Infrastructure.MalzemeService Malzeme { get; } = new Infrastructure.MalzemeService(PocketBase);
    public static Infrastructure.AuditHistoryService AuditHistory { get; } = new Infrastructure.AuditHistoryService(PocketBase, Session);
    public static Infrastructure.DosyaService Dosya { get; } = new Infrastructure.DosyaService(PocketBase);
    public static Infrastructure.PocketBase.CariHesapService CariHesap { get; } = new Infrastructure.PocketBase.CariHesapService(PocketBase);
    public static Infrastructure.PocketBase.CariHareketService CariHareket { get; } = new Infrastructure.PocketBase.CariHareketService(PocketBase);
    public static Infrastructure.PocketBase.OdemeTahsilatService OdemeTahsilat { get; } = new Infrastructure.PocketBase.OdemeTahsilatService(PocketBase);
    public static Infrastructure.PocketBase.CekSenetService CekSenet { get; } = new Infrastructure.PocketBase.CekSenetService(PocketBase);
    public static Infrastructure.PocketBase.FaturaEvrakService FaturaEvrak { get; } = new Infrastructure.PocketBase.FaturaEvrakService(PocketBase);
    public static Infrastructure.PocketBase.CariHesaplamaServisi CariHesaplama { get; } = new Infrastructure.PocketBase.CariHesaplamaServisi();
    /// <summary>
    /// Projects is declared above and so already built. Moving this line above it would pass null.
    /// </summary>
    public static Infrastructure.PocketBase.CariKodGenerator CariKodGen { get; } = new Infrastructure.PocketBase.CariKodGenerator(PocketBase, Projects);
    /// <summary>
    /// CariKodGen and CariHesaplama must stay declared above this line, or they would still be null
    /// when passed in.
    /// </summary>
    public static Infrastructure.PocketBase.CariEntegrasyonServisi CariEntegrasyon { get; } = new Infrastructure.PocketBase.CariEntegrasyonServisi(PocketBase, CariKodGen, CariHesaplama);
}
