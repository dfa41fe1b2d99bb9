/*
 * Declares the contracts for page navigation. Each page implements IPage, and host views implement
 * the navigate interfaces to switch between the device-state pages and the repair steps. Every
 * Show method and OnPageEnter take an untyped param, so the sender and the receiving page must
 * agree on its runtime type, or the cast on the receiving side fails.
 */
using System.Diagnostics.CodeAnalysis;
using Syromex.FixiOSDevice;

namespace Syromex.FixiOSDevice
{
    public interface IPage
    {
        void OnPageEnter(object prevPage, object param);
        void OnPageLeave();
        void OnAfterEnter();
    }

    public interface IMainPageNavigate
    {
        void ShowDevicePage(object param);
        void ShowRepairPage(object param);
    }

    public interface IDevicePageNavigate
    {
        void ShowUnkownPage(object param);
        void ShowSelectPage(object param);
        void ShowDfuInfoPage(object param);
        void ShowDfuModePage(object param);
        void ShowOtherDfuModePage(object param);
        void ShowRecoveryModePage(object param);
        void ShowOtherRecoveryModePage(object param);
        void ShowRecoveryInfoPage(object param);
        void ShowRestoreInfoPage(object param);
        void ShowExitDfuPage(object param);
        void ShowConnectedPage(object param);
        void ShowNormalPage(object param);
        void ShowReadyPage(object param);
        void ShowiTunesPage(object param);
    }

    public interface IRepairPageNavigate
    {
        void ShowStartPage(object param);
        void ShowDownloadPage(object param);
        void ShowRepairPage(object param);
        void ShowFinishPage(object param);
        void ShowVerifyPage(object param);
    }
}
