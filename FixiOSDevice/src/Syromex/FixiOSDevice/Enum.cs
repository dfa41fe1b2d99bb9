/*
 * Declares the switches that select customized behaviour: how a CBS jump is handled, which kind of
 * custom build is running, and which button link or page the helpers in CustomizeUrl build or
 * check. CustomizeUrl switches on these members by name, so a new member has no effect until those
 * switches handle it.
 */
using System.Windows.Forms;
using Syromex.FixiOSDevice;

namespace Syromex.FixiOSDevice
{
    public enum CBSJumpType
    {
        Disable = 0,
        Jump = 1,
        Hide = 2
    }

    /// <summary>
    /// 定制版本类型
    /// </summary>
    public enum CustomizeType
    {
        None = 0,
        Normal = 1,
        DR = 2
    }

    /// <summary>
    /// CBS定制功能性Button action 枚举
    /// </summary>
    public enum CustomizeUrlType
    {
        /// <summary>
        /// These numbers are not the codes sent in links; OpenCustomUrl maps each member to its own
        /// code, so CUT_Repairlock (11) becomes 14, for example.
        /// </summary>
        CUT_NONE = 0,
        CUT_NoiTunes = 1,
        CUT_FaceBook = 2,
        CUT_TunesGoView = 3,
        CUT_TunesGoDown = 4,
        CUT_LiveChat = 5,
        CUT_DeviceLimitContact = 6,
        CUT_FailDevice = 7,
        CUT_Ramdisk = 8,
        CUT_ForgetAppID = 9,
        CUT_iCloudPolicy = 10,
        CUT_Repairlock = 11,
        CUT_RepairFAQ = 12,
        CUT_InstallDrFoneApp = 13,
        CUT_ToolsiPhoneDataRecover = 14,
        CUT_ToolsFixtoNormal = 15,
        CUT_ToolsDataResuce = 16,
        CUT_ToolsWhatsAppDataResuce = 17,
        CUT_ToolsAll = 18,
        CUT_NoiCloudPanel = 19,
        CUT_AndroidDownloadDriver = 20,
        CUT_ShowWhatsAppDown = 21,
        CUT_FindMyiPhone1=22,
        CUT_FindMyiPhone2=23,
        CUT_EraserFail = 24,
        CUT_PrivateEraserHint = 25,
        CUT_ScreenRecorderApp = 26,
        CUT_iCloudProtected = 27

    }

    /// <summary>
    /// CBS定制功能性页面枚举
    /// </summary>
    public enum CustomizePageType
    {
        CPT_NONE = 0,
        CPT_PID = 1,           //判断每个pid的客户页面是否是默认
        CPT_OrderPage = 2,
        CPT_InstallJumpPage = 3,
        CPT_UninstallJumpPage = 4,
        CPT_RegisterJumpPage = 5,
        CPT_UpdateJumpPage = 6,
        CPT_UnRegUpdateJumpPage = 7,
        CPT_HomePage = 8,
        CPT_ProductPage = 9,
        CPT_SupportPage = 10,
        CPT_ContactPage = 11,
        CPT_HelpOnlinePage = 12
    }
    /// <summary>
    /// CBS定制刚安装种因类型 
    /// </summary>
    public enum NewCustomizePageType
    {
        /// <summary>
        /// NCPT_NONE makes GetNewUrl return an empty string.
        /// </summary>
        NCPT_NONE = 0,
        NCPT_UnregisterShareHtml,
        NCPT_RegisterShareHtml,
        NCPT_TurnToBuy
    }

    /// <summary>
    /// iPhone数据恢复tab界面
    /// </summary>
    public enum TrailFormDialog
    {
        NONE = 0,
        Register = 1,
        Buy = 2,
        Continue=3
    }
}
