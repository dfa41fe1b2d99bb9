/*
 * Shows a device connected in DFU mode (the UnNormalDeviceInfo that UnkownDevicePage hands over):
 * its model and ECID. Next goes to SelectPage with the device, like RecoverInfoPage; the link leads
 * to the guide out of DFU mode; the device's disconnect goes back to UnkownDevicePage.
 * RestoreInfoPage shows a system-recovery device the same way.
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
	/// The page is a GUserControl that also acts as an IPage. Navigation calls OnPageEnter with the
	/// device and OnPageLeave when it moves away, and the connect subscription lasts only between
	/// those two calls.
	/// </summary>
	public class DfuInfoPage : GUserControl, IPage
	{
		private IContainer components;

		private GLabel lblUnConnect;

		private GButton BtnTurnto;

		private GPanel gPanel3;

		private GImage gImage1;

		private GPanel gPanel2;

		private GLabel lblName;

		private GLabel lblNameValue;

		private GLabel lblEcid;

		private GLabel lblEcidValue;

		protected GLinkLabel lblExit;

		/// <summary>
		/// Set in OnPageEnter and cleared in OnPageLeave. While it is null, connect events are
		/// ignored and the Next button and the link pass null onward.
		/// </summary>
		private UnNormalDeviceInfo deviceInfo;

		/// <summary>
		/// Supplies the localized DFU label. Derived pages call the protected constructor with
		/// their own mode text instead.
		/// </summary>
		public DfuInfoPage() : this(ML.GetText("INF_Repair_DFUMode", "DFU Mode"))
		{
		}

		protected DfuInfoPage(string mode)
		{
			this.InitializeComponent();
			// The mode text fills the {0} placeholder, giving for example "Device has connected
			// (DFU Mode)".
			this.lblUnConnect.Text = string.Format(ML.GetText("INF_Repair_Connected", "Device has connected ({0})"), mode);
			this.lblName.Text = ML.GetText("INF_Repair_DeviceModel");
			this.lblEcid.Text = ML.GetText("INF_Repair_ECID", "ECID:");
			this.lblExit.Text = ML.GetText("INF_Repair_ExitDFU", "How to exit DFU mode");
			this.BtnTurnto.Text = ML.GetText("INF_Repair_Next");
		}

		public void OnPageEnter(object prevPage, object param)
		{
			// A null parameter leaves the page with no device and no event subscription, so
			// OnDeviceConnected is never called for it.
			if (param == null)
			{
				return;
			}
			// Each entry with a device adds one handler and OnPageLeave removes one, so enter and
			// leave calls must pair up or the handler runs more than once.
			IOSDeviceManager.Instance.Connect += OnDeviceConnected;
			this.deviceInfo = (UnNormalDeviceInfo)param;
			this.lblNameValue.Text = Global.ReplaceStringValue(this.deviceInfo.DeviceName);
			// The ECID is shown as uppercase hex padded to 16 digits; for example 0x1A2B shows as
			// 0000000000001A2B.
			this.lblEcidValue.Text = this.deviceInfo.ECID.ToString("X").PadLeft(16, '0');
		}

		public void OnPageLeave()
		{
			// Clearing the device first makes any callback already passed to SafeInvoke return
			// early.
			this.deviceInfo = null;
			IOSDeviceManager.Instance.Connect -= OnDeviceConnected;
		}

		public void OnAfterEnter()
		{
		}

		private void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
		{
			this.SafeInvoke(() =>
			{
				if (this.deviceInfo == null)
				{
					return;
				}
				// Only the DFU, recovery and restore disconnect actions are checked; connects and
				// normal-mode disconnects are ignored.
				if (e.ConnectionAction == DeviceConnectAction.RecoveryDisconnect || e.ConnectionAction == DeviceConnectAction.DFUDisconnect || e.ConnectionAction == DeviceConnectAction.RestoreDisconnect)
				{
					// An ECID of 0 never matches, so the page stays put if its device has no ECID.
					// Otherwise only this page's own device leaving sends the user back.
					if (this.deviceInfo.ECID != 0 && e.Undevice.ECID == this.deviceInfo.ECID)
					{
						IDevicePageNavigate page = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
						page.ShowUnkownPage(null);
					}
				}
			});
		}

		private void BtnTurnto_Click(object sender, EventArgs e)
		{
			IDevicePageNavigate page = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
			// The page is recorded as the previous control before the navigation call is made.
			Global.PrevUserControl = this;
			page.ShowSelectPage(this.deviceInfo);
		}

		private void lblExit_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
		{
			IDevicePageNavigate page = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
			// Passes the current device, which is null if the page was entered without one.
			page.ShowExitDfuPage(this.deviceInfo);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The layout is fixed at 1130 by 625, with the illustration panel at x 680 on the right.
		/// The constructor later overwrites the label texts set here.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblUnConnect = new GLabel();
			this.BtnTurnto = new GButton();
			this.gPanel3 = new GPanel();
			this.gImage1 = new GImage();
			this.gPanel2 = new GPanel();
			this.lblName = new GLabel();
			this.lblNameValue = new GLabel();
			this.lblEcid = new GLabel();
			this.lblEcidValue = new GLabel();
			this.lblExit = new GLinkLabel();
			this.gPanel3.SuspendLayout();
			((ISupportInitialize)this.gImage1).BeginInit();
			base.SuspendLayout();
			this.lblUnConnect.AutoHeight = true;
			this.lblUnConnect.Font = new Font("Open Sans", 13.5f, FontStyle.Bold);
			this.lblUnConnect.ForeColor = Color.FromArgb(0, 162, 234);
			this.lblUnConnect.Location = new Point(96, 146);
			this.lblUnConnect.Name = "lblUnConnect";
			this.lblUnConnect.Size = new Size(480, 24);
			this.BtnTurnto.BackgroundSkin = "WhiteButton";
			this.BtnTurnto.Font = new Font("Tahoma", 8f);
			this.BtnTurnto.Location = new Point(100, 416);
			this.BtnTurnto.Name = "BtnTurnto";
			this.BtnTurnto.Size = new Size(137, 32);
			this.BtnTurnto.Text = "Next";
			this.BtnTurnto.Click += new EventHandler(this.BtnTurnto_Click);
			this.gPanel3.BackColor = Color.FromArgb(240, 240, 240);
			this.gPanel3.GControls.Add(this.gImage1);
			this.gPanel3.Location = new Point(680, 0);
			this.gPanel3.Name = "gPanel3";
			this.gPanel3.Size = new Size(450, 625);
			this.gImage1.Location = new Point(100, 89);
			this.gImage1.Name = "gImage1";
			this.gImage1.Size = new Size(250, 535);
			this.gImage1.SkinName = "DfuInfo";
			this.gPanel2.BackColor = Color.Transparent;
			this.gPanel2.BackgroundSkin = "ImgeShape";
			this.gPanel2.Location = new Point(333, 0);
			this.gPanel2.Name = "gPanel2";
			this.gPanel2.Size = new Size(797, 104);
			this.lblName.AutoSize = true;
			this.lblName.Font = new Font("Tahoma", 9.5f);
			this.lblName.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblName.Location = new Point(97, 211);
			this.lblName.Name = "lblName";
			this.lblNameValue.AutoSize = true;
			this.lblNameValue.Font = new Font("Tahoma", 9.5f);
			this.lblNameValue.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblNameValue.Location = new Point(262, 211);
			this.lblNameValue.Name = "lblNameValue";
			this.lblEcid.AutoSize = true;
			this.lblEcid.Font = new Font("Tahoma", 9.5f);
			this.lblEcid.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblEcid.Location = new Point(97, 267);
			this.lblEcid.Name = "lblEcid";
			this.lblEcidValue.AutoSize = true;
			this.lblEcidValue.Font = new Font("Tahoma", 9.5f);
			this.lblEcidValue.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblEcidValue.Location = new Point(262, 267);
			this.lblEcidValue.Name = "lblEcidValue";
			this.lblExit.ActiveLinkColor = Color.FromArgb(0, 162, 234);
			this.lblExit.AutoHeight = true;
			this.lblExit.Font = new Font("Tahoma", 9.5f);
			this.lblExit.LinkColor = Color.FromArgb(0, 162, 234);
			this.lblExit.VisitedLinkColor = Color.FromArgb(0, 162, 234);
			this.lblExit.Location = new Point(97, 332);
			this.lblExit.Name = "lblExit";
			this.lblExit.Size = new Size(300, 16);
			this.lblExit.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.lblExit_LinkClicked);
			base.AutoScaleMode = AutoScaleMode.Inherit;
			this.BackColor = Color.White;
			this.Font = new Font("Tahoma", 9f);
			this.ForeColor = Color.FromArgb(64, 64, 64);
			base.GControls.Add(this.gPanel2);
			base.GControls.Add(this.gPanel3);
			base.GControls.Add(this.BtnTurnto);
			base.GControls.Add(this.lblUnConnect);
			base.GControls.Add(this.lblName);
			base.GControls.Add(this.lblNameValue);
			base.GControls.Add(this.lblEcid);
			base.GControls.Add(this.lblEcidValue);
			base.GControls.Add(this.lblExit);
			base.Name = "DfuInfoPage";
			base.Size = new Size(1130, 625);
			this.gPanel3.ResumeLayout(false);
			((ISupportInitialize)this.gImage1).EndInit();
			base.ResumeLayout(false);
		}
	}
}
