/*
 * Wraps a Core Foundation string around a CFType handle.
 */
using System;

namespace ZALRELIN.Device.IOS.COM
{
    public class CFString : CFType
    {
        public CFString(IntPtr handle) : base(handle) { }
    }
}
