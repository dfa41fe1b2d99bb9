/*
 * Start screen of the repair flow, a skinned user control that joins page navigation through
 * IPage. On entry it checks iTunes: if no version string comes back, or the version check fails,
 * the device-page navigator from the shared service provider shows the iTunes page. The Start
 * button moves the main navigator to the device page and records a Start event. A language change
 * restacks the lower warning labels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace Syromex.FixiOSDevice
{
	public class StartPage : GUserControl, IPage
	{
		private IContainer components;

		private GButton btnStartScan;

		private GLabel lblReady;

		private GLabel lblWhiteApple;

		private GBoldLabel lblDesc;

		private GBoldLabel lblWarn2;

		private GBoldLabel lblWarn1;

		private GBoldLabel lblWarn3;

		private GBoldLabel lblWarn4;

		private GPanel gPanel1;

		private GPanel pnlBanner;

		private GPanel pnlRight;

		private GImage gImage1;

		private GLabel lblWhiteScreen;

		private GImage imgAdv;

		private GLabel lblBlackScreen;

		private GLabel lblOther;

		private GLabel lblRecoveryMode;

		private GBoldLabel lblWarn5;

		public StartPage()
		{
			this.InitializeComponent();
		}

		private void btnStartScan_Click(object sender, EventArgs e)
		{
			// Navigation runs before the Start event is recorded, and no parameter is passed.
			IMainPageNavigate mainPageNavigate = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IMainPageNavigate));
			mainPageNavigate.ShowDevicePage(null);
			DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.Start, null);
		}

		public void OnPageEnter(object prevPage, object param)
		{
			string iTunesVersion = CheckEnvironment.GetiTunesVersion();
			// Both failing cases lead to the same iTunes page. CheckiTunesVersion is consulted
			// only when a version string exists.
			if (string.IsNullOrEmpty(iTunesVersion))
			{
				IDevicePageNavigate devicePageNavigate = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
				devicePageNavigate.ShowiTunesPage(null);
			}
			else
			{
				if (!CheckEnvironment.CheckiTunesVersion())
				{
					IDevicePageNavigate devicePageNavigate = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
					devicePageNavigate.ShowiTunesPage(null);
				}
			}
		}

		public void OnPageLeave()
		{
		}

		public void OnAfterEnter()
		{
		}

		private void StartPage_LanguageChanged(object sender, EventArgs e)
		{
			// The labels use AutoHeight, so translated text can change their height. Each of
			// labels 3 to 5 goes 8 px below the one above: for example, lblWarn2 at Top 444 with
			// Height 18 puts lblWarn3 at 470. The lines must run in this order, since each one
			// reads the Top that was just updated.
			this.lblWarn3.Top = this.lblWarn2.Top + this.lblWarn2.Height + 8;
			this.lblWarn4.Top = this.lblWarn3.Top + this.lblWarn3.Height + 8;
			this.lblWarn5.Top = this.lblWarn4.Top + this.lblWarn4.Height + 8;
			// The tooltip repeats the current text, which the fixed 490 px width may cut off.
			this.lblWhiteApple.ToolTip = this.lblWhiteApple.Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnStartScan = new GButton();
			this.lblReady = new GLabel();
			this.lblWhiteApple = new GLabel();
			this.imgAdv = new GImage();
			this.gPanel1 = new GPanel();
			this.pnlBanner = new GPanel();
			this.pnlRight = new GPanel();
			this.gImage1 = new GImage();
			this.lblWhiteScreen = new GLabel();
			this.lblOther = new GLabel();
			this.lblBlackScreen = new GLabel();
			this.lblRecoveryMode = new GLabel();
			this.lblDesc = new GBoldLabel();
			this.lblWarn2 = new GBoldLabel();
			this.lblWarn1 = new GBoldLabel();
			this.lblWarn3 = new GBoldLabel();
			this.lblWarn4 = new GBoldLabel();
			this.lblWarn5 = new GBoldLabel();
			((ISupportInitialize)this.imgAdv).BeginInit();
			this.pnlRight.SuspendLayout();
			((ISupportInitialize)this.gImage1).BeginInit();
			base.SuspendLayout();
			this.btnStartScan.BackgroundSkin = "BlueButton";
			this.btnStartScan.Font = new Font("Tahoma", 9.5f);
			this.btnStartScan.ForeColor = Color.White;
			this.btnStartScan.Location = new Point(100, 309);
			this.btnStartScan.Name = "btnStartScan";
			this.btnStartScan.Size = new Size(120, 32);
			this.btnStartScan.Text = "Start";
			this.btnStartScan.Click += new EventHandler(this.btnStartScan_Click);
			this.lblReady.Font = new Font("Tahoma", 13.5f);
			this.lblReady.ForeColor = Color.FromArgb(0, 162, 234);
			this.lblReady.Location = new Point(96, 145);
			this.lblReady.Name = "lblReady";
			this.lblReady.Size = new Size(490, 60);
			this.lblReady.Text = "设备无法正常开机？出现以下症状:";
			this.lblReady.TextAlign = ContentAlignment.BottomLeft;
			this.lblWhiteApple.Font = new Font("Tahoma", 9.5f);
			this.lblWhiteApple.ForeColor = Color.FromArgb(0, 162, 234);
			this.lblWhiteApple.Location = new Point(99, 209);
			this.lblWhiteApple.Name = "lblWhiteApple";
			this.lblWhiteApple.Size = new Size(490, 40);
			this.lblWhiteApple.Text = "White Apple";
			this.lblWhiteApple.TextAlign = ContentAlignment.MiddleLeft;
			this.imgAdv.Location = new Point(100, 90);
			this.imgAdv.Name = "imgAdv";
			this.imgAdv.Size = new Size(250, 535);
			this.imgAdv.SkinName = "NormalRepair";
			this.imgAdv.TabIndex = 2;
			this.gPanel1.BackColor = Color.FromArgb(200, 200, 200);
			this.gPanel1.Location = new Point(100, 408);
			this.gPanel1.Name = "gPanel1";
			this.gPanel1.Size = new Size(480, 1);
			this.pnlBanner.BackColor = Color.Transparent;
			this.pnlBanner.BackgroundSkin = "ImgeShape";
			this.pnlBanner.Location = new Point(333, 0);
			this.pnlBanner.Name = "pnlBanner";
			this.pnlBanner.Size = new Size(797, 104);
			this.pnlBanner.TabIndex = 26;
			this.pnlRight.BackColor = Color.FromArgb(240, 240, 240);
			this.pnlRight.GControls.Add(this.gImage1);
			this.pnlRight.GControls.Add(this.lblWhiteScreen);
			this.pnlRight.GControls.Add(this.lblOther);
			this.pnlRight.GControls.Add(this.lblBlackScreen);
			this.pnlRight.GControls.Add(this.lblRecoveryMode);
			this.pnlRight.Location = new Point(680, 0);
			this.pnlRight.Name = "pnlRight";
			this.pnlRight.Size = new Size(450, 625);
			this.pnlRight.TabIndex = 25;
			this.gImage1.Location = new Point(12, 164);
			this.gImage1.Name = "gImage1";
			this.gImage1.Size = new Size(426, 304);
			this.gImage1.SkinName = "ImgStartLogo";
			this.gImage1.TabIndex = 2;
			this.lblWhiteScreen.Font = new Font("Tahoma", 7f);
			this.lblWhiteScreen.ForeColor = Color.Gray;
			this.lblWhiteScreen.Location = new Point(123, 187);
			this.lblWhiteScreen.Name = "lblWhiteScreen";
			this.lblWhiteScreen.Size = new Size(144, 30);
			this.lblWhiteScreen.TabIndex = 23;
			this.lblWhiteScreen.Text = "Black screen";
			this.lblWhiteScreen.TextAlign = ContentAlignment.TopCenter;
			this.lblOther.Font = new Font("Tahoma", 7f);
			this.lblOther.ForeColor = Color.FromArgb(240, 240, 240);
			this.lblOther.Location = new Point(295, 206);
			this.lblOther.Name = "lblOther";
			this.lblOther.Size = new Size(56, 30);
			this.lblOther.TabIndex = 25;
			this.lblOther.Text = "Black screen";
			this.lblOther.TextAlign = ContentAlignment.TopCenter;
			this.lblBlackScreen.Font = new Font("Tahoma", 7f);
			this.lblBlackScreen.ForeColor = Color.FromArgb(194, 194, 194);
			this.lblBlackScreen.Location = new Point(370, 246);
			this.lblBlackScreen.Name = "lblBlackScreen";
			this.lblBlackScreen.Size = new Size(56, 30);
			this.lblBlackScreen.TabIndex = 26;
			this.lblBlackScreen.Text = "Black screen";
			this.lblBlackScreen.TextAlign = ContentAlignment.TopCenter;
			this.lblRecoveryMode.AutoEllipsis = true;
			this.lblRecoveryMode.Font = new Font("Tahoma", 7f);
			this.lblRecoveryMode.ForeColor = Color.FromArgb(240, 240, 240);
			this.lblRecoveryMode.Location = new Point(35, 206);
			this.lblRecoveryMode.Name = "lblRecoveryMode";
			this.lblRecoveryMode.Size = new Size(76, 30);
			this.lblRecoveryMode.TabIndex = 27;
			this.lblRecoveryMode.Text = "Black screen";
			this.lblRecoveryMode.TextAlign = ContentAlignment.TopCenter;
			this.lblDesc.AutoHeight = true;
			this.lblDesc.Font = new Font("Tahoma", 9.5f);
			this.lblDesc.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblDesc.LabelText = "White Apple";
			this.lblDesc.LineSpace = 8;
			this.lblDesc.Location = new Point(100, 253);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new Size(490, 18);
			this.lblDesc.TabIndex = 16;
			this.lblDesc.TabStop = true;
			this.lblWarn2.AutoHeight = true;
			this.lblWarn2.Font = new Font("Tahoma", 9.5f);
			this.lblWarn2.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblWarn2.LabelText = "1、iOS 将更新到最新版本。";
			this.lblWarn2.Location = new Point(100, 444);
			this.lblWarn2.Name = "lblWarn2";
			this.lblWarn2.Size = new Size(490, 18);
			this.lblWarn2.TabIndex = 17;
			this.lblWarn2.TabStop = true;
			this.lblWarn1.AutoHeight = true;
			this.lblWarn1.Font = new Font("Tahoma", 9.5f);
			this.lblWarn1.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblWarn1.LabelText = "系统修复后:";
			this.lblWarn1.Location = new Point(100, 420);
			this.lblWarn1.Name = "lblWarn1";
			this.lblWarn1.Size = new Size(490, 18);
			this.lblWarn1.TabIndex = 18;
			this.lblWarn1.TabStop = true;
			this.lblWarn3.AutoHeight = true;
			this.lblWarn3.Font = new Font("Tahoma", 9.5f);
			this.lblWarn3.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblWarn3.LabelText = "2、解锁的设备将重新锁定。";
			this.lblWarn3.Location = new Point(100, 465);
			this.lblWarn3.Name = "lblWarn3";
			this.lblWarn3.Size = new Size(490, 18);
			this.lblWarn3.TabIndex = 19;
			this.lblWarn3.TabStop = true;
			this.lblWarn4.AutoHeight = true;
			this.lblWarn4.Font = new Font("Tahoma", 9.5f);
			this.lblWarn4.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblWarn4.LabelText = "3、越狱的设备将回到未越狱状态。";
			this.lblWarn4.Location = new Point(100, 485);
			this.lblWarn4.Name = "lblWarn4";
			this.lblWarn4.Size = new Size(490, 18);
			this.lblWarn4.TabIndex = 20;
			this.lblWarn4.TabStop = true;
			this.lblWarn5.AutoHeight = true;
			this.lblWarn5.Font = new Font("Tahoma", 9.5f);
			this.lblWarn5.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblWarn5.LabelText = "3、越狱的设备将回到未越狱状态。";
			this.lblWarn5.Location = new Point(100, 513);
			this.lblWarn5.Name = "lblWarn5";
			this.lblWarn5.Size = new Size(490, 18);
			this.lblWarn5.TabIndex = 27;
			this.lblWarn5.TabStop = true;
			base.AutoScaleMode = AutoScaleMode.Inherit;
			this.BackColor = Color.White;
			this.Font = new Font("Tahoma", 9f);
			this.ForeColor = Color.FromArgb(64, 64, 64);
			base.GControls.Add(this.btnStartScan);
			base.GControls.Add(this.gPanel1);
			base.GControls.Add(this.lblReady);
			base.GControls.Add(this.lblWhiteApple);
			base.GControls.Add(this.lblDesc);
			base.GControls.Add(this.lblWarn2);
			base.GControls.Add(this.lblWarn1);
			base.GControls.Add(this.lblWarn3);
			base.GControls.Add(this.lblWarn4);
			base.GControls.Add(this.pnlRight);
			base.GControls.Add(this.pnlBanner);
			base.GControls.Add(this.lblWarn5);
			base.Name = "StartPage";
			base.Size = new Size(1130, 625);
			base.LanguageChanged += new EventHandler(this.StartPage_LanguageChanged);
			((ISupportInitialize)this.imgAdv).EndInit();
			this.pnlRight.ResumeLayout(false);
			((ISupportInitialize)this.gImage1).EndInit();
			base.ResumeLayout(false);
		}
	}
}
