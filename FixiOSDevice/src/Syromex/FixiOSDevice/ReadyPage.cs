/*
 * Shows the step before a repair starts. The page displays the name and iOS version of the device
 * it received, and a checkbox decides whether data is kept. Clicking the button first passes an
 * authorization check. It then confirms that the device is still on USB, matching by padded hex
 * ECID and unique ID, and logs its mode. If data will be erased, the user must confirm. Only then
 * does it hand the device info to the repair page. A disconnect event for the same device, matched
 * by unique ID in normal mode or by ECID in recovery and DFU mode, sends both navigators back to
 * the device and unknown pages.
 */
using System;
using System.Windows.Forms;

using Syromex;
using Syromex.Express;
using Syromex.Express.IO;
using WUL.ToDo;
using WUL.Ctrls;
using WUL.Core;
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
    public partial class ReadyPage : GUserControl, IPage
    {
        /// <summary>
        /// Holds a private copy set in OnPageEnter and cleared to null in OnPageLeave. The
        /// disconnect handler relies on this null to ignore events while the page is inactive.
        /// </summary>
        private RepairDeviceInfo repairDeviceInfo ;
       
        public ReadyPage()
        {
            InitializeComponent();
            
            lblName.Text = ML.GetText("INF_Repair_DeviceModel");
            lblSerial.Text = ML.GetText("INF_Repair_SystemVersion");
        }

        /// <summary>
        /// SafeInvoke runs the page navigation through the control, not directly in the event's own
        /// context. A normal-mode disconnect is matched by UniqueDeviceID, and a recovery or DFU
        /// disconnect by ECID.
        /// </summary>
        private void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
        {
            this.SafeInvoke(delegate()
            {
                if (e.ConnectionAction == DeviceConnectAction.MuxDisconnect)
                {
                    if (repairDeviceInfo != null && repairDeviceInfo.UniqueDeviceID == e.Device.UniqueDeviceID)
                    {
                        IMainPageNavigate mainPageNavigate = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IMainPageNavigate));
                        mainPageNavigate.ShowDevicePage(null);
                        IDevicePageNavigate devicePageNavigate = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
                        devicePageNavigate.ShowUnkownPage(null);                        
                    }
                }
                else if (e.ConnectionAction == DeviceConnectAction.RecoveryDisconnect
                       || e.ConnectionAction == DeviceConnectAction.DFUDisconnect)
                {
                    // An ECID of 0 is treated as unknown. Without this guard, any recovery device
                    // also reporting 0 would match.
                    if (repairDeviceInfo != null && repairDeviceInfo.ECID!=0 && e.Undevice.ECID == repairDeviceInfo.ECID)
                    {
                        IMainPageNavigate mainPageNavigate = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IMainPageNavigate));
                        mainPageNavigate.ShowDevicePage(null);
                        IDevicePageNavigate devicePageNavigate = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
                        devicePageNavigate.ShowUnkownPage(null);                       
                    }
                }
               
            });
        }

        #region IPage 成员

        /// <summary>
        /// param must be a RepairDeviceInfo: another type throws InvalidCastException, and null
        /// fails on the first property read. The copy is field by field, so setting KeepData later
        /// does not change the caller's object, though Param is still shared by reference.
        /// </summary>
        void IPage.OnPageEnter(object prevPage, object param)
        {
            DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOS_ReadyPage, null);
            RepairDeviceInfo deviceInfo = (RepairDeviceInfo)param;
            this.repairDeviceInfo = new RepairDeviceInfo();
            this.repairDeviceInfo.DeviceName = deviceInfo.DeviceName;
            this.repairDeviceInfo.ECID = deviceInfo.ECID;
            this.repairDeviceInfo.FirmwarePath = deviceInfo.FirmwarePath;
            this.repairDeviceInfo.IOSVersion = deviceInfo.IOSVersion;
            this.repairDeviceInfo.KeepData = deviceInfo.KeepData;
            this.repairDeviceInfo.Param = deviceInfo.Param;
            this.repairDeviceInfo.ProductType = deviceInfo.ProductType;
            this.repairDeviceInfo.SHACode = deviceInfo.SHACode;
            this.repairDeviceInfo.UniqueDeviceID = deviceInfo.UniqueDeviceID;
            this.repairDeviceInfo.URL = deviceInfo.URL;

            this.lblNameValue.Text = this.repairDeviceInfo.DeviceName;
            this.lblSerialValue.Text = this.repairDeviceInfo.IOSVersion;
            // The box is pre-checked only when RepairTimes is 0. On later repairs it starts
            // unchecked, which routes the click through the erase confirmation.
            if (Global.RepairTimes == 0)
            {
                cbData.Checked = true;
            }
            else
            {
                cbData.Checked = false;
            }
        }

        void IPage.OnPageLeave()
        {
            this.repairDeviceInfo = null;
        }

        #endregion

        #region Page 成员

        public void OnAfterEnter()
        {
        }

        #endregion

        private void btnReg_Click(object sender, EventArgs e)
        {
            DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOS_Trial, null);
            if (!WAFManger.CheckWAFAuath())
            {
                WAFManger.ShowWAFAuathForm();
                return;
            }

            int deviceType = 0;
            // Formats the ECID as uppercase hex padded to 16 digits, for example 0x1A2B becomes
            // "0000000000001A2B".
            string ecid = repairDeviceInfo.ECID.ToString("X").PadLeft(16, '0');
            
            // The call fills deviceType. If the device is not found, the user is told and both
            // navigators reset, and nothing further is logged.
            if (!EnumUSBDeviceInfo.GetAppleDeviceByEnumUSB(ecid, repairDeviceInfo.UniqueDeviceID, ref deviceType))
            {
                 MsgBox.ShowInfo(ML.GetText("INF_Repair_NoDevice"));
                 IMainPageNavigate mainPageNavigate = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IMainPageNavigate));
                 mainPageNavigate.ShowDevicePage(null);
                 IDevicePageNavigate devicePageNavigate = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
                 devicePageNavigate.ShowUnkownPage(null); 
                 return;
            }           

            // Only the values -1 to 3 are logged as a status; any other value logs nothing.
            if (deviceType == -1)
            {
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOSstatus, "Unknow");
            }
            else if (deviceType == 0)
            {
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOSstatus, "Recovery");
            }
            else if (deviceType == 1)
            {
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOSstatus, "DFU");
            }
            else if (deviceType == 2)
            {
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOSstatus, "DRestoreFU");
            }
            else if (deviceType == 3)
            {
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOSstatus, "Normal");
            }

            // Unchecked means the data will be erased. Any result from ConfirmForm other than OK
            // aborts before the mode is logged or any page changes.
            if (!cbData.Checked)
            {
                using (ConfirmForm frmConfirm = new ConfirmForm(repairDeviceInfo))
                {
                    if (frmConfirm.ShowDialog(Global.MainForm) != DialogResult.OK)
                    {
                        return;
                    }
                }
            }            
            string mode = cbData.Checked ? "Keep_data" : "clean_data";

            DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOSmoder, mode);
            DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOS_Device, repairDeviceInfo.ProductType);
            
            // The choice is written only after confirmation, so the repair page receives the final
            // setting.
            repairDeviceInfo.KeepData = cbData.Checked;

            // The main view switches to the repair page before that page receives the device info,
            // and the device view is reset afterwards.
            IMainPageNavigate mainPageNavigate1 = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IMainPageNavigate));
            mainPageNavigate1.ShowRepairPage(null);
            
            IRepairPageNavigate repairPageNavigate = (IRepairPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IRepairPageNavigate));
            repairPageNavigate.ShowRepairPage(repairDeviceInfo);
            
            IDevicePageNavigate devicePageNavigate1 = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
            devicePageNavigate1.ShowUnkownPage(null); 

        }        
               
    }

    /// <summary>
    /// Plain property bag that carries one device's repair details between pages. ECID is a long
    /// that defaults to 0, which the disconnect handler treats as unknown, and FirmwarePath is
    /// stored in ipswPath.
    /// </summary>
    public class RepairDeviceInfo
    {
        private object param ;
        private long ecid ;
        private string url;
        private string ipswPath;
        private string shaCode;
        private string iosversion;
        private string deviceName;
        private string productType;
        private bool keepData;
        private string uniqueDeviceID;
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        public bool KeepData
        {
            get { return keepData; }
            set { keepData = value; }
        }

        
        public string URL
        {
            get { return url; }
            set { url = value; }
        }
        public string IOSVersion
        {
            get { return iosversion; }
            set { iosversion = value; }
        }

        

        public string FirmwarePath
        {
            get { return ipswPath; }
            set { ipswPath = value; }
        }

        public long ECID
        {
            get { return ecid; }
            set { ecid = value; }
        }

        public string UniqueDeviceID
        {
            get { return uniqueDeviceID; }
            set { uniqueDeviceID = value; }
        }

        public string SHACode
        {
            get { return shaCode; }
            set { shaCode = value; }
        }

        public string ProductType
        {
            get { return productType; }
            set { productType = value; }
        }

        public Object Param
        {
            get { return param; }
            set { param = value; }
        }
    }
    
}
