/*
 * Declares the structs and callback delegates used to exchange device records and connect,
 * disconnect and restore notifications with native code. The delegates are marked Cdecl so that
 * native code can call managed handlers through them. Any delegate handed over this way must stay
 * referenced from managed code for as long as native code may call it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.IOS.COM
{
    public struct AMDDevice
    {
        /// <summary>
        /// ByValTStr with SizeConst 16 marshals this field as an inline 16-character buffer that
        /// includes the terminator, so the struct keeps a fixed size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string Unk1;
        public int ProductId;
        public IntPtr Id;
        public int unknown1;
        public int unknown2;
        public IntPtr lockdown_conn;
    }

    internal struct AMDDeviceId
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string Unk1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 41)]
        public string UDID;
    }

    /// <summary>
    /// Pack = 1 removes padding between fields, so the managed layout must match the native one
    /// byte for byte; reordering or retyping any field shifts every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AMDeviceNotification
    {
        private uint unknown0;
        private uint unknown1;
        private uint unknown2;
        /// <summary>
        /// This delegate field is marshalled as a native function pointer inside the packed layout.
        /// </summary>
        private DeviceNotificationCallback callback;
        private uint unknown3;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AMDeviceNotificationCallbackInfo
    {
        internal IntPtr dev_ptr;
        public NotificationMessage msg;
    }

    internal enum NotificationMessage
    {
        Connected = 1,
        Disconnected = 2,
        Unknown = 3
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void AmRestoreDeviceNotificationCallback(ref AmRecoveryDevice device);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void DeviceEventSink(IntPtr str, IntPtr user);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void DeviceNotificationCallback(ref AMDeviceNotificationCallbackInfo callback_info);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void DfuConnectCallback(IntPtr device, IntPtr ctx);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void DfuDisconnectCallback(IntPtr device, IntPtr ctx);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void RecoveryConnectCallback(IntPtr device, IntPtr ctx);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void RecoveryDisconnectCallback(IntPtr device, IntPtr ctx);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void RestoreNotificationCallback(IntPtr device, int type, IntPtr user_info);
}
