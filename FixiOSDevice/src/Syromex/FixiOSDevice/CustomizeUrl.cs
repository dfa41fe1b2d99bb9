/*
 * Builds the outbound links that the tool's buttons and pages open. Each link is keyed by the
 * customer id in CustomizeClient.PID and, for the tool links, also by the current language. Most
 * methods first ask CustomizeClient.StringInfo or a page property for a configured URL, and build
 * a go.php link only when that value is null or empty. OpenCustomUrl maps a CustomizeUrlType to a
 * short code and picks one of two query shapes; for the tool types it swaps the customer id for a
 * value from ToolsPIDArray, chosen through GetLanguageRow and GetToolPID. CheckUrlDefault reports
 * whether the configured pages still equal the links GetPIDDefaultpage would build.
 */
using System;
using System.Windows.Forms;
using WUL;
using WUL.Ctrls;

namespace Syromex.FixiOSDevice
{
    /// <summary>
    /// Holds no state of its own: every method reads CustomizeClient afresh, so a change to the
    /// customer id or language shows up in the next call.
    /// </summary>
    class CustomizeUrl
    {
        /// <summary>
        /// Returns the link for the current customer id; its m=c8 code is the one OpenCustomUrl uses
        /// for CUT_Ramdisk.
        /// </summary>
        public static string GetRamdiskUrl()
        {
            string pid = CustomizeClient.PID;
            return string.Format("http://links.vendor.example/go.php?pid={0}&m=c8", pid);
        }

        /// <summary>
        /// Builds the num=23 link for the current customer; OpenCustomUrl gives
        /// CUT_ShowWhatsAppDown the same num and the same m=ck query shape, so both produce the
        /// same address.
        /// </summary>
        public static string GetWhatsAppUrl(){
			var pid = CustomizeClient.PID;
			var num = "23";
			return string.Format("http://links.vendor.example/go.php?m=ck&pid={0}&num={1}", pid, num);
		}

        /// <summary>
        /// Opens the configured "SafeEraser" entry, or the num=11 link when that entry is null or
        /// empty; like the other open helpers it passes false to OpenUrl.
        /// </summary>
        public static void OpenShareUrl()
        {
            string url = CustomizeClient.StringInfo("SafeEraser");
            if (String.IsNullOrEmpty(url))
            {
                string pid = CustomizeClient.PID;
                url = string.Format("http://links.vendor.example/go.php?m=ck&pid={0}&num=11", pid);
            }
            CustomizeClient.OpenUrl(url, false);
        }

        /// <summary>
        /// Same pattern as OpenShareUrl, with the "CheckcoverageURL" entry as the override and
        /// num=38 as the fallback.
        /// </summary>
        public static void OpenCheckcoverageURL()
        {
            string url = CustomizeClient.StringInfo("CheckcoverageURL");
            if (String.IsNullOrEmpty(url))
            {
                string pid = CustomizeClient.PID;
                url = string.Format("http://links.vendor.example/go.php?m=ck&pid={0}&num=38", pid);
            }
            CustomizeClient.OpenUrl(url, false);
        }

        /// <summary>
        /// The override here comes from the HelpOnlinePage property rather than StringInfo. The
        /// fallback uses the pid/m=do shape, which is exactly what GetPIDDefaultpage builds for
        /// CPT_HelpOnlinePage.
        /// </summary>
        public static void OpenFeedbackUrl()
        {          
            string url = CustomizeClient.HelpOnlinePage;
            if (String.IsNullOrEmpty(url))
            {
                string pid = CustomizeClient.PID;
                url = string.Format("http://links.vendor.example/go.php?pid={0}&m=do", pid);
            }
            CustomizeClient.OpenUrl(url, false);
        }

