/*
 * Declares the three sync types, with Fast as the zero default.
 */
using Syromex.FixiOSDevice;
using GALTENEX.Serialization;
using ZALRELIN.Device.IOS.COM;

namespace Syromex.FixiOSDevice
{
    public enum SyncType
    {
        Fast = 0,
        Slow = 1,
        Reset = 2
    }
}
