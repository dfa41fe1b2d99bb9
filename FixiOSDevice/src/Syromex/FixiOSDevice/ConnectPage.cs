/*
 * Shown while a normally connected device (the IOSDevice that UnkownDevicePage hands over) is read.
 * A device whose values were read goes on to NormalInfoPage. One whose lockdown session gave no
 * values is locked (LockScreenForm asks for the passcode); one that gave nothing at all could not
 * be read (ConnectedForm lists the cable and port checks). Either stays here until it is
 * reconnected; its disconnect goes back to UnkownDevicePage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
	public class ConnectPage : GUserControl, IPage
	{
		private IContainer components;

		private GLabel lblTitle;

		private GLabel lblDesc;

		private GImage imgPC;

		private GImage imgProgress;

		private GImage imgDevice;

		private GPanel pnlBanner;

		/// <summary>
		/// The device being read. OnPageLeave clears it, so a queued ReadDevice and later
		/// disconnect events do nothing.
		/// </summary>
		private IOSDevice currentDevice;

		// 同一台锁屏设备第二次连上时提示
		private string lockedDeviceID;

		public ConnectPage()
		{
			this.InitializeComponent();
			this.lblTitle.Text = ML.GetText("INF_Repair_Connecting", "Connecting your device...");
			this.lblDesc.Text = ML.GetText("INF_Repair_ConnectingDesc", "Keep the device connected. If it asks whether to trust this computer, unlock it and tap Trust.");
			this.imgPC.ImageLocation = Path.Combine(Global.AppPath, Global.GifConnectedPC);
			this.imgProgress.ImageLocation = Path.Combine(Global.AppPath, Global.GifConnectedProgress);
			this.imgDevice.ImageLocation = Path.Combine(Global.AppPath, Global.GifConnectedDevice);
		}

		/// <summary>
		/// 序列号要在 lockdown 会话里才读得到：没有序列号的设备是锁屏的
		/// </summary>
		private static DeviceState GetDeviceState(IOSDevice device)
		{
			if (string.IsNullOrEmpty(device.UniqueDeviceID))
			{
				return DeviceState.DS_None;
			}
			if (string.IsNullOrEmpty(device.SerialNumber))
			{
				return DeviceState.DS_Password;
			}
			return DeviceState.DS_Trusted;
		}

		/// <summary>
		/// A null param returns before subscribing. OnPageLeave's unsubscribe is still harmless
		/// then, since removing a handler that was never added does nothing.
		/// </summary>
		public void OnPageEnter(object prevPage, object param)
		{
			if (param == null)
			{
				return;
			}
			this.currentDevice = (IOSDevice)param;
			IOSDeviceManager.Instance.Connect += OnDeviceConnected;
			this.imgPC.Animated = true;
			this.imgProgress.Animated = true;
			this.imgDevice.Animated = true;
			// With a handle, ReadDevice is queued through BeginInvoke, so the page and its
			// animations show before a modal form can block the UI thread.
			if (base.IsHandleCreated)
			{
				base.BeginInvoke(new MethodInvoker(this.ReadDevice));
			}
			else
			{
				this.ReadDevice();
			}
		}

		public void OnPageLeave()
		{
			this.currentDevice = null;
			IOSDeviceManager.Instance.Connect -= OnDeviceConnected;
			this.imgPC.Animated = false;
			this.imgProgress.Animated = false;
			this.imgDevice.Animated = false;
		}

		public void OnAfterEnter()
		{
		}

		private void ReadDevice()
		{
			// Read into a local first, because the page may have been left between BeginInvoke and
			// this call.
			IOSDevice device = this.currentDevice;
			if (device == null)
			{
				return;
			}
			DeviceState state = GetDeviceState(device);
			if (state == DeviceState.DS_Trusted)
			{
				IDevicePageNavigate page = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
				page.ShowNormalPage(device);
			}
			else if (state == DeviceState.DS_Password)
			{
				using (LockScreenForm form = new LockScreenForm(device.UniqueDeviceID))
				{
					// lockedDeviceID is compared before it is updated, so the try hint first
					// appears the second time the same locked device gets here.
					if (device.UniqueDeviceID == this.lockedDeviceID)
					{
						form.ShowTryHint();
					}
					this.lockedDeviceID = device.UniqueDeviceID;
					form.ShowDialog(Global.MainForm);
				}
			}
			else
			{
				using (ConnectedForm form = new ConnectedForm())
				{
					form.ShowDialog(Global.MainForm);
				}
			}
		}

		private void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
		{
			this.SafeInvoke(() =>
			{
				// Connects and other devices' events are ignored. The UniqueDeviceID comparison is
				// what ties the event to this page's device.
				if (this.currentDevice != null && e.ConnectionAction == DeviceConnectAction.MuxDisconnect
					&& e.Device != null && e.Device.UniqueDeviceID == this.currentDevice.UniqueDeviceID)
				{
					IDevicePageNavigate page = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
					page.ShowUnkownPage(null);
				}
			});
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
		/// Lays the controls out at fixed pixel positions on a 1130 by 625 page. The three images
		/// hold the GIFs set in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new GLabel();
			this.lblDesc = new GLabel();
			this.imgPC = new GImage();
			this.imgProgress = new GImage();
			this.imgDevice = new GImage();
			this.pnlBanner = new GPanel();
			((ISupportInitialize)this.imgPC).BeginInit();
			((ISupportInitialize)this.imgProgress).BeginInit();
			((ISupportInitialize)this.imgDevice).BeginInit();
			base.SuspendLayout();
			this.lblTitle.AutoHeight = true;
			this.lblTitle.Font = new Font("Open Sans", 13.5f, FontStyle.Bold);
			this.lblTitle.ForeColor = Color.FromArgb(0, 162, 234);
			this.lblTitle.Location = new Point(96, 146);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(480, 24);
			this.lblDesc.Font = new Font("Tahoma", 9.5f);
			this.lblDesc.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblDesc.Location = new Point(97, 200);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new Size(480, 40);
			this.imgPC.Location = new Point(180, 280);
			this.imgPC.Name = "imgPC";
			this.imgPC.Size = new Size(240, 200);
			this.imgProgress.Location = new Point(440, 350);
			this.imgProgress.Name = "imgProgress";
			this.imgProgress.Size = new Size(240, 60);
			this.imgDevice.Location = new Point(700, 280);
			this.imgDevice.Name = "imgDevice";
			this.imgDevice.Size = new Size(240, 200);
			this.pnlBanner.BackColor = Color.Transparent;
			this.pnlBanner.BackgroundSkin = "ImgeShape";
			this.pnlBanner.Location = new Point(333, 0);
			this.pnlBanner.Name = "pnlBanner";
			this.pnlBanner.Size = new Size(797, 104);
			base.AutoScaleMode = AutoScaleMode.Inherit;
			this.BackColor = Color.White;
			this.Font = new Font("Tahoma", 9f);
			this.ForeColor = Color.FromArgb(64, 64, 64);
			base.GControls.Add(this.pnlBanner);
			base.GControls.Add(this.lblTitle);
			base.GControls.Add(this.lblDesc);
			base.GControls.Add(this.imgPC);
			base.GControls.Add(this.imgProgress);
			base.GControls.Add(this.imgDevice);
			base.Name = "ConnectPage";
			base.Size = new Size(1130, 625);
			((ISupportInitialize)this.imgPC).EndInit();
			((ISupportInitialize)this.imgProgress).EndInit();
			((ISupportInitialize)this.imgDevice).EndInit();
			base.ResumeLayout(false);
		}
	}
}
