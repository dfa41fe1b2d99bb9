/*
 * Declares the native structs used to query processor and OS version details, plus friendly enums
 * for OS bitness and the Windows release.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WUL;
using WUL.ComInterop;

namespace Syromex.FixiOSDevice
{
    /// <summary>
    /// Sequential layout keeps the fields in declared order to match the native system-info record.
    /// The IntPtr fields change size between 32-bit and 64-bit processes, so the size of the whole
    /// struct changes too.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEM_INFO
    {
        internal Int16 wProcessorArchitecture;
        internal Int16 wReserved;
        internal Int32 dwPageSize;
        internal IntPtr lpMinimumApplicationAddress;
        internal IntPtr lpMaximumApplicationAddress;
        internal IntPtr dwActiveProcessorMask;
        internal Int32 dwNumberOfProcessors;
        internal Int32 dwProcessorType;
        internal Int32 dwAllocationGranularity;
        internal Int16 wProcessorLevel;
        internal Int16 wProcessorRevision;
    }

    /// <summary>
    /// szCSDVersion is an inline 128-character buffer. Under the Windows API convention,
    /// dwOSVersionInfoSize holds the marshalled size of the struct before it is passed to native
    /// code.
    /// </summary>
    public struct OSVERSIONINFOEX
    {
        public UInt32 dwOSVersionInfoSize;
        public UInt32 dwMajorVersion;
        public UInt32 dwMinorVersion;
        public UInt32 dwBuildNumber;
        public UInt32 dwPlatformId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;

        public UInt16 wServicePackMajor;
        public UInt16 wServicePackMinor;
        public UInt16 wSuiteMask;
        public Byte wProductType;
        public Byte wReserved;
    }

    /// <summary>
    /// 系统位数
    /// </summary>
    public enum OSBits
    {
        /// <summary>
        /// Unknown is the zero default that a newly created value starts with.
        /// </summary>
        Unknown = 0,
        OS16Bits = 1,
        OS32Bits = 2,
        OS64Bits = 3
    }

    [Obfuscation(Exclude = false, ApplyToMembers = false)]
    public enum FriendlyOSVersion
    {
        Unknown = 0,
        Win95 = 1,
        Win98 = 2,
        WinME = 3,
        NT351 = 4,
        NT40 = 5,
        Win2K = 6,
        XP = 7,
        Win2003 = 8,
        Vista = 9,
        Win7 = 10,
        Win8 = 11,
        Win8_1 = 12,
        Win10 = 13
    }
}
