/*
 * The usage events of the repair flow. Each one is handed to DataCollect under the category of
 * this feature, with the behaviour's name as the action.
 */
namespace Syromex.FixiOSDevice
{
    public static class DCSystemBehavior
    {
        public const string Category = "SystemRecovery";

        public enum SystemBehavior
        {
            Start,
            SystemConnect_Normal,
            SystemConnect_recovery,
            EnterDownloadFirmware,
            SelectFirmware_import,
            SelectFirmware_import_Failed,
            DownloadFirmware,
            DownloadFirmwareSuccess,
            DownloadFirmwareFail,
            FixiOS_ReadyPage,
            FixiOS_Trial,
            FixiOSstatus,
            FixiOSmoder,
            FixiOS_Device,
            FixiOS,
            FixiOS_Rip,
            FixiOSSuccess,
            FixiOSFail,
            FixIOSDeviceIDScuccess
        }

        public static void DataCollectItem(SystemBehavior behavior, string label)
        {
            if (label == null)
                DataCollect.DataCollectItemQueue(Category, behavior.ToString());
            else
                DataCollect.DataCollectSingleItem(Category, behavior.ToString(), label);
        }
    }
}
