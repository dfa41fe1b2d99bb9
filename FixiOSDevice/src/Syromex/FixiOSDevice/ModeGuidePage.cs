/*
 * The layout and behaviour the mode guides share (DfuModePage, OtherDfuModePage, RecoverModePage,
 * OtherRecoverModePage, ExitDFUPage): a title, the steps, a picture, a link to the guide for the
 * other models and Back. Following the steps makes the device reconnect in another mode, so while
 * a guide is shown each new connection goes to the page that takes it, as on UnkownDevicePage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
	/// <summary>
	/// Subclasses pass their localized texts to the constructor and override ShowOther and ShowBack
	/// to choose where the link and Back lead; both handlers get the navigator from the service
	/// provider. Between OnPageEnter and OnPageLeave the page is subscribed to the manager's
	/// Connect event and passes each event to UnkownDevicePage.ShowDevice, which navigates only for
	/// connections.
	/// </summary>
	public class ModeGuidePage : GUserControl, IPage
	{
		private IContainer components;

		private GLabel lblTitle;

		private GLabel lblSteps;

		private GLinkLabel lblOther;

		private GButton btnBack;

		private GPanel pnlBanner;

		private GPanel pnlRight;

		private GImage gImage1;

		private bool hasEnter;

		// 页面收到的 param（设备或 null），返回和其他机型的指南带着它
		protected object param;

		protected ModeGuidePage(string title, string steps, string other)
		{
			this.InitializeComponent();
			this.lblTitle.Text = title;
			this.lblSteps.Text = steps;
			this.lblOther.Text = other;
			// A null text hides the link, for guides that have no page for other models.
			this.lblOther.Visible = other != null;
			this.btnBack.Text = ML.GetText("INF_Back", "Back");
		}

		/// <summary>
		/// Left empty, so a subclass that shows the link but does not override this method makes
		/// the link do nothing.
		/// </summary>
		protected virtual void ShowOther(IDevicePageNavigate page)
		{
		}

		protected virtual void ShowBack(IDevicePageNavigate page)
		{
			// The base Back ignores param and returns to the unknown-device page with null.
			page.ShowUnkownPage(null);
		}

		public void OnPageEnter(object prevPage, object param)
		{
			this.param = param;
			this.hasEnter = true;
			IOSDeviceManager.Instance.Connect += OnDeviceConnected;
		}

		public void OnPageLeave()
		{
			this.hasEnter = false;
			IOSDeviceManager.Instance.Connect -= OnDeviceConnected;
		}

		public void OnAfterEnter()
		{
		}

		private void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
		{
			this.SafeInvoke(() =>
			{
				// Checked again inside SafeInvoke, because a leave can happen between the event
				// and this call.
				if (this.hasEnter)
				{
					UnkownDevicePage.ShowDevice(e);
				}
			});
		}

		private void lblOther_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
		{
			this.ShowOther((IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate)));
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			this.ShowBack((IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate)));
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
			this.lblTitle = new GLabel();
			this.lblSteps = new GLabel();
			this.lblOther = new GLinkLabel();
			this.btnBack = new GButton();
			this.pnlBanner = new GPanel();
			this.pnlRight = new GPanel();
			this.gImage1 = new GImage();
			this.pnlRight.SuspendLayout();
			((ISupportInitialize)this.gImage1).BeginInit();
			base.SuspendLayout();
			this.lblTitle.AutoHeight = true;
			this.lblTitle.Font = new Font("Open Sans", 13.5f, FontStyle.Bold);
			this.lblTitle.ForeColor = Color.FromArgb(0, 162, 234);
			this.lblTitle.Location = new Point(96, 146);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(480, 24);
			this.lblSteps.Font = new Font("Tahoma", 9.5f);
			this.lblSteps.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblSteps.Location = new Point(97, 200);
			this.lblSteps.Name = "lblSteps";
			this.lblSteps.Size = new Size(480, 170);
			this.lblOther.ActiveLinkColor = Color.FromArgb(0, 162, 234);
			this.lblOther.AutoHeight = true;
			this.lblOther.Font = new Font("Tahoma", 9.5f);
			this.lblOther.LinkColor = Color.FromArgb(0, 162, 234);
			this.lblOther.VisitedLinkColor = Color.FromArgb(0, 162, 234);
			this.lblOther.Location = new Point(97, 380);
			this.lblOther.Name = "lblOther";
			this.lblOther.Size = new Size(480, 16);
			this.lblOther.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.lblOther_LinkClicked);
			this.btnBack.BackgroundSkin = "WhiteButton";
			this.btnBack.Font = new Font("Tahoma", 8f);
			this.btnBack.Location = new Point(100, 416);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new Size(137, 32);
			this.btnBack.Click += new EventHandler(this.btnBack_Click);
			this.pnlBanner.BackColor = Color.Transparent;
			this.pnlBanner.BackgroundSkin = "ImgeShape";
			this.pnlBanner.Location = new Point(333, 0);
			this.pnlBanner.Name = "pnlBanner";
			this.pnlBanner.Size = new Size(797, 104);
			this.pnlRight.BackColor = Color.FromArgb(240, 240, 240);
			this.pnlRight.GControls.Add(this.gImage1);
			this.pnlRight.Location = new Point(680, 0);
			this.pnlRight.Name = "pnlRight";
			this.pnlRight.Size = new Size(450, 625);
			this.gImage1.Location = new Point(100, 89);
			this.gImage1.Name = "gImage1";
			this.gImage1.Size = new Size(250, 535);
			this.gImage1.SkinName = "DfuInfo";
			base.AutoScaleMode = AutoScaleMode.Inherit;
			this.BackColor = Color.White;
			this.Font = new Font("Tahoma", 9f);
			this.ForeColor = Color.FromArgb(64, 64, 64);
			base.GControls.Add(this.pnlBanner);
			base.GControls.Add(this.pnlRight);
			base.GControls.Add(this.lblTitle);
			base.GControls.Add(this.lblSteps);
			base.GControls.Add(this.lblOther);
			base.GControls.Add(this.btnBack);
			base.Size = new Size(1130, 625);
			this.pnlRight.ResumeLayout(false);
			((ISupportInitialize)this.gImage1).EndInit();
			base.ResumeLayout(false);
		}
	}
}
