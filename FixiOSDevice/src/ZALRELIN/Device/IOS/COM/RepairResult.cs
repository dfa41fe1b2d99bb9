/*
 * Declares a summary of device storage, the result and status codes of a repair run, and the
 * delegates that report progress values, file checks and DFU entry.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32;
using Syromex.DrFoneBase.Utility;
using ZALRELIN.Device.IOS.COM;
using GALTENEX.Serialization;
using WUL;
using WUL.Ctrls;
using Syromex.FixiOSDevice.Propgress;
using System.Net.Sockets;

namespace ZALRELIN.Device.IOS.COM
{
    public struct AFCDeviceInfo
    {
        public string Model;
        public Int64 FileSystemTotalBytes;
        public Int64 FileSystemFreeBytes;
        public int FileSystemBlockSize;

    }
}

namespace Syromex.FixiOSDevice
{
    public enum RepairResult
    {
        Successful = 0,
        Cancel = 1,
        UnknownError = 2,
        TimeOut = 3,
        /// <summary>
        /// DeviceDisconnect is negative and StatusNOChanged lies far outside the other codes, so
        /// neither can be mistaken for an ordinary result.
        /// </summary>
        DeviceDisconnect = -10,
        StatusNOChanged = 99999
    }

    public enum RepairStatus
    {
        Running = 0,
        Pause = 1,
        Cancel = 2
    }

    public delegate void ProcesssBarValueHandle(int value);

    public delegate void ProcesssCodeHandle(bool match, string filePath);

    public delegate void ProgressEventHandle(object sender, ProgressEventArgs args);

    /// <summary>
    /// finish is optional and is false when a caller leaves it out.
    /// </summary>
    public delegate void StartSetEnterDFUHandle(bool finish = false);
}
