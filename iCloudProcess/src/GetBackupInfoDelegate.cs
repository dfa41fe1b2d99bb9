/*
 * Reports the outcome of fetching cloud backup information to the main application over the named
 * pipe. On success it asks ICloudManager for device and backup details, copies them into the
 * pipe's transfer types, wraps them in a ResponeiCloudDataPackage inside a DataPackage and sends
 * it. Failures and network errors send an error code or HTTP details in the same two-layer
 * envelope. The begin and progress callbacks do nothing, and every method returns 0.
 */
using System.Collections.Generic;
using DrFone.DrFonePipe;
using System.Diagnostics;

namespace DrFone.iCloudProcess
{
    class GetBackupInfoDelegate : IGetBackupInfoDelegate
    {
        public int BeginGetICloudInfo()
        {
            return 0;
        }

        public int GetICloudInfoSuccess()
        {
            // When called off the UI thread, the method re-queues itself on Program.MainPage's
            // thread and returns 0 at once, so the gathering and sending happen later on the UI
            // thread; the other methods here send from whatever thread calls them.
            if (Program.MainPage.InvokeRequired)
            {
                Program.MainPage.BeginInvoke(new BeginInvokeDelegate(GetICloudInfoSuccess));
                return 0;
            }
            Trace.WriteLine("GetICloudInfoSuccess");
            // Runs before DeviceInfos and DeviceBackupInfos are read below, so the copies are
            // taken after ICloudManager has gathered them.
            ICloudManager.Instance.GetDeviceAndBackupInfos();
            // Each device entry is copied field by field into an ICloud_BackupDeviceInfo, keeping
            // the manager's order.
            List<ICloud_BackupDeviceInfo> deviceInfos = new List<ICloud_BackupDeviceInfo>();
            foreach (ICloudBackupDeviceInfo device in ICloudManager.Instance.DeviceInfos)
            {
                ICloud_BackupDeviceInfo deviceInfo = new ICloud_BackupDeviceInfo();
                deviceInfo.backupCnt = device.backupCnt;
                deviceInfo.deviceColor = device.deviceColor;
                deviceInfo.deviceType = device.deviceType;
                deviceInfo.lastBackupTime = device.lastBackupTime;
                deviceInfo.totalSize = device.totalSize;
                deviceInfo.udid = device.udid;
                deviceInfos.Add(deviceInfo);
            }
            // The nesting is kept: if DeviceBackupInfos holds two lists with 3 and 1 backups,
            // infoList holds two lists with 3 and 1 Device_BackupInfo entries in the same order.
            List<List<Device_BackupInfo>> infoList = new List<List<Device_BackupInfo>>();
            foreach (List<DeviceBackupInfo > deviceBackups in ICloudManager.Instance.DeviceBackupInfos)
            {
                List<Device_BackupInfo> backups = new List<Device_BackupInfo>();
                foreach (DeviceBackupInfo backup in deviceBackups)
                {
                    Device_BackupInfo info  = new Device_BackupInfo();

                    info.backupComplete = backup.backupComplete;
                    info.backupID = backup.backupID;
                    info.backupSize = backup.backupSize;
                    info.backupTime = backup.backupTime;
                    info.deviceName = backup.deviceName;
                    info.systemVersion = backup.systemVersion;
                    backups.Add(info);
                }
                infoList.Add(backups);
            }

            GetICloudInfoSuccess getiCloudInfoSuccess = new GetICloudInfoSuccess(deviceInfos, infoList);

            ResponeiCloudDataPackage dataPackage = new ResponeiCloudDataPackage();
            dataPackage.DataType = ResponeiCloudDataType.R_GetICloudInfoSuccess;
            dataPackage.Data = getiCloudInfoSuccess;

            // The outer tag marks the message as a cloud package; the inner DataType names which
            // result it carries.
            DataPackage sendingPackage = new DataPackage();
            sendingPackage.DataType = PipeDataType.ICloudDataPackage;
            sendingPackage.Data = dataPackage;
            NamedPipeApi.SendDataPackpage(sendingPackage, false);
            return 0;
        }

        public int GetICloudInfoProgress(uint nProgress)
        {
            return 0;
        }

        public int GetICloudInfoFailure(uint errorCode)
        {
            Trace.WriteLine("GetICloudInfoFailure");
            // The error code travels in a VerifyFailure object, the same carrier used for login
            // and decryption failures.
            VerifyFailure verifyFail = new VerifyFailure();
            verifyFail.ErrorCode = errorCode;

            ResponeiCloudDataPackage dataPackage = new ResponeiCloudDataPackage();
            dataPackage.DataType = ResponeiCloudDataType.R_GetICloudInfoFailure;
            dataPackage.Data = verifyFail;
            DataPackage sendingPackage = new DataPackage();
            sendingPackage.DataType = PipeDataType.ICloudDataPackage;
            sendingPackage.Data = dataPackage;
            NamedPipeApi.SendDataPackpage(sendingPackage, false);
            return 0;
        }

        public int NetworkError(uint httpRespondCode, uint connectErrorCode, string detailString)
        {
            Trace.WriteLine("NetworkError");
            NetworkError networkError = new NetworkError();
            networkError.HttpRespondCode  = httpRespondCode;
            networkError.ConnectErrorCode = connectErrorCode;
            networkError.DetailString = detailString;
            ResponeiCloudDataPackage dataPackage = new ResponeiCloudDataPackage();
            dataPackage.DataType = ResponeiCloudDataType.R_networkError;
            dataPackage.Data = networkError;

            DataPackage sendingPackage = new DataPackage();
            sendingPackage.DataType = PipeDataType.ICloudDataPackage;
            sendingPackage.Data = dataPackage;
            NamedPipeApi.SendDataPackpage(sendingPackage, false);
            return 0;
        }
    }

}
