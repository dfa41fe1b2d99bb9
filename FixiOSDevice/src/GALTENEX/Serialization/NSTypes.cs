/*
 * Declares the value kinds a property list can hold and its two encodings, XML and binary, with
 * Unknown as the zero default.
 */
using System;

namespace GALTENEX.Serialization
{
    public enum NSDataType
    {
        Unknown = 0,
        Null = 1,
        Boolean = 2,
        Integer = 3,
        Real = 4,
        Date = 5,
        String = 6,
        Data = 7,
        Dict = 8,
        Array = 9
    }

    public enum NSPropertyListFormat
    {
        Unknown = 0,
        XML = 1,
        Binary = 2
    }
}
