/*
 * Converts property-list bytes between XML and binary forms through CoreFoundation calls, after
 * the static constructor has called AppleMobileDeviceAPI.TryInit. Each method wraps the input in
 * CFData, parses it, re-serializes it in the target format and releases the parsed object. On a
 * null parse or serialization result, each returns false with a null output buffer.
 */
using System;
using GALTENEX.Serialization;
using System.Security.Cryptography;

namespace ZALRELIN.Device.IOS.COM
{
    internal class PListHelper
    {
        static PListHelper()
        {
            AppleMobileDeviceAPI.TryInit();
        }  

        public static bool Plist2XML(byte[] plistBuffer, out byte[] xmlBuffer)
        {
            using (var plistRef = new CFData(plistBuffer))
            {
                CFPropertyListFormat format;
                // The parser accepts either input format, so XML passed here comes back as XML.
                IntPtr cfptr = CFLibrary.CFPropertyListCreateWithData(IntPtr.Zero, plistRef.typeRef, 0, out format, IntPtr.Zero);
                if (cfptr != IntPtr.Zero)
                {
                    IntPtr cfptrXML = CFLibrary.CFPropertyListCreateData(IntPtr.Zero, cfptr, CFPropertyListFormat.XMLFormat, 0, IntPtr.Zero);
                    // The parsed object is released right after serializing; the serialized data
                    // goes to a CFData wrapper disposed by the using block below.
                    CFLibrary.CFRelease(cfptr);
                    if (cfptrXML != IntPtr.Zero)
                    {
                        try
                        {
                            using (var pref = new CFData(cfptrXML))
                            {
                                xmlBuffer = pref.ToByteArray();
                                return true;
                            }
                        }
                        catch (Exception)
                        {
                            // A failed copy returns false with a null buffer instead of throwing.
                            xmlBuffer = null;
                            return false;
                        }
                    }
                }
                xmlBuffer = null;
                return false;
            }
        }

        public static bool XML2Plist(byte[] xmlBuffer, out byte[] plistBuffer)
        {
            using (var xmlRef = new CFData(xmlBuffer))
            {
                CFPropertyListFormat format;
                IntPtr cfptr = CFLibrary.CFPropertyListCreateWithData(IntPtr.Zero, xmlRef.typeRef, 0, out format, IntPtr.Zero);
                if (cfptr != IntPtr.Zero)
                {
                    IntPtr cfptrPlist = CFLibrary.CFPropertyListCreateData(IntPtr.Zero, cfptr, CFPropertyListFormat.BinaryFormat, 0, IntPtr.Zero);
                    CFLibrary.CFRelease(cfptr);
                    if (cfptrPlist != IntPtr.Zero)
                    {
                        // Unlike Plist2XML, an exception while copying the binary data reaches the
                        // caller.
                        using (var pref = new CFData(cfptrPlist))
                        {
                            plistBuffer = pref.ToByteArray();
                            return true;
                        }
                    }
                }
                plistBuffer = null;
                return false;
            }
        }
    }
}
