/*
 * Wraps a Core Foundation array around a CFType handle.
 */
using System;

namespace ZALRELIN.Device.IOS.COM
{
    public class CFArray : CFType
    {
        public CFArray(IntPtr handle) : base(handle) { }
    }
}
