/*
 * A wizard page that downloads a firmware package for a device repair and shows its progress.
 * OnPageEnter stores the RepairDeviceInfo, derives the local file path and queues DownloadFile on
 * the thread pool; HttpDownload then raises progress, completion and failure events. A one-second
 * timer refreshes the speed label. Completion moves the repair flow on to the verify page. Failure
 * offers a retry, and Stop asks for confirmation; declining either one sends the user back through
 * the device and repair start pages.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Management;

using Microsoft.Win32;

using WUL.Core;
using WUL.Ctrls;
using WUL.Localization;
using WUL.Zip;
using WsAppFoundation;

namespace Syromex.FixiOSDevice
{
    /// <summary>
    /// 系统修复中固件下载中
    /// </summary>
    public class DownloadPage : GUserControl, IPage
    {
        #region 内部变量
        private GLabel lblDesc1;
        private GProgressBar pbDowning;
        private GButton btnStop;
        private GLabel lblPercent;
        private System.ComponentModel.IContainer components;
        private GImage imgProgressWait;
        private GLabel lblDesc;
        private GPanel pnlBanner;
        private GPanel pnlRight;
        private GImage imgDowning;
        private GLabel lblSize;
        private GLabel lblSpeed;

        private const string GifDownloading = @"Skin\Default\GIF\DownFirmware.gif";
        /// <summary>
        /// Drives the speed label refresh; it is started whenever a download is queued and stopped
        /// on completion, failure, stop or page leave.
        /// </summary>
        private System.Timers.Timer speedTimer = new System.Timers.Timer();

        /// <summary>
        /// Set by OnPageEnter and read by the download, completion, failure and stop paths, so
        /// OnPageEnter must run before any of them.
        /// </summary>
        private RepairDeviceInfo repairDeviceInfo;

        /// <summary>
        /// A single downloader is created in the constructor and reused for the first download and
        /// for every retry.
        /// </summary>
        private HttpDownload httpDownload;
        #endregion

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
            this.lblDesc1 = new WUL.Ctrls.GLabel();
            this.pbDowning = new WUL.Ctrls.GProgressBar();
            this.btnStop = new WUL.Ctrls.GButton();
            this.lblPercent = new WUL.Ctrls.GLabel();
            this.imgProgressWait = new WUL.Ctrls.GImage();
            this.lblDesc = new WUL.Ctrls.GLabel();
            this.pnlBanner = new WUL.Ctrls.GPanel();
            this.pnlRight = new WUL.Ctrls.GPanel();
            this.imgDowning = new WUL.Ctrls.GImage();
            this.lblSize = new WUL.Ctrls.GLabel();
            this.lblSpeed = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.imgProgressWait)).BeginInit();
            this.pnlRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgDowning)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDesc1
            // 
            this.lblDesc1.AutoHeight = true;
            this.lblDesc1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblDesc1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblDesc1.Location = new System.Drawing.Point(97, 229);
            this.lblDesc1.Name = "lblDesc1";
            this.lblDesc1.Size = new System.Drawing.Size(434, 17);
            this.lblDesc1.TabIndex = 4;
            this.lblDesc1.Text = "正在下载固件包, it will take some time, Please Wait...";
            // 
            // pbDowning
            // 
            this.pbDowning.Font = new System.Drawing.Font("Tahoma", 9F);
            this.pbDowning.Location = new System.Drawing.Point(100, 273);
            this.pbDowning.Name = "pbDowning";
            this.pbDowning.ShowPercent = false;
            this.pbDowning.Size = new System.Drawing.Size(480, 16);
            this.pbDowning.TabIndex = 3;
            this.pbDowning.TabStop = false;
            // 
            // btnStop
            // 
            this.btnStop.BackgroundSkin = "WhiteButton";
            this.btnStop.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.btnStop.Location = new System.Drawing.Point(100, 341);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(96, 32);
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // lblPercent
            // 
            this.lblPercent.AutoHeight = true;
            this.lblPercent.Font = new System.Drawing.Font("Tahoma", 7F);
            this.lblPercent.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(162)))), ((int)(((byte)(234)))));
            this.lblPercent.Location = new System.Drawing.Point(537, 241);
            this.lblPercent.Name = "lblPercent";
            this.lblPercent.Size = new System.Drawing.Size(60, 12);
            this.lblPercent.TabIndex = 17;
            this.lblPercent.Text = "0%";
            this.lblPercent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgProgressWait
            // 
            this.imgProgressWait.Location = new System.Drawing.Point(547, 230);
            this.imgProgressWait.Name = "imgProgressWait";
            this.imgProgressWait.Size = new System.Drawing.Size(36, 36);
            this.imgProgressWait.SkinName = "ImageWait";
            this.imgProgressWait.TabIndex = 18;
            // 
            // lblDesc
            // 
            this.lblDesc.AutoHeight = true;
            this.lblDesc.Font = new System.Drawing.Font("Tahoma", 16F);
            this.lblDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(162)))), ((int)(((byte)(234)))));
            this.lblDesc.Location = new System.Drawing.Point(96, 178);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(501, 27);
            this.lblDesc.TabIndex = 19;
            this.lblDesc.Text = "Downloading iCloill take some time, Please Wait…";
            this.lblDesc.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // pnlBanner
            // 
            this.pnlBanner.BackColor = System.Drawing.Color.Transparent;
            this.pnlBanner.BackgroundSkin = "ImgeShape";
            this.pnlBanner.Location = new System.Drawing.Point(333, 0);
            this.pnlBanner.Name = "pnlBanner";
            this.pnlBanner.Size = new System.Drawing.Size(797, 104);
            this.pnlBanner.TabIndex = 32;
            // 
            // pnlRight
            // 
            this.pnlRight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pnlRight.GControls.Add(this.imgDowning);
            this.pnlRight.Location = new System.Drawing.Point(680, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(450, 625);
            this.pnlRight.TabIndex = 31;
            // 
            // imgDowning
            // 
            this.imgDowning.Location = new System.Drawing.Point(5, 170);
            this.imgDowning.Name = "imgDowning";
            this.imgDowning.Size = new System.Drawing.Size(440, 284);
            this.imgDowning.TabIndex = 33;
            // 
            // lblSize
            // 
            this.lblSize.AutoHeight = true;
            this.lblSize.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblSize.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblSize.Location = new System.Drawing.Point(99, 295);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(170, 17);
            this.lblSize.TabIndex = 33;
            this.lblSize.Text = "0/0";
            // 
            // lblSpeed
            // 
            this.lblSpeed.AutoHeight = true;
            this.lblSpeed.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblSpeed.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblSpeed.Location = new System.Drawing.Point(448, 295);
            this.lblSpeed.Name = "lblSpeed";
            this.lblSpeed.Size = new System.Drawing.Size(132, 17);
            this.lblSpeed.TabIndex = 34;
            this.lblSpeed.Text = "0/0";
            this.lblSpeed.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // DownloadPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.GControls.Add(this.pbDowning);
            this.GControls.Add(this.lblDesc1);
            this.GControls.Add(this.btnStop);
            this.GControls.Add(this.imgProgressWait);
            this.GControls.Add(this.lblPercent);
            this.GControls.Add(this.lblDesc);
            this.GControls.Add(this.pnlRight);
            this.GControls.Add(this.pnlBanner);
            this.GControls.Add(this.lblSize);
            this.GControls.Add(this.lblSpeed);
            this.Name = "DownloadPage";
            this.Size = new System.Drawing.Size(1130, 625);
            ((System.ComponentModel.ISupportInitialize)(this.imgProgressWait)).EndInit();
            this.pnlRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgDowning)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        public DownloadPage()
        {
            InitializeComponent();

            // The three handlers are wired once here; DownloadProgress and DownloadFail switch to
            // the UI thread with SafeInvoke, and DownloadComplete re-invokes itself.
            httpDownload = new HttpDownload();
            httpDownload.DownloadProgress += DownloadProgress;
            httpDownload.DownloadComplete += DownloadComplete;
            httpDownload.DownloadFail += DownloadFail;

            imgDowning.ImageLocation = Path.Combine(Global.AppPath, GifDownloading);
            imgDowning.Animated = false;

            // The interval is in milliseconds, so the speed label updates about once a second.
            speedTimer.Interval = 1000f;
            // Removing the handler before adding it keeps exactly one subscription to Elapsed.
            speedTimer.Elapsed -= SpeedTimer_Elapsed;
            speedTimer.Elapsed += SpeedTimer_Elapsed;
        }

        public void StopDownload()
        {
            httpDownload.Stop();

            speedTimer.Stop();
        }

        /// <summary>
        /// 计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SpeedTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a pool thread, so the label update is routed
            // through SafeInvoke.
            if (httpDownload != null)
                SafeInvoke(new MethodInvoker(() => lblSpeed.Text = string.Format("{0}/s", httpDownload.Speed())));
        }

        /// <summary>
        /// 下载固件包完成
        /// </summary>
        private void DownloadComplete()
        {
            // When called from the download thread, the method re-runs itself on the UI thread and
            // returns, so the steps below execute once, on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(DownloadComplete), null);
                return;
            }

            DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.DownloadFirmwareSuccess, null);

            speedTimer.Stop();
            // The main area switches to the repair page first, and then the repair page shows the
            // verify step with the same device info.
            IMainPageNavigate mainpageservice = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IMainPageNavigate));
            mainpageservice.ShowRepairPage(null);

            IRepairPageNavigate repairpageservice = (IRepairPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IRepairPageNavigate));
            repairpageservice.ShowVerifyPage(repairDeviceInfo);
        }

        private void DownloadProgress(long value, long max)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                try
                {
                    lblSize.Text = string.Format("{0}/{1}", Global.GetFileSizeStr(value), Global.GetFileSizeStr(max));
                    pbDowning.Maximum = 100;
                    // A max of zero gives 0% instead of a division by zero. For example, value 512
                    // and max 2048 give a result of 25.0, so the bar shows 25 and the label shows
                    // "25.0%".
                    double result = max > 0 ? 100.0 * value / max : 0;
                    int progress = (int)result;
                    // The bar only moves forward, so a lower progress report never pulls it back.
                    // DownloadFile resets it to 0 before each new attempt.
                    if (progress > pbDowning.Value)
                    {
                        pbDowning.Value = progress;
                    }
                    lblPercent.Text = string.Format("{0:0.0}%", result);
                }
                catch (Exception ex)
                {
                    // UI update errors are only traced, so a failed label or bar update never
                    // stops the download events.
                    Trace.WriteLine("RepairDownloadPage_Progress: " + ex.Message);
                }
            }
            ));
        }

        private void DownloadFail()
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.DownloadFirmwareFail, null);

                // The timer is stopped before the modal dialog, so speed updates pause while the
                // user decides.
                speedTimer.Stop();
                string downTips = ML.GetText("INF_DownFirmwarekError", "下载固件包失败？");
                DialogResult result = MsgBox.Show(downTips, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, ML.GetText("INF_ReDownload"), "", "");
                if (result == DialogResult.OK)
                {
                    // A retry reuses the same URL and FirmwarePath, and DownloadFile clears the
                    // progress display before starting again.
                    ThreadPool.QueueUserWorkItem(DownloadFile);
                    speedTimer.Start();
                }
                else
                {
                    //设置主界面
                    IMainPageNavigate mainpageservice = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IMainPageNavigate));
                    // Declining the retry sends the user back: the main area shows the device
                    // page, the repair panel returns to its start page, and the device list shows
                    // the selection page.
                    mainpageservice.ShowDevicePage(null);

                    //恢复出厂中设备详细信息面板
                    IRepairPageNavigate repairpageservice = (IRepairPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IRepairPageNavigate));
                    repairpageservice.ShowStartPage(repairDeviceInfo);

                    //选择设备
                    IDevicePageNavigate devicepageservice = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
                    devicepageservice.ShowSelectPage(repairDeviceInfo.Param);
                }
            }));
        }

        /// <summary>
        /// Runs on a pool thread, so the resets are marshalled through SafeInvoke before the
        /// download starts with the URL and path set by OnPageEnter.
        /// </summary>
        private void DownloadFile(object obj)
        {
            DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.DownloadFirmware, null);

            SafeInvoke(new MethodInvoker(() =>
            {
                this.pbDowning.Value = 0;
                this.lblPercent.Text = "0%";
                this.lblSize.Text = "";
                this.lblSpeed.Text = "0 kb/s";
            }));
            httpDownload.DownloadFile(repairDeviceInfo.URL, repairDeviceInfo.FirmwarePath);
        }

        /// <summary>
        /// 界面进入
        /// </summary>
        /// <param name="prevPage"></param>
        /// <param name="param"></param>
        public void OnPageEnter(object prevPage, object param)
        {
            // The parameter must be a RepairDeviceInfo; any other type makes the cast throw.
            repairDeviceInfo = (RepairDeviceInfo)param;
            this.pbDowning.Value = 0;
            this.lblPercent.Text = "0%";
            // The local path is the URL's file name inside the firmware folder. For example, a URL
            // ending in "/a/b.ipsw" gives FirmwarePackageFolder\b.ipsw. DownloadFile reads this
            // path, so it must be set before the work item is queued.
            repairDeviceInfo.FirmwarePath = Path.Combine(Global.FirmwarePackageFolder, Path.GetFileName(repairDeviceInfo.URL));
            
            imgDowning.Animated = true;
            imgProgressWait.Animated = true;
            pbDowning.VisibleCore= true;
            btnStop.VisibleCore= true;
            lblPercent.VisibleCore= true;
            imgProgressWait.Visible = true;
            lblDesc1.Left = pbDowning.Left;
            try
            {
                //获取并下载固件包
                ThreadPool.QueueUserWorkItem(DownloadFile);
                speedTimer.Start();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 界面退出
        /// </summary>
        public void OnPageLeave()
        {
            // Leaving the page halts the animations and stops both the downloader and the timer,
            // so no events or speed updates continue after navigation.
            imgDowning.Animated = false;
            imgProgressWait.Animated = false;
            if (httpDownload != null)
            {
                httpDownload.Stop();
            }
            speedTimer.Stop();
        }

        public void OnAfterEnter()
        {

        }

        /// <summary>
        /// 终止
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStop_Click(object sender, EventArgs e)
        {
            // The download is paused rather than stopped, so choosing Cancel in the dialog can
            // resume it without starting over.
            speedTimer.Stop();
            httpDownload.Pause();
            string downTips = ML.GetText("INF_StopFirmware", "是否停止下载固件包？");
            DialogResult result = MsgBox.Show(downTips, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, ML.GetText("INF_Stop"), "", "");
            if (result != DialogResult.OK)
            {
                httpDownload.Resume();
                speedTimer.Start();
                return;
            }
            // Once the user confirms, the download is stopped, and the main and repair panels are
            // reset before the device list is chosen.
            httpDownload.Stop();
            speedTimer.Stop();

            //返回设备连接页面
            IMainPageNavigate mainpageservice = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IMainPageNavigate));
            mainpageservice.ShowDevicePage(null);

            //返回恢复出厂界面
            IRepairPageNavigate repairpageservice = (IRepairPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IRepairPageNavigate));
            repairpageservice.ShowStartPage(repairDeviceInfo);

            //获取设备信息
            if (EnumUSBDeviceInfo.GetAppleDeviceCountByEnumUSB() == 0)
            {
                IDevicePageNavigate unknown = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
                unknown.ShowUnkownPage(null);
                return;
            }

            int pid = 0;
            // The ECID is formatted as hex and left-padded with zeros to 16 characters. For
            // example, 0x1A2B becomes "0000000000001A2B". It is matched together with
            // UniqueDeviceID to find the connected device.
            string sECID = repairDeviceInfo.ECID.ToString("X").PadLeft(16, '0');
            if (!string.IsNullOrEmpty(sECID) && EnumUSBDeviceInfo.GetAppleDeviceByEnumUSB(sECID, repairDeviceInfo.UniqueDeviceID, ref pid) == false)
            {
                IDevicePageNavigate unknown = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
                // The device being repaired was not found among the connected devices, so the
                // unknown-device page is shown.
                unknown.ShowUnkownPage(null);
                return;
            }

            IDevicePageNavigate devicepageservice = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
            devicepageservice.ShowSelectPage(repairDeviceInfo);
        }
    }
}
