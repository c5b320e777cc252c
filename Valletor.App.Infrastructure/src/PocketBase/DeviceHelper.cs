/*
 * Builds a device id as MachineName-UserName, for example HOST-user, a device name from
 * MachineName, and a fixed platform of "windows".
 */
namespace Valletor.App.Infrastructure.PocketBase;

public static class DeviceHelper
{
    public static string GetDeviceId()
    {
        return Environment.MachineName + "-" + Environment.UserName;
    }

    public static string GetDeviceName()
    {
        return Environment.MachineName;
    }

    public static string GetPlatform()
    {
        return "windows";
    }
}
