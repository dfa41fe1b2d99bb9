/*
 * Declares the Core Foundation string encoding, the property list formats and the value kinds this
 * code wraps. The encoding and format values match Core Foundation's own constants, so they can be
 * passed to native calls unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZALRELIN.Device.IOS.COM
{
    public enum CFStringEncoding
    {
        UTF8 = 0x08000100
    }

    public enum CFPropertyListFormat
    {
        OpenStepFormat = 1,
        XMLFormat = 100,
        BinaryFormat = 200
    }

    public enum CFTypes
    {
        CFArray = 0,
        CFBoolean = 1,
        CFData = 2,
        CFNumber = 3,
        CFDictionary = 4,
        CFString = 5
    }
}