        /// <summary>
        /// Returns a link for a share or buy page without opening it. The two share cases prefer a
        /// configured string and fall back to num=12 or num=13, and NCPT_TurnToBuy is a fixed
        /// literal. NCPT_NONE, and any value not listed, returns string.Empty, so callers must
        /// check the result before opening it.
        /// </summary>
        public static string GetNewUrl(NewCustomizePageType newCustomizePageType)
        {
            string url = string.Empty;
            string pid = CustomizeClient.PID;
            switch (newCustomizePageType)
            {
                case NewCustomizePageType.NCPT_UnregisterShareHtml:
                    url = CustomizeClient.StringInfo("RecommendUnregister");
                    if (String.IsNullOrEmpty(url))
                    {
                        url = string.Format("http://links.vendor.example/go.php?m=ck&pid={0}&num=12", pid);
                    }
                    break;
                case NewCustomizePageType.NCPT_RegisterShareHtml:
                    url = CustomizeClient.StringInfo("RecommendRegister");
                    if (String.IsNullOrEmpty(url))
                    {
                        url = string.Format("http://links.vendor.example/go.php?m=ck&pid={0}&num=13",pid);
                    }
                    break;
                case NewCustomizePageType.NCPT_TurnToBuy:
                    url = "http://promo.vendor.example/pop/pirated-drfone-ios.html";
                    break;
            }
            return url;
        }

