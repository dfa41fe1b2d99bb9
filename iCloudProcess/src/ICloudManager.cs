/*
 * Holds the cloud engine for the process: sign-in, backup listing and decryption are set going
 * through it, and GetDeviceAndBackupInfos gathers the devices and, in the same order, each
 * device's backup list from the engine. Disposing releases the engine.
 */
using System.Collections.Generic;

namespace DrFone.iCloudProcess
{
    public class ICloudManager : DisposableObject
    {
        /// <summary>
        /// One shared instance for the whole process; the engine behind it is made on first use.
        /// </summary>
        public static readonly ICloudManager Instance = new ICloudManager();

        private ICloudEngine engine;
        /// <summary>
        /// Both lists start empty and are replaced, not filled, by GetDeviceAndBackupInfos, so a
        /// list handed out earlier keeps its old contents.
        /// </summary>
        private List<ICloudBackupDeviceInfo> deviceInfos = new List<ICloudBackupDeviceInfo>();
        private List<List<DeviceBackupInfo>> deviceBackupInfos = new List<List<DeviceBackupInfo>>();

        public List<ICloudBackupDeviceInfo> DeviceInfos
        {
            get { return deviceInfos; }
        }

        /// <summary>每台设备一个备份列表，与 DeviceInfos 同序</summary>
        public List<List<DeviceBackupInfo>> DeviceBackupInfos
        {
            get { return deviceBackupInfos; }
        }

        /// <summary>
        /// Builds the engine lazily; after Dispose clears the field, the next use builds a new one.
        /// </summary>
        private ICloudEngine Engine
        {
            get
            {
                if (engine == null)
                {
                    engine = new ICloudEngine();
                }
                return engine;
            }
        }

        public bool Login(string account, string password, ILoginDelegate loginDelegate)
        {
            return Engine.Login(account, password, loginDelegate);
        }

        public bool GetBackupInfo(IGetBackupInfoDelegate backupInfoDelegate)
        {
            return Engine.GetBackupInfo(backupInfoDelegate);
        }

        public bool DecryptionFils(string backupID, IDecryptionFilsDelegate decryptionDelegate)
        {
            return Engine.DecryptionFils(backupID, decryptionDelegate);
        }

        /// <summary>
        /// Asks the engine for each device's backups by udid, so entry i of DeviceBackupInfos
        /// belongs to device i; both fields are set only after every lookup has returned, so a
        /// throw midway leaves the old pair.
        /// </summary>
        public void GetDeviceAndBackupInfos()
        {
            List<ICloudBackupDeviceInfo> devices = Engine.GetDeviceInfos();
            List<List<DeviceBackupInfo>> backups = new List<List<DeviceBackupInfo>>();
            foreach (ICloudBackupDeviceInfo device in devices)
            {
                backups.Add(Engine.GetBackupInfos(device.udid));
            }
            deviceInfos = devices;
            deviceBackupInfos = backups;
        }

        /// <summary>
        /// Clearing the field makes a second Dispose do nothing; the cached lists are left as they
        /// are.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (engine != null)
            {
                engine.Dispose();
                engine = null;
            }
        }
    }
}
