/*
 * The devices IOSDeviceManager reports: IOSDevice is a normally connected phone whose values are
 * read once through its lockdown connection; UnNormalDeviceInfo is a phone in DFU, recovery or
 * restore mode; DeviceConnectEventArgs carries either with the action that happened.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using ZALRELIN.Device.IOS.COM;
using GALTENEX.Serialization;

namespace Syromex.FixiOSDevice
{
    /// <summary>
    /// Reads eight lockdown values and a jailbreak flag from a device handle once, in the
    /// constructor, and afterwards serves them from memory through read-only properties. A failure
    /// anywhere in the constructor is only traced, so an instance can hold some or none of its
    /// values, and its properties then return null, 0 or false instead of throwing.
    /// UnNormalDeviceInfo is a plain bag of fields, and DeviceConnectEventArgs pairs one of the two
    /// device kinds with a connect action.
    /// </summary>
    public class IOSDevice
    {
        /// <summary>
        /// Maps each key to its decoded property-list object. A key whose string came back null or
        /// empty maps to null, and a key never reached because the constructor threw is absent;
        /// GetString treats both the same way.
        /// </summary>
        private Dictionary<string, object> values = new Dictionary<string, object>();
        private bool jailbreaked;

        public IOSDevice(IntPtr devicePtr)
        {
            try
            {
                // The connection and the session must both be open before the reads below, and
                // they are closed again in reverse order once the reads and the afc2 probe are
                // done.
                AppleMobileDeviceAPI.AMDeviceConnect(devicePtr);
                AppleMobileDeviceAPI.AMDeviceStartSession(devicePtr);
                foreach (string key in new string[] { "UniqueDeviceID", "UniqueChipID", "ProductType", "DeviceName",
                    "ProductVersion", "BasebandVersion", "RegionInfo", "SerialNumber" })
                {
                    string xml = AppleMobileDeviceAPI.AMDeviceCopyStrValue(devicePtr, null, key);
                    // Each value arrives as property-list XML and is stored as its decoded content
                    // object, so GetString later turns numbers and strings alike into text.
                    values[key] = string.IsNullOrEmpty(xml) ? null : NSPropertyList.FromXml(xml).ContentObject;
                }
                // 越狱的设备才有 afc2 服务
                using (Service afc2 = new Service(devicePtr))
                {
                    // The Boolean that Create returns becomes Jailbreaked as it is. The Service is
                    // disposed right after, so the connection is only probed and never kept.
                    jailbreaked = afc2.Create("com.apple.afc2");
                }
                AppleMobileDeviceAPI.AMDeviceStopSession(devicePtr);
                AppleMobileDeviceAPI.AMDeviceDisconnect(devicePtr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("IOSDevice: " + ex.Message);
            }
        }

        private string GetString(string key)
        {
            object val;
            values.TryGetValue(key, out val);
            return val == null ? null : Convert.ToString(val, CultureInfo.InvariantCulture);
        }

        public string UniqueDeviceID { get { return GetString("UniqueDeviceID"); } }

        public long ECID
        {
            get
            {
                string ecid = GetString("UniqueChipID");
                if (string.IsNullOrEmpty(ecid))
                    return 0;
                // Both text forms are accepted: "0x1A" is read as hex and gives 26, while "26" is
                // read as an unsigned decimal and then cast to long.
                if (ecid.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    return long.Parse(ecid.Substring(2), NumberStyles.HexNumber);
                return (long)ulong.Parse(ecid, CultureInfo.InvariantCulture);
            }
        }

        public string ProductType { get { return GetString("ProductType"); } }

        /// <summary>
        /// 型号名（如 iPhone 7），取自支持设备目录，与非正常模式设备的 DeviceName 一致
        /// </summary>
        public string DeviceName
        {
            get
            {
                // The catalogue is searched on every read. The first entry whose ProductType
                // matches, ignoring case, supplies the display name; with no match the raw
                // ProductType, which may be null, is returned.
                foreach (DeviceTypeMap map in Configs.Instance.SupportDevice)
                {
                    if (string.Equals(map.ProductType, ProductType, StringComparison.OrdinalIgnoreCase))
                        return map.DisplayName;
                }
                return ProductType;
            }
        }

        /// <summary>
        /// 用户给设备起的名字，即锁定服务的 DeviceName
        /// </summary>
        public string UserName { get { return GetString("DeviceName"); } }

        public string ProductVersion { get { return GetString("ProductVersion"); } }

        public string BasebandVersion { get { return GetString("BasebandVersion"); } }

        public bool Jailbreaked { get { return jailbreaked; } }

        public string RegionInfo { get { return GetString("RegionInfo"); } }

        public string SerialNumber { get { return GetString("SerialNumber"); } }
    }

    public class UnNormalDeviceInfo
    {
        public bool HasRecovery;
        public long ECID;
        public uint ChipID;
        public uint ProductID;
        public uint BoardID;
        /// <summary>
        /// The three strings start empty rather than null, so readers can use them without a null
        /// check.
        /// </summary>
        public string SerialNumber = "";
        public string DeviceName = "";
        public string DeviceType = "";
    }

    public class DeviceConnectEventArgs : EventArgs
    {
        private IOSDevice device;
        private UnNormalDeviceInfo undevice;
        private DeviceConnectAction connectionAction;

        /// <summary>
        /// Each constructor sets only one of device and undevice, so one of Device and Undevice is
        /// always null.
        /// </summary>
        public DeviceConnectEventArgs(IOSDevice device, DeviceConnectAction action)
        {
            this.device = device;
            this.connectionAction = action;
        }

        public DeviceConnectEventArgs(UnNormalDeviceInfo undevice, DeviceConnectAction action)
        {
            this.undevice = undevice;
            this.connectionAction = action;
        }

        public IOSDevice Device { get { return device; } }

        public UnNormalDeviceInfo Undevice { get { return undevice; } }

        public DeviceConnectAction ConnectionAction { get { return connectionAction; } }
    }
}
