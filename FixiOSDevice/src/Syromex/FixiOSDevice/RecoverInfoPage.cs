/*
 * Shows an iOS device found in recovery mode: it fills labels with the device's name and serial
 * number and offers copying the serial, a warranty lookup and a next step. OnPageEnter stores the
 * passed UnNormalDeviceInfo and subscribes to IOSDeviceManager's Connect event. OnPageLeave clears
 * that info and unsubscribes, so the two calls must be paired. While subscribed, a disconnect of
 * the same device, matched by ECID, moves navigation to the unknown-device page. The click
 * handlers read the stored info, so they expect the page to have been entered.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using WUL.Ctrls;
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
    public class RecoverInfoPage : GUserControl,IPage
    {
        private System.ComponentModel.IContainer components;

        private GLabel lblUnConnect;
        private GButton BtnTurnto;
        private GPanel gPanel3;
        private GImage gImage1;
        private GPanel gPanel2;
        private GLabel lblName;
        private GLabel lblSerial;
        private GLinkLabel lblQuery;
        private GLabel lblNameValue;
        private GLabel lblSerialValue;
        private GLabel lblWarty;
        private GButton btnCopy;   

        private UnNormalDeviceInfo deviceInfo;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblUnConnect = new WUL.Ctrls.GLabel();
            this.BtnTurnto = new WUL.Ctrls.GButton();
            this.gPanel3 = new WUL.Ctrls.GPanel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.gPanel2 = new WUL.Ctrls.GPanel();
            this.lblName = new WUL.Ctrls.GLabel();
            this.lblSerial = new WUL.Ctrls.GLabel();
            this.lblQuery = new WUL.Ctrls.GLinkLabel();
            this.lblNameValue = new WUL.Ctrls.GLabel();
            this.lblSerialValue = new WUL.Ctrls.GLabel();
            this.lblWarty = new WUL.Ctrls.GLabel();
            this.btnCopy = new WUL.Ctrls.GButton();
            this.gPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUnConnect
            // 
            this.lblUnConnect.AutoHeight = true;
            this.lblUnConnect.Font = new System.Drawing.Font("Open Sans", 13.5F, System.Drawing.FontStyle.Bold);
            this.lblUnConnect.ForeColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblUnConnect.Location = new System.Drawing.Point(96, 146);
            this.lblUnConnect.Name = "lblUnConnect";
            this.lblUnConnect.Size = new System.Drawing.Size(480, 24);			
            this.lblUnConnect.TabIndex = 43;
            this.lblUnConnect.TabStop = true;
            this.lblUnConnect.Text = "Device has connected (Recovery Mode)";
            // 
            // BtnTurnto
            // 
            this.BtnTurnto.BackgroundSkin = "WhiteButton";
            this.BtnTurnto.Font = new System.Drawing.Font("Tahoma", 8F);
            this.BtnTurnto.Location = new System.Drawing.Point(100, 416);
            this.BtnTurnto.Name = "BtnTurnto";
            this.BtnTurnto.Size = new System.Drawing.Size(137, 32);
            this.BtnTurnto.TabIndex = 48;
            this.BtnTurnto.Text = "Tutn to DFU";
            this.BtnTurnto.Click += new System.EventHandler(this.BtnTurnto_Click);
            // 
            // gPanel3
            // 
            this.gPanel3.BackColor = Color.FromArgb(240, 240, 240);
            this.gPanel3.GControls.Add(this.gImage1);
            this.gPanel3.Location = new System.Drawing.Point(680, 0);
            this.gPanel3.Name = "gPanel3";
            this.gPanel3.Size = new System.Drawing.Size(450, 625);
            this.gPanel3.TabIndex = 42;
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(100, 89);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(250, 535);
            this.gImage1.SkinName = "DfuInfo";
            this.gImage1.TabIndex = 2;
            // 
            // gPanel2
            // 
            this.gPanel2.BackColor = System.Drawing.Color.Transparent;
            this.gPanel2.BackgroundSkin = "ImgeShape";
            this.gPanel2.Location = new System.Drawing.Point(333, 0);
            this.gPanel2.Name = "gPanel2";
            this.gPanel2.Size = new System.Drawing.Size(797, 104);
            this.gPanel2.TabIndex = 45;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblName.ForeColor = Color.FromArgb(102, 102, 102);
            this.lblName.Location = new System.Drawing.Point(97, 211);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(82, 16);
            this.lblName.TabIndex = 56;
            this.lblName.Text = "Device Name";
            // 
            // lblSerial
            // 
            this.lblSerial.AutoSize = true;
            this.lblSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSerial.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblSerial.ForeColor = Color.FromArgb(102, 102, 102);
            this.lblSerial.Location = new System.Drawing.Point(97, 267);
            this.lblSerial.Name = "lblSerial";
            this.lblSerial.Size = new System.Drawing.Size(95, 16);
            this.lblSerial.TabIndex = 60;
            this.lblSerial.Text = "Serial Number:";
            this.lblSerial.Click += new System.EventHandler(this.lblSerial_Click);
            // 
            // lblQuery
            // 
            this.lblQuery.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblQuery.AutoHeight = true;
            this.lblQuery.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblQuery.LinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblQuery.Location = new System.Drawing.Point(262, 332);
            this.lblQuery.Name = "lblQuery";
            this.lblQuery.Size = new System.Drawing.Size(170, 16);
            this.lblQuery.TabIndex = 61;
            this.lblQuery.TabStop = true;
            this.lblQuery.Text = "Query warranty";
            this.lblQuery.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblQuery.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lblQuery_LinkClicked);
            // 
            // lblNameValue
            // 
            this.lblNameValue.AutoSize = true;
            this.lblNameValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblNameValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblNameValue.Location = new System.Drawing.Point(262, 211);
            this.lblNameValue.Name = "lblNameValue";
            this.lblNameValue.Size = new System.Drawing.Size(106, 16);
            this.lblNameValue.TabIndex = 68;
            this.lblNameValue.Text = "Warranty Period:";
            // 
            // lblSerialValue
            // 
            this.lblSerialValue.AutoSize = true;
            this.lblSerialValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblSerialValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblSerialValue.Location = new System.Drawing.Point(262, 269);
            this.lblSerialValue.Name = "lblSerialValue";
            this.lblSerialValue.Size = new System.Drawing.Size(106, 16);
            this.lblSerialValue.TabIndex = 67;
            this.lblSerialValue.Text = "Warranty Period:";
            // 
            // lblWarty
            // 
            this.lblWarty.AutoSize = true;
            this.lblWarty.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblWarty.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblWarty.Location = new System.Drawing.Point(97, 332);
            this.lblWarty.Name = "lblWarty";
            this.lblWarty.Size = new System.Drawing.Size(106, 16);
            this.lblWarty.TabIndex = 69;
            this.lblWarty.Text = "Warranty Period:";
            // 
            // btnCopy
            // 
            this.btnCopy.BackgroundSkin = "WhiteSmallButton";
            this.btnCopy.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.btnCopy.Location = new System.Drawing.Point(388, 265);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(80, 20);
            this.btnCopy.TabIndex = 70;
            this.btnCopy.Text = "Copy";            
            this.btnCopy.Click += new System.EventHandler(this.lblSerial_Click);
            // 
            // RecoverInfoPage
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.ForeColor = Color.FromArgb(64, 64, 64);
            this.GControls.Add(this.gPanel2);
            this.GControls.Add(this.gPanel3);
            this.GControls.Add(this.BtnTurnto);
            this.GControls.Add(this.lblUnConnect);            
            this.GControls.Add(this.lblQuery);
            this.GControls.Add(this.lblSerial);
            this.GControls.Add(this.lblName);            
            this.GControls.Add(this.lblSerialValue);
            this.GControls.Add(this.lblNameValue);
            this.GControls.Add(this.lblWarty);
            this.GControls.Add(this.btnCopy);           
            this.Name = "RecoverInfoPage";
            this.Size = new System.Drawing.Size(1130, 625);
            this.gPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region IPage 成员

        public RecoverInfoPage()
        {
            InitializeComponent();
            // The connected text is a format string, and the localized recovery-mode text is
            // passed in as its argument.
            this.lblUnConnect.Text = string.Format(ML.GetText("INF_Repair_Connected"), ML.GetText("INF_Repair_RecoveryMode"));
            this.lblName.Text = ML.GetText("INF_Repair_DeviceModel");
            this.lblSerial.Text = ML.GetText("INF_Repair_SerialNumber");            
            this.lblQuery.Text = ML.GetText("INF_Repair_Online");
            this.BtnTurnto.Text = ML.GetText("INF_Repair_Next");
            this.lblWarty.Text = ML.GetText("INF_Repair_Warranty");            
            this.btnCopy.Text = ML.GetText("INF_Copy");
        }

        public void OnPageEnter(object prevPage,object param)
        {
            // A null param returns before subscribing, so no handler is attached and deviceInfo
            // keeps whatever value it had.
            if (param == null) { return; }
            IOSDeviceManager.Instance.Connect += OnDeviceConnected;
            if (this.Visible)
            {
                // The recovery-connect behavior is recorded only when the page is already visible
                // on entry.
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.SystemConnect_recovery, null);
            }
            deviceInfo = (UnNormalDeviceInfo)param;
            this.lblNameValue.Text = Global.ReplaceStringValue(this.deviceInfo.DeviceName);
            this.lblSerialValue.Text = Global.ReplaceStringValue(this.deviceInfo.SerialNumber);

            // The Copy button follows the serial value label, whose width comes from the text just
            // set. For example, a label at Left 262 with Width 106 puts the button at 378.
            this.btnCopy.Left = this.lblSerialValue.Left + this.lblSerialValue.Width + 10;
        }

        public void OnPageLeave()
        {
            // With deviceInfo cleared, a connect callback that runs after leaving logs a trace and
            // returns.
            deviceInfo = null;
            IOSDeviceManager.Instance.Connect -= OnDeviceConnected;
        }

        public void OnAfterEnter() { }

        #endregion

        void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
        {
            SafeInvoke(() =>
            {               
                if (deviceInfo == null)
                {
                    System.Diagnostics.Trace.WriteLine("RecoverInfoPage deviceInfo is null;");
                    return;
                }
            if (e.ConnectionAction == DeviceConnectAction.RecoveryDisconnect || e.ConnectionAction == DeviceConnectAction.DFUDisconnect || e.ConnectionAction == DeviceConnectAction.RestoreDisconnect)
            {
                // An ECID of 0 never matches, so a device without a known ECID never triggers the
                // switch.
                if (deviceInfo.ECID != 0 && e.Undevice.ECID == deviceInfo.ECID)
                {
                    IDevicePageNavigate page = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
                    page.ShowUnkownPage(null);
                }
            }
            });
        }

        private void lblQuery_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            CustomizeClient.OpenUrl(Global.CoverageURL,false);
        }

        /// <summary>
        /// The serial label and the Copy button share this handler. The clipboard is cleared first,
        /// so an empty serial leaves it empty.
        /// </summary>
        private void lblSerial_Click(object sender, EventArgs e)
        {
            Clipboard.Clear();
            if (!string.IsNullOrEmpty(this.deviceInfo.SerialNumber))
                Clipboard.SetText(this.deviceInfo.SerialNumber);
        }

        private void BtnTurnto_Click(object sender, EventArgs e)
        {
            
            IDevicePageNavigate page = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
            Global.PrevUserControl = this;

            // "iPhone10,3" contains the text and opens the select page, while "iPhone11,2" goes
            // straight to the DFU-mode page.
            if (deviceInfo.DeviceType.Contains("iPhone10"))
            {
                page.ShowSelectPage(deviceInfo);
                
            }
            else
            {
                page.ShowDfuModePage(deviceInfo);
            }
           
            
        }
    }
}
