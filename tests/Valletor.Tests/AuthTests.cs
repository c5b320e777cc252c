using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Infrastructure.Storage;

namespace Valletor.Tests;

[Collection(BackendCollection.Name)]
public class AuthTests(BackendFixture backend)
{
    /// <summary>
    /// Path of the signed-in user's own record, used both to read what login wrote and to patch
    /// fields that set up the next login.
    /// </summary>
    static string UserUrl(SignedIn s) => $"/api/collections/{PbNames.AuthCollection}/records/{s.Session.User!.Id}";

    [Fact]
    public async Task Login_registers_this_device_and_saves_the_session()
    {
        var s = await backend.SignInNewUserAsync();

        var user = await s.Pb.GetAsync<PbUserRecord>(UserUrl(s));
        Assert.Equal(DeviceHelper.GetDeviceId(), user.RegisteredDeviceId);
        Assert.Equal(DeviceHelper.GetDeviceName(), user.RegisteredDeviceName);
        Assert.Equal("windows", user.RegisteredPlatform);
        Assert.False(string.IsNullOrEmpty(user.DeviceLastSeen));

        // A new AppSession loading from disk shows that the login was saved, not only held in
        // memory.
        var next = new AppSession();
        next.Load();
        Assert.True(next.IsAuthenticated);
        Assert.Equal(s.Email, next.User!.Email);
    }

    [Fact]
    public async Task Login_from_the_same_device_refreshes_last_seen()
    {
        var s = await backend.SignInNewUserAsync();
        // Backdates last-seen so that the second login has to change it visibly.
        await s.Pb.PatchJsonAsync<PbUserRecord>(UserUrl(s), new { last_seen_at = "2000-01-01 00:00:00" });

        await s.Auth.LoginAsync(s.Email, s.Password);

        var user = await s.Pb.GetAsync<PbUserRecord>(UserUrl(s));
        Assert.Equal(DeviceHelper.GetDeviceId(), user.RegisteredDeviceId);
        Assert.NotEqual("2000-01-01 00:00:00", user.DeviceLastSeen);
    }

    [Fact]
    public async Task Login_from_another_device_is_refused_and_a_change_request_is_filed()
    {
        var s = await backend.SignInNewUserAsync();
        // Makes the account look registered from another machine, so the next login from this one
        // no longer matches.
        await s.Pb.PatchJsonAsync<PbUserRecord>(UserUrl(s), new { registered_device_id = "OTHER-PC-ali", registered_device_name = "OTHER-PC" });
        var userId = s.Session.User!.Id;

        var ex = await Assert.ThrowsAsync<DeviceMismatchException>(() => s.Auth.LoginAsync(s.Email, s.Password));
        Assert.Contains("OTHER-PC", ex.Message);
        Assert.False(s.Session.IsAuthenticated);
        var stored = new AppSession();
        stored.Load();
        Assert.False(stored.IsAuthenticated);

        // The exception carries what the request needs: the user, plus this machine's id, name and
        // platform.
        await s.Auth.RequestDeviceChangeAsync(ex.User, ex.NewDeviceId, ex.NewDeviceName, ex.Platform);

        // The requests are read through a second user, since the first one's session was cleared
        // by the refused login.
        var other = await backend.SignInNewUserAsync();
        var filter = Uri.EscapeDataString($"user_id='{userId}' && status='pending'");
        var requests = await other.Pb.GetAsync<PbListResult<Dictionary<string, object>>>($"/api/collections/device_change_requests/records?filter={filter}");
        var request = Assert.Single(requests.Items);
        Assert.Equal("OTHER-PC-ali", request["old_device_id"].ToString());
        Assert.Equal(DeviceHelper.GetDeviceId(), request["new_device_id"].ToString());
    }

    [Fact]
    public async Task Login_with_a_wrong_password_brings_back_the_server_message()
    {
        var s = await backend.SignInNewUserAsync();
        // A fresh AppSession keeps the failing login away from the fixture user's session; the
        // expected message is the server's error as the client reports it.
        var ex = await Assert.ThrowsAsync<Exception>(() => new AuthService(s.Pb, new AppSession()).LoginAsync(s.Email, "yanlis-parola"));
        Assert.Equal("PocketBase Hata (400): Failed to authenticate.", ex.Message);
    }

    [Fact]
    public async Task ValidateSession_rechecks_a_stored_session()
    {
        var s = await backend.SignInNewUserAsync();
        var session = new AppSession();
        session.Load();
        var auth = new AuthService(new PocketBaseClient(backend.Url, session), session);

        await auth.ValidateSessionAsync();
        Assert.True(session.IsAuthenticated);

        // Changing the registered device on the server makes the same stored session fail its next
        // check.
        await s.Pb.PatchJsonAsync<PbUserRecord>(UserUrl(s), new { registered_device_id = "OTHER-PC-ali" });
        await Assert.ThrowsAsync<DeviceMismatchException>(auth.ValidateSessionAsync);
        Assert.False(session.IsAuthenticated);
    }
}
