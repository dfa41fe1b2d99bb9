/*
 * Wraps a Core Foundation boolean around a CFType handle. The bool constructor passes the shared
 * true or false constant from CFLibrary instead of making a new value.
 */
using System;

namespace ZALRELIN.Device.IOS.COM
{
    public class CFBoolean : CFType
    {
        public CFBoolean() { }

        public CFBoolean(bool value) : base(value ? CFLibrary.kCFBooleanTrue : CFLibrary.kCFBooleanFalse) { }

        public CFBoolean(IntPtr handle) : base(handle) { }
    }
}
