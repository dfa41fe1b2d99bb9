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

        public CFIndex (IntPtr Index)
        {
            theIndex = Index;
        }

        public int ToInteger ()
        {
            return Marshal.ReadInt32 (theIndex);
        }

        public static implicit operator CFIndex (IntPtr Index)
        {
            return new CFIndex (Index);
        }
    }

}