        /// <summary>
        /// Opens the link for a button type in three steps: map the type to a code, build the
        /// address, then choose how to open it. Types the switch does not list, such as CUT_NONE,
        /// leave appendStr empty, and the method returns without opening anything.
        /// </summary>
        public static void OpenCustomUrl(CustomizeUrlType customizeUrlType)
        {
            string appendStr = string.Empty;
            switch (customizeUrlType)
            {
                // The c-prefixed codes keep the default shape built below; for example,
                // CUT_FaceBook gives pid=<PID>&m=c2.
                case CustomizeUrlType.CUT_NoiTunes:
                    appendStr = "c1";
                    break;
                case CustomizeUrlType.CUT_FaceBook:
                    appendStr = "c2";
                    break;
                case CustomizeUrlType.CUT_TunesGoView:
                    appendStr = "c3";
                    break;
                case CustomizeUrlType.CUT_TunesGoDown:
                    appendStr = "c4";
                    break;
                case CustomizeUrlType.CUT_LiveChat:
                    appendStr = "c5";
                    break;
                case CustomizeUrlType.CUT_DeviceLimitContact:
                    appendStr = "c6";
                    break;
                case CustomizeUrlType.CUT_FailDevice:
                    appendStr = "c7";
                    break;
                case CustomizeUrlType.CUT_Ramdisk:
                    appendStr = "c8";
                    break;
                case CustomizeUrlType.CUT_ForgetAppID:
                    appendStr = "c9";
                    break;
                case CustomizeUrlType.CUT_iCloudPolicy:
                    appendStr = "c10";
                    break;
                // From here on the codes are plain numbers. Every type with a numeric code is also
                // in the list further down, so all of them end in the m=ck&num= shape rather than
                // the m= shape.
                case CustomizeUrlType.CUT_Repairlock:
                    appendStr = "14";
                    break;
                case CustomizeUrlType.CUT_RepairFAQ:
                    appendStr = "15";
                    break;
                case CustomizeUrlType.CUT_InstallDrFoneApp:
                    appendStr = "16";
                    break;
                case CustomizeUrlType.CUT_ToolsiPhoneDataRecover:
                    appendStr = "17";
                    break;
                case CustomizeUrlType.CUT_ToolsFixtoNormal:
                    appendStr = "18";
                    break;
                case CustomizeUrlType.CUT_ToolsDataResuce:
                    appendStr = "19";
                    break;
                case CustomizeUrlType.CUT_ToolsWhatsAppDataResuce:
                    appendStr = "20";
                    break;
                case CustomizeUrlType.CUT_ToolsAll:
                    appendStr = "22";
                    break;
                case CustomizeUrlType.CUT_NoiCloudPanel:
                    appendStr = "21";
                    break;
                case CustomizeUrlType.CUT_ShowWhatsAppDown:
                    appendStr = "23";
                    break;
                case CustomizeUrlType.CUT_AndroidDownloadDriver:
                    appendStr = "24";
                    break;
                case CustomizeUrlType.CUT_FindMyiPhone1:
                    appendStr = "25";
                    break;
                case CustomizeUrlType.CUT_FindMyiPhone2:
                    appendStr = "26";
                    break;
                case CustomizeUrlType.CUT_EraserFail:
                    appendStr = "27";
                    break;
                case CustomizeUrlType.CUT_PrivateEraserHint:
                    appendStr = "28";
                    break;
                case CustomizeUrlType.CUT_ScreenRecorderApp:
                    appendStr = "35";
                    break;
                case CustomizeUrlType.CUT_iCloudProtected:
                    appendStr = "36";
                    break;
            }
            if (!string.IsNullOrEmpty(appendStr))
            {
                string pid = CustomizeClient.PID;
                // The tool types replace the customer id with a per-language, per-tool value. This
                // must happen before any URL is formatted so that both query shapes carry the
                // replacement.
                if (customizeUrlType == CustomizeUrlType.CUT_ToolsiPhoneDataRecover ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsFixtoNormal ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsDataResuce ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsWhatsAppDataResuce ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsAll)
                {
                    pid = GetToolPID(customizeUrlType);
                }
                string url = string.Format("http://links.vendor.example/go.php?pid={0}&m={1}", pid, appendStr);
                // Types with numeric codes rebuild the address in the num= shape; for
                // CUT_Repairlock that gives m=ck&pid=<PID>&num=14.
                if (customizeUrlType == CustomizeUrlType.CUT_Repairlock ||
                    customizeUrlType == CustomizeUrlType.CUT_RepairFAQ ||
                    customizeUrlType == CustomizeUrlType.CUT_InstallDrFoneApp ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsiPhoneDataRecover ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsFixtoNormal ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsDataResuce ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsWhatsAppDataResuce ||
                    customizeUrlType == CustomizeUrlType.CUT_NoiCloudPanel ||
                    customizeUrlType == CustomizeUrlType.CUT_AndroidDownloadDriver ||
                    customizeUrlType == CustomizeUrlType.CUT_ShowWhatsAppDown ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsAll ||
                    customizeUrlType == CustomizeUrlType.CUT_FindMyiPhone1 ||
                    customizeUrlType == CustomizeUrlType.CUT_FindMyiPhone2 ||
                    customizeUrlType == CustomizeUrlType.CUT_EraserFail ||
                    customizeUrlType == CustomizeUrlType.CUT_PrivateEraserHint ||
                    customizeUrlType == CustomizeUrlType.CUT_ScreenRecorderApp ||
                    customizeUrlType == CustomizeUrlType.CUT_iCloudProtected)
                {
                    url = string.Format("http://links.vendor.example/go.php?m=ck&pid={0}&num={1}", pid, appendStr);
                }
                // Tool links go through OpenStaticURL and return early, so they never reach
                // OpenUrl. For example, CUT_ToolsFixtoNormal with DEU makes GetToolPID read
                // ToolsPIDArray[1,1] = 2103, and the link ends with pid=2103&num=18.
                if (customizeUrlType == CustomizeUrlType.CUT_ToolsiPhoneDataRecover ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsFixtoNormal ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsDataResuce ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsWhatsAppDataResuce ||
                    customizeUrlType == CustomizeUrlType.CUT_ToolsAll)
                {
                    CustomizeClient.OpenStaticURL(url);
                    return;
                }
                CustomizeClient.OpenUrl(url, false);
            }
        }

