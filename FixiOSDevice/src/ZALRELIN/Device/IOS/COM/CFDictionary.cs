/*
 * Wraps a Core Foundation dictionary around a CFType handle.
 */
using System;

namespace ZALRELIN.Device.IOS.COM
{
    public class CFDictionary : CFType
    {
        public CFDictionary(IntPtr handle) : base(handle) { }
    }
}
