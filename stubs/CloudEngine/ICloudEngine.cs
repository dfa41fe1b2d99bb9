/*
 * Stand-in for the cloud engine that the cloud process drives (the sign-in, backup and decryption
 * library) and for the cloud service behind it. The service is a local data file named by the
 * ICLOUD_DATA environment variable (see icloud-data.txt), read again on every request: a missing
 * file is an unreachable service, "Service=<HTTP code>" at its top a failing one. Results go to
 * the delegates handed in, on the caller's thread. Its types are in the global namespace, where
 * the cloud process's files find them without a using.
 */
using System;
using System.Collections.Generic;
using System.IO;

public interface ILoginDelegate
{
    int LoginSuccessful();
    int VerifyFailure(uint errorCode);
    int NetworkError(uint httpRespondCode, uint connectErrorCode, string detailString);
}

public interface IGetBackupInfoDelegate
{
    int BeginGetICloudInfo();
    int GetICloudInfoSuccess();
    int GetICloudInfoProgress(uint nProgress);
    int GetICloudInfoFailure(uint errorCode);
    int NetworkError(uint httpRespondCode, uint connectErrorCode, string detailString);
}

public interface IDecryptionFilsDelegate
{
    int BeginDecryptionFils();
    int DecryptionFilsSuccessful();
    int DecryptionFilsFailure(uint errorCode);
    void DecryptionProgress(uint nProgress);
}

public class ICloudBackupDeviceInfo
{
    public int backupCnt;
    public string deviceColor;
    public string deviceType;
    public string lastBackupTime = "";
    public ulong totalSize;
    public string udid;
}

public class DeviceBackupInfo
{
    public bool backupComplete;
    public string backupID;
    public ulong backupSize;
    public string backupTime;
    public string deviceName;
    public string systemVersion;
}

public class ICloudEngine : IDisposable
{
    public const uint ErrorWrongPassword = 1;
    public const uint ErrorNoAccount = 2;
    public const uint ErrorNotSignedIn = 3;
    public const uint ErrorNoBackup = 4;
    public const uint ErrorBackupIncomplete = 5;
    public const uint ErrorConnect = 7;

    private string account;
    private List<ICloudBackupDeviceInfo> devices = new List<ICloudBackupDeviceInfo>();
    private Dictionary<string, List<DeviceBackupInfo>> backups = new Dictionary<string, List<DeviceBackupInfo>>();

    public bool Login(string user, string password, ILoginDelegate callback)
    {
        Dispose();
        uint http, connect;
        string detail;
        List<string[]> lines = Request(user, out http, out connect, out detail);
        if (lines == null)
        {
            callback.NetworkError(http, connect, detail);
            return false;
        }
        string right = null;
        foreach (string[] kv in lines)
        {
            if (kv[0] == "Password")
            {
                right = kv[1];
            }
        }
        // Here signing in is a plain-text comparison with the Password line of the account's
        // section; a missing section and a section without that line both give ErrorNoAccount.
        if (right == null || right != password)
        {
            callback.VerifyFailure(right == null ? ErrorNoAccount : ErrorWrongPassword);
            return false;
        }
        account = user;
        callback.LoginSuccessful();
        return true;
    }

    /// <summary>取回已登录账户的设备和备份；设备按文件中的顺序，备份数、总大小、最近备份时间由备份行算出</summary>
    public bool GetBackupInfo(IGetBackupInfoDelegate callback)
    {
        callback.BeginGetICloudInfo();
        if (account == null)
        {
            callback.GetICloudInfoFailure(ErrorNotSignedIn);
            return false;
        }
        uint http, connect;
        string detail;
        List<string[]> lines = Request(account, out http, out connect, out detail);
        if (lines == null)
        {
            callback.NetworkError(http, connect, detail);
            return false;
        }
        devices.Clear();
        backups.Clear();
        foreach (string[] kv in lines)
        {
            string[] f = kv[1].Split('|');
            if (kv[0] == "Device")
            {
                ICloudBackupDeviceInfo device = new ICloudBackupDeviceInfo();
                device.udid = f[0];
                device.deviceType = f[1];
                device.deviceColor = f[2];
                devices.Add(device);
                backups[device.udid] = new List<DeviceBackupInfo>();
            }
            else if (kv[0] == "Backup")
            {
                DeviceBackupInfo backup = new DeviceBackupInfo();
                backup.backupID = f[1];
                backup.deviceName = f[2];
                backup.systemVersion = f[3];
                backup.backupTime = f[4];
                backup.backupSize = ulong.Parse(f[5]);
                backup.backupComplete = f[6] == "1";
                backups[f[0]].Add(backup);
                ICloudBackupDeviceInfo device = devices.Find(d => d.udid == f[0]);
                device.backupCnt++;
                device.totalSize += backup.backupSize;
                if (string.CompareOrdinal(backup.backupTime, device.lastBackupTime) > 0)
                {
                    device.lastBackupTime = backup.backupTime;
                }
            }
        }
        callback.GetICloudInfoProgress(100);
        callback.GetICloudInfoSuccess();
        return true;
    }

    public List<ICloudBackupDeviceInfo> GetDeviceInfos()
    {
        return new List<ICloudBackupDeviceInfo>(devices);
    }

    public List<DeviceBackupInfo> GetBackupInfos(string udid)
    {
        return new List<DeviceBackupInfo>(backups[udid]);
    }

    /// <summary>解密一份已列出的备份的文件：先报开始，完整的备份报成功，否则报失败和错误码</summary>
    public bool DecryptionFils(string backupID, IDecryptionFilsDelegate callback)
    {
        callback.BeginDecryptionFils();
        DeviceBackupInfo found = null;
        foreach (List<DeviceBackupInfo> list in backups.Values)
        {
            found = list.Find(b => b.backupID == backupID) ?? found;
        }
        uint error = account == null ? ErrorNotSignedIn
            : found == null ? ErrorNoBackup
            : !found.backupComplete ? ErrorBackupIncomplete : 0;
        if (error != 0)
        {
            callback.DecryptionFilsFailure(error);
            return false;
        }
        // Unlike the engine this stub stands for, no file is decrypted or written: success only
        // means the backup was listed and is complete, and progress jumps straight to 100.
        callback.DecryptionProgress(100);
        callback.DecryptionFilsSuccessful();
        return true;
    }

    /// <summary>登出，丢掉取回的数据</summary>
    public void Dispose()
    {
        account = null;
        devices.Clear();
        backups.Clear();
    }

    // 向“服务”（数据文件）要一个账户的 Key=Value 行；账户不存在时为空表，服务连不上或出错时为 null
    private static List<string[]> Request(string user, out uint http, out uint connect, out string detail)
    {
        http = 0;
        connect = 0;
        detail = null;
        string path = Environment.GetEnvironmentVariable("ICLOUD_DATA");
        if (path == null || !File.Exists(path))
        {
            connect = ErrorConnect;
            detail = "cannot connect to the service: " + path;
            return null;
        }
        List<string[]> lines = new List<string[]>();
        string section = "";
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }
            if (line[0] == '[')
            {
                section = line.Trim('[', ']');
                continue;
            }
            string[] kv = line.Split(new char[] { '=' }, 2);
            if (section == "" && kv[0] == "Service" && kv[1] != "200")
            {
                http = uint.Parse(kv[1]);
                detail = "the service answered HTTP " + kv[1];
                return null;
            }
            if (section == user)
            {
                lines.Add(kv);
            }
        }
        return lines;
    }
}
