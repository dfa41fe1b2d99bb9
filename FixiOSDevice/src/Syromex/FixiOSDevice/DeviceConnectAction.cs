/*
 * Declares the connect and disconnect actions for normal, mux, DFU, recovery and restore modes,
 * the trust state of a connected device, and the two event handler shapes that report them.
 */
using ZALRELIN.Device.IOS.COM;

namespace Syromex.FixiOSDevice
{
    public enum DeviceConnectAction
    {
        Connection = 0,
        Disconnect = 1,
        MuxConnection = 2,
        MuxDisconnect = 3,
        DFUConnection = 4,
        DFUDisconnect = 5,
        RecoveryConnection = 6,
        RecoveryDisconnect = 7,
        RestoreConnection = 8,
        RestoreDisconnect = 9,
        // IOSDeviceManager 上报时用的名字，与上面的动作同值，页面按上面的名字判断
        AddiTunesDFUDevice = DFUConnection,
        RemoveiTunesDFUDevice = DFUDisconnect,
        AddiTunesRestoreDevice = RecoveryConnection,
        RemoveiTunesRestoreDevice = RecoveryDisconnect,
        AdSystemRecoveryDevice = RestoreConnection,
        RemoveSystemRecoveryDevice = RestoreDisconnect
    }

    public enum DeviceState
    {
        DS_None = 0,
        DS_Password = 1,
        DS_Trusted = 2,
        DS_NoTrusted = 3
    }

    public delegate void DeviceConnectEventHandler(object sender, DeviceConnectEventArgs e);

    public delegate void DeviceConnectStateEventHandler(DeviceState state);
}
