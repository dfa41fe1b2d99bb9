/*
 * Declares the record that maps an OS version to its download, the language codes used to choose
 * customer ids and links, and the callback that reports download progress.
 */
using ZALRELIN.Device.IOS.COM;
using GALTENEX.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using WUL;
using WUL.ComInterop;
using System.Reflection;
using WUL.Localization;
using System.Management;

namespace Syromex.FixiOSDevice
{
    internal struct VersionInfoMap
    {
        public string NewIOSVersion;
        public string NewURL;
        public string MD5Value;
    }

    [Obfuscation]
    public enum LanguageCode
    {
        /// <summary>
        /// Members take their values from their position, so ENG is 0. CustomizeUrl switches on
        /// them by name, so inserting a member here does not shift its tables.
        /// </summary>
        ENG,
        CHS,
        CHT,
        ZHH,
        FRA,
        ESP,
        ESM,
        DEU,
        JPN,
        PTG,
        RUS,
        ITA,
        PLK,
        ARA,
        HEB,
        KOR,
        NLD,
        ESN
    }

    /// <summary>
    /// 下载进度显示
    /// </summary>
    /// <param name="value"></param>
    /// <param name="max"></param>
    public delegate void DownloadProgress(long value, long max);
}
