/*
 * A range of a Core Foundation object: start and length, both CFIndex (64-bit) natively.
 */
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.IOS.COM
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CFRange
    {
        public long Location;
        public long Length;

        public CFRange(long location, long length)
        {
            Location = location;
            Length = length;
        }
    }
}
