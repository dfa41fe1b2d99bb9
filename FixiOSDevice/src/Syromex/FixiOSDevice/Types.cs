/*
 * Declares the folder open state and the icon size, each with a zero default.
 */

namespace Syromex.FixiOSDevice
{
    public enum FolderType
    {
        Open = 0,
        Closed = 1
    }

    public enum IconSize
    {
        Large = 0,
        Small = 1
    }
}
