/*
 * P/Invoke declarations of the Core Foundation calls that the CF wrappers, PListHelper and
 * AppleMobileDeviceAPI use. Natively CFIndex, CFOptionFlags and CFPropertyListFormat are 64-bit,
 * so the calls that take them go through small wrappers.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.IOS.COM
{
    public static class CFLibrary
    {
        private const string CoreFoundation = "CoreFoundation.dll";

        /// <summary>
        /// Both are read once, when the class is first touched; if the library or the symbol is not
        /// found, the field holds IntPtr.Zero.
        /// </summary>
        public static readonly IntPtr kCFBooleanTrue = ReadConstant("kCFBooleanTrue");
        public static readonly IntPtr kCFBooleanFalse = ReadConstant("kCFBooleanFalse");

        [DllImport(CoreFoundation, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CFRelease(IntPtr cf);

        [DllImport(CoreFoundation, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CFGetTypeID(IntPtr cf);

        [DllImport(CoreFoundation, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CFDataCreate(IntPtr allocator, byte[] bytes, long length);

        [DllImport(CoreFoundation, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CFDataGetLength(IntPtr data);

        /// <summary>
        /// The pointer refers to the data object's own bytes and is valid only while that object is
        /// alive, so copy the bytes out before CFRelease.
        /// </summary>
        [DllImport(CoreFoundation, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CFDataGetBytePtr(IntPtr data);

        [DllImport(CoreFoundation, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CFDataGetBytes(IntPtr data, CFRange range, IntPtr buffer);

        [DllImport(CoreFoundation, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CFPropertyListCreateXMLData(IntPtr allocator, IntPtr propertyList);

        /// <summary>
        /// Bound under a private name so that the public method with the native name can take an
        /// int and the enum, while the native call gets 64-bit values.
        /// </summary>
        [DllImport(CoreFoundation, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFPropertyListCreateWithData")]
        private static extern IntPtr PropertyListCreateWithData(IntPtr allocator, IntPtr data, long options, out long format, IntPtr error);

        [DllImport(CoreFoundation, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFPropertyListCreateData")]
        private static extern IntPtr PropertyListCreateData(IntPtr allocator, IntPtr propertyList, long format, long options, IntPtr error);

        /// <summary>
        /// options is widened to long, and the 64-bit format written back is cast to the enum, so a
        /// value the enum does not name passes through as a number; passing IntPtr.Zero for error
        /// asks for no error object.
        /// </summary>
        public static IntPtr CFPropertyListCreateWithData(IntPtr allocator, IntPtr data, int options, out CFPropertyListFormat format, IntPtr error)
        {
            long nativeFormat;
            IntPtr result = PropertyListCreateWithData(allocator, data, options, out nativeFormat, error);
            format = (CFPropertyListFormat)nativeFormat;
            return result;
        }

        public static IntPtr CFPropertyListCreateData(IntPtr allocator, IntPtr propertyList, CFPropertyListFormat format, int options, IntPtr error)
        {
            return PropertyListCreateData(allocator, propertyList, (long)format, options, error);
        }

        /// <summary>
        /// These bind to glibc's loader library, so reading the constants needs a system that
        /// provides libdl.so.2.
        /// </summary>
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlsym(IntPtr handle, string symbol);

        // kCFBooleanTrue/False are exported data, not functions: read them from the library that
        // Mono loads for CoreFoundation.dll (libCoreFoundation.so beside the program).
        private static IntPtr ReadConstant(string name)
        {
            string dir = Path.GetDirectoryName(typeof(CFLibrary).Assembly.Location);
            // Flag 2 is RTLD_NOW: every symbol of the library is resolved when it is opened.
            IntPtr lib = dlopen(Path.Combine(dir, "libCoreFoundation.so"), 2);
            IntPtr symbol = lib == IntPtr.Zero ? IntPtr.Zero : dlsym(lib, name);
            // dlsym gives the address of the exported variable, and that variable holds the
            // boolean object's reference, so ReadIntPtr reads through it once; a failed open or
            // lookup yields IntPtr.Zero.
            return symbol == IntPtr.Zero ? IntPtr.Zero : Marshal.ReadIntPtr(symbol);
        }
    }
}
