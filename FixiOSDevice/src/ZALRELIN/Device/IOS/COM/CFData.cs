/*
 * Wraps a Core Foundation data object: made from a byte array, or around a handle, and copied
 * back out with ToByteArray.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.IOS.COM
{
    public class CFData : CFType
    {
        public CFData(IntPtr handle) : base(handle) { }

        public CFData(byte[] data) : base(CFLibrary.CFDataCreate(IntPtr.Zero, data, data.Length)) { }

        public byte[] ToByteArray()
        {
            byte[] buffer = new byte[CFLibrary.CFDataGetLength(typeRef)];
            Marshal.Copy(CFLibrary.CFDataGetBytePtr(typeRef), buffer, 0, buffer.Length);
            return buffer;
        }
    }
}
