/*
 * Declares entry points in COMSupport.dll for creating COM objects by class and interface id, and
 * for setting a profile file.
 */
using System;
using System.Runtime.InteropServices;

namespace Syromex.FixiOSDevice
{
    public static class ComMgr
    {
        /// <summary>
        /// Returns an int status and hands back the created interface through pv as a managed COM
        /// wrapper.
        /// </summary>
        [DllImport("COMSupport.dll", EntryPoint = "WSCreateInstance", ExactSpelling = true)]
        public static extern int CreateInstance(
          [In, MarshalAs(UnmanagedType.LPStruct)]
            Guid clsid,
          [In, MarshalAs(UnmanagedType.IUnknown)]
            object unkOuter,
          int dwClsContext,
          [In, MarshalAs(UnmanagedType.LPStruct)]
            Guid iid,
          [Out, MarshalAs(UnmanagedType.IUnknown)]
            out object pv);

        /// <summary>
        /// Uses the same native entry point, but pv comes back as a raw interface pointer that is
        /// not wrapped, so reference counting is left to the caller.
        /// </summary>
        [DllImport("COMSupport.dll", EntryPoint = "WSCreateInstance", ExactSpelling = true)]
        public static extern int CreateInstance(
          [In, MarshalAs(UnmanagedType.LPStruct)]
            Guid clsid,
          [In, MarshalAs(UnmanagedType.IUnknown)]
            object unkOuter,
          int dwClsContext,
          [In, MarshalAs(UnmanagedType.LPStruct)]
            Guid iid,
          out IntPtr pv);

        /// <summary>
        /// The file name is marshalled as an ANSI string (LPStr), so characters outside the current
        /// code page may not survive the conversion.
        /// </summary>
        [DllImport("COMSupport.dll", EntryPoint = "SetCOMProfile", ExactSpelling = true)]
        public static extern int SetProfile(
          [In,MarshalAs(UnmanagedType.LPStr)]
            string fileName);
    }
}
