/*
 * Base of the Core Foundation wrappers: holds one CF reference in typeRef and releases it once on
 * Dispose. Type lists the ids that CFLibrary.CFGetTypeID returns (the values of CFTypes).
 */
using System;

namespace ZALRELIN.Device.IOS.COM
{
    public class CFType : IDisposable
    {
        public enum Type
        {
            Array = 0,
            Boolean = 1,
            Data = 2,
            Number = 3,
            Dictionary = 4,
            String = 5
        }

        internal IntPtr typeRef;

        public CFType() { }

        public CFType(IntPtr handle)
        {
            typeRef = handle;
        }

        public void Dispose()
        {
            if (typeRef != IntPtr.Zero)
            {
                CFLibrary.CFRelease(typeRef);
                typeRef = IntPtr.Zero;
            }
        }
    }
}