        /// <summary>
        /// Rows follow GetLanguageRow's language order: ENG, DEU, FRA, JPN, ITA, PTG, ESP, CHS, CHT,
        /// NLD. Columns follow GetToolPID's order of the five CUT_Tools types. Rows 7 and 8 repeat
        /// row 0. The table must stay ten by five, or the indexes those methods return go out of
        /// range.
        /// </summary>
        static int[,] ToolsPIDArray = { {2076,2077,2078,2079,2080},
                                        {2102,2103,2104,2105,2106},
                                        {2098,2099,2100,2111,2112},
                                        {2129,2130,2131,2132,2133},
                                        {2087,2088,2089,2090,2091},
                                        {2149,2150,2151,2152,2153},
                                        {2139,2140,2141,2142,2143},
                                        {2076,2077,2078,2079,2080},
                                        {2076,2077,2078,2079,2080},
                                        {2159,2160,2161,2162,2163}};
        /// <summary>
        /// Maps CustomizeClient.LanguageCode to a ToolsPIDArray row. Languages not listed, such as
        /// RUS or KOR, fall back to row 0, the same row as ENG.
        /// </summary>
        static int GetLanguageRow()
        {
            int row = 0;
            switch (CustomizeClient.LanguageCode)
            {
                case LanguageCode.ENG:
                    row = 0;
                    break;
                case LanguageCode.DEU:
                    row = 1;
                    break;
                case LanguageCode.FRA:
                    row = 2;
                    break;
                case LanguageCode.JPN:
                    row = 3;
                    break;
                case LanguageCode.ITA:
                    row = 4;
                    break;
                case LanguageCode.PTG:
                    row = 5;
                    break;
                case LanguageCode.ESP:
                    row = 6;
                    break;
                case LanguageCode.CHS:
                    row = 7;
                    break;
                case LanguageCode.CHT:
                    row = 8;
                    break;
                case LanguageCode.NLD:
                    row = 9;
                    break;
            }

            return row;
        }
        /// <summary>
        /// Indexes ToolsPIDArray by language row and tool column and returns the number as text. A
        /// non-tool type leaves the column at 0, though OpenCustomUrl calls this method only for
        /// the tool types.
        /// </summary>
        static string GetToolPID(CustomizeUrlType customizeUrlType)
        {
            int row = GetLanguageRow();
            int column = 0;
            switch (customizeUrlType)
            { 
                case CustomizeUrlType.CUT_ToolsiPhoneDataRecover:
                    column = 0;
                    break;
                case CustomizeUrlType.CUT_ToolsFixtoNormal:
                    column = 1;
                    break;
                case CustomizeUrlType.CUT_ToolsDataResuce:
                    column = 2;
                    break;
                case CustomizeUrlType.CUT_ToolsWhatsAppDataResuce:
                    column = 3;
                    break;
                case CustomizeUrlType.CUT_ToolsAll:
                    column = 4;
                    break;
            }

            return ToolsPIDArray[row,column].ToString();
        }


