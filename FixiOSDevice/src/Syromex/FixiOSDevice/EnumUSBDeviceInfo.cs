/*
 * Answers which phones are attached, from the connect and disconnect events IOSDeviceManager
 * raises: each attached phone is kept with its ECID, its UDID and its mode (deviceType
 * 0 = recovery, 1 = DFU, 2 = restore, 3 = normal, -1 = unknown).
 */
using System;
using System.Collections.Generic;

namespace Syromex.FixiOSDevice
{
    /// <summary>
    /// All state is one static list shared by every caller, and every read or write takes a lock on
    /// that list.
    /// </summary>
    public static class EnumUSBDeviceInfo
    {
        /// <summary>
        /// There is one record per attached phone. The ECID is stored as a 16-digit uppercase hex
        /// string, so lookups compare text.
        /// </summary>
        private class AttachedDevice
        {
            public string ECID;
            public string UniqueDeviceID;
            public int DeviceType;
        }

        private static List<AttachedDevice> devices = new List<AttachedDevice>();

        /// <summary>
        /// Each event first removes any record for the same phone and then adds the new one back
        /// only for a connect action. A mode change therefore replaces the old entry, and a
        /// disconnect simply removes it.
        /// </summary>
        internal static void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
        {
            AttachedDevice device = new AttachedDevice();
            // A normal device supplies both the ECID and the UDID. A device in an unusual mode
            // supplies only the ECID and leaves UniqueDeviceID null.
            if (e.Device != null)
            {
                device.ECID = e.Device.ECID.ToString("X").PadLeft(16, '0');
                device.UniqueDeviceID = e.Device.UniqueDeviceID;
            }
            else if (e.Undevice != null)
            {
                device.ECID = e.Undevice.ECID.ToString("X").PadLeft(16, '0');
            }
            // Disconnect actions match no case, so attached stays false and the record, still at
            // type 0, is never stored.
            bool attached = false;
            switch (e.ConnectionAction)
            {
                case DeviceConnectAction.RecoveryConnection:
                    attached = true;
                    device.DeviceType = 0;
                    break;
                case DeviceConnectAction.DFUConnection:
                    attached = true;
                    device.DeviceType = 1;
                    break;
                case DeviceConnectAction.RestoreConnection:
                    attached = true;
                    device.DeviceType = 2;
                    break;
                case DeviceConnectAction.Connection:
                case DeviceConnectAction.MuxConnection:
                    attached = true;
                    device.DeviceType = 3;
                    break;
            }
            lock (devices)
            {
                // For example, a phone moving from recovery to DFU loses its type 0 record and
                // gains a type 1 record with the same ECID.
                devices.RemoveAll(d => Matches(d, device.ECID, device.UniqueDeviceID));
                if (attached)
                    devices.Add(device);
            }
        }

        private static bool Matches(AttachedDevice d, string ecid, string uniqueDeviceId)
        {
            // A given UDID is checked first. The ECID matches case-insensitively, but only if it
            // is not all zeros, so an event with neither identifier matches and removes nothing.
            return (!string.IsNullOrEmpty(uniqueDeviceId) && d.UniqueDeviceID == uniqueDeviceId)
                || (!string.IsNullOrEmpty(ecid) && ecid.TrimStart('0') != "" && string.Compare(d.ECID, ecid, true) == 0);
        }

        /// <summary>
        /// Returns true and writes deviceType for the first record that matches either identifier.
        /// If nothing matches, deviceType is left unchanged.
        /// </summary>
        public static bool GetAppleDeviceByEnumUSB(string ecid, string uniqueDeviceId, ref int deviceType)
        {
            lock (devices)
            {
                AttachedDevice device = devices.Find(d => Matches(d, ecid, uniqueDeviceId));
                if (device == null)
                    return false;
                deviceType = device.DeviceType;
                return true;
            }
        }

        /// <summary>
        /// Counts the stored records, whatever their mode.
        /// </summary>
        public static int GetAppleDeviceCountByEnumUSB()
        {
            lock (devices)
            {
                return devices.Count;
            }
        }
    }
}
