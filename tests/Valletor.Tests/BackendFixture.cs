using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Builder;
using PocketBaseStub;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Infrastructure.Storage;

namespace Valletor.Tests;

[CollectionDefinition(BackendCollection.Name)]
public class BackendCollection : ICollectionFixture<BackendFixture> { public const string Name = "backend"; }

/// <summary>
/// Starts the PocketBase stand-in (stubs/PocketBase) on 127.0.0.1, a free port and a fresh data folder,
/// for all tests of the "backend" collection.
/// </summary>
public sealed class BackendFixture : IAsyncLifetime
{
    /// <summary>AppSession keeps session.json under LocalApplicationData: point it at a temp folder before any test runs.</summary>
    static readonly string Home = Path.Combine(Path.GetTempPath(), "valletor-tests-" + Guid.NewGuid().ToString("N"));

    [ModuleInitializer]
    internal static void UseTempHome()
    {
        Directory.CreateDirectory(Home);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, "data"));
    }

    readonly string _dataDir = Path.Combine(Home, "pb_data");
    WebApplication? _app;

    public string Url { get; private set; } = "";

    public async Task InitializeAsync()
    {
        _app = PbServer.Build([], "http://127.0.0.1:0", _dataDir);
        await _app.StartAsync();
        Url = PbServer.Address(_app);
    }

    public async Task DisposeAsync()
    {
        if (_app != null) await _app.DisposeAsync();
        try { Directory.Delete(Home, true); } catch (IOException) { }
    }

    /// <summary>A plain file under the test home, opened through the StorageFile stand-in as the pages' pickers hand it on.</summary>
    public static async Task<Windows.Storage.StorageFile> TempFileAsync(string name, byte[] bytes)
    {
        var path = Path.Combine(Home, "files", Guid.NewGuid().ToString("N"), name);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        await File.WriteAllBytesAsync(path, bytes);
        return await Windows.Storage.StorageFile.GetFileFromPathAsync(path);
    }

    /// <summary>Makes a user through the public users create, then signs in through AuthService as the app does.</summary>
    public async Task<SignedIn> SignInNewUserAsync()
    {
        var email = $"u{Guid.NewGuid():N}@test.local";
        const string password = "parola12345";
        var session = new AppSession();
        var pb = new PocketBaseClient(Url, session);
        await pb.PostJsonAsync<PbUserRecord>("/api/collections/users/records",
            new { email, password, passwordConfirm = password }, authRequired: false);
        var auth = new AuthService(pb, session);
        await auth.LoginAsync(email, password);
        return new SignedIn(session, pb, auth, email, password);
    }
}

public sealed record SignedIn(AppSession Session, PocketBaseClient Pb, AuthService Auth, string Email, string Password);
