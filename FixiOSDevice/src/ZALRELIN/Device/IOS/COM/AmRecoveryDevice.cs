/*
 * A recovery- or DFU-mode device as the restore notifications hand it over by reference. The code
 * reads none of its fields, so only the native handle is declared.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.IOS.COM
{
    [StructLayout(LayoutKind.Sequential)]
    public struct AmRecoveryDevice
    {
        public IntPtr Handle;
    }
}
