// 替身：外部设备库 JFixedDevice.Windows 的 Windows 设备变化通知注册。这里（Mono）没有
// WM_DEVICECHANGE 广播：注册只检查窗口句柄，设备的来去由手机库的回调通知。
using System;
using System.Runtime.InteropServices;

namespace JFixedDevice.Windows
{
    public static class NativeMethods
    {
        /// <summary>
        /// 要监听的设备接口类：USB 设备（GUID_DEVINTERFACE_USB_DEVICE）
        /// </summary>
        public static Guid[] USBDEVINTERFACE_GUIDLIST = new Guid[] { new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED") };

        public static bool RegisterDevicesNotify(HandleRef hwnd, Guid[] guids)
        {
            return hwnd.Handle != IntPtr.Zero && guids != null;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_HDR
        {
            public int dbch_size;
            public int bch_devicetype;
            public int dbch_reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public char dbcc_name;
        }
    }
}
