/*
 * Shows the outcome of a repair attempt and decides what the user may do next. OnPageEnter
 * increments the shared Global.RepairTimes counter, picks localized guidance for the first, second
 * or later attempt, and shows or hides the retry and back buttons to match. hasEnter is set on
 * entry and cleared by either button. While it is set, OnDeviceConnected may record a success
 * event. Back resets the counter and returns to the start page, while retry keeps the counter so
 * the next entry counts on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Core;
using System.Management;
using WUL.Localization;
using WsAppFoundation;

namespace Syromex.FixiOSDevice
{
    public class FinishPage : GUserControl, IPage
    {
        private System.ComponentModel.IContainer components;
        private GButton btnBack;
        private GLabel lblSucessDesc;
        private GLabel lblSucessDesc1;
        private GPanel pnlBanner;
        private GPanel pnlRight;
        private GImage imgError;
        private GButton BtnTry;
        private bool hasEnter;

        public FinishPage()
        {
            InitializeComponent();
            // The subscription holds whichever page is showing, so the handler relies on hasEnter
            // to ignore connects outside this page.
            IOSDeviceManager.Instance.Connect += new DeviceConnectEventHandler(OnDeviceConnected);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnBack = new GButton();
            this.lblSucessDesc = new GLabel();
            this.lblSucessDesc1 = new GLabel();
            this.pnlBanner = new GPanel();
            this.pnlRight = new GPanel();
            this.imgError = new GImage();
            this.BtnTry = new GButton();
            this.pnlRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgError)).BeginInit();
            this.SuspendLayout();
            // 
            // btnBack
            // 
            this.btnBack.BackgroundSkin = "BlueButton";
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 8F);
            this.btnBack.Location = new System.Drawing.Point(316, 368);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(116, 32);
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // lblSucessDesc
            // 
            this.lblSucessDesc.AutoHeight = true;
            this.lblSucessDesc.Font = new System.Drawing.Font("Tahoma", 13.5F);
            this.lblSucessDesc.ForeColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblSucessDesc.Location = new System.Drawing.Point(96, 188);
            this.lblSucessDesc.Name = "lblSucessDesc";
            this.lblSucessDesc.Size = new System.Drawing.Size(500, 22);
            this.lblSucessDesc.Text = "Your device is restarting to normal mode now.";
            this.lblSucessDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSucessDesc1
            // 
            this.lblSucessDesc1.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblSucessDesc1.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblSucessDesc1.Location = new System.Drawing.Point(97, 222);
            this.lblSucessDesc1.Name = "lblSucessDesc1";
            this.lblSucessDesc1.Size = new System.Drawing.Size(480, 140);
            this.lblSucessDesc1.TabIndex = 11;
            this.lblSucessDesc1.Text = "Your device is restarting to normal mode now.";
            // 
            // pnlBanner
            // 
            this.pnlBanner.BackColor = System.Drawing.Color.Transparent;
            this.pnlBanner.BackgroundSkin = "ImgeShape";
            this.pnlBanner.Location = new System.Drawing.Point(333, 0);
            this.pnlBanner.Name = "pnlBanner";
            this.pnlBanner.Size = new System.Drawing.Size(797, 104);
            this.pnlBanner.TabIndex = 30;
            // 
            // pnlRight
            // 
            this.pnlRight.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.pnlRight.GControls.Add(this.imgError);
            this.pnlRight.Location = new System.Drawing.Point(680, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(450, 625);
            this.pnlRight.TabIndex = 29;
            // 
            // imgError
            // 
            this.imgError.Location = new System.Drawing.Point(101, 88);
            this.imgError.Name = "imgError";
            this.imgError.Size = new System.Drawing.Size(249, 535);
            this.imgError.SkinName = "FinishPage_Logo";
            this.imgError.TabIndex = 2;
            // 
            // BtnTry
            // 
            this.BtnTry.BackgroundSkin = "BlueButton";
            this.BtnTry.Font = new System.Drawing.Font("Tahoma", 8F);
            this.BtnTry.Location = new System.Drawing.Point(100, 368);
            this.BtnTry.Name = "BtnTry";
            this.BtnTry.Size = new System.Drawing.Size(210, 32);
            this.BtnTry.TabIndex = 31;
            this.BtnTry.Text = "Try Again";
            this.BtnTry.Click += new System.EventHandler(this.BtnTry_Click);
            // 
            // FinishPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.GControls.Add(this.lblSucessDesc);
            this.GControls.Add(this.btnBack);
            this.GControls.Add(this.lblSucessDesc1);
            this.GControls.Add(this.pnlRight);
            this.GControls.Add(this.pnlBanner);
            this.GControls.Add(this.BtnTry);
            this.Name = "FinishPage";
            this.Size = new System.Drawing.Size(1130, 625);
            this.pnlRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgError)).EndInit();
            this.ResumeLayout(false);
        }

        private void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
        {
            if (!hasEnter)
                return;
            // Only a mux connection with a pending repair ID is recorded, and clearing the ID
            // stops a later reconnect from recording it again.
            if (e.ConnectionAction == DeviceConnectAction.MuxConnection && !string.IsNullOrEmpty(Global.RepairDeviceID))
            {
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixIOSDeviceIDScuccess, Global.RepairDeviceID);
                Global.RepairDeviceID = "";
            }
        }

        public void OnPageEnter(object prevPage, object param)
        {
            this.hasEnter = true;
            this.imgError.SkinName = "FinishPage_Logo(0)";
            BtnTry.VisibleCore = true;
            btnBack.VisibleCore = true;
            // Places Back 10 pixels right of Try: with Try at left 100 and width 210, Back lands
            // at 320.
            btnBack.Left = BtnTry.Width + BtnTry.Left + 10;
            // For German, Try widens to 250, moving Back to 360.
            if (CustomizeClient.LanguageCode == LanguageCode.DEU)
            {
                BtnTry.Width = 250;
                btnBack.Left = BtnTry.Width + BtnTry.Left + 10;
            }

            bool needcontinue = false;
            RepairDeviceResult result = (RepairDeviceResult)param;

            // Global.RepairTimes outlives this page, so each entry counts one more attempt, and
            // attempts 1 and 2 still offer a retry.
            Global.RepairTimes++;
            if (Global.RepairTimes == 1)
            {
                this.lblSucessDesc1.Text = ML.GetText("INF_RepairFinishItem1");
                this.BtnTry.Text = ML.GetText("INF_RepairFinishButton1");
                needcontinue = true;
            }
            else if (Global.RepairTimes == 2)
            {
                this.lblSucessDesc1.Text = ML.GetText("INF_RepairFinishItem2");
                this.BtnTry.Text = ML.GetText("INF_RepairFinishButton1");
                needcontinue = true;
            }
            else if (Global.RepairTimes >= 3)
            {
                // From the third attempt on, only Back remains and takes Try's position. The
                // counter returns to 0, so the next entry counts as attempt 1.
                BtnTry.VisibleCore = false;
                btnBack.VisibleCore = true;
                btnBack.Left = BtnTry.Left;
                
                this.lblSucessDesc1.Text = ML.GetText("INF_RepairFinishItem3");
                this.BtnTry.Text = ML.GetText("INF_RepairFinishButton1");
                Global.RepairTimes = 0;
            }

            // A failure changes the headline only while a retry is offered, and it hides Back so
            // retrying is the only choice. A success shows the success headline again.
            if (!result.RepairResult)
            {
                if (needcontinue)
                {
                    this.lblSucessDesc.Text = ML.GetText("INF_Repair_Fail");
                    this.BtnTry.Text = ML.GetText("INF_RepairFinishButton1");
                    this.BtnTry.VisibleCore = true;
                    this.btnBack.Visible = false;
                }
            }
            else
            {
                this.lblSucessDesc.Text = "Your device is restarting to normal mode now.";
            }

        }

        public void OnPageLeave()
        {
        }

        public void OnAfterEnter()
        {
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Clears the gate and the counter, then switches the main, device and repair views
            // back to the start.
            this.hasEnter = false;
            Global.RepairTimes = 0;
            IMainPageNavigate pageNav = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.
                GetService(typeof(IMainPageNavigate));

            pageNav.ShowRepairPage(null);
            IDevicePageNavigate devicePageNav = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.
            GetService(typeof(IDevicePageNavigate));
            devicePageNav.ShowUnkownPage(null);
            IRepairPageNavigate repairPage = (IRepairPageNavigate)FixiOSDeviceServiceProvider.Instance.
            GetService(typeof(IRepairPageNavigate));
            repairPage.ShowStartPage(null);
        }


        private void BtnTry_Click(object sender, EventArgs e)
        {
            try
            {
                // RepairTimes is deliberately kept here, so returning to this page counts the next
                // attempt.
                this.hasEnter = false;
                IMainPageNavigate pageNav = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.
                GetService(typeof(IMainPageNavigate));
                pageNav.ShowDevicePage(null);
                IDevicePageNavigate devicePageNav = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.
                GetService(typeof(IDevicePageNavigate));
                devicePageNav.ShowUnkownPage(null);
            }
            catch (Exception)
            {
            }
        }
    }
}
