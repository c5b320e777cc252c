/*
 * Logs a user in with a password and ties the account to one device, using the shared AppSession
 * to hold the token and user record. After the password call, the server's stored device id
 * decides the outcome. If none is stored, this device is registered. If it matches, only
 * last_seen_at is refreshed. If it differs, the session is cleared and a DeviceMismatchException
 * is thrown; its data can feed RequestDeviceChangeAsync. ValidateSessionAsync runs the same
 * three-way check for an already stored session.
 */
using System;
using System.Threading.Tasks;
using Valletor.App.Infrastructure.Storage;

namespace Valletor.App.Infrastructure.PocketBase
{
    public sealed class AuthService
    {
        private readonly PocketBaseClient _pb;
        /// <summary>
        /// Shared session state: login sets it before the device check, saves it only after the
        /// check passes, and clears it on mismatch or logout.
        /// </summary>
        private readonly AppSession _session;

        public AuthService(PocketBaseClient pb, AppSession session)
        {
            _pb = pb;
            _session = session;
        }

        /// <summary>
        /// Any exception from the password call or the device check escapes before Save, so a
        /// failed or mismatched login is never persisted.
        /// </summary>
        public async Task LoginAsync(string identity, string password)
        {
            // 1. Cihaz bilgilerini al
            string? deviceId = DeviceHelper.GetDeviceId();
            string deviceName = DeviceHelper.GetDeviceName();
            string platform = DeviceHelper.GetPlatform();

            // 2. Login isteği — bearer zorunlu değil
            var url = $"/api/collections/{PbNames.AuthCollection}/auth-with-password";
            var data = new { identity, password };
            // No token exists yet, so the call goes out without a bearer; the response supplies
            // both the token and the user record used below.
            var result = await _pb.PostJsonAsync<PbAuthResponse<PbUserRecord>>(url, data, authRequired: false);

            // 3. Geçici olarak session'ı set et (API çağrıları için token gerekli)
            _session.Set(result.Token, result.Record);

            // 4. Cihaz kontrolü
            await CheckAndHandleDeviceAsync(result.Record, deviceId, deviceName, platform);

            // 5. Artık session'ı kaydet — cihaz onaylandı
            _session.Save();
        }

        /// <summary>
        /// Three cases, decided by the server's stored device id. Empty registers this device.
        /// Equal only refreshes last_seen_at. Anything else, e.g. stored "abc" against current
        /// "xyz", is a mismatch.
        /// </summary>
        private async Task CheckAndHandleDeviceAsync(
            PbUserRecord user,
            string deviceId,
            string deviceName,
            string platform)
        {
            // Durum A: İlk giriş — cihaz henüz kaydedilmemiş
            if (string.IsNullOrEmpty(user.RegisteredDeviceId))
            {
                await RegisterDeviceAsync(user.Id, deviceId, deviceName, platform);
                // Returning here skips UpdateLastSeenAsync, since registration already writes
                // last_seen_at.
                return;
            }

            // Durum B: Doğru cihaz
            if (user.RegisteredDeviceId == deviceId)
            {
                await UpdateLastSeenAsync(user.Id);
                return;
            }

            // Durum C: Cihaz uyuşmuyor — DeviceMismatchException fırlat
            _session.Clear();
            throw new DeviceMismatchException(user, deviceId, deviceName, platform);
        }

        /// <summary>
        /// Writes all device fields plus both timestamps, formatted in UTC as year-month-day
        /// hour:minute:second, matching the format used for last_seen_at elsewhere in this class.
        /// </summary>
        public async Task RegisterDeviceAsync(string userId, string deviceId, string deviceName, string platform)
        {
            var url = $"/api/collections/{PbNames.AuthCollection}/records/{userId}";
            var data = new
            {
                registered_device_id = deviceId,
                registered_device_name = deviceName,
                device_platform = platform,
                device_registered_at = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
                last_seen_at = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")
            };
            await _pb.PatchJsonAsync<PbUserRecord>(url, data, authRequired: true);
        }

        private async Task UpdateLastSeenAsync(string userId)
        {
            var url = $"/api/collections/{PbNames.AuthCollection}/records/{userId}";
            var data = new
            {
                last_seen_at = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")
            };
            await _pb.PatchJsonAsync<PbUserRecord>(url, data, authRequired: true);
        }

        /// <summary>
        /// Files a pending request holding the stored old device and the new one; the user record
        /// would typically come from DeviceMismatchException.User.
        /// </summary>
        public async Task RequestDeviceChangeAsync(PbUserRecord user, string newDeviceId, string newDeviceName, string platform)
        {
            var url = $"/api/collections/device_change_requests/records";
            var data = new
            {
                user_id = user.Id,
                old_device_id = user.RegisteredDeviceId,
                old_device_name = user.RegisteredDeviceName,
                new_device_id = newDeviceId,
                new_device_name = newDeviceName,
                platform = platform,
                status = "pending"
            };
            await _pb.PostJsonAsync<object>(url, data, authRequired: false);
        }

        /// <summary>
        /// Returns without any call when no user is signed in; otherwise re-reads the user record
        /// with the current token and keeps that token while swapping in the fresh record.
        /// </summary>
        public async Task ValidateSessionAsync()
        {
            if (!_session.IsAuthenticated || _session.User == null)
                return;

            try
            {
                // Kullanıcı kaydını sunucudan güncel olarak çek
                var url = $"/api/collections/{PbNames.AuthCollection}/records/{_session.User.Id}";
                var freshUser = await _pb.GetAsync<PbUserRecord>(url, authRequired: true);

                // Session'ı güncel verilerle tazele
                _session.Set(_session.Token, freshUser);

                string? deviceId = DeviceHelper.GetDeviceId();
                if (string.IsNullOrEmpty(freshUser.RegisteredDeviceId))
                {
                    // Sunucuda hâlâ cihaz boşsa kaydet
                    string deviceName = DeviceHelper.GetDeviceName();
                    string platform = DeviceHelper.GetPlatform();
                    await RegisterDeviceAsync(freshUser.Id, deviceId, deviceName, platform);
                }
                else if (freshUser.RegisteredDeviceId != deviceId)
                {
                    // Başka cihazda kayıtlı, oturumu sonlandır
                    string deviceName = DeviceHelper.GetDeviceName();
                    string platform = DeviceHelper.GetPlatform();
                    _session.Clear();
                    throw new DeviceMismatchException(freshUser, deviceId, deviceName, platform);
                }
                else
                {
                    // last_seen_at tazele
                    await UpdateLastSeenAsync(freshUser.Id);
                }
            }
            catch (DeviceMismatchException)
            {
                // A bare rethrow lets device mismatches reach the caller with their stack intact,
                // while every other failure, such as a network or HTTP error, is swallowed below
                // and the session is left as it was.
                throw;
            }
            catch (Exception)
            {
            }
        }

        public void Logout()
        {
            _session.Clear();
        }
    }

    /// <summary>
    /// The message names the device the account is registered on, while the properties carry the
    /// rejected device's id, name and platform.
    /// </summary>
    public class DeviceMismatchException : Exception
    {
        public PbUserRecord User { get; }
        public string NewDeviceId { get; }
        public string NewDeviceName { get; }
        public string Platform { get; }

        public DeviceMismatchException(
            PbUserRecord user,
            string newDeviceId,
            string newDeviceName,
            string platform)
            : base($"Bu hesap '{user.RegisteredDeviceName}' cihazında aktif.")
        {
            User = user;
            NewDeviceId = newDeviceId;
            NewDeviceName = newDeviceName;
            Platform = platform;
        }
    }
}
