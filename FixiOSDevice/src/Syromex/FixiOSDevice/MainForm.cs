/*
 * Hosts the program's two pages in a page control and switches between them for other code through
 * the IMainPageNavigate service, which the constructor registers as this form. ChangeActivePage
 * calls OnPageLeave on the outgoing page and OnPageEnter on the incoming one, and traces any
 * exception either call throws. When the form is shown, it ends the processes that ItunesInspector
 * reports, subscribes to ItunesKilled and starts checking. Closing during a repair asks for
 * confirmation and stops the download. The buy button is visible only while
 * WAFManger.CheckWAFAuath returns false; this is checked on load and again on each
 * WAF.MemberStatusChanged.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using Syromex.AppFramework.Foundation;

namespace Syromex.FixiOSDevice
{
    public class MainForm : WUL.Ctrls.GHostForm, IMainPageNavigate
    {
        private RepairPage repairPage;
        private DevicePage devicePage;
        /// <summary>
        /// Set while the ItunesClosed warning is shown; calls arriving while it is set return
        /// without showing a second warning.
        /// </summary>
        private bool ItunesClosedShowing;
        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GPageControl pcMain;
        private WUL.Ctrls.GButton btnbuy;
        private WUL.Ctrls.GButton register;
        private WUL.Ctrls.GLabel lblDesc;
        private WUL.Ctrls.GImage imgDowning;
        public MainForm()
        {
            InitializeComponent();
            lblDesc.Text = WUL.Localization.ML.GetText("INF_MainFormTitle");
            imgDowning.CanHitTest = false;
            lblDesc.CanHitTest = false;
            Global.MainForm = this;
            // Removing before adding replaces any navigator registered earlier with this form.
            FixiOSDeviceServiceProvider.Instance.RemoveService(typeof(IMainPageNavigate));
            FixiOSDeviceServiceProvider.Instance.AddService(typeof(IMainPageNavigate), this);
            CreatePage();
        }
        private void CreatePage()
        {
            this.devicePage = new DevicePage();
            this.pcMain.GControls.Add(this.devicePage);
            this.repairPage = new RepairPage();
            this.pcMain.GControls.Add(this.repairPage);
            // The repair page is shown first by direct assignment, so neither page gets
            // OnPageEnter at startup.
            this.pcMain.ActivePage = this.repairPage;
        }
        private void ChangeActivePage(WUL.Ctrls.GControl activePage, object param)
        {
            // The outgoing page is kept so the incoming page's OnPageEnter receives it.
            WUL.Ctrls.GControl oldPage = pcMain.ActivePage;
            if (pcMain.ActivePage != null)
            {
                try
                {
                    (pcMain.ActivePage as IPage).OnPageLeave();
                    System.Diagnostics.Trace.WriteLine("Leave Page:  Repair_" + pcMain.ActivePage.Name);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message, "OnPageLeave:Repair_");
                    System.Diagnostics.Trace.WriteLine(pcMain.ActivePage.ToString(), "OnPageLeave:Repair_");
                }
            }
            pcMain.ActivePage = activePage;
            if (pcMain.ActivePage != null)
            {
                try
                {
                    (pcMain.ActivePage as IPage).OnPageEnter(oldPage, param);
                    System.Diagnostics.Trace.WriteLine("Enter Page: Repair_" + activePage.Name);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message, "OnPageEnter:Repair_");
                    System.Diagnostics.Trace.WriteLine(pcMain.ActivePage.ToString(), "OnPageEnter:Repair_");
                }
            }
        }
        void IMainPageNavigate.ShowDevicePage(object param)
        {
            ChangeActivePage(devicePage, param);
            // Init runs after OnPageEnter, on every switch to the device page.
            devicePage.Init();
        }
        void IMainPageNavigate.ShowRepairPage(object param)
        {
            ChangeActivePage(repairPage, param);
        }
        private void MainForm_Load(object sender, EventArgs e)
        {
            WAF.MemberStatusChanged += OnMemberStatusChanged;
            btnbuy.VisibleCore = !WAFManger.CheckWAFAuath();
        }
        private void OnMemberStatusChanged(object sender, EventArgs e)
        {
            btnbuy.VisibleCore = !WAFManger.CheckWAFAuath();
        }
        private void ItunesClosed(object sender, EventArgs e)
        {
            if (ItunesClosedShowing)
                return;

            // Events raised on another thread are re-posted to the UI thread before the guard and
            // message box are used.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(ItunesClosed), sender, e);
                return;
            }
            ItunesClosedShowing = true;
            MsgBox.ShowWarn(WUL.Localization.ML.GetText("INF_CannotRuniTunes"));
            ItunesClosedShowing = false;
        }
        private void register_Click(object sender, EventArgs e)
        {
            WAFManger.ShowWAFMemberForm();
        }

        private void btnbuy_Click(object sender, EventArgs e)
        {
            // When CheckURLEmpty returns false, the agent URL is opened instead of the
            // authorisation form.
            if (!Global.CheckURLEmpty())
            {
                Global.AgentURL();
                return;
            }
            WAFManger.ShowWAFAuathForm();
        }
        private void MainForm_Shown(object sender, EventArgs e)
        {
            // The helper process is ended unconditionally; the main process is ended only after
            // the user has been warned.
            ItunesInspector.KilliTunesHelperProcess();
            if (ItunesInspector.ItunesRunning())
            {
                MsgBox.Show(WUL.Localization.ML.GetText("INF_CloseiTunes"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, WUL.Localization.ML.GetText("INF_CloseiTunesBtn"), "", "", 102);
                ItunesInspector.KillItunes();
            }

            // Subscribes only after the startup kill, then starts the ongoing checks.
            ItunesInspector.ItunesKilled += ItunesClosed;

            ItunesInspector.StartCheck();
        }
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Without a running repair the form closes with no prompt; answering No cancels the
            // close.
            if (repairPage.HasRepairing)
            {
                if (MsgBox.Show(WUL.Localization.ML.GetText("INF_RepairExit"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    e.Cancel = true;
                else
                    repairPage.StopDownload();
            }
        }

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
            this.pcMain = new WUL.Ctrls.GPageControl();
            this.btnbuy = new WUL.Ctrls.GButton();
            this.register = new WUL.Ctrls.GButton();
            this.lblDesc = new WUL.Ctrls.GLabel();
            this.imgDowning = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.pcMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgDowning)).BeginInit();
            this.SuspendLayout();
            // 
            // pcMain
            // 
            this.pcMain.BackColor = System.Drawing.Color.Transparent;
            this.pcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pcMain.Location = new System.Drawing.Point(0, 32);
            this.pcMain.Name = "pcMain";
            this.pcMain.Size = new System.Drawing.Size(1130, 625);
            this.pcMain.TabIndex = 3;
            this.pcMain.TabStop = false;
            // 
            // btnbuy
            // 
            this.btnbuy.BackgroundSkin = "BuyButton";
            this.btnbuy.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.btnbuy.ForeColor = System.Drawing.Color.White;
            this.btnbuy.Location = new System.Drawing.Point(980, 5);
            this.btnbuy.Name = "btnbuy";
            this.btnbuy.Size = new System.Drawing.Size(24, 24);
            this.btnbuy.TabIndex = 4;
            this.btnbuy.Click += new System.EventHandler(this.btnbuy_Click);
            // 
            // register
            // 
            this.register.BackgroundSkin = "RegisterButton";
            this.register.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.register.ForeColor = System.Drawing.Color.White;
            this.register.Location = new System.Drawing.Point(1018, 5);
            this.register.Name = "register";
            this.register.Size = new System.Drawing.Size(24, 24);
            this.register.TabIndex = 5;
            this.register.Click += new System.EventHandler(this.register_Click);
            // 
            // lblDesc
            // 
            this.lblDesc.AutoHeight = true;
            this.lblDesc.Font = new System.Drawing.Font("Open Sans", 9.5F);
            this.lblDesc.ForeColor = System.Drawing.Color.White;
            this.lblDesc.Location = new System.Drawing.Point(41, 8);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(241, 18);
            this.lblDesc.TabIndex = 35;
            this.lblDesc.Text = "System Recovery";
            // 
            // imgDowning
            // 
            this.imgDowning.Location = new System.Drawing.Point(10, 7);
            this.imgDowning.Name = "imgDowning";
            this.imgDowning.Size = new System.Drawing.Size(20, 20);
            this.imgDowning.SkinName = "iconImage";
            this.imgDowning.TabIndex = 34;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1130, 657);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.pcMain);
            this.GControls.Add(this.btnbuy);
            this.GControls.Add(this.register);
            this.GControls.Add(this.imgDowning);
            this.GControls.Add(this.lblDesc);
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Padding = new System.Windows.Forms.Padding(0, 32, 0, 0);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Syromex_DrFone_iOS_System_Recovery";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pcMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgDowning)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
