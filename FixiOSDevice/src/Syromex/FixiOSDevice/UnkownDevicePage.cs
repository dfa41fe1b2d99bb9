/*
 * The device page while no device is known. It listens to IOSDeviceManager from its creation on and
 * remembers the device connected now; while it is the page shown, it hands that device to the page
 * that takes it: a normal device to ConnectPage, a recovery device to RecoverInfoPage, a DFU device
 * to DfuInfoPage, a system-recovery device to RestoreInfoPage.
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
	/// The handler is attached in the constructor and removed only in Dispose, so the page tracks
	/// connects and disconnects even while another page is shown. It keeps the last event under a
	/// lock, because the event handler writes it and the UI thread reads it. Forwarding runs on the
	/// UI thread and only when the page is both entered and visible. OnPageEnter and
	/// OnVisibleChanged each retry it, so whichever of the two comes last sends the user on.
	/// </summary>
	public class UnkownDevicePage : GUserControl, IPage
	{
		private IContainer components;

		private GLabel lblUnConnect;

		private GLabel lblDesc;

		private GLinkLabel lblRecovery;

		private GPanel pnlBanner;

		private GPanel pnlRight;

		private GImage gImage1;

		private bool hasEnter;

		// 现在连接着的设备（最后一次连接通知），断开时清空
		private DeviceConnectEventArgs knownDevice;

		public UnkownDevicePage()
		{
			this.InitializeComponent();
			this.lblUnConnect.Text = ML.GetText("INF_Repair_ConnectDevice", "Connect your device");
			this.lblDesc.Text = ML.GetText("INF_Repair_ConnectDeviceDesc", "Please connect your device to the computer with its USB cable. It is recognized automatically.");
			this.lblRecovery.Text = ML.GetText("INF_Repair_NotRecognized", "Device is connected but not recognized?");
			IOSDeviceManager.Instance.Connect += new DeviceConnectEventHandler(this.OnDeviceConnected);
		}

		/// <summary>
		/// 把连接的设备交给接收它的页面；不是连接通知时返回 false
		/// </summary>
		internal static bool ShowDevice(DeviceConnectEventArgs e)
		{
			IDevicePageNavigate page = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
			// Returns false without navigating for disconnects, for any other action and for a
			// normal connection that has no IOSDevice; ModeGuidePage uses it too.
			switch (e.ConnectionAction)
			{
			case DeviceConnectAction.MuxConnection:
				if (e.Device == null)
				{
					return false;
				}
				page.ShowConnectedPage(e.Device);
				return true;
			case DeviceConnectAction.RecoveryConnection:
				page.ShowRecoveryInfoPage(e.Undevice);
				return true;
			case DeviceConnectAction.DFUConnection:
				page.ShowDfuInfoPage(e.Undevice);
				return true;
			case DeviceConnectAction.RestoreConnection:
				page.ShowRestoreInfoPage(e.Undevice);
				return true;
			}
			return false;
		}

		private void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
		{
			lock (this)
			{
				// Any disconnect clears the remembered device, whichever device it concerns.
				if (e.ConnectionAction == DeviceConnectAction.MuxDisconnect || e.ConnectionAction == DeviceConnectAction.RecoveryDisconnect
					|| e.ConnectionAction == DeviceConnectAction.DFUDisconnect || e.ConnectionAction == DeviceConnectAction.RestoreDisconnect)
				{
					this.knownDevice = null;
					return;
				}
				// A normal connection without an IOSDevice leaves the remembered device unchanged
				// and shows nothing.
				if (e.ConnectionAction == DeviceConnectAction.MuxConnection && e.Device == null)
				{
					return;
				}
				this.knownDevice = e;
			}
			this.SafeInvoke(() => this.ShowKnownDevice());
		}

		private void ShowKnownDevice()
		{
			DeviceConnectEventArgs e;
			lock (this)
			{
				e = this.knownDevice;
			}
			// 只在设备页正显示本页时转走
			if (e != null && this.hasEnter && base.Visible)
			{
				// knownDevice is not cleared after forwarding, so entering this page again while
				// that device is still connected forwards it again.
				ShowDevice(e);
			}
		}

		private void ShowKnownDeviceLater()
		{
			// BeginInvoke needs a window handle; without one this call does nothing, and a later
			// visibility change retries. With a handle, the call runs after the current enter or
			// visibility change has finished.
			if (base.IsHandleCreated)
			{
				base.BeginInvoke(new MethodInvoker(this.ShowKnownDevice));
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (base.Visible && this.hasEnter)
			{
				this.ShowKnownDeviceLater();
			}
		}

		public void OnPageEnter(object prevPage, object param)
		{
			this.hasEnter = true;
			this.ShowKnownDeviceLater();
		}

		public void OnPageLeave()
		{
			this.hasEnter = false;
		}

		public void OnAfterEnter()
		{
		}

		private void lblRecovery_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
		{
			IDevicePageNavigate page = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
			// The recovery guide opens with a null param, and its base Back leads back to this
			// page.
			page.ShowRecoveryModePage(null);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Removes the constructor's handler, so the manager's Connect event no longer
				// refers to this disposed page.
				IOSDeviceManager.Instance.Connect -= new DeviceConnectEventHandler(this.OnDeviceConnected);
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblUnConnect = new GLabel();
			this.lblDesc = new GLabel();
			this.lblRecovery = new GLinkLabel();
			this.pnlBanner = new GPanel();
			this.pnlRight = new GPanel();
			this.gImage1 = new GImage();
			this.pnlRight.SuspendLayout();
			((ISupportInitialize)this.gImage1).BeginInit();
			base.SuspendLayout();
			this.lblUnConnect.AutoHeight = true;
			this.lblUnConnect.Font = new Font("Open Sans", 13.5f, FontStyle.Bold);
			this.lblUnConnect.ForeColor = Color.FromArgb(0, 162, 234);
			this.lblUnConnect.Location = new Point(96, 146);
			this.lblUnConnect.Name = "lblUnConnect";
			this.lblUnConnect.Size = new Size(480, 24);
			this.lblDesc.Font = new Font("Tahoma", 9.5f);
			this.lblDesc.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblDesc.Location = new Point(97, 211);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new Size(480, 60);
			this.lblRecovery.ActiveLinkColor = Color.FromArgb(0, 162, 234);
			this.lblRecovery.AutoHeight = true;
			this.lblRecovery.Font = new Font("Tahoma", 9.5f);
			this.lblRecovery.LinkColor = Color.FromArgb(0, 162, 234);
			this.lblRecovery.VisitedLinkColor = Color.FromArgb(0, 162, 234);
			this.lblRecovery.Location = new Point(97, 416);
			this.lblRecovery.Name = "lblRecovery";
			this.lblRecovery.Size = new Size(480, 16);
			this.lblRecovery.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.lblRecovery_LinkClicked);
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
			this.gImage1.SkinName = "NormalRepair";
			base.AutoScaleMode = AutoScaleMode.Inherit;
			this.BackColor = Color.White;
			this.Font = new Font("Tahoma", 9f);
			this.ForeColor = Color.FromArgb(64, 64, 64);
			base.GControls.Add(this.pnlBanner);
			base.GControls.Add(this.pnlRight);
			base.GControls.Add(this.lblUnConnect);
			base.GControls.Add(this.lblDesc);
			base.GControls.Add(this.lblRecovery);
			base.Name = "UnkownDevicePage";
			base.Size = new Size(1130, 625);
			this.pnlRight.ResumeLayout(false);
			((ISupportInitialize)this.gImage1).EndInit();
			base.ResumeLayout(false);
		}
	}
}
