/*
 * Exposes the native device library's exports, plus one CoreFoundation export, as static C#
 * methods for device notifications, restore-mode queries, pairing and sessions, services, device
 * values and file access over AFC. Most public methods forward unchanged to a private Cdecl
 * import, and the two registration wrappers turn a zero status into true. String keys, domains and
 * service names become CF strings through StringToCFString before they reach native code. TryInit
 * prepends the directories found by GetMobileDeviceDllPathInfo to the process PATH, and a static
 * flag limits that to one successful run. Since a DllImport library is loaded on its first call,
 * TryInit only affects loading when it runs before any import here is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Syromex.FixiOSDevice;

namespace ZALRELIN.Device.IOS.COM {
  /// <summary>
  /// All members are static, and the only mutable state is the dllLoadSuccess flag that TryInit
  /// sets.
  /// </summary>
  class AppleMobileDeviceAPI {
    /// <summary>
    /// Returns true only when the native call returns 0. The out pointer is the subscription handle
    /// that AMDeviceNotificationUnsubscribe takes later. The delegate is not stored here, so the
    /// caller must keep it referenced for as long as native code may invoke it, or the garbage
    /// collector can collect it.
    /// </summary>
    public static bool AMDeviceNotificationSubscribe(DeviceNotificationCallback callback, uint unused1, uint unused2,
        uint unused3, out IntPtr am_device_notification_ptr) {
      return AMDeviceNotificationSubscribeInternal(callback, unused1, unused2, unused3, out am_device_notification_ptr) ==
             0;
    }

    /// <summary>
    /// Returns true only on a native status of 0. None of the four callbacks is stored by this
    /// class, so each must stay referenced by the caller while the registration lasts.
    /// </summary>
    public static bool AMRestoreRegisterForDeviceNotifications(DfuConnectCallback dfu_connect_callback,
        RecoveryConnectCallback recovery_connect_callback, DfuDisconnectCallback dfu_disconnect_callback,
        RecoveryDisconnectCallback recovery_disconnect_callback, uint unknown0, IntPtr user_info) {
      return AMRestoreRegisterForDeviceNotificationsInternal(dfu_connect_callback, recovery_connect_callback,
          dfu_disconnect_callback, recovery_disconnect_callback, unknown0, user_info) == 0;
    }

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceNotificationSubscribe")]
    private static extern int AMDeviceNotificationSubscribeInternal32(DeviceNotificationCallback callback, uint unused1,
        uint unused2, uint unused3, out IntPtr am_device_notification_ptr);

    /// <summary>
    /// Plain pass-through that keeps the raw status, so the public wrapper above does the
    /// zero-to-bool conversion.
    /// </summary>
    private static int AMDeviceNotificationSubscribeInternal(DeviceNotificationCallback callback, uint unused1,
        uint unused2, uint unused3, out IntPtr am_device_notification_ptr) {

      return AMDeviceNotificationSubscribeInternal32(callback, unused1, unused2, unused3, out am_device_notification_ptr);
    }


    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl,
        EntryPoint = "AMRestoreRegisterForDeviceNotifications")]
    private static extern int AMRestoreRegisterForDeviceNotificationsInternal32(DfuConnectCallback dfu_connect_callback,
        RecoveryConnectCallback recovery_connect_callback, DfuDisconnectCallback dfu_disconnect_callback,
        RecoveryDisconnectCallback recovery_disconnect_callback, uint unknown0, IntPtr user_info);

    /// <summary>
    /// Public like the bool wrapper above, but it returns the raw native status, so callers can
    /// inspect non-zero codes.
    /// </summary>
    public static int AMRestoreRegisterForDeviceNotificationsInternal(DfuConnectCallback dfu_connect_callback,
        RecoveryConnectCallback recovery_connect_callback, DfuDisconnectCallback dfu_disconnect_callback,
        RecoveryDisconnectCallback recovery_disconnect_callback, uint unknown0, IntPtr user_info) {
      return AMRestoreRegisterForDeviceNotificationsInternal32(dfu_connect_callback, recovery_connect_callback,
          dfu_disconnect_callback, recovery_disconnect_callback, unknown0, user_info);
    }


    /// <summary>
    /// Uses the iTunesMobileDeviceName constant, which holds the same library name as the literal
    /// in the other imports.
    /// </summary>
    [DllImport(iTunesMobileDeviceName, CallingConvention = CallingConvention.Cdecl,
        EntryPoint = "AMRestoreUnregisterForDeviceNotifications")]
    public static extern int AMRestoreUnregisterForDeviceNotifications();

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetProductID")]
    private static extern ushort AMDFUModeDeviceGetProductID32(IntPtr redev);
    
    
    /// <summary>
    /// Takes a raw device pointer, unlike the ECID and production-mode wrappers below, which pass
    /// an AmRecoveryDevice struct by reference.
    /// </summary>
    public static ushort AMDFUModeDeviceGetProductID(IntPtr redev) {
 
      return AMDFUModeDeviceGetProductID32(redev);
    }
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetECID")]
    private static extern ulong AMDFUModeDeviceGetECID32(ref AmRecoveryDevice redev);
    
    
    /// <summary>
    /// The struct is passed by reference, so native code receives its address. The IntPtr overload
    /// further down binds the same export for callers that hold only a pointer.
    /// </summary>
    public static ulong AMDFUModeDeviceGetECID(ref AmRecoveryDevice redev) {
   
      return AMDFUModeDeviceGetECID32(ref redev);
    }

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetProductionMode")]
    private static extern uint AMDFUModeDeviceGetProductionMode32(ref AmRecoveryDevice redev);
    /// <summary>
    /// The native uint widens implicitly to ulong, so the returned value is numerically the same.
    /// </summary>
    public static ulong AMDFUModeDeviceGetProductionMode(ref AmRecoveryDevice redev) {
 
      return AMDFUModeDeviceGetProductionMode32(ref redev);
    }

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetProductType")]
    private static extern uint AMDFUModeDeviceGetProductType32(IntPtr redev);
    public static uint AMDFUModeDeviceGetProductType(IntPtr redev) {

      return AMDFUModeDeviceGetProductType32(redev);
    }

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetLocationID")]
    private static extern UInt32 AMDFUModeDeviceGetLocationID(ref AmRecoveryDevice redev);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetBoardID")]
    private static extern UInt32 AMDFUModeDeviceGetBoardID(ref AmRecoveryDevice redev);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetChipID")]
    private static extern UInt32 AMDFUModeDeviceGetChipID(ref AmRecoveryDevice redev);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetTypeID")]
    private static extern UInt32 AMDFUModeDeviceGetTypeID(ref AmRecoveryDevice redev);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceCopyBoardConfig")]
    private static extern UInt32 AMDFUModeDeviceCopyBoardConfig(ref AmRecoveryDevice redev);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRecoveryModeDeviceCopySerialNumber")]
    private static extern IntPtr AMRecoveryModeDeviceCopySerialNumber(ref AmRecoveryDevice rdev);
    
    
    /// <summary>
    /// Overload of the ref-struct version that binds the same export to a raw pointer, such as the
    /// one AMRestorableDeviceGetDFUModeDevice returns.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetECID")]
    public static extern ulong AMDFUModeDeviceGetECID(IntPtr redev);
   
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRecoveryModeDeviceGetECID")]
    public static extern ulong AMRecoveryModeDeviceGetECID(IntPtr redev);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetChipID")]
    public static extern UInt32 AMDFUModeDeviceGetChipID(IntPtr redev);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDFUModeDeviceGetBoardID")]
    public static extern UInt32 AMDFUModeDeviceGetBoardID(IntPtr redev);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRecoveryModeDeviceGetChipID")]
    public static extern UInt32 AMRecoveryModeDeviceGetChipID(IntPtr rdev);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRecoveryModeDeviceGetProductType")]
    public static extern uint AMRecoveryModeDeviceGetProductType(IntPtr rdev);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRecoveryModeDeviceGetBoardID")]
    public static extern UInt32 AMRecoveryModeDeviceGetBoardID(IntPtr rdev);

    /// <summary>
    /// Returns the raw status. The out handle is what AMRestorableDeviceUnregisterForNotifications
    /// expects. As with the other callbacks, the caller keeps the delegate alive.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRestorableDeviceRegisterForNotifications")]
    public static extern int AMRestorableDeviceRegisterForNotifications(RestoreNotificationCallback callback, IntPtr user_info,
        out IntPtr restore_notification_ptr);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRestorableDeviceUnregisterForNotifications")]
    public static extern int AMRestorableDeviceUnregisterForNotifications(IntPtr restore_notification_ptr);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRestorableDeviceGetState")]
    public static extern int AMRestorableDeviceGetState(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRestorableDeviceGetProductID")]
    public static extern int AMRestorableDeviceGetProductID(IntPtr device);
    /// <summary>
    /// Both getters return mode-specific pointers that fit the IntPtr overloads of the
    /// AMDFUModeDevice and AMRecoveryModeDevice imports above.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRestorableDeviceGetDFUModeDevice")]
    public static extern IntPtr AMRestorableDeviceGetDFUModeDevice(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRestorableDeviceGetRecoveryModeDevice")]
    public static extern IntPtr AMRestorableDeviceGetRecoveryModeDevice(IntPtr device);
    /// <summary>
    /// Declared as signed long, unlike the ulong ECID imports, so an identifier above long.MaxValue
    /// reads as negative here.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRestorableDeviceGetECID")]
    public static extern long AMRestorableDeviceGetECID(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMRestorableDeviceGetProductType")]
    public static extern uint AMRestorableDeviceGetProductType(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceNotificationUnsubscribe")]
    private static extern int AMDeviceNotificationUnsubscribe32(IntPtr am_device_notification_ptr);
    /// <summary>
    /// ExactSpelling stops the marshaler from also trying suffixed variants of the entry point
    /// name. Retain and Release are meant to be called in balanced pairs on the same pointer.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceRetain", ExactSpelling = true)]
    
    public static extern int AMDeviceRetain(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceRelease", ExactSpelling = true)]
    public static extern int AMDeviceRelease(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceConnect")]
    private static extern int AMDeviceConnect32(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceCopyDeviceIdentifier")]
    private static extern IntPtr AMDeviceCopyDeviceIdentifier(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceDisconnect")]
    private static extern int AMDeviceDisconnect32(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceIsPaired")]
    private static extern int AMDeviceIsPaired32(IntPtr device);
    /// <summary>
    /// Cdecl, like the other imports, to match the export.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDevicePair")]
    private static extern int AMDevicePair32(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceValidatePairing")]
    private static extern int AMDeviceValidatePairing32(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceStartSession")]
    private static extern int AMDeviceStartSession32(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceStopSession")]
    private static extern int AMDeviceStopSession32(IntPtr device);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceGetConnectionID")]
    private static extern int AMDeviceGetConnectionID32(IntPtr device);
    /// <summary>
    /// The string path uses the default DllImport character set, so it is marshalled as ANSI, not
    /// UTF-8.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCDirectoryOpen")]
    private static extern int AFCDirectoryOpen32(IntPtr conn, string path, ref IntPtr dir);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCDirectoryRead")]
    private static extern Int32 AFCDirectoryRead32(IntPtr conn, IntPtr dir, ref IntPtr dirent);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCDirectoryClose")]
    private static extern Int32 AFCDirectoryClose32(IntPtr conn, IntPtr dir);

    /// <summary>
    /// Takes the service name as a CF string pointer. The public string overload converts the name
    /// and then resolves to this import, because its second argument is an IntPtr.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceStartService")]
    private static extern int AMDeviceStartService(IntPtr device, IntPtr service_name, ref IntPtr handle,IntPtr unknown);

    /// <summary>
    /// Returns a 64-bit status, and the public wrapper passes it on as Int64.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceSecureStartService")]
    private static extern Int64 AMDeviceSecureStartService32(IntPtr device, IntPtr service_name, IntPtr unknown,ref IntPtr conn);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDServiceConnectionGetSocket")]
    private static extern IntPtr AMDServiceConnectionGetSocket32(IntPtr conn);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCConnectionOpen")]
    private static extern int AFCConnectionOpen32(IntPtr handle, uint io_timeout, ref IntPtr conn);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCConnectionClose")]
    private static extern int AFCConnectionClose32(IntPtr handle);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDObserveNotification")]
    private static extern int AMDObserveNotification(IntPtr conn, IntPtr notification);
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDListenForNotifications")]
    private static extern int AMDListenForNotifications(IntPtr conn, DeviceEventSink callback, IntPtr userdata);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceCopyValue")]
    private static extern IntPtr AMDeviceCopyValue_Int(IntPtr device, uint unknown, IntPtr cfstring);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceCopyValue")]
    private static extern IntPtr AMDeviceCopyValue32(IntPtr device, IntPtr cfsdomain, IntPtr cfstring);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMDeviceSetValue")]
    private static extern int AMDeviceSetValue(IntPtr device, IntPtr cfsdomain, IntPtr key, IntPtr value);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl,
        EntryPoint = "AMDPostNotification")]
    private static extern Int32 AMDPostNotification(IntPtr ptr, IntPtr text, UInt32 unknown);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSBeginSync")]
    private static extern int AMSBeginSync(uint unknown, IntPtr device, uint unk2, uint unk3);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCRemovePath")]
    private static extern int AFCRemovePath32(IntPtr conn, String path);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCRenamePath")]
    private static extern int AFCRenamePath(IntPtr conn, String old_path, string new_path);

    /// <summary>
    /// There are two imports of the same export: this one marshals the path as an ANSI string. The
    /// byte[] one below is public, so callers can pass pre-encoded, zero-terminated bytes in any
    /// encoding.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileRefOpen")]
    private static extern int AFCFileRefOpen32(IntPtr conn, String path, int mode, int unknown, out Int64 handle);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileRefOpen")]
    public static extern int AFCFileRefOpen32(IntPtr conn, byte[] path, int mode, int unknown, out Int64 handle);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileRefLock")]
    private static extern int AFCFileRefLock(IntPtr conn, Int64 handle);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileRefUnlock")]
    private static extern int AFCFileRefUnlock(IntPtr conn, Int64 handle);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileInfoOpen")]
    private static extern int AFCFileInfoOpen32(IntPtr conn, byte[] path, out IntPtr handle);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileRefClose")]
    private static extern int AFCFileRefClose32(IntPtr conn, Int64 handle);

    /// <summary>
    /// len is passed by reference so the native side can write a value back. It goes in as the
    /// request size and must not exceed buffer.Length.
    /// </summary>
    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileRefRead")]
    private static extern int AFCFileRefRead32(IntPtr conn, Int64 handle, byte[] buffer, ref uint len);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileRefWrite")]
    private static extern int AFCFileRefWrite32(IntPtr conn, Int64 handle, Byte[] buffer, int len);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFlushData")]
    private static extern int AFCFlushData32(IntPtr conn, Int64 handle);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileRefSeek")]
    private static extern int AFCFileRefSeek(IntPtr conn, Int64 handle, Int64 position, Int64 origin);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileRefTell")]
    private static extern int AFCFileRefTell(IntPtr conn, Int64 handle, ref Int64 position);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCFileRefSetFileSize")]
    private static extern int AFCFileRefSetFileSize(IntPtr conn, Int64 handle, Int64 size);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCDirectoryCreate")]
    private static extern int AFCDirectoryCreate32(IntPtr conn, String path);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "USBMuxConnectByPort")]
    private static extern int USBMuxConnectByPort(int connectionID, int iPhone_port_network_byte_order, out IntPtr outHandle);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCDeviceInfoOpen")]
    private static extern int AFCDeviceInfoOpen32(IntPtr conn, ref IntPtr buffer);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSInitialize")]
    private static extern int AMSInitialize32();

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCKeyValueRead")]
    private static extern int AFCKeyValueRead32(IntPtr dict, out IntPtr key, out IntPtr value);

    [DllImport("WSiOSDevice.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AFCKeyValueClose")]
    private static extern int AFCKeyValueClose32(IntPtr dict);

    /// <summary>
    /// The byte array is marshalled as a pointer to its first element for the duration of the call,
    /// so the caller must include a terminating zero byte, as StringToCFString does.
    /// </summary>
    [DllImport("CoreFoundation.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CFStringMakeConstantString")]
    public static extern IntPtr __CFStringMakeConstantString(Byte[] s);

    private const string iTunesMobileDeviceName = "WSiOSDevice.dll";
    /// <summary>
    /// Paths relative to HKEY_LOCAL_MACHINE, in the form checkiTunesInstall expects. The second
    /// goes through the Wow6432Node branch, where 64-bit Windows keeps 32-bit programs'
    /// registrations.
    /// </summary>
    internal const string itunesRegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
    internal const string itunes64RegPath = @"SOFTWARE\wow6432node\Microsoft\Windows\CurrentVersion\Uninstall";
    /// <summary>
    /// Set to true only by TryInit after a non-empty path was added to PATH, and never reset.
    /// </summary>
    static bool dllLoadSuccess = false;
    /// <summary>
    /// An explicit static constructor, even an empty one, stops the type from being marked
    /// beforefieldinit, so the static field is initialised when the type is first used.
    /// </summary>
    static AppleMobileDeviceAPI() {
    }
    //把Mobile设备Dll的目录放到PATH前面，只做一次；找不到时返回false
    public static bool TryInit() {
      // Any exception, such as one from registry or environment access, is swallowed, and the
      // current flag value is returned instead.
      try {
        // Once the flag is set, later calls skip the lookup, so PATH does not grow on repeat
        // calls. After a failed lookup, each call tries again.
        if (!dllLoadSuccess) {
          string dllPath = GetMobileDeviceDllPathInfo();
          if (!string.IsNullOrEmpty(dllPath)) {
            // The lookup result already ends with ';', so plain concatenation gives
            // "dllDir;appDir;" followed by the old PATH. The change affects only this process's
            // environment.
            Environment.SetEnvironmentVariable("PATH", dllPath + Environment.GetEnvironmentVariable("PATH"));
            dllLoadSuccess = true;
          }
        }
      }
      catch {
      }
      return dllLoadSuccess;
    }
    //checkiTunes Install status,ret: installed version 
    public static string checkiTunesInstall(string striTunesRegPath) {
      // If the key does not exist, OpenSubKey returns null, and the NullReferenceException from
      // GetSubKeyNames ends in the catch, which returns an empty string.
      try {
        string strVersion = string.Empty;
        using (RegistryKey localKey = Registry.LocalMachine.OpenSubKey(striTunesRegPath)) {
          // Scans every uninstall entry in the order the registry returns them and stops at the
          // first match.
          foreach (string subKeyName in localKey.GetSubKeyNames()) {
            using (RegistryKey subKey = localKey.OpenSubKey(subKeyName)) {
              // The cast throws if DisplayName is stored as a non-string type, and that aborts the
              // whole search with an empty result.
              string dispName = (string)subKey.GetValue("DisplayName");
              if (string.IsNullOrEmpty(dispName)) continue;
              // Lower-casing makes the comparison case-insensitive, but the whole name must match,
              // so a display name with extra words is skipped.
              if (dispName.ToLower() == "itunes") {
                // If the matching entry has no DisplayVersion, the cast yields null, and the
                // method returns null rather than an empty string.
                strVersion = (string)subKey.GetValue("DisplayVersion");
                break;
              }
            }
          }
          // Stays empty when no entry matches.
          return strVersion;
        }
      }
      catch {
        return string.Empty;
      }
    }

    public static int AFCDeviceInfoOpen(IntPtr conn, ref IntPtr buffer) {
      return AFCDeviceInfoOpen32(conn, ref buffer);
    }
    public static int AMSInitialize() {
      return AMSInitialize32();
    }

    /// <summary>
    /// Returns 0 while another pair is available. ReadDictionary loops on that result.
    /// </summary>
    public static int AFCKeyValueRead(IntPtr dict, out IntPtr key, out IntPtr value) {
      return AFCKeyValueRead32(dict, out key, out value);
    }

    public static int AFCKeyValueClose(IntPtr dict) {
      return AFCKeyValueClose32(dict);
    }

    public static int AMDeviceNotificationUnsubscribe(IntPtr am_device_notification_ptr) {
      return AMDeviceNotificationUnsubscribe32(am_device_notification_ptr);
    }

    public static int AMDeviceConnect(IntPtr device) {
      return AMDeviceConnect32(device);
    }

    public static int AMDeviceDisconnect(IntPtr device) {
      return AMDeviceDisconnect32(device);
    }

    public static int AMDeviceIsPaired(IntPtr device) {
      return AMDeviceIsPaired32(device);
    }

    /// <summary>
    /// Serialises the value as a property-list XML document and returns its inner XML, markup
    /// included, rather than just the bare value. Returns an empty string when the device has no
    /// such value or no XML data is produced.
    /// </summary>
    public static string AMDeviceCopyStrValue(IntPtr device, string domain, string name) {
      // An empty or null domain or name becomes a null CF pointer in AMDeviceCopyValue. Zero comes
      // back when the device has no value for the pair.
      IntPtr result = AMDeviceCopyValue(device, domain, name);
      if (result == IntPtr.Zero) return string.Empty;

      // A null allocator selects the CoreFoundation default allocator. The copied value is
      // released right after serialising, so it must not be used past this point.
      IntPtr xml = CFLibrary.CFPropertyListCreateXMLData(IntPtr.Zero, result);
      CFLibrary.CFRelease(result);
      if (xml == IntPtr.Zero) return string.Empty;
      // The buffer is sized to exactly the data length, and the CFRange covers all of it from
      // offset 0.
      Int32 len = CFLibrary.CFDataGetLength(xml);
      Byte[] buffer = new Byte[len];
      // fixed pins the managed array so native code can write into it without the garbage
      // collector moving it.
      unsafe {
        fixed (Byte* bytes = buffer) {
          CFLibrary.CFDataGetBytes(xml, new CFRange(0, len), new IntPtr(bytes));
        }
      }
      CFLibrary.CFRelease(xml);
      string strXml;

      // Every byte below 0x20 becomes a space, including tab, LF and CR, so "<key>\n\t<string>"
      // reaches the parser as "<key>  <string>". UTF-8 multibyte sequences use bytes from 0x80 up,
      // so they are left intact.
      ReplaceInvalidateXmlCharToSpace(buffer);

      using (MemoryStream stream = new MemoryStream(buffer)) {
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        // Keeps the substituted spaces, so InnerXml reflects the buffer's layout instead of being
        // reformatted.
        doc.PreserveWhitespace = true;
        // With no resolver, any external reference in the document, such as a DTD, is not fetched
        // while loading.
        doc.XmlResolver = null;
        // A malformed document throws an XmlException, which is not caught here and reaches the
        // caller.
        doc.Load(stream);
        strXml = doc.InnerXml;
      }

      return strXml;
    }

    /// <summary>
    /// Edits the caller's array in place through a pinned pointer. The loop is equivalent to
    /// indexed access over buffer.Length bytes.
    /// </summary>
    static unsafe void ReplaceInvalidateXmlCharToSpace(Byte[] buffer) {
      fixed(Byte* pbuffer=buffer)
      {
        for (int i = 0; i < buffer.Length;i++ ) {
          if (*(pbuffer + i) < 0x20)
            *(pbuffer + i) = 0x20;
        }
      }
    }

    public static int AMDevicePair(IntPtr device) {
      return AMDevicePair32(device);
    }

    public static int AMDeviceValidatePairing(IntPtr device) {
      return AMDeviceValidatePairing32(device);
    }

    public static int AMDeviceStartSession(IntPtr device) {
      return AMDeviceStartSession32(device);
    }

    public static int AMDeviceStopSession(IntPtr device) {
      return AMDeviceStopSession32(device);
    }

    public static int AFCDirectoryOpen(IntPtr conn, string path, ref IntPtr dir) {
      return AFCDirectoryOpen32(conn, path, ref dir);
    }

    /// <summary>
    /// Reads one directory entry, a UTF-8 name, as a string. The buffer is set to null when the call
    /// fails or when there is no entry, so a listing loop can stop on either a non-zero code or a null
    /// name.
    /// </summary>
    public static int AFCDirectoryRead(IntPtr conn, IntPtr dir, ref String buffer) {
      // Starts at zero so the null check below also covers a call that leaves the pointer
      // untouched.
      IntPtr dirent = IntPtr.Zero;
      // Overload resolution picks the ref IntPtr version, so this does not recurse.
      Int32 result = AFCDirectoryRead(conn, dir, ref dirent);

      if (result == 0 && dirent != IntPtr.Zero) {
        // Counts bytes up to the zero terminator. For "DCIM" followed by a zero byte, len is 4,
        // and the terminator is not decoded.
        int len = 0;
        while (Marshal.ReadByte(dirent, len) != 0) len++;
        // The decoded string is a managed copy, so it stays valid after later reads or after the
        // directory is closed.
        unsafe { buffer = Encoding.UTF8.GetString((byte*)dirent, len); }
      }
      else
        buffer = null;
      return result;
    }

    
    public static int AFCDirectoryRead(IntPtr conn, IntPtr dir, ref IntPtr dirent) {
      return AFCDirectoryRead32(conn, dir, ref dirent);
    }

    public static int AFCDirectoryClose(IntPtr conn, IntPtr dir) {
      return AFCDirectoryClose32(conn, dir);
    }

    /// <summary>
    /// Converts the name to a CF string on each call. The IntPtr argument makes this bind to the
    /// private import instead of recursing.
    /// </summary>
    public static int AMDeviceStartService(IntPtr device, string service_name, ref IntPtr serviceHandle, IntPtr unknown) {
      return AMDeviceStartService(device, StringToCFString(service_name), ref serviceHandle, unknown);
    }
    public static Int64 AMDeviceSecureStartService(IntPtr device, String service_name, IntPtr unknown, ref IntPtr serviceHandle) {
      return AMDeviceSecureStartService32(device, StringToCFString(service_name), unknown, ref serviceHandle);
    }
    
    public static IntPtr AMDServiceConnectionGetSocket(IntPtr conn) {
      return AMDServiceConnectionGetSocket32(conn);
    }

    public static int AFCConnectionOpen(IntPtr handle, uint io_timeout, ref IntPtr conn) {
      return AFCConnectionOpen32(handle, io_timeout, ref conn);
    }

    public static int AFCConnectionClose(IntPtr handle) {
      return AFCConnectionClose32(handle);
    }

    /// <summary>
    /// An empty or null domain or name is sent as a null CF pointer. value must not be null,
    /// because its typeRef is read directly.
    /// </summary>
    public static int AMDeviceSetValue(IntPtr device, string domain, string name, CFType value) {
      IntPtr cfstrkey, cfstrdomain;
      if (String.IsNullOrEmpty(domain))
        cfstrdomain = IntPtr.Zero;
      else
        cfstrdomain = StringToCFString(domain);
      if (String.IsNullOrEmpty(name))
        cfstrkey = IntPtr.Zero;
      else
      cfstrkey = StringToCFString(name);
      return AMDeviceSetValue(device, cfstrdomain, cfstrkey, value.typeRef);
    }

    /// <summary>
    /// Returns the native reference unchanged. Under the CoreFoundation Copy rule the caller owns
    /// it and should CFRelease it, as AMDeviceCopyStrValue does.
    /// </summary>
    public static IntPtr AMDeviceCopyValue(IntPtr device, string domain, string name) {
      IntPtr cfstrkey, cfstrdomain;
      if (String.IsNullOrEmpty(domain))
        cfstrdomain = IntPtr.Zero;
      else
        cfstrdomain = StringToCFString(domain);
      if (String.IsNullOrEmpty(name))
        cfstrkey = IntPtr.Zero;
      else
        cfstrkey = StringToCFString(name);
      return AMDeviceCopyValue(device, cfstrdomain, cfstrkey);
    }

    /// <summary>
    /// Compares the runtime type ID against the CFType.Type values and wraps the reference in the
    /// matching subclass. Returns null when the device gives no value.
    /// </summary>
    public static CFType AMDeviceCopyCFTypeValue(IntPtr device, string domain, string name) {
      IntPtr valueRef = AMDeviceCopyValue(device, domain, name);
      if (valueRef != IntPtr.Zero) {
        switch (CFLibrary.CFGetTypeID(valueRef)) {
          case (Int32)CFType.Type.Array:
            return new CFArray(valueRef);
          case (Int32)CFType.Type.Boolean:
            return new CFBoolean(valueRef);
          case (Int32)CFType.Type.Data:
            return new CFData(valueRef);
          case (Int32)CFType.Type.Dictionary:
            return new CFDictionary(valueRef);
          case (Int32)CFType.Type.Number:
            return new CFNumber(valueRef);
          default:
            // Strings and every type ID not listed above end up here as CFString.
            return new CFString(valueRef);
        }
      }
      return null;
    }

    /// <summary>
    /// Chosen over the string overload because both key arguments are IntPtr.
    /// </summary>
    private static IntPtr AMDeviceCopyValue(IntPtr device, IntPtr cfsdomain, IntPtr cfstring) {
      return AMDeviceCopyValue32(device, cfsdomain, cfstring);
    }

    public static int AFCRemovePath(IntPtr conn, string path) {
      return AFCRemovePath32(conn, path);
    }

    /// <summary>
    /// The path goes through the default ANSI string marshalling. Use the byte[] overload to
    /// control the exact encoding.
    /// </summary>
    public static int AFCFileRefOpen(IntPtr conn, string path, int mode, int unknown, out Int64 handle) {
      return AFCFileRefOpen32(conn, path, mode, unknown, out handle);
    }

    /// <summary>
    /// The byte array must end with a zero byte, because native code receives only a pointer to it.
    /// </summary>
    public static int AFCFileRefOpen(IntPtr conn, byte[] path, int mode, int unknown, out Int64 handle) {
      return AFCFileRefOpen32(conn, path, mode, unknown, out handle);
    }

    public static int AFCFileInfoOpen(IntPtr conn, byte[] path, out IntPtr handle) {
      return AFCFileInfoOpen32(conn, path, out handle);
    }

    public static int AFCFileRefClose(IntPtr conn, Int64 handle) {
      return AFCFileRefClose32(conn, handle);
    }

    /// <summary>
    /// len carries the requested count in and any value the native call writes back out.
    /// </summary>
    public static int AFCFileRefRead(IntPtr conn, Int64 handle, byte[] buffer, ref uint len) {
      return AFCFileRefRead32(conn, handle, buffer, ref len);
    }

    public static int AFCFileRefWrite(IntPtr conn, Int64 handle, Byte[] buffer, int len) {
      return AFCFileRefWrite32(conn, handle, buffer, len);
    }

    public static int AFCFlushData(IntPtr conn, Int64 handle) {
      return AFCFlushData32(conn, handle);
    }

    public static int AFCDirectoryCreate(IntPtr conn, String path) {
      return AFCDirectoryCreate32(conn, path);
    }

    /// <summary>
    /// Encodes the string as UTF-8 with a terminating zero and hands the bytes to
    /// __CFStringMakeConstantString.
    /// </summary>
    public static IntPtr StringToCFString(string value) {
      // Appending "\0" gives native code its terminator. "Foo" becomes the four bytes 46 6F 6F 00,
      // and an empty string becomes one zero byte. A new CF string is requested on each call and
      // none is released here.
      byte[] bytes = Encoding.UTF8.GetBytes(value + "\0");
      return __CFStringMakeConstantString(bytes);
    }

    public static string CFStringRefToString(IntPtr stringRef) {
      // Reads an ANSI string up to the first zero byte, starting 9 bytes past the given reference.
      // ToInt64 keeps the address arithmetic 64-bit wide.
      return Marshal.PtrToStringAnsi(new IntPtr(stringRef.ToInt64() + 9));

    }

    /// <summary>
    /// Reads pairs until AFCKeyValueRead returns non-zero or a key or value pointer decodes to
    /// null. Returns whatever was collected up to then.
    /// </summary>
    internal static Dictionary<string, string> ReadDictionary(IntPtr dictPtr) {
      Dictionary<string, string> dict = new Dictionary<string, string>();

      try {
        IntPtr keyPtr;
        IntPtr valPtr;
        while (AppleMobileDeviceAPI.AFCKeyValueRead(dictPtr, out keyPtr, out valPtr) == 0) {
          string key;
          string val;
          if ((key = Marshal.PtrToStringAnsi(keyPtr)) == null ||
                  (val = Marshal.PtrToStringAnsi(valPtr)) == null)
            break;

          // A duplicate key makes Add throw ArgumentException, which the catch below does not
          // handle. The finally block still closes the handle before the exception reaches the
          // caller.
          dict.Add(key, val);
        }
      }
      catch (AccessViolationException) {
      }
      finally {
        // Runs on every path, so the handle is always closed here and the caller must not close it
        // again.
        AppleMobileDeviceAPI.AFCKeyValueClose(dictPtr);
      }

      return dict;
    }

    //获得Mobile设备的Dll路径
    public static string GetMobileDeviceDllPathInfo() {
      // Both values are null when the registry name or key is absent.
      string dllPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Apple Inc.\Apple Mobile Device Support\Shared", "MobileDeviceDLL", null);
      string approotPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Apple Inc.\Apple Application Support", "InstallDir", null);

      // First choice is the registered library when the file exists. A null approotPath formats as
      // empty, giving "dir;;".
      if (!string.IsNullOrEmpty(dllPath) && File.Exists(dllPath)) {
        return Global.Path64BitReplace(string.Format("{0};{1};",
          Path.GetDirectoryName(dllPath), approotPath));
      }
       
      // Second choice is the shared common-files folder. The x86 variable and then a fixed default
      // are tried only when Global.Is64Bit is true and the first variable is empty.
      string commonFilesPath = Environment.GetEnvironmentVariable("CommonProgramFiles");
      if (Global.Is64Bit() && string.IsNullOrEmpty(commonFilesPath)) {
        commonFilesPath = Environment.GetEnvironmentVariable("CommonProgramFiles(x86)") ?? @"C:\Program Files (x86)\Common Files";
      }
      commonFilesPath = Global.Path64BitReplace(commonFilesPath);

      // Only the directory's existence is checked below, not the file itself.
      dllPath = Path.Combine(commonFilesPath, @"Apple\Mobile Device Support\iTunesMobileDevice.dll");
      // Falls back to a default application-support folder under the common-files path when the
      // registry gave none.
      if (string.IsNullOrEmpty(approotPath))
        approotPath = Path.Combine(commonFilesPath, @"Apple\Apple Application Support");
      string dllDirectory = Path.GetDirectoryName(dllPath);
      if (Directory.Exists(dllDirectory)) {
        // Unlike the first branch, this result is not passed through Path64BitReplace again,
        // because commonFilesPath already was.
        return string.Format("{0};{1};", dllDirectory, approotPath);
      }

      // Last choice is the application's own base directory. approotPath here is the registry
      // value or the default set above.
      dllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"iTunesMobileDevice.dll");
      if (File.Exists(dllPath)) {
        return string.Format("{0};{1};",
          Path.GetDirectoryName(dllPath), approotPath);
      }

      // An empty result makes TryInit leave PATH unchanged and return false.
      return string.Empty;

    }
  }
}
