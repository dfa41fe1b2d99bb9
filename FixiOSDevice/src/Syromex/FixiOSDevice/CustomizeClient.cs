/*
 * A static front end over native WSUtilities.dll functions that read a customization XML file by
 * setting name and language, plus a URL opener. Init loads the file, records the language and, on
 * success, caches a fixed set of string and bool settings for that language. Assigning a different
 * LanguageCode re-reads that cache. Until a successful Init, the properties return the field
 * defaults: empty strings, true flags, CustomizeType.None and CBSJumpType.Jump. OpenUrl and
 * OpenUrlHide fall back to starting iexplore.exe when the native opener returns false.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;

namespace Syromex.FixiOSDevice
{
    public class CustomizeClient
    {
        /// <summary>
        /// Capacity of the StringBuilder used by StringInfo; the same number is passed as the
        /// buffer size to ReadInfo.
        /// </summary>
        private const int MAX_URL_LEN = 1024;
        /// <summary>
        /// Buffer capacity and size for each name returned while enumerating supported languages.
        /// </summary>
        private const int MAX_SETTING_LEN = 128;
        [DllImport("WSUtilities.dll", EntryPoint = "LoadCustomizeXMLFileW", CharSet = CharSet.Unicode)]
        private static extern bool LoadFile([MarshalAs(UnmanagedType.LPTStr)]string fileName);

        /// <summary>
        /// Arguments are the setting name, the language, an output buffer with its size, and a type
        /// buffer with its size. StringInfo always passes an empty type and a size of 0.
        /// </summary>
        [DllImport("WSUtilities.dll", EntryPoint = "ReadCustomizeInfoW", CharSet = CharSet.Unicode)]
        private static extern bool ReadInfo([MarshalAs(UnmanagedType.LPTStr)]string name,
            [MarshalAs(UnmanagedType.LPTStr)]string language, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder value,
            long valueSize, [MarshalAs(UnmanagedType.LPTStr)]string type, long typeSize);

        [DllImport("WSUtilities.dll", EntryPoint = "ReadCustomizeBoolInfoW", CharSet = CharSet.Unicode)]
        private static extern bool ReadBoolInfo([MarshalAs(UnmanagedType.LPTStr)]string name,
            [MarshalAs(UnmanagedType.LPTStr)]string language);

        /// <summary>
        /// Returns a handle that EnumerateCustomizeNameW walks and that must afterwards be passed
        /// to ReleaseCustomizeNameEnumerator.
        /// </summary>
        [DllImport("WSUtilities.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr CustomizeNameEnumeratorW(int enumeratorType, [MarshalAs(UnmanagedType.LPTStr)]string valueType,
            [MarshalAs(UnmanagedType.LPTStr)]string language);

        [DllImport("WSUtilities.dll", CharSet = CharSet.Unicode)]
        private static extern bool EnumerateCustomizeNameW(IntPtr enumerator, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder value,
            long valueSize);

        [DllImport("WSUtilities.dll", CharSet = CharSet.Unicode)]
        private static extern void ReleaseCustomizeNameEnumerator(IntPtr enumerator);

        [DllImport("WSUtilities.dll", CharSet = CharSet.Unicode)]
        private static extern bool WSOpenURLW([MarshalAs(UnmanagedType.LPTStr)]string strURL, int nOpenMode);

        /// <summary>
        /// The language is stored even when loading fails, but the cached settings are refreshed
        /// only on success. It is set directly rather than through SetLanguage, so the reload is
        /// not skipped when the code equals the current language.
        /// </summary>
        public static bool Init(string customizeConfigFile, LanguageCode defLanguageCode)
        {
            bool bRes = LoadFile(customizeConfigFile);
            m_currentLang = defLanguageCode;
            if (bRes)
            {
                LoadDefaultInfos(m_currentLang);
            }

            return bRes;
        }

        /// <summary>
        /// Reads under the current language and returns string.Empty, never null, when the native
        /// read fails. This lets the parsers below call Length and Equals on the result.
        /// </summary>
        public static string StringInfo(string itemName)
        {
            StringBuilder value = new StringBuilder(MAX_URL_LEN);
            string sLanguage = m_currentLang.ToString();
            if (ReadInfo(itemName, sLanguage, value, MAX_URL_LEN, "", 0))
            {
                return value.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// After LoadDefaultInfos, the native result replaces the default true of the cached flags.
        /// </summary>
        public static bool BoolInfo(string itemName)
        {
            string sLanguage = m_currentLang.ToString();
            return ReadBoolInfo(itemName, sLanguage);
        }

        /// <summary>
        /// Re-enumerates through the native API on every read; nothing is cached.
        /// </summary>
        public static List<string> SupportLanguage
        {
            get
            {
                return GetSupportLang();
            }
        }

        public static LanguageCode LanguageCode
        {
            get
            {
                return m_currentLang;
            }
            // Setting the current value again does nothing. Any other value reloads every cached
            // setting.
            set
            {
                SetLanguage(value);
            }
        }

        /// <summary>
        /// Opens in mode 1 only when bJumped is true and CBSJumpType is Hide, and in mode 0
        /// otherwise. If the native call returns false, it starts iexplore.exe with -new and the
        /// quoted URL, with each double quote turned into %22. For example, a"b becomes -new
        /// "a%22b". Exceptions from either path are traced and swallowed.
        /// </summary>
        public static void OpenUrl(string strURL, bool bJumped =false)
        {
            if (string.IsNullOrEmpty(strURL))
                return;

            int nOpenMode = 0;
            if (bJumped && CBSJumpType == CBSJumpType.Hide)
                nOpenMode = 1;

            try
            {
                bool ret = WSOpenURLW(strURL, nOpenMode);
                if (!ret)
                {
                    string command = "-new \"" + strURL.Replace("\"", "%22") + "\"";
                    ProcessStartInfo processInfo = new ProcessStartInfo("iexplore.exe", command);
                    Process.Start(processInfo);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("OpenUrl :" + ex.Message);
            }
        }

        /// <summary>
        /// Same as OpenUrl, but always uses mode 1 regardless of CBSJumpType.
        /// </summary>
        public static void OpenUrlHide(string strURL)
        {
            if (string.IsNullOrEmpty(strURL))
                return;

            int nOpenMode = 1;


            try
            {
               bool ret = WSOpenURLW(strURL, nOpenMode);
                if (!ret)
                {
                    string command = "-new \"" + strURL.Replace("\"", "%22") + "\"";
                    ProcessStartInfo processInfo = new ProcessStartInfo("iexplore.exe", command);
                    Process.Start(processInfo);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("OpenUrl :" + ex.Message);
            }
        }

        /// <summary>
        /// Unlike OpenUrl, it has no empty check, no fallback and no try block: the result is
        /// ignored, and any exception reaches the caller.
        /// </summary>
        public static void OpenStaticURL(string url)
        {
            WSOpenURLW(url, 1);
        }

        /// <summary>
        /// Each string property trims its cached value on every read. The fields start as
        /// string.Empty and are only assigned from StringInfo, so Trim always has a non-null value.
        /// </summary>
        public static string PID
        {
            get
            {
                return m_PID.Trim();
            }
        }
        public static string OrderPage
        {
            get
            {
                return m_OrderPage.Trim();
            }
        }
        public static string InstallJumpPage
        {
            get
            {
                return m_InstallJumpPage.Trim();
            }
        }
        public static string UninstallJumpPage
        {
            get
            {
                return m_UninstallJumpPage.Trim();
            }
        }
        public static string RegisterJumpPage
        {
            get
            {
                return m_RegisterJumpPage.Trim();
            }
        }
        public static string UpdateJumpPage
        {
            get
            {
                return m_UpdateJumpPage.Trim();
            }
        }
        public static string HomePage
        {
            get
            {
                return m_HomePage.Trim();
            }
        }
        public static string ProductPage
        {
            get
            {
                return m_ProductPage.Trim();
            }
        }
        public static string SupportPage
        {
            get
            {
                return m_SupportPage.Trim();
            }
        }
        public static string ContactPage
        {
            get
            {
                return m_ContactPage.Trim();
            }
        }

        public static string HelpOnlinePage
        {
            get
            {
                return m_HelpOnlinePage.Trim();
            }
        }
        /// <summary>
        /// Parsed by StringToCustomizeType from the CustomizeType setting.
        /// </summary>
        public static CustomizeType CustomizeType
        {
            get
            {
                return m_CustomizeType;
            }
        }
        /// <summary>
        /// Read by OpenUrl to decide whether a jumped URL opens in mode 1.
        /// </summary>
        public static CBSJumpType CBSJumpType
        {
            get
            {
                return m_CBSJumpType;
            }
        }

        public static string AID
        {
            get
            {
                return m_AID.Trim();
            }
        }
        public static bool EnableAD
        {
            get
            {
                return m_EnableAD;
            }
        }
        public static bool EnableUpdate
        {
            get
            {
                return m_EnableUpdate;
            }
        }

        public static bool TipsEnable
        {
            get
            {
                return m_TipsEnable;
            }
        }

        public static bool EnableProductSuit
        {
            get
            {
                return m_EnableProductSuit;
            }
        }


        /// <summary>
        /// Defaults used until LoadDefaultInfos first runs. StringInfo and BoolInfo always read
        /// under this language.
        /// </summary>
        private static LanguageCode m_currentLang = LanguageCode.ENG;
        private static string m_OrderPage = string.Empty;
        private static string m_InstallJumpPage = string.Empty;
        private static string m_UninstallJumpPage = string.Empty;
        private static string m_RegisterJumpPage = string.Empty;
        private static string m_UpdateJumpPage = string.Empty;
        private static string m_HomePage = string.Empty;
        private static string m_ProductPage = string.Empty;
        private static string m_SupportPage = string.Empty;
        private static string m_ContactPage = string.Empty;
        private static string m_HelpOnlinePage = string.Empty;
        private static string m_AID = string.Empty;
        private static string m_PID = string.Empty;
        private static bool m_EnableAD = true;
        private static bool m_EnableUpdate = true;
        private static bool m_TipsEnable = true;
        private static bool m_EnableProductSuit = true;
        private static CustomizeType m_CustomizeType = CustomizeType.None;
        private static CBSJumpType m_CBSJumpType = CBSJumpType.Jump;

        //Name enumertor type
        private enum NameEnumertorType : int
        {
            /// <summary>
            /// Members have implicit values starting at 0 and are passed to the native enumerator
            /// as ints, so reordering them changes what is requested.
            /// </summary>
            LanguageName,
            SettingName,
            URLName,			//Url name
        }

        /// <summary>
        /// Every read goes through StringInfo or BoolInfo, which use m_currentLang rather than the
        /// parameter, so callers must set m_currentLang first, as Init and SetLanguage do.
        /// </summary>
        private static void LoadDefaultInfos(LanguageCode languageCode)
        {
            m_OrderPage = StringInfo("OrderPage");
            m_InstallJumpPage = StringInfo("InstallJumpPage");
            m_UninstallJumpPage = StringInfo("UninstallJumpPage");
            m_RegisterJumpPage = StringInfo("RegisterJumpPage");
            m_UpdateJumpPage = StringInfo("UpdateJumpPage");
            m_HomePage = StringInfo("HomePage");
            m_ProductPage = StringInfo("ProductPage");
            m_SupportPage = StringInfo("SupportPage");
            m_ContactPage = StringInfo("ContactPage");
            m_HelpOnlinePage = StringInfo("HelpOnlinePage");
            m_AID = StringInfo("AID");
            m_PID = StringInfo("PID");
            m_EnableAD = BoolInfo("EnableAD");
            m_EnableUpdate = BoolInfo("EnableUpdate");
            m_TipsEnable = BoolInfo("TipsEnable");
            m_EnableProductSuit = BoolInfo("EnableProductSuit");
            // A missing setting reads as an empty string, which the parser maps to Jump.
            m_CBSJumpType = StringToCBSJumpType(StringInfo("CBSJumpType"));

            m_CustomizeType = StringToCustomizeType(StringInfo("CustomizeType"));
        }

        private static void SetLanguage(LanguageCode languageCode)
        {
            if (languageCode != m_currentLang)
            {
                m_currentLang = languageCode;
                LoadDefaultInfos(m_currentLang);
            }
        }

        /// <summary>
        /// Collects names until the native enumerator returns false, reusing one buffer for each
        /// name, then releases the handle.
        /// </summary>
        private static List<string> GetSupportLang()
        {
            List<string> supportList = new List<string>();
            StringBuilder value = new StringBuilder(MAX_SETTING_LEN);
            IntPtr hEnumerator = CustomizeNameEnumeratorW((int)NameEnumertorType.LanguageName, string.Empty, m_currentLang.ToString());

            while (EnumerateCustomizeNameW(hEnumerator, value, MAX_SETTING_LEN))
            {
                supportList.Add(value.ToString());
            }

            ReleaseCustomizeNameEnumerator(hEnumerator);
            return supportList;
        }

        /// <summary>
        /// An empty string or "Jump" gives Jump, and "Disable" gives Disable, both compared with
        /// the current culture ignoring case. Any other text, such as "Hide" or "abc", gives Hide.
        /// </summary>
        private static CBSJumpType StringToCBSJumpType(string jumpType)
        {
            if (jumpType.Length == 0 || jumpType.Equals("Jump", StringComparison.CurrentCultureIgnoreCase))
                return CBSJumpType.Jump;
            else if (jumpType.Equals("Disable", StringComparison.CurrentCultureIgnoreCase))
                return CBSJumpType.Disable;

            return CBSJumpType.Hide;
        }

        /// <summary>
        /// "DR" and "Normal" match ignoring case. Anything else, including an empty string, gives
        /// None.
        /// </summary>
        private static CustomizeType StringToCustomizeType(string customizeType)
        {
            if (customizeType.Equals("DR", StringComparison.CurrentCultureIgnoreCase))
                return CustomizeType.DR;
            else if (customizeType.Equals("Normal", StringComparison.CurrentCultureIgnoreCase))
                return CustomizeType.Normal;

            return CustomizeType.None;
        }

        /// <summary>
        /// Array.IndexOf requires an exact, case-sensitive match with an enum name, so Parse only
        /// runs for names already spelled correctly. A differently cased or unknown name, or null,
        /// returns ENG.
        /// </summary>
        public static LanguageCode StringToLanguageCode(string language)
        {
            LanguageCode lan = LanguageCode.ENG;
            if (Array.IndexOf(Enum.GetNames(typeof(LanguageCode)), language) != -1)
                    lan = (LanguageCode)Enum.Parse(typeof(LanguageCode), language, true);

            return lan;
        }
    }

}
