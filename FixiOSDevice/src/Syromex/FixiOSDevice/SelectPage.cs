/*
 * Lets the user choose device type, class, model and firmware version from the entries in
 * Configs.Instance.SupportDevice, then download that firmware, import a local package, or copy the
 * download link. OnPageEnter prefills the four combo boxes from the device it is given. Each box's
 * SelectedIndexChanged handler refills the boxes after it, and the model and version handlers
 * resolve the chosen entry's URL and hash into downloadURL, shaCode and repairDeviceInfo.
 * CheckAllCmbBox enables the buttons only when class, model and version all have text. OnPageEnter
 * subscribes to device connect events and OnPageLeave removes that subscription; while subscribed,
 * OnDeviceConnected leaves the page when the tracked device disconnects.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WUL.Ctrls;
using System.IO;
using System.Management;
using System.Diagnostics;
using Microsoft.Win32;
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
    public partial class SelectPage : GUserControl, IPage
    {
        public SelectPage()
        {
            InitializeComponent();
            
            // All three buttons start disabled; only CheckAllCmbBox turns them on, once class,
            // model and version are all filled.
            this.BtnDown.Enabled = false;
            this.btnCopy.Enabled = false;
            this.btnSelect.Enabled = false;
            
            this.cmbDevice.PlaceHolderText = ML.GetText("INF_RepairDeviceType");
            this.cmbSupport.PlaceHolderText = ML.GetText("INF_RepairDeviceClass");
            this.cmbModel.PlaceHolderText = ML.GetText("INF_RepairDeviceModel");
            this.cmbVersion.PlaceHolderText = ML.GetText("INF_RepairFirmwareVerion");
            // The tooltips are copied after the placeholders are set, so they show the localized
            // text rather than the designer defaults.
            this.cmbDevice.ToolTip = cmbDevice.PlaceHolderText;
            this.cmbSupport.ToolTip = cmbSupport.PlaceHolderText;
            this.cmbModel.ToolTip = cmbModel.PlaceHolderText;
            this.cmbVersion.ToolTip = cmbVersion.PlaceHolderText;
        }

        /// <summary>
        /// Created in OnPageEnter before UpdateSelectItem writes to it, and kept after OnPageLeave,
        /// so a later entry can fall back on its stored ProductType and DeviceName.
        /// </summary>
        private RepairDeviceInfo repairDeviceInfo;
        private IOSDevice currentDevice;
        private UnNormalDeviceInfo deviceInfo;
        /// <summary>
        /// Taken from whichever device object is passed in; OnDeviceConnected matches it against
        /// Recovery and DFU disconnects.
        /// </summary>
        private long ecid;
        /// <summary>
        /// Set only when a config entry matches the selected version, and copied into
        /// repairDeviceInfo before each navigation.
        /// </summary>
        private string downloadURL;
        /// <summary>
        /// Holds the config entry's MD5Value. cmbModel_SelectedIndexChanged resets it to empty, so
        /// an empty value there means no entry matched.
        /// </summary>
        private string shaCode;
        private string deviceName;
        /// <summary>
        /// Set only for an IOSDevice; used to match MuxDisconnect events when currentDevice is
        /// null.
        /// </summary>
        private string uniqueDeviceID;
        
        /// <summary>
        /// Preselects the boxes for a product type string and uses only the first map whose
        /// lowercased ProductType contains the lowercased dt. For example, "iPhone10,3" becomes
        /// "iphone10,3", which matches a map whose type is "iPhone10,3". Because the string
        /// contains "iphone", index 0 is then selected in cmbDevice.
        /// </summary>
        private void UpdateSelectItem(string dt,string deviceName)
        {
            this.deviceName = deviceName;
            string[] deviceList = new string[] {
                "iphone",
                "ipad",
                "ipod",
                "apple",
            };
            dt = dt.ToLower();
            DeviceTypeMap[] devices = Configs.Instance.SupportDevice;
            foreach (DeviceTypeMap map in devices)
            {
                if (map.ProductType.ToLower().Contains(dt))
                {
                    // The first three entries of deviceList follow the item order of cmbDevice:
                    // iPhone, iPad, iPod.
                    for (int i = 0; i < deviceList.Length; i++)
                    {
                        string device = deviceList[i];
                        if (dt.Contains(device))
                        {
                            cmbDevice.SelectedIndex = i;
                            break;
                        }
                    }
                    // The order matters. Each selection relies on its SelectedIndexChanged handler
                    // to fill the next box, so the class must be selected before the model, and
                    // the model before the version.
                    FindCmbItem(cmbSupport, map.DisplayName);
                    FindCmbItem(cmbModel, map.Model);

                    FindCmbItem(cmbVersion, map.NewIOSVersion);
                    // A map carries either one NewIOSVersion or a VeList. When it has a VeList,
                    // the version already in cmbVersion is looked up in it; that text may have
                    // been auto-picked by the model handler when only one version was listed.
                    if (map.NewIOSVersion == null && map.VeList != null)
                    {
                        foreach (VersionInfoMap info in map.VeList)
                        {
                            if (info.NewIOSVersion == cmbVersion.Text)
                            {
                                this.downloadURL = info.NewURL;
                                this.shaCode = info.MD5Value;
                                this.repairDeviceInfo.URL = this.downloadURL;
                                this.repairDeviceInfo.SHACode = this.shaCode;
                                this.repairDeviceInfo.IOSVersion = cmbVersion.Text;
                                Global.GetiPhoneInfo(ref repairDeviceInfo);
                                break;

                            }
                        }
                        // Both this break and the one below end the outer loop. Only the first
                        // matching map is ever used, whether or not a version was resolved.
                        if (string.IsNullOrEmpty(this.shaCode))
                        {
                            break;
                        }

                    }
                    else
                    {
                        this.downloadURL = map.NewURL;
                        this.shaCode = map.MD5Value;
                        this.repairDeviceInfo.URL = this.downloadURL;
                        this.repairDeviceInfo.SHACode = this.shaCode;
                        this.repairDeviceInfo.IOSVersion = cmbVersion.Text;
                        Global.GetiPhoneInfo(ref repairDeviceInfo);
                    }
                    break;

                }
            }
            // Recomputes the button state from the preselected text and moves focus to Download.
            this.CheckAllCmbBox();
            BtnDown.Focus();
        }

        /// <summary>
        /// Selects the first item equal to findValue, ignoring case. If nothing matches, or
        /// findValue is null, the current selection is left as it is.
        /// </summary>
        private void FindCmbItem(GComboBox cmb, string findValue)
        {
            for (int j = 0; j < cmb.Items.Count; j++)
            {
                if (string.Compare(cmb.Items[j].ToString(), findValue, true) == 0)
                {
                    cmb.SelectedIndex = j;
                    break;
                }
            }
        }

        /// <summary>
        /// Centres the link label, then left-aligns the two label-and-button rows at a shared
        /// offset that centres the wider row. With the designer sizes on a 1130-wide page, the copy
        /// row is 361+100+10=471 and the select row is 331+100+10=441. Both labels then start at
        /// (1130-471)/2=329, btnCopy at 700 and btnSelect at 670.
        /// </summary>
        private void AdjustControl()
        {
            lblModel.Left = (Width - lblModel.Width) / 2;

            int H_Width = lblCopy.Width + btnCopy.Width + 10;
            int D_Width = lblSelect.Width + btnSelect.Width + 10;

            int L_Width = Math.Max(H_Width, D_Width);
            
            lblCopy.Left = (Width - L_Width) / 2;
            btnCopy.Left = lblCopy.Left + lblCopy.Width + 10;

            lblSelect.Left = lblCopy.Left;
            btnSelect.Left = lblSelect.Left + lblSelect.Width + 10;
        }

        #region IPage Members
        public void OnPageEnter(object prevPage, object param)
        {
            // A null param returns before the Connect subscription, so the page does not track any
            // device.
            if (param == null)
            {
                return;
            }

            if(this.Visible)
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.EnterDownloadFirmware, null);

            if (this.repairDeviceInfo == null)
            {
                this.repairDeviceInfo = new RepairDeviceInfo();
            }

            // Reset on each entry; btnSelect_Click sets it to true after a local firmware import.
            Global.DataCollectSelected = false;

            string dt = null;

            // Added on every non-null entry and removed in OnPageLeave, so enter and leave calls
            // must stay paired.
            IOSDeviceManager.Instance.Connect += OnDeviceConnected;

            if (param is UnNormalDeviceInfo)
            {
                this.deviceInfo = (UnNormalDeviceInfo)param;
                this.ecid = this.deviceInfo.ECID;
                // Cleared so that an ID left over from an earlier IOSDevice cannot trigger the
                // MuxDisconnect branch for this device.
                this.uniqueDeviceID = null;
                dt = deviceInfo.DeviceType;
                UpdateSelectItem(dt, deviceInfo.DeviceName);
            }
            else if (param is IOSDevice)
            {
                this.currentDevice = (IOSDevice)param;
                this.ecid = this.currentDevice.ECID;
                dt = currentDevice.ProductType;
                this.uniqueDeviceID = currentDevice.UniqueDeviceID;
                UpdateSelectItem(dt, currentDevice.DeviceName);
            }

            // Runs after the boxes are prefilled so that the rows are centred using the labels'
            // current widths.
            AdjustControl();

            // Copies the resolved state into repairDeviceInfo so the later pages get the same
            // ECID, URL, hash and version.
            this.repairDeviceInfo.ECID = this.ecid;
            this.repairDeviceInfo.URL = this.downloadURL;
            this.repairDeviceInfo.SHACode = this.shaCode;
            this.repairDeviceInfo.IOSVersion = cmbVersion.Text;
            repairDeviceInfo.UniqueDeviceID = this.uniqueDeviceID;
            if (this.currentDevice != null)
            {
                repairDeviceInfo.UniqueDeviceID = this.currentDevice.UniqueDeviceID;
            }

            // Runs when param is neither known type or carries no type string. The boxes are then
            // prefilled from the ProductType and DeviceName stored during an earlier visit.
            if (string.IsNullOrEmpty(dt))
            {
                this.ecid = repairDeviceInfo.ECID;
                UpdateSelectItem(repairDeviceInfo.ProductType, repairDeviceInfo.DeviceName);
            }
            else
            {
                // Stored so that a later entry without a type can reuse it through the fallback
                // above.
                repairDeviceInfo.ProductType = dt;
            }

            // Called again after all fields are updated, whether or not UpdateSelectItem already
            // called it.
            Global.GetiPhoneInfo(ref repairDeviceInfo);
        }

        public void OnPageLeave()
        {
            // Clearing the version disables all three buttons through CheckAllCmbBox until a
            // version is chosen again.
            this.cmbVersion.Text = "";
            this.cmbVersion.SelectedIndex = -1;
            CheckAllCmbBox();
            this.deviceInfo = null;
            this.currentDevice = null;
            IOSDeviceManager.Instance.Connect -= OnDeviceConnected;

        }

        /// <summary>
        /// Intentionally empty; it is part of the IPage contract.
        /// </summary>
        public void OnAfterEnter()
        {

        }

        #endregion

        /// <summary>
        /// Returns to the unknown-device page when the tracked device disconnects; every other
        /// connect action is ignored. Recovery and DFU disconnects are matched by ECID against
        /// deviceInfo or repairDeviceInfo. A zero ECID is never treated as a match. USB mux
        /// disconnects are matched by UniqueDeviceID.
        /// </summary>
        private void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
        {
            this.SafeInvoke((MethodInvoker)delegate {
                // Because repairDeviceInfo is created on the first non-null entry and never
                // cleared, this return only happens before that first entry.
                if (this.deviceInfo == null && currentDevice == null && this.repairDeviceInfo == null)
                {
                    Trace.WriteLine("DfuInfoPage deviceInfo is null;");
                    return;
                }

                IDevicePageNavigate deviceNavigate = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance
                    .GetService(typeof(IDevicePageNavigate));

                if (e.ConnectionAction == DeviceConnectAction.RecoveryDisconnect ||
                e.ConnectionAction == DeviceConnectAction.DFUDisconnect)
                {
                    if ((this.deviceInfo != null && this.deviceInfo.ECID != 0 && e.Undevice.ECID == this.deviceInfo.ECID) ||
                        (this.repairDeviceInfo != null && this.repairDeviceInfo.ECID != 0 && e.Undevice.ECID == this.repairDeviceInfo.ECID))
                    {
                        deviceNavigate.ShowUnkownPage(null);
                    }
                }
                else if (e.ConnectionAction == DeviceConnectAction.MuxDisconnect)
                {
                    // With no IOSDevice, the stored ID is used instead; if it is empty, a mux
                    // disconnect is ignored.
                    if (this.currentDevice == null && !string.IsNullOrEmpty(this.uniqueDeviceID))
                    {
                        if (e.Device.UniqueDeviceID == this.uniqueDeviceID)
                        {
                            deviceNavigate.ShowUnkownPage(null);
                        }
                    }
                    else if (this.currentDevice != null && e.Device.UniqueDeviceID == this.currentDevice.UniqueDeviceID)
                    {
                        deviceNavigate.ShowUnkownPage(null);
                    }
                }
            });
        }
        /// <summary>
        /// Clears the class, model and version boxes, then adds each distinct DisplayName whose
        /// ProductType contains the chosen type, ignoring case. For example, "iPad" collects the
        /// names of all maps whose type contains "ipad".
        /// </summary>
        private void cmbDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.cmbSupport.Items.Clear();
            this.cmbModel.Items.Clear();
            this.cmbVersion.Items.Clear();
            this.cmbSupport.Text = "";
            this.cmbModel.Text = "";
            this.cmbVersion.Text = "";
            DeviceTypeMap[] devices = Configs.Instance.SupportDevice;
            foreach (DeviceTypeMap map in devices)
            {
                if(map.ProductType.ToLower().Contains(this.cmbDevice.Text.ToLower()))
                {
                    AddComboBoxItem(this.cmbSupport, map.DisplayName);
                }
            }
            cmbSupport.Focus();
            CheckAllCmbBox();
        }

        /// <summary>
        /// Fills models and versions from every map whose DisplayName contains the chosen class
        /// text, ignoring case. A choice "A" therefore also collects maps named "AB". Versions from
        /// all those maps are merged into one list, with repeats removed by AddComboBoxItem.
        /// </summary>
        private void cmbSupport_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.cmbModel.Items.Clear();
            this.cmbVersion.Items.Clear();
            this.cmbModel.Text = "";
            this.cmbVersion.Text = "";
            DeviceTypeMap[] devices = Configs.Instance.SupportDevice;
            foreach (DeviceTypeMap map in devices)
            {
                if (map.DisplayName.ToLower().Contains(this.cmbSupport.Text.ToLower()))
                {
                    AddComboBoxItem(this.cmbModel, map.Model);
                    if (map.NewIOSVersion == null && map.VeList != null)
                    {
                        foreach (VersionInfoMap info in map.VeList)
                        {
                            AddComboBoxItem(this.cmbVersion, info.NewIOSVersion);
                        }
                    }
                    else
                    {
                        AddComboBoxItem(this.cmbVersion, map.NewIOSVersion);
                    }
                }
            }
            cmbModel.Focus();
            CheckAllCmbBox();
        }

        /// <summary>
        /// The designer wires this handler to both cmbModel and cmbVersion. It looks for a map with
        /// exactly this DisplayName and Model whose version, single or in VeList, equals the
        /// version text. On a match it records that map's URL and hash.
        /// </summary>
        private void cmbModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            string DisplayName = this.cmbSupport.Text;
            string model = this.cmbModel.Text;
            this.shaCode = string.Empty;
            DeviceTypeMap[] devices = Configs.Instance.SupportDevice;
            foreach (DeviceTypeMap map in devices)
            {
                if (map.DisplayName == DisplayName && map.Model == model)
                {
                    if (!(map.NewIOSVersion == null && map.VeList != null))
                    {
                        if (map.NewIOSVersion == this.cmbVersion.Text)
                        {
                            this.downloadURL = map.NewURL;
                            this.shaCode = map.MD5Value;
                            this.repairDeviceInfo.SHACode = this.shaCode;
                            this.repairDeviceInfo.URL = this.downloadURL;
                            this.repairDeviceInfo.IOSVersion = cmbVersion.Text;
                            Global.GetiPhoneInfo(ref repairDeviceInfo);
                            break;
                        }

                    }
                    else
                    {
	                    foreach (VersionInfoMap info in map.VeList)
	                    {
	                        if (info.NewIOSVersion == this.cmbVersion.Text)
	                        {
	                            this.downloadURL = info.NewURL;
	                            this.shaCode = info.MD5Value;
	                            this.repairDeviceInfo.SHACode = this.shaCode;
                            this.repairDeviceInfo.URL = this.downloadURL;
                            this.repairDeviceInfo.IOSVersion = cmbVersion.Text;
	                            Global.GetiPhoneInfo(ref repairDeviceInfo);
	                            break;
	                        }
	                    }
                        // If no VeList entry matched, the search moves on, because another map
                        // with the same name and model may list the version.
                        if (string.IsNullOrEmpty(this.shaCode))
                        {
                            continue;
                        }
                        break;

                    }
                }
            }

            // When only one version is listed it is selected automatically. That selection raises
            // this handler again through cmbVersion, which then resolves the URL for it.
            if (this.cmbVersion.Items.Count == 1)
            {
                cmbVersion.SelectedIndex = 0;
            }
            this.cmbModel.Focus();
            CheckAllCmbBox();
        }

        /// <summary>
        /// Adds findValue only if no item has exactly the same text; unlike FindCmbItem, the
        /// comparison is case-sensitive.
        /// </summary>
        private void AddComboBoxItem(GComboBox cmb, string findValue)
        {
            bool IsAdd = false;
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                if (cmb.Items[i].ToString() == findValue)
                {
                    IsAdd = true;
                    break;
                }
            }
            if (!IsAdd)
            {
                cmb.Items.Add(findValue);
            } 
        }

        /// <summary>
        /// cmbDevice is not checked; class, model and version text alone decide the state of all
        /// three buttons.
        /// </summary>
        private void CheckAllCmbBox()
        {
            this.BtnDown.Enabled =
                !string.IsNullOrEmpty(this.cmbSupport.Text) &&
                !string.IsNullOrEmpty(this.cmbModel.Text) &&
                !string.IsNullOrEmpty(this.cmbVersion.Text);
            this.btnSelect.Enabled = this.BtnDown.Enabled;
            this.btnCopy.Enabled = this.BtnDown.Enabled;
        }



        /// <summary>
        /// If a firmware file was recorded earlier and its size equals the length HttpDownload
        /// reports for the URL, the download is skipped and the ready page opens. For example, a
        /// file and a reported length of 3,000,000,000 bytes each go straight to the ready page.
        /// Any difference goes to the download page.
        /// </summary>
        private void BtnDown_Click(object sender, EventArgs e)
        {
            if (this.repairDeviceInfo != null)
            {
                this.repairDeviceInfo.ECID = this.ecid;
                this.repairDeviceInfo.URL = this.downloadURL;
                this.repairDeviceInfo.SHACode = this.shaCode;
                this.repairDeviceInfo.IOSVersion = cmbVersion.Text;
                this.repairDeviceInfo.DeviceName = this.deviceName;
                string path = this.repairDeviceInfo.FirmwarePath;
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    long length = HttpDownload.GetDownloadLength(this.downloadURL);
                    FileInfo info = new FileInfo(path);
                    if (info.Length == length)
                    {
                        IMainPageNavigate main = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance
                                                    .GetService(typeof(IMainPageNavigate));
                        main.ShowDevicePage(null);

                        IDevicePageNavigate dev = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance
                                                   .GetService(typeof(IDevicePageNavigate));

                        dev.ShowReadyPage(repairDeviceInfo);
                        return;
                    }
                }


            }
            Trace.WriteLine("BtnDown_Click: Model_" + cmbModel.Text);
            Trace.WriteLine("BtnDown_Click: downloadURL_" + this.downloadURL);

            IMainPageNavigate mainNavigate = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance
                                        .GetService(typeof(IMainPageNavigate));
            mainNavigate.ShowRepairPage(null);

            // This null check lets the click work even if OnPageEnter never created the object.
            if (this.repairDeviceInfo == null)
            {
                this.repairDeviceInfo = new RepairDeviceInfo();
            }
            this.repairDeviceInfo.ECID = this.ecid;
            this.repairDeviceInfo.URL = this.downloadURL;
            this.repairDeviceInfo.SHACode = this.shaCode;
            // Only this download path passes the connected IOSDevice on as Param.
            this.repairDeviceInfo.Param = this.currentDevice;
            this.repairDeviceInfo.IOSVersion = cmbVersion.Text;
            this.repairDeviceInfo.DeviceName = this.deviceName;
            IRepairPageNavigate repair = (IRepairPageNavigate)FixiOSDeviceServiceProvider.Instance
                                       .GetService(typeof(IRepairPageNavigate));
            repair.ShowDownloadPage(this.repairDeviceInfo);
        }

        /// <summary>
        /// Reads the default value of the iTunes App Paths key. If that file is missing, it tries
        /// the same path with a .dll extension. It returns that file's FileVersion, or an empty
        /// string when the key or file is missing or any exception is thrown.
        /// </summary>
        private string GetItunesVersion()
        {
            string installedVersion = string.Empty;
            try
            {
                using (RegistryKey iTunesRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\iTunes.exe"))
                {
                    if (iTunesRegKey != null)
                    {
                        string appPath = (string)iTunesRegKey.GetValue("");

                        if (!string.IsNullOrEmpty(appPath) )
                        {
                            if (!File.Exists(appPath))
                            {
                                appPath = Path.ChangeExtension(appPath, "dll");
                            }
                            
                            if (File.Exists(appPath))
                            {
                                installedVersion = FileVersionInfo.GetVersionInfo(appPath).FileVersion;
                            }
                        }

                
                    }
                }
            }
            catch
            {
            }

            return installedVersion;
        }

        /// <summary>
        /// Opens the browse dialog in the firmware package folder. A cancel or null path returns
        /// without changing anything; otherwise the chosen file is recorded and the verify page
        /// opens.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            string patchFilePath = "";
            RecoveryBrowsePathForm browsePathForm = new RecoveryBrowsePathForm();
            browsePathForm.LastBackupPath = Global.FirmwarePackageFolder;
            browsePathForm.SetRecoveryModel(true);
            if (browsePathForm.ShowDialog(Global.MainForm) == DialogResult.OK)
            {
                String FirmwarePath = browsePathForm.FirmwarePath;
                if (FirmwarePath != null)
                    patchFilePath = FirmwarePath;
            }
            if (string.IsNullOrEmpty(patchFilePath))
            {
                return;
            }

            this.repairDeviceInfo.ECID = this.ecid;
            this.repairDeviceInfo.URL = this.downloadURL;
            this.repairDeviceInfo.SHACode = this.shaCode;
            this.repairDeviceInfo.IOSVersion = cmbVersion.Text;
            this.repairDeviceInfo.DeviceName = this.deviceName;
            this.repairDeviceInfo.FirmwarePath = patchFilePath;
            IMainPageNavigate mainNavigate = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance
                        .GetService(typeof(IMainPageNavigate));
            mainNavigate.ShowRepairPage(null);
            IRepairPageNavigate repair = (IRepairPageNavigate)FixiOSDeviceServiceProvider.Instance
                                   .GetService(typeof(IRepairPageNavigate));
            repair.ShowVerifyPage(this.repairDeviceInfo);

            Global.DataCollectSelected = true;
            DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.SelectFirmware_import, null);
        }

        /// <summary>
        /// The model help form is shown modally and disposed when it closes.
        /// </summary>
        private void lblModel_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            using (iPhoneModelForm iForm = new iPhoneModelForm())
            {
                iForm.ShowDialog();
            }
        }

        /// <summary>
        /// An empty URL leaves the clipboard untouched. Clipboard errors, such as another process
        /// holding the clipboard, are only traced.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(this.downloadURL))
                {
                    Clipboard.Clear();
                    Clipboard.SetText(this.downloadURL);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("btnCopy_Click:" + ex.Message);
            }
        }
    }
}
