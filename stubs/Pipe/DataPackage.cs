/*
 * Stand-in for the outside pipe library (DrFone.DrFonePipe): the packages and payloads that the
 * cloud process sends to the parent application. Two layers: DataPackage (which kind of message)
 * holds a ResponeiCloudDataPackage (which result) whose Data is the payload, or null.
 */
using System;
using System.Collections.Generic;

namespace DrFone.DrFonePipe
{
    public enum PipeDataType
    {
        ICloudDataPackage,
    }

    [Serializable]
    public class DataPackage
    {
        public PipeDataType DataType;
        public object Data;
    }

    public enum ResponeiCloudDataType
    {
        RDT_LoginSuccessful,
        R_VerifyFailure,
        R_networkError,
        R_GetICloudInfoSuccess,
        R_GetICloudInfoFailure,
        RDT_BeginDecryptionFils,
        RDT_DecryptionFilsSuccessful,
        RDT_DecryptionFilsFailure,
    }

    [Serializable]
    public class ResponeiCloudDataPackage
    {
        public ResponeiCloudDataType DataType;
        public object Data;
    }

    /// <summary>登录、获取备份信息、解密失败时的错误码</summary>
    [Serializable]
    public class VerifyFailure
    {
        public uint ErrorCode;
    }

    [Serializable]
    public class NetworkError
    {
        public uint HttpRespondCode;
        public uint ConnectErrorCode;
        public string DetailString;
    }

    /// <summary>一台设备的云备份概况</summary>
    [Serializable]
    public class ICloud_BackupDeviceInfo
    {
        public int backupCnt;
        public string deviceColor;
        public string deviceType;
        public string lastBackupTime;
        public ulong totalSize;
        public string udid;
    }

    /// <summary>一份备份</summary>
    [Serializable]
    public class Device_BackupInfo
    {
        public bool backupComplete;
        public string backupID;
        public ulong backupSize;
        public string backupTime;
        public string deviceName;
        public string systemVersion;
    }

    /// <summary>设备列表，以及与之同序的每台设备的备份列表</summary>
    [Serializable]
    public class GetICloudInfoSuccess
    {
        public List<ICloud_BackupDeviceInfo> DeviceInfos;
        public List<List<Device_BackupInfo>> BackupInfos;

        public GetICloudInfoSuccess(List<ICloud_BackupDeviceInfo> deviceInfos, List<List<Device_BackupInfo>> backupInfos)
        {
            DeviceInfos = deviceInfos;
            BackupInfos = backupInfos;
        }
    }
}
