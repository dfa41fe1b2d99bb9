/*
 * The iTunes check of the start and iTunes pages: the installed version is the DisplayVersion of
 * the "iTunes" entry under the registry's Uninstall keys, and it must be at least MinVersion.
 */
using System;
using ZALRELIN.Device.IOS.COM;

namespace Syromex.FixiOSDevice
{
    public static class CheckEnvironment
    {
        public const string MinVersion = "12.0";

        public static string GetiTunesVersion()
        {
            string version = AppleMobileDeviceAPI.checkiTunesInstall(AppleMobileDeviceAPI.itunesRegPath);
            if (string.IsNullOrEmpty(version))
            {
                version = AppleMobileDeviceAPI.checkiTunesInstall(AppleMobileDeviceAPI.itunes64RegPath);
            }
            return version;
        }

        public static bool CheckiTunesVersion()
        {
            Version version;
            if (!Version.TryParse(GetiTunesVersion(), out version))
            {
                return false;
            }
            return version >= new Version(MinVersion);
        }
    }
}
