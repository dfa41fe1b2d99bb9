/*
 * Shows how to get a current iTunes and lets the user retry the check. On entry the page reads the
 * installed iTunes version to choose between the download link and the update steps, and
 * AdjustControls restacks the labels, Retry button and waiting image to fit. CheckItunesVersion
 * runs without animation after the page appears and with animation from Retry. Once the version
 * check passes, it initialises the Apple mobile device API and navigates to the unknown-device
 * page. A failed Retry shows the waiting image and disables the button for about four seconds, and
 * a pool thread then restores both.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using WUL.Apps;
using WUL.Apps.UI;
using WUL.Ctrls;

using ZALRELIN.Device.IOS.COM;

namespace Syromex.FixiOSDevice
{
    public class ItunesPage : GUserControl, IPage
    {
        private System.ComponentModel.IContainer components = null;
        private GLabel lblDesc;
        private GLinkLabel lblDownload;
        private GBoldLabel lblRetry;
        private GButton btnRetry;
        private GImage imgWaiting;
        private GBoldLabel lblUpdate;
        private GPanel gPanel1;
        private GPanel pnlImg;
        private GImage imgUnConnect;
        /// <summary>
        /// True when any iTunes version string is found. OnPageEnter sets it before AdjustControls
        /// reads it to choose between the download and update instructions.
        /// </summary>
        private bool itunesInstalled = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDesc = new WUL.Ctrls.GLabel();
            this.lblDownload = new WUL.Ctrls.GLinkLabel();
            this.btnRetry = new WUL.Ctrls.GButton();
            this.imgWaiting = new WUL.Ctrls.GImage();
            this.lblRetry = new GBoldLabel();
            this.lblUpdate = new GBoldLabel();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.pnlImg = new WUL.Ctrls.GPanel();
            this.imgUnConnect = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgWaiting)).BeginInit();
            this.pnlImg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgUnConnect)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDesc
            // 
            this.lblDesc.AutoHeight = true;
            this.lblDesc.Font = new System.Drawing.Font("Open Sans", 13.5F);
            this.lblDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(162)))), ((int)(((byte)(234)))));
            this.lblDesc.Location = new System.Drawing.Point(96, 170);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(480, 48);
            this.lblDesc.Text = "The latest version of iTunes is needed to connect  and scan your device.";
            // 
            // lblDownload
            // 
            this.lblDownload.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(91)))), ((int)(((byte)(169)))));
            this.lblDownload.Font = new System.Drawing.Font("Open Sans", 9.5F);
            this.lblDownload.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblDownload.LinkColor = System.Drawing.Color.Gray;
            this.lblDownload.Location = new System.Drawing.Point(97, 221);
            this.lblDownload.Name = "lblDownload";
            this.lblDownload.Size = new System.Drawing.Size(462, 57);
            this.lblDownload.TabStop = true;
            this.lblDownload.Text = "1. Please click on the link to <a>Apples's iTunes official Download</a>";
            this.lblDownload.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDownload.UseCompatibleTextRendering = true;
            this.lblDownload.VisitedLinkColor = System.Drawing.Color.Gray;
            this.lblDownload.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lblDownload_LinkClicked);
            // 
            // btnRetry
            // 
            this.btnRetry.BackgroundSkin = "BlueButton";
            this.btnRetry.Font = new System.Drawing.Font("Open Sans", 10F);
            this.btnRetry.Location = new System.Drawing.Point(96, 415);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(143, 32);
            this.btnRetry.TabIndex = 1;
            this.btnRetry.Text = "Retry";
            this.btnRetry.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnCheckiTunes_MouseUp);
            // 
            // imgWaiting
            // 
            this.imgWaiting.Location = new System.Drawing.Point(275, 422);
            this.imgWaiting.Name = "imgWaiting";
            this.imgWaiting.Size = new System.Drawing.Size(20, 20);
            this.imgWaiting.SkinName = "ImageWait(1)";
            this.imgWaiting.Visible = false;
            // 
            // lblRetry
            // 
            this.lblRetry.AutoHeight = true;
            this.lblRetry.BoldColor = System.Drawing.Color.Gray;
            this.lblRetry.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lblRetry.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblRetry.LabelText = "2. After installing the latest version of iTunes, please click <b>Retry</b>.";
            this.lblRetry.LineSpace = 1;
            this.lblRetry.Location = new System.Drawing.Point(96, 360);
            this.lblRetry.Name = "lblRetry";
            this.lblRetry.Size = new System.Drawing.Size(463, 19);
            this.lblRetry.TabStop = true;
            // 
            // lblUpdate
            // 
            this.lblUpdate.AutoHeight = true;
            this.lblUpdate.BoldColor = System.Drawing.Color.Gray;
            this.lblUpdate.Font = new System.Drawing.Font("Open Sans", 9.5F);
            this.lblUpdate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblUpdate.IndentSpace = 15;
            this.lblUpdate.LabelText = "1. Open itunes, in the upper-left corner of the drop-down menu, select \"<b>Show m" +
    "enubar</b>\" in the \"Help\" option, select \"Check for Update\" and install the lates" +
    "t version of itunes.<br>";
            this.lblUpdate.Location = new System.Drawing.Point(94, 275);
            this.lblUpdate.Name = "lblUpdate";
            this.lblUpdate.Size = new System.Drawing.Size(465, 86);
            this.lblUpdate.TabStop = true;
            // 
            // gPanel1
            // 
            this.gPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gPanel1.BackColor = System.Drawing.Color.Transparent;
            this.gPanel1.BackgroundSkin = "ImgeShape";
            this.gPanel1.Location = new System.Drawing.Point(333, 0);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(797, 104);
            this.gPanel1.TabIndex = 21;
            // 
            // pnlImg
            // 
            this.pnlImg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pnlImg.GControls.Add(this.imgUnConnect);
            this.pnlImg.Location = new System.Drawing.Point(680, 0);
            this.pnlImg.Name = "pnlImg";
            this.pnlImg.Size = new System.Drawing.Size(450, 625);
            this.pnlImg.TabIndex = 20;
            // 
            // imgUnConnect
            // 
            this.imgUnConnect.Location = new System.Drawing.Point(100, 150);
            this.imgUnConnect.Name = "imgUnConnect";
            this.imgUnConnect.Size = new System.Drawing.Size(259, 270);
            this.imgUnConnect.SkinName = "ImgITunes";
            this.imgUnConnect.TabIndex = 2;
            // 
            // ItunesPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.GControls.Add(this.lblDesc);
            this.GControls.Add(this.lblDownload);
            this.GControls.Add(this.lblRetry);
            this.GControls.Add(this.btnRetry);
            this.GControls.Add(this.imgWaiting);
            this.GControls.Add(this.lblUpdate);
            this.GControls.Add(this.pnlImg);
            this.GControls.Add(this.gPanel1);
            this.Name = "ItunesPage";
            this.Size = new System.Drawing.Size(1130, 625);
            ((System.ComponentModel.ISupportInitialize)(this.imgWaiting)).EndInit();
            this.pnlImg.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgUnConnect)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public ItunesPage()
        {
            this.InitializeComponent();
        }

        private void AdjustControls()
        {
            // Keeps at least 12 px between the description and the download link. With lblDesc at
            // 170 and a height of 48, the link moves from 221 to 230.
            if(this.lblDownload.Top < this.lblDesc.Top + this.lblDesc.Height + 12)
            {
                this.lblDownload.Top = this.lblDesc.Top + this.lblDesc.Height + 12;
            }
            this.lblRetry.LabelText = string.Format(this.lblRetry.LabelText, "<b>" + this.btnRetry.Text + "</b>");
            this.lblDownload.Visible = !itunesInstalled;
            this.lblUpdate.Visible = itunesInstalled;
            this.lblUpdate.Top = this.lblDownload.Top;
            this.lblUpdate.AutoHeight = true;
            // The Retry text follows whichever instruction is visible: 18 px under the update
            // steps, or 12 px under the link.
            this.lblRetry.Top = itunesInstalled ? this.lblUpdate.Top + this.lblUpdate.Height + 18 : this.lblDownload.Top + this.lblDownload.Height + 12;
            this.btnRetry.Top = this.lblRetry.Top + 50;
            this.imgWaiting.Top = this.btnRetry.Top + 7;
            this.imgWaiting.Left = this.btnRetry.Left + this.btnRetry.Width + 6;
        }


        #region IPage 成员

        private void lblDownload_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // itunes官网下载
            CustomizeUrl.OpenCustomUrl(CustomizeUrlType.CUT_NoiTunes);
        }

        private void btnCheckiTunes_MouseUp(object sender, MouseEventArgs e)
        {
            this.CheckItunesVersion(true);
        }

        /// <summary>
        /// animated is false for the automatic check from OnAfterEnter, so a failed check there
        /// changes nothing on screen.
        /// </summary>
        private void CheckItunesVersion(bool animated)
        {
            if (CheckEnvironment.CheckiTunesVersion())
            {
                ZALRELIN.Device.IOS.COM.AppleMobileDeviceAPI.TryInit();

                IDevicePageNavigate devicesNav = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
                devicesNav.ShowUnkownPage(null);
            }
            else
            {
                if (animated)
                {                
                    this.imgWaiting.Visible = true;
                    this.btnRetry.Enabled = false;
                    ThreadPool.QueueUserWorkItem(WaitAnimateFinish);
                }
            }
        }

        private void WaitAnimateFinish(object o)
        {
            // 80 sleeps of 50 ms keep the waiting state for about 4 seconds before the UI thread
            // restores the controls.
            int count = 0;
            do
            {
                count++;
                Thread.Sleep(50);
            } while (count < 80);
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                this.imgWaiting.Visible = false;
                this.btnRetry.Enabled = true;
            }));
        }

        public void OnPageEnter(object prevPage, object param)
        {
            itunesInstalled = !string.IsNullOrEmpty(CheckEnvironment.GetiTunesVersion());
            this.AdjustControls();
            ItunesInspector.StartCheck();
        }

        public void OnPageLeave()
        {
            ItunesInspector.StartCheck();
        }

        public void OnAfterEnter()
        {
            AdjustControls();
            this.CheckItunesVersion(false);
        }
        #endregion
    }
}
