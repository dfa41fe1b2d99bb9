/*
 * Wraps a native pointer; ToInteger reads the 32-bit integer stored at that address.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.IOS.COM
{
    public class CFIndex
    {
        internal IntPtr theIndex;

        public CFIndex ()
        {

        }

        public CFIndex (IntPtr index)
        {
            theIndex = index;
        }

        public int ToInteger ()
        {
            return Marshal.ReadInt32 (theIndex);
        }

        /// <summary>
        /// Lets an IntPtr be passed wherever a CFIndex is expected.
        /// </summary>
        public static implicit operator CFIndex (IntPtr index)
        {
            return new CFIndex (index);
        }
    }

}
