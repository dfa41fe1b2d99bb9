/*
 * Checks a firmware file's SHA code before a repair and moves on to the ready page when it
 * matches. OnPageEnter copies the RepairDeviceInfo passed in. It starts the checker on a file or
 * on a directory, depending on whether the firmware path names an existing file, and starts both
 * animations. The checker reports through two callbacks marshalled to the UI thread. One drives
 * the progress bar and percentage label. The other either shows the error text and Back button, or
 * stores the verified path and navigates onward.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using WUL.Apps;
using WUL.Apps.UI;
using WUL.Ctrls;
using WUL.Core;
using ZALRELIN.Device.IOS.COM;
using WUL.Localization;
using WUL.UnZip;
using System.Diagnostics;

namespace Syromex.FixiOSDevice
{
    public class VerifyingPage : GUserControl, IPage
    {
        /// <summary>
        /// Relative to Global.AppPath; the constructor joins the two to load the repairing
        /// animation.
        /// </summary>
        private const string repairing = "Skin\\Default\\GIF\\FixiPhone.gif";
        private GProgressBar pbScanning;
        private GLabel lblTipDesc;
        private GLabel lblRate;
        private GLabel lblCheckFirmwareValue;
        private GLabel lblTipDesc1;
        private GImage imgProgressWait;
        private GPanel pnlRight;
        private GImage imgRepairing;
        private GPanel pnlBanner;
        private GLabel lblCheckOutError;
        private GButton btnBack;
        /// <summary>
        /// The page's own copy of the device data, filled in OnPageEnter and cleared in
        /// OnPageLeave.
        /// </summary>
        private RepairDeviceInfo repairDeviceInfo = null;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created on first entry only, so its two handlers are subscribed once however often the
        /// page is shown.
        /// </summary>
        private HashSHA hashSHA = null;
        public VerifyingPage()
        {
            this.InitializeComponent();
            // The GIF stays still until OnPageEnter starts the check.
            this.imgRepairing.ImageLocation = Path.Combine(Global.AppPath, repairing);
            this.imgRepairing.Animated = false;
            this.imgProgressWait.InitialImage = null;
        }

        /// <summary>
        /// 修复进度处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnRepairProgress(object sender, ProgressEventArgs args)
        {
            // When called off the UI thread, the method re-invokes itself synchronously on it and
            // returns.
            if (this.InvokeRequired)
            {
                this.Invoke(new ProgressEventHandle(OnRepairProgress), new object[] { sender, args });
                return;
            }
            try
            {
                // Maximum is set before Value so the new position fits the range. The percentage
                // uses integer division: position 37 of 120 gives 3700 / 120 = 30, shown as "30%".
                // Exceptions here are only written to debug output.
                this.pbScanning.Maximum = args.Max;
                this.pbScanning.Value = args.Position;
                string progressText = (this.pbScanning.Value * 100 / this.pbScanning.Maximum).ToString() + "%";
                this.lblRate.Text = progressText;
            }
            catch (Exception e)
            {
                Debug.WriteLine("RepairingPage_Progress:" + e.Message);
            }
        }

        private void OnProcesssBarValue(int value)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                // Values above 100 are dropped, so the bar and label keep their last value.
                if (value <= 100)
                {
                    this.pbScanning.Value = value;
                    this.lblRate.Text = String.Format("{0}%", value);
                }
            }));
        }

        private void OnProcesssCode(bool match, string filePath)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                // On a mismatch the page stops its animations and offers Back instead of
                // navigating. The failure is recorded only when data collection is selected.
                if (!match)
                {
                    this.btnBack.Visible = true;
                    this.lblCheckOutError.Visible = true;
                    this.imgRepairing.Animated = false;
                    this.imgProgressWait.Animated = false;
                    if (Global.DataCollectSelected)
                    {
                        DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.SelectFirmware_import_Failed, null);
                    }
                    return;
                }
                // The verified path replaces the one passed in. The main page then switches to the
                // device page before the device navigator shows the ready page with this info.
                repairDeviceInfo.FirmwarePath = filePath;
                //进入Main界面
                IMainPageNavigate mainNav = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IMainPageNavigate));
                mainNav.ShowDevicePage(null);
                //进入Repaiter界面
                IDevicePageNavigate devicesNav = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
                devicesNav.ShowReadyPage(repairDeviceInfo);
                Global.SetiPhoneInfo(repairDeviceInfo);
            }));
        }

        #region IPage 成员

        public void OnPageEnter(object prevPage, object param)
        {
            this.btnBack.Visible = false;
            this.lblCheckOutError.Visible = false;
            this.pbScanning.Visible = true;
            this.pbScanning.Value = 0;
            this.lblRate.Text = "0%";
            this.lblRate.ForeColor = Color.FromArgb(87, 173, 244);

            // param must be a RepairDeviceInfo. Its fields are copied into a new instance, so
            // setting FirmwarePath later leaves the caller's object as it was.
            RepairDeviceInfo deviceInfo = (RepairDeviceInfo)param;
            repairDeviceInfo = new RepairDeviceInfo();
            repairDeviceInfo.DeviceName = deviceInfo.DeviceName;
            repairDeviceInfo.ECID = deviceInfo.ECID;
            repairDeviceInfo.FirmwarePath = deviceInfo.FirmwarePath;
            repairDeviceInfo.IOSVersion = deviceInfo.IOSVersion;
            repairDeviceInfo.KeepData = deviceInfo.KeepData;
            repairDeviceInfo.Param = deviceInfo.Param;
            repairDeviceInfo.ProductType = deviceInfo.ProductType;
            repairDeviceInfo.SHACode = deviceInfo.SHACode;
            repairDeviceInfo.UniqueDeviceID = deviceInfo.UniqueDeviceID;
            repairDeviceInfo.URL = deviceInfo.URL;

            if (hashSHA == null)
            {
                hashSHA = new HashSHA();
                hashSHA.OnProcesssBarValue += new ProcesssBarValueHandle(OnProcesssBarValue);
                hashSHA.OnProcesssCode += new ProcesssCodeHandle(OnProcesssCode);
            }
            string firmware = repairDeviceInfo.FirmwarePath;
            // A path that is not an existing file goes to the directory check along with the
            // download URL. Both checks receive the expected SHACode.
            if (!File.Exists(firmware))
            {
                 hashSHA.GetSHAFromDir(firmware, repairDeviceInfo.URL, repairDeviceInfo.SHACode);
                 
            }
            else
            {
                hashSHA.GetSHAFromFile(firmware, repairDeviceInfo.SHACode);
            }
            this.imgRepairing.Animated = true;
            this.imgProgressWait.Animated = true;
        }

        public void OnPageLeave()
        {
            this.imgRepairing.Animated = false;
            this.imgProgressWait.Animated = false;
            repairDeviceInfo = null;
        }

        public void OnAfterEnter()
        {
        }
        #endregion

        private void btnBack_Click(object sender, EventArgs e)
        {
            //进入Main界面
            IMainPageNavigate mainNav = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IMainPageNavigate));
            mainNav.ShowDevicePage(null);
            //进入select界面
            IDevicePageNavigate devicesNav = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
            // Passes this page's copy, which after a mismatch still holds the firmware path it was
            // given.
            devicesNav.ShowSelectPage(repairDeviceInfo);
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbScanning = new WUL.Ctrls.GProgressBar();
            this.lblTipDesc = new WUL.Ctrls.GLabel();
            this.lblRate = new WUL.Ctrls.GLabel();
            this.lblCheckFirmwareValue = new WUL.Ctrls.GLabel();
            this.lblTipDesc1 = new WUL.Ctrls.GLabel();
            this.imgProgressWait = new WUL.Ctrls.GImage();
            this.pnlRight = new WUL.Ctrls.GPanel();
            this.imgRepairing = new WUL.Ctrls.GImage();
            this.pnlBanner = new WUL.Ctrls.GPanel();
            this.lblCheckOutError = new WUL.Ctrls.GLabel();
            this.btnBack = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.imgProgressWait)).BeginInit();
            this.pnlRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRepairing)).BeginInit();
            this.SuspendLayout();
            // 
            // pbScanning
            // 
            this.pbScanning.Location = new System.Drawing.Point(100, 317);
            this.pbScanning.Name = "pbScanning";
            this.pbScanning.ShowPercent = false;
            this.pbScanning.Size = new System.Drawing.Size(480, 16);
            this.pbScanning.TabStop = false;
            // 
            // lblTipDesc
            // 
            this.lblTipDesc.AutoHeight = true;
            this.lblTipDesc.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblTipDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblTipDesc.Location = new System.Drawing.Point(100, 210);
            this.lblTipDesc.Name = "lblTipDesc";
            this.lblTipDesc.Size = new System.Drawing.Size(480, 32);
            this.lblTipDesc.Text = "Please keep your device  connected and do not operate the device. Otherwise, it wi" +
                "ll become a brick phone.";
            this.lblTipDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRate
            // 
            this.lblRate.AutoHeight = true;
            this.lblRate.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Bold);
            this.lblRate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(162)))), ((int)(((byte)(234)))));
            this.lblRate.Location = new System.Drawing.Point(536, 280);
            this.lblRate.Name = "lblRate";
            this.lblRate.Size = new System.Drawing.Size(60, 12);
            this.lblRate.TabIndex = 2;
            this.lblRate.Text = "000%";
            this.lblRate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCheckFirmwareValue
            // 
            this.lblCheckFirmwareValue.AutoHeight = true;
            this.lblCheckFirmwareValue.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCheckFirmwareValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblCheckFirmwareValue.Location = new System.Drawing.Point(100, 278);
            this.lblCheckFirmwareValue.Name = "lblCheckFirmwareValue";
            this.lblCheckFirmwareValue.Size = new System.Drawing.Size(445, 16);
            this.lblCheckFirmwareValue.TabIndex = 20;
            this.lblCheckFirmwareValue.Text = "Repairing now, it will take more then 20 minutes, Please kindly wait...";
            // 
            // lblTipDesc1
            // 
            this.lblTipDesc1.AutoHeight = true;
            this.lblTipDesc1.Font = new System.Drawing.Font("Tahoma", 13.5F);
            this.lblTipDesc1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(162)))), ((int)(((byte)(234)))));
            this.lblTipDesc1.Location = new System.Drawing.Point(100, 160);
            this.lblTipDesc1.Name = "lblTipDesc1";
            this.lblTipDesc1.Size = new System.Drawing.Size(480, 22);
            this.lblTipDesc1.TabIndex = 22;
            this.lblTipDesc1.Text = "Repairing now.";
            this.lblTipDesc1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // imgProgressWait
            // 
            this.imgProgressWait.Location = new System.Drawing.Point(547, 268);
            this.imgProgressWait.Name = "imgProgressWait";
            this.imgProgressWait.Size = new System.Drawing.Size(36, 36);
            this.imgProgressWait.SkinName = "ImageWait";
            this.imgProgressWait.TabIndex = 23;
            // 
            // pnlRight
            // 
            this.pnlRight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pnlRight.GControls.Add(this.imgRepairing);
            this.pnlRight.Location = new System.Drawing.Point(680, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(450, 625);
            this.pnlRight.TabIndex = 27;
            // 
            // imgRepairing
            // 
            this.imgRepairing.Location = new System.Drawing.Point(100, 90);
            this.imgRepairing.Name = "imgRepairing";
            this.imgRepairing.Size = new System.Drawing.Size(250, 535);
            this.imgRepairing.TabIndex = 2;
            // 
            // pnlBanner
            // 
            this.pnlBanner.BackColor = System.Drawing.Color.Transparent;
            this.pnlBanner.BackgroundSkin = "ImgeShape";
            this.pnlBanner.Location = new System.Drawing.Point(333, 0);
            this.pnlBanner.Name = "pnlBanner";
            this.pnlBanner.Size = new System.Drawing.Size(797, 104);
            this.pnlBanner.TabIndex = 28;
            // 
            // lblCheckOutError
            // 
            this.lblCheckOutError.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCheckOutError.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(138)))), ((int)(((byte)(0)))));
            this.lblCheckOutError.Location = new System.Drawing.Point(101, 428);
            this.lblCheckOutError.Name = "lblCheckOutError";
            this.lblCheckOutError.Size = new System.Drawing.Size(445, 69);
            this.lblCheckOutError.TabIndex = 29;
            this.lblCheckOutError.Text = "Repairing now, it will take more then 20 minutes, Please kindly wait...";
            this.lblCheckOutError.Visible = false;
            // 
            // btnBack
            // 
            this.btnBack.BackgroundSkin = "WhiteButton";
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.btnBack.Location = new System.Drawing.Point(104, 373);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(120, 32);
            this.btnBack.TabIndex = 30;
            this.btnBack.Text = "back";
            this.btnBack.Visible = false;
            this.btnBack.Click += new System.EventHandler(btnBack_Click);
            // 
            // VerifyingPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.GControls.Add(this.imgProgressWait);
            this.GControls.Add(this.lblTipDesc);
            this.GControls.Add(this.pbScanning);
            this.GControls.Add(this.lblRate);
            this.GControls.Add(this.lblCheckFirmwareValue);
            this.GControls.Add(this.lblTipDesc1);
            this.GControls.Add(this.pnlBanner);
            this.GControls.Add(this.pnlRight);
            this.GControls.Add(this.lblCheckOutError);
            this.GControls.Add(this.btnBack);
            this.Name = "VerifyingPage";
            this.Size = new System.Drawing.Size(1130, 625);
            ((System.ComponentModel.ISupportInitialize)(this.imgProgressWait)).EndInit();
            this.pnlRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgRepairing)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
