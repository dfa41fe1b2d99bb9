/*
 * Declares the direction of a mobile sync and its result codes: zero means success, and each
 * failure has its own negative value.
 */
using GALTENEX.Serialization;

namespace Syromex.FixiOSDevice
{
    public enum MobileSyncDirection
    {
         DeviceToComputer = 0,
         ComputerToDevice
    }

    public enum MobileSyncError
    {
         SUCCESS = 0,
         INVALID_ARG = -1,
         PLIST_ERROR = -2,
         MUX_ERROR = -3,
         BAD_VERSION = -4,
         SYNC_REFUSED = -5,
         CANCELLED = -6,
         WRONG_DIRECTION = -7,
         NOT_READY = -8,

    }
}
