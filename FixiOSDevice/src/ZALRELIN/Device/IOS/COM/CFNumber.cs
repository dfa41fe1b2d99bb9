/*
 * Wraps a Core Foundation number around a CFType handle.
 */
using System;

namespace ZALRELIN.Device.IOS.COM
{
    public class CFNumber : CFType
    {
        public CFNumber(IntPtr handle) : base(handle) { }
    }
}
