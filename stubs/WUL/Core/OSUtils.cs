// 替身：外部库 WUL.Core 的操作系统版本判断。
using System;

namespace WUL.Core
{
    /// <summary>
    /// Windows 版本，按先后排列（可用 &gt; 比较）
    /// </summary>
    public enum OSVERSION
    {
        XP,
        Vista,
        Win7,
        Win8,
        Win81,
        Win10
    }

    public static class OSUtils
    {
        public static OSVERSION OSVersion
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                if (os.Platform != PlatformID.Win32NT)
                    return OSVERSION.Win10;  // 非 Windows（Mono）当作当前的系统
                Version v = os.Version;
                if (v.Major < 6)
                    return OSVERSION.XP;
                if (v.Major > 6)
                    return OSVERSION.Win10;
                switch (v.Minor)
                {
                    case 0: return OSVERSION.Vista;
                    case 1: return OSVERSION.Win7;
                    case 2: return OSVERSION.Win8;
                    default: return OSVERSION.Win81;
                }
            }
        }
    }
}
