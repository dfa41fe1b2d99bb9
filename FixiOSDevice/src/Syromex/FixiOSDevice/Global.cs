/*
 * Shared static helpers for the repair tool, plus a SHA-1 file checker and a small result holder.
 * Folder paths are worked out on first use and created through SafeCreateDirectory, which swallows
 * failures. Some paths are cached: the common app-data folder and a hidden temp folder on the
 * fixed drive with the most free space. Device records go into an INI file under AppDataFolder,
 * keyed by product type and dot-less iOS version, so SetiPhoneInfo must write a section before
 * GetiPhoneInfo can return its firmware path. HashSHA hashes files on the thread pool and reports
 * the outcome through callbacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using Syromex.MobileGo.iOSMap;
using GALTENEX.Serialization;
using WUL.Ctrls;
using WUL.Core;

namespace Syromex.FixiOSDevice
{
    /// <summary>
    /// Only static members; the mutable static fields (MainForm, PrevUserControl, RepairTimes,
    /// DataCollectSelected, RepairDeviceID) are shared process-wide state that any caller can read
    /// or change.
    /// </summary>
    class Global
    {
        public static Form MainForm { get; set; }
        /// <summary>
        /// Placeholder returned by ReplaceStringValue for any missing device property.
        /// </summary>
        public const string DEVICE_UNKNOWN = "N/A";

        #region Customized Info
        public const string CONF_FILE_NAME = "conf.xml";

        /// <summary>
        /// Rebuilt on every get from the current CustomizeClient.PID and a fixed num value, so a
        /// changed PID shows up at once.
        /// </summary>
        public static string CoverageURL
        {
            get
            {
                string num = "37";
                string pid = CustomizeClient.PID;
                string url = string.Format("http://cbs.redirect.example/go.php?m=ck&pid={0}&num={1}", pid, num);
                return url;
            }
        }
        #endregion

        public const string GifConnectedProgress = @"Skin\Default\GIF\connected.gif";
        public const string GifConnectedPC = @"Skin\Default\GIF\connected_pc.gif";
        public const string GifConnectedDevice = @"Skin\Default\GIF\connected_device.gif";
        public const string CheckcoverageURL = @"https://checkcoverage.apple.com/";

        public static GUserControl PrevUserControl = null;

        /// <summary>
        /// Null and empty both map to DEVICE_UNKNOWN, so the result can be shown directly; any
        /// other string, even whitespace, passes through unchanged.
        /// </summary>
        public static string ReplaceStringValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return DEVICE_UNKNOWN;
            else
                return value;
        }

        #region Scale
        /// <summary>
        /// Zero means not measured yet; the ScaleX getter fills it once.
        /// </summary>
        private static double scaleX = 0.0f;

        public static double ScaleX
        {
            get
            {
                // Measures DPI through a throwaway form's Graphics: 144 DPI gives 1.5, 96 DPI
                // gives 1.0. The value is cached, so later reads create no form and never see a
                // DPI change.
                if (scaleX == 0)
                {
                    using (Form frm = new Form())
                    {
                        using (Graphics g = frm.CreateGraphics())
                        {
                            scaleX = g.DpiX / 96;
                        }
                    }
                }
                return scaleX;
            }
        }
        #endregion

        public static string AppPath
        {
            get
            {
                // The trailing backslash lets a file name be appended by plain concatenation.
                return Path.GetDirectoryName(Application.ExecutablePath) + "\\";
            }
        }

        /// <summary>
        /// Reports the operating system's bitness, not this process's; Path64BitReplace checks the
        /// process instead.
        /// </summary>
        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// 64位进程用 Program Files 下的64位目录，而不是 (x86) 目录
        /// </summary>
        public static string Path64BitReplace(string path)
        {
            if (string.IsNullOrEmpty(path) || !Environment.Is64BitProcess)
                return path;
            // In a 64-bit process, C:\Program Files (x86)\App becomes C:\Program Files\App. A
            // 32-bit process, or a null or empty path, gets its input back unchanged.
            return path.Replace(" (x86)", "");
        }

        /// <summary>
        /// Returns false on any OS newer than XP. On XP it returns true for models past the cut-off
        /// in each family and for any type outside the three families. deviceType must not be null,
        /// because ToLower is called on it.
        /// </summary>
        public static bool LimitXP(string deviceType)
        {
            if (OSUtils.OSVersion > OSVERSION.XP)
            {
                return false;
            }
            // 型号号码位数多的更新：先比长度，再比文字
            if (deviceType.ToLower().Contains("iphone"))
                return deviceType.Length > "iPhone5,1".Length || string.Compare(deviceType, "iPhone5,1", true) > 0;
            if (deviceType.ToLower().Contains("ipad"))
                return deviceType.Length > "iPad3,4".Length || string.Compare(deviceType, "iPad3,4", true) > 0;
            if (deviceType.ToLower().Contains("ipod"))
                return deviceType.Length > "iPod7,1".Length || string.Compare(deviceType, "iPod7,1", true) > 0;
            return true;
        }

        /// <summary>
        /// 过滤非法的XML字符，用空格替换
        /// </summary>
        public unsafe static void ReplaceInvalidateXmlCharToSpace(byte[] buffer)
        {
            // Pins the array and rewrites it in place through a raw pointer. Bytes 0x00–0x1F,
            // including tab, CR and LF, become spaces; bytes 0x20 and above, including parts of
            // multi-byte UTF-8 characters, are left alone.
            fixed (byte* bufferPtr = buffer)
            {
                for (int i = 0; i < buffer.Length; i++)
                {
                    //#x20    以下的都是控制码
                    if (bufferPtr[i] < 0x20)
                    {
                        bufferPtr[i] = 0x20;                        
                    }
                }
            }
        }

        #region Data Storage Directories
        private static string appDataFolder = null;
        public static string AppDataFolder
        {
            get
            {
                // Built once as CommonApplicationData\CompanyName\ plus a fixed subfolder, and
                // created if absent. Later reads return the cached string without checking that
                // the folder still exists.
                if (string.IsNullOrEmpty(appDataFolder))
                {
                    appDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    appDataFolder = Path.Combine(appDataFolder, Application.CompanyName);
                    appDataFolder = Path.Combine(appDataFolder, "DrFoneiOS");
                    SafeCreateDirectory(appDataFolder);
                }
                return appDataFolder;
            }
        }

        public static string AppLogFolder
        {
            get
            {
                // Created again on every read; SafeCreateDirectory does nothing when the folder
                // already exists.
                return SafeCreateDirectory(Path.Combine(AppDataFolder, @"log\SystemRecovery"));
            }
        }

        public static string FirmwarePackageFolder
        {
            get
            {
                // Starts at the Documents folder. If Path.Combine throws, Documents itself is
                // returned. Creation errors are swallowed inside SafeCreateDirectory, so the
                // subfolder path comes back even when it could not be made.
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                try
                {
                    folder = Path.Combine(folder, @"Syromex Dr.Fone for iOS\Firmware");
                    SafeCreateDirectory(folder);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("FirmwarePackageFolder: " + e.Message);
                }

                return folder;
            }
        }

		/// <summary>
		/// Returns its argument either way, so it can wrap a path expression. Every exception is
		/// swallowed, so callers cannot tell whether the folder exists. The hidden attribute is
		/// applied only to a folder this call creates, never to one that already existed.
		/// </summary>
		public static string SafeCreateDirectory(string result, bool hidden = false)
		{
			try
			{
				if (!Directory.Exists(result))
				{
					Directory.CreateDirectory(result);
					if (hidden)
					{
						File.SetAttributes(result, FileAttributes.Hidden);
					}
				}
			}
			catch
			{ }

			return result;
		}

        #endregion

        /// <summary>
        /// Measures with a temporary font in the control's family and size, regular or bold, and
        /// disposes it afterward. The width therefore reflects the chosen weight, not the control's
        /// own style.
        /// </summary>
        public static int GetControlTextWidth(GControl ctrl, bool bold = false)
        {
            Font font;
            if (bold)
                font = new System.Drawing.Font(ctrl.Font.FontFamily, ctrl.Font.Size, FontStyle.Bold);
            else
                font = new Font(ctrl.Font.FontFamily, ctrl.Font.Size);
            Size tsize = TextRenderer.MeasureText(ctrl.Text, font);
            font.Dispose();
            return tsize.Width;
        }

        public static string GetFileSizeStr(long fileSize)
        {
            // The en-US format keeps '.' as the decimal point whatever the user's culture, and
            // {0:F} gives two decimals. For example, 1536 becomes 1536/1024.000 = "1.50 KB" and 5
            // becomes "5.00 B", while 0 is special-cased to "0 B" without decimals. Negative sizes
            // fall through to the bytes branch.
            CultureInfo fmt = new CultureInfo("en-US");
            NumberFormatInfo info = fmt.NumberFormat;
            if (fileSize == 0)
                return "0 " + WUL.Localization.ML.GetText("INF_B", "B");
            else if (fileSize >= 1024.000 * 1024.000 * 1024.000 * 1024.000)//TB
                return string.Format(info, "{0:F} {1}", (fileSize / (1024.000 * 1024.000 * 1024.000 * 1024.000)), WUL.Localization.ML.GetText("INF_TB", "TB"));
            else if (fileSize >= 1024.000 * 1024.000 * 1024.000)//GB
                return string.Format(info, "{0:F} {1}", (fileSize / (1024.000 * 1024.000 * 1024.000)), WUL.Localization.ML.GetText("INF_GB", "GB"));
            else if (fileSize >= 1024.000 * 1024.000)//MB
                return string.Format(info, "{0:F} {1}", (fileSize / (1024.000 * 1024.000)), WUL.Localization.ML.GetText("INF_MB", "MB"));
            else if (fileSize >= 1024)//KB
                return string.Format(info, "{0:F} {1}", (fileSize / 1024.000), WUL.Localization.ML.GetText("INF_KB", "KB"));
            else
                return string.Format(info, "{0:F} {1}", fileSize, WUL.Localization.ML.GetText("INF_B", "B"));
        }

        public static string GetCurLang()
        {
            // Rebuilds the same folder path as AppDataFolder but neither caches it nor creates it.
            // The System/DefaultLanguage entry is read with ENG passed as the fallback.
            string appDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            appDataFolder = System.IO.Path.Combine(appDataFolder, Application.CompanyName);
            appDataFolder = System.IO.Path.Combine(appDataFolder, "DrFoneiOS");

            string configFile = Path.Combine(appDataFolder, "DrFoneiOS.ini");

            IniFile initFile = new IniFile(configFile);

            return initFile.IniReadValue("System", "DefaultLanguage", "ENG");                   
        }

        public static bool CheckURLEmpty()
        {
            return string.IsNullOrEmpty(CustomizeClient.OrderPage);
        }

        public static void AgentURL()
        {
            // Opens the agent URL only when the customization string is non-empty; otherwise it
            // does nothing.
            string url = CustomizeClient.StringInfo("DrfoneiosFixiosAgentURL");
            if (!string.IsNullOrEmpty(url))
            {
                CustomizeClient.OpenUrl(url, false);
            }
        }

        /// <summary>
        /// The section name is the product type plus the iOS version with its dots removed, so
        /// iPhone9,1 on 12.4.1 uses section iPhone9,1_1241. The ECID is stored as upper-case hex
        /// padded to 16 digits, the same form GetiPhoneInfo builds for its exact string compare.
        /// </summary>
        public static void SetiPhoneInfo(RepairDeviceInfo repairDeviceInfo)
        {
            string configFile = Path.Combine(AppDataFolder, "deviceinfo.ini");

            IniFile initFile = new IniFile(configFile);

            string version = repairDeviceInfo.IOSVersion.Replace(".", "");
            string sectionName = repairDeviceInfo.ProductType + "_" + version;

            initFile.IniWriteValue(sectionName, "shacode", repairDeviceInfo.SHACode);
            initFile.IniWriteValue(sectionName, "ipswPath", repairDeviceInfo.FirmwarePath);
            string ecid = repairDeviceInfo.ECID.ToString("X").PadLeft(16, '0');
            initFile.IniWriteValue(sectionName, "ecid", ecid);
        }

        /// <summary>
        /// FirmwarePath is cleared first, so a miss leaves it null. It is set from the INI only
        /// when both the stored SHA code and the padded ECID equal the device's, case-sensitively.
        /// A missing section reads back empty strings, which never equal the 16-digit ECID, so an
        /// unrecorded device returns false.
        /// </summary>
        public static bool GetiPhoneInfo(ref RepairDeviceInfo repairDeviceInfo)
        {
            string configFile = Path.Combine(AppDataFolder, "deviceinfo.ini");

            IniFile initFile = new IniFile(configFile);

            repairDeviceInfo.FirmwarePath = null;
            string version = repairDeviceInfo.IOSVersion.Replace(".", "");
            string sectionName = repairDeviceInfo.ProductType + "_" + version;

            string shacode = initFile.IniReadValue(sectionName, "shacode", "");
            string ipswPath = initFile.IniReadValue(sectionName, "ipswPath", "");
            string xmlecid = initFile.IniReadValue(sectionName, "ecid", "");
            string ecid = repairDeviceInfo.ECID.ToString("X").PadLeft(16, '0');
            if (repairDeviceInfo.SHACode == shacode && xmlecid == ecid)
            {
                repairDeviceInfo.FirmwarePath = ipswPath;
                return true;
            }

            return false;
        }

        #region tempPath
        /// <summary>
        /// Cached after the first drive search; later calls reuse the same path even if free space
        /// changes.
        /// </summary>
        static string tempFolderPath = null;
        public static string GetTempFolder()
        {
            if (string.IsNullOrEmpty(tempFolderPath))
            {
                tempFolderPath = GetMaxFreeSpaceDisc();
            }

            // Recreated as hidden on each call in case it was deleted since the first search.
            return SafeCreateDirectory(tempFolderPath, true);
        }

        /// <summary>
        /// Walks fixed drives from most to least free space and stops at the first where the temp
        /// folder exists or can be created hidden. If every attempt throws, the last drive tried is
        /// kept. With no drives the static field is returned as it was, which is null on the first
        /// call.
        /// </summary>
        private static string GetMaxFreeSpaceDisc()
        {
            var paths = GetFreeSpaceDisc();
            foreach (var p in paths)
            {
                tempFolderPath = Path.Combine(p, "Syromex_DrFone_temp");
                try
                {
                    if (!System.IO.Directory.Exists(tempFolderPath))
                    {
                        System.IO.Directory.CreateDirectory(tempFolderPath);
                        File.SetAttributes(tempFolderPath, FileAttributes.Hidden);
                    }
                }
                catch
                {
                    continue;
                }

                break;
            }

            return tempFolderPath;
        }

        /// <summary>
        /// Keeps only ready fixed drives, as root names such as C:\, sorted largest free space
        /// first. If enumeration throws, the drives gathered so far are returned.
        /// </summary>
        public static string[] GetFreeSpaceDisc()
        {
            List<string> driveList = new List<string>();

            try
            {
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    // 判断当前盘符是否为真实磁盘
                    if (drive.IsReady && drive.DriveType == DriveType.Fixed && drive.DriveType != DriveType.Removable)
                    {
                        driveList.Add(drive.Name);
                    }
                }

                driveList.Sort(DriverAvailableFreeSpaceCompare);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("GetMaxFreeSpaceDisc:" + ex.Message);
            }

            return driveList.ToArray();
        }

        /// <summary>
        /// 由大到小排序。
        /// </summary>
        private static int DriverAvailableFreeSpaceCompare(string x, string y)
        {
            // Returns a negative value when x has more free space, so List.Sort puts the roomiest
            // drive first. For example, C: with 50 GB against D: with 200 GB returns 1, placing D
            // first. A drive that fails to report its space compares as equal.
            try
            {
                DriveInfo driveX = new DriveInfo(x);
                DriveInfo driveY = new DriveInfo(y);
                if (driveX.AvailableFreeSpace > driveY.AvailableFreeSpace)
                {
                    return -1;
                }
                else if (driveX.AvailableFreeSpace < driveY.AvailableFreeSpace)
                {
                    return 1;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DriverAvailableFreeSpaceCompare:" + ex.Message);
            }

            return 0;
        }
        #endregion
        public static int RepairTimes = 0;

        public static void SetDataCollectItunesInstall()
        {
            string section = "DataCollect";
            // The flag file sits beside the executable, unlike deviceinfo.ini, which lives under
            // AppDataFolder; GetDataCollectItunesInstall reads the same HasCollect key.
            string fileName = Path.Combine(AppPath, "datacollect.ini");
            IniFile initFile = new IniFile(fileName);
            initFile.IniWriteValue(section, "HasCollect", "1");
        }

        public static bool GetDataCollectItunesInstall()
        {
            string section = "DataCollect";
            string fileName = Path.Combine(AppPath, "datacollect.ini");
            IniFile initFile = new IniFile(fileName);
            // A missing file or key reads as "0", so only an explicit "1" counts as set.
            string value = initFile.IniReadValue(section, "HasCollect", "0");
            return value == "1";
        }

        public static bool DataCollectSelected = false;

        public static string RepairDeviceID = "";
    }


    /// <summary>
    /// Plain holder for two flags: whether user data was kept and whether the repair succeeded.
    /// </summary>
    class RepairDeviceResult
    {
        bool keepdata;
        bool repairSucc;

        public bool KeepData
        {
            get { return keepdata; }
            set { keepdata = value; }
        }

        public bool RepairResult
        {
            get { return repairSucc; }
            set { repairSucc = value; }
        }
    }

    /// <summary>
    /// Computes SHA-1 of files on a thread-pool thread and compares it with an expected code, which
    /// is upper-cased first, so its case does not matter. OnProcesssCode and OnProcesssBarValue are
    /// raised on that worker thread, not the UI thread.
    /// </summary>
    class HashSHA
	{
		public ProcesssBarValueHandle OnProcesssBarValue;
		public ProcesssCodeHandle OnProcesssCode;
        private string dir;
        private string path;
        private string url;
        private string shacode;
		/// <summary>
		/// Inputs are stored in fields before work is queued, so an instance should run one lookup
		/// at a time; a second call overwrites what the running worker reads.
		/// </summary>
		public void GetSHAFromDir(string dir, string downloadURL, string shacode)
		{
			this.dir = dir;
			this.url = downloadURL;
            this.shacode = shacode;
			System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.DoSHAFromDir));
		}

		public void GetSHAFromFile(string fileName, string shacode)
		{
			this.path = fileName;
			this.shacode = shacode;
			System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.DoSHAFromFile), fileName);
		}

		private void DoSHAFromDir(object o)
		{
			// The remote size acts as a filter: only files within 200 MB (209715200 bytes) either
			// side of it get hashed. For a 3 GB download, a 2.9 GB file is hashed and a 100 MB
			// file is skipped. If the size query returns 0, only files under 200 MB qualify.
			long length = HttpDownload.GetDownloadLength(url);
			string[] files = Directory.GetFiles(dir);
			foreach (var item in files)
			{
				FileInfo info = new FileInfo(item);
				if (info.Length < (length + 209715200) && info.Length > (length - 209715200))
				{
					string code = this.SHAFromFile(item);
                    Trace.WriteLine("DoSHAFromDir_code:" + this.shacode.ToUpper());
                    // The first match wins: path is set, success is reported and the remaining
                    // files are not hashed. With no match, failure is reported with path as it
                    // stood, which is null unless an earlier GetSHAFromFile set it.
                    if (this.shacode.ToUpper() == code)
					{
                        this.path = item;
                        if (OnProcesssCode != null)
						{
                            this.OnProcesssCode(true, path);
						}
						return;
					}
				}
			}

            if (this.OnProcesssCode != null)
			{
                this.OnProcesssCode(false, path);
			}
		}

		private void DoSHAFromFile(object o)
		{
			// Without a subscriber the hash is never computed. Both outcomes report the stored
			// path, which is the same file that was passed as the state argument.
			if (this.OnProcesssCode != null)
			{
                Trace.WriteLine("DoSHAFromFile_code:" + this.shacode.ToUpper());
                if (this.shacode.ToUpper() == this.SHAFromFile((string)o))
				{
                    this.OnProcesssCode(true, path);
				}
				else
				{
                    this.OnProcesssCode(false, path);
				}
			}
		}

		/// <summary>
		/// Feeds the file to SHA-1 in 1 MB blocks and reports the percent read before each block,
		/// so a 10 MB file reports 0, 10, …, 90. The loop ends at end of file, so the read after it
		/// returns 0 bytes and TransformFinalBlock closes the hash with an empty block. An empty
		/// file reports no progress, and any error returns an empty string.
		/// </summary>
		private string SHAFromFile(string fileName)
		{
			string outputStr = "";
			FileStream fsobj = null;
			try
			{
				fsobj = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
				int bytesRead = 0;
				int bufferSize = 1048576;
				byte[] buffer = new byte[bufferSize];
				byte[] outputBuffer = new byte[buffer.Length];

				while (fsobj.Position < fsobj.Length)
				{
					int progress = (int)(fsobj.Position * 100 / fsobj.Length);
					if (this.OnProcesssBarValue != null)
					{
						this.OnProcesssBarValue(progress);
					}
					bytesRead = fsobj.Read(buffer, 0, buffer.Length);
					sha1.TransformBlock(buffer, 0, bytesRead, outputBuffer, 0);
				}

				bytesRead = fsobj.Read(buffer, 0, buffer.Length);
				sha1.TransformFinalBlock(buffer, 0, bytesRead);
				// Hex with the dashes removed and upper-cased, so the 20-byte hash becomes 40
				// characters that match the upper-cased expected code.
				outputStr = BitConverter.ToString(sha1.Hash).Replace("-", "").ToUpper();
				Trace.WriteLine("SHAFromFile_code:" + outputStr);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("SHAFromFile:" + ex.Message);
			}
			finally
			{
				if (fsobj != null)
				{
					fsobj.Close();
					fsobj.Dispose();
				}
			}
			return outputStr;
		}
	}
}