        /// <summary>
        /// Reports whether a configured value still matches its built default. CPT_PID compares the
        /// customer id with a fixed per-language id, taking the language from Global.GetCurLang
        /// rather than from CustomizeClient.LanguageCode, which GetLanguageRow uses. Every other page
        /// type compares the configured page with GetPIDDefaultpage.
        /// </summary>
        public static bool CheckUrlDefault(CustomizePageType customizePageType)
        {
            if (customizePageType == CustomizePageType.CPT_PID)
            {
                string pid = "";
                LanguageCode langCode = CustomizeClient.StringToLanguageCode(Global.GetCurLang());
                switch (langCode)
                {
                    case LanguageCode.ENG:
                        pid = "1283";
                        break;
                    case LanguageCode.DEU:
                        pid = "1284";
                        break;
                    case LanguageCode.FRA:
                        pid = "1275";
                        break;
                    case LanguageCode.JPN:
                        pid = "1278";
                        break;
                    case LanguageCode.ITA:
                        pid = "1580";
                        break;
                    case LanguageCode.PTG:
                        pid = "1579";
                        break;
                    case LanguageCode.ESP:
                        pid = "1577";
                        break;
                    case LanguageCode.CHS:
                        pid = "1851";
                        break;
                    case LanguageCode.CHT:
                        pid = "1852";
                        break;
                    case LanguageCode.NLD:
                        pid = "1799";
                        break;
                }

                if (pid == CustomizeClient.PID)
                {
                    return true;
                }
                return false;
            }

            string strCurrentUrl = string.Empty;
            // Computed before the switch; for CPT_NONE it is empty, so the check below returns
            // false.
            string strOriginalUrl = GetPIDDefaultpage(customizePageType);
            switch (customizePageType)
            { 
                case CustomizePageType.CPT_OrderPage:
                    strCurrentUrl = CustomizeClient.OrderPage;
                    break;
                case CustomizePageType.CPT_InstallJumpPage:
                    strCurrentUrl = CustomizeClient.InstallJumpPage;
                    break;
                case CustomizePageType.CPT_UninstallJumpPage:
                    strCurrentUrl = CustomizeClient.UninstallJumpPage;
                    break;
                case CustomizePageType.CPT_RegisterJumpPage:
                    strCurrentUrl = CustomizeClient.RegisterJumpPage;
                    break;
                case CustomizePageType.CPT_UpdateJumpPage:
                    strCurrentUrl = CustomizeClient.UpdateJumpPage;
                    break;
                case CustomizePageType.CPT_UnRegUpdateJumpPage:
                    strCurrentUrl = CustomizeClient.StringInfo("UnRegisterUpdatejumpPage");
                    break;
                case CustomizePageType.CPT_HomePage:
                    strCurrentUrl = CustomizeClient.HomePage;
                    break;
                case CustomizePageType.CPT_ProductPage:
                    strCurrentUrl = CustomizeClient.ProductPage;
                    break;
                case CustomizePageType.CPT_SupportPage:
                    strCurrentUrl = CustomizeClient.SupportPage;
                    break;
                case CustomizePageType.CPT_ContactPage:
                    strCurrentUrl = CustomizeClient.ContactPage;
                    break;
                case CustomizePageType.CPT_HelpOnlinePage:
                    strCurrentUrl = CustomizeClient.HelpOnlinePage;
                    break;
            }
            // Only the configured value is lowercased; the built default is compared as it is. An
            // empty value on either side counts as not default.
            if (!string.IsNullOrEmpty(strCurrentUrl) &&
                !string.IsNullOrEmpty(strOriginalUrl) &&
                strCurrentUrl.ToLower() == strOriginalUrl)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the plain pid/m link for a page type; for example, CPT_OrderPage gives
        /// pid=&lt;PID&gt;&amp;m=db. Types without a code, including CPT_PID and CPT_NONE, return
        /// string.Empty.
        /// </summary>
        internal static string GetPIDDefaultpage(CustomizePageType customizePageType)
        {
            string appendStr = string.Empty;
            switch (customizePageType)
            {
                case CustomizePageType.CPT_OrderPage:
                    appendStr = "db";
                    break;
                case CustomizePageType.CPT_InstallJumpPage:
                    appendStr = "i";
                    break;
                case CustomizePageType.CPT_UninstallJumpPage:
                    appendStr = "u";
                    break;
                case CustomizePageType.CPT_RegisterJumpPage:
                    appendStr = "r";
                    break;
                case CustomizePageType.CPT_UpdateJumpPage:
                    appendStr = "o";
                    break;
                case CustomizePageType.CPT_UnRegUpdateJumpPage:
                    appendStr = "ot";
                    break;
                case CustomizePageType.CPT_HomePage:
                    appendStr = "dh";
                    break;
                case CustomizePageType.CPT_ProductPage:
                    appendStr = "dp";
                    break;
                case CustomizePageType.CPT_SupportPage:
                    appendStr = "ds";
                    break;
                case CustomizePageType.CPT_ContactPage:
                    appendStr = "dc";
                    break;
                case CustomizePageType.CPT_HelpOnlinePage:
                    appendStr = "do";
                    break;
            }
            if (!string.IsNullOrEmpty(appendStr))
            {
                string pid = CustomizeClient.PID;
                return string.Format("http://links.vendor.example/go.php?pid={0}&m={1}", pid, appendStr);
            }
            return string.Empty;
        }

    }
}
