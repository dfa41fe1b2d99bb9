/*
 * Runs the repair that ReadyPage starts with a RepairDeviceInfo: RepairIOSDevice.BeginRepair with
 * the firmware path and KeepData, its Progress shown on the bar, and when EndRepair returns,
 * FinishPage with a RepairDeviceResult. RepairPage.HasRepairing is true while this page is shown.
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
	/// <summary>
	/// OnPageEnter starts an asynchronous repair with a new RepairIOSDevice. Its Progress events
	/// update the bar and the percentage, and the completion callback builds the result and moves
	/// to FinishPage. Both handlers go through SafeInvoke before they touch any control.
	/// </summary>
	public class RepairingPage : GUserControl, IPage
	{
		private const string repairing = "Skin\\Default\\GIF\\FixiPhone.gif";

		private IContainer components;

		private GProgressBar pbRepair;

		private GLabel lblTitle;

		private GLabel lblTipDesc;

		private GLabel lblRepairing;

		private GLabel lblRate;

		private GPanel pnlBanner;

		private GPanel pnlRight;

		private GImage imgRepairing;

		private RepairDeviceInfo repairDeviceInfo;

		public RepairingPage()
		{
			this.InitializeComponent();
			this.lblTitle.Text = ML.GetText("INF_Repair_Repairing", "Repairing now.");
			this.lblTipDesc.Text = ML.GetText("INF_Repair_RepairingDesc", "Please keep your device connected and do not operate it during the repair.");
			this.lblRepairing.Text = ML.GetText("INF_Repair_RepairingWait", "The repair takes about 10 minutes, please kindly wait...");
			this.imgRepairing.ImageLocation = Path.Combine(Global.AppPath, repairing);
		}

		public void OnPageEnter(object prevPage, object param)
		{
			// A null param starts nothing and leaves the page as it was; any other param must be a
			// RepairDeviceInfo, or the cast throws.
			if (param == null)
			{
				return;
			}
			this.repairDeviceInfo = (RepairDeviceInfo)param;
			this.pbRepair.Value = 0;
			this.lblRate.Text = "0%";
			this.imgRepairing.Animated = true;
			RepairIOSDevice repair = new RepairIOSDevice();
			repair.Progress += new ProgressEventHandle(this.OnRepairProgress);
			// The repair object is passed as the state argument, so OnRepairEnd can take it back
			// from ar.AsyncState and call EndRepair on the same instance.
			repair.BeginRepair(new AsyncCallback(this.OnRepairEnd), this.repairDeviceInfo.FirmwarePath, this.repairDeviceInfo.KeepData, repair);
		}

		public void OnPageLeave()
		{
			this.imgRepairing.Animated = false;
		}

		public void OnAfterEnter()
		{
		}

		private void OnRepairProgress(object sender, ProgressEventArgs args)
		{
			this.SafeInvoke(() =>
			{
				this.pbRepair.Maximum = args.Max;
				// Each event sets the bar's maximum, replacing the designer's 1000, and a position
				// past that maximum is clamped. For example, position 250 of 1000 shows 25%.
				this.pbRepair.Value = Math.Min(args.Position, args.Max);
				this.lblRate.Text = (this.pbRepair.Value * 100 / this.pbRepair.Maximum).ToString() + "%";
			});
		}

		private void OnRepairEnd(IAsyncResult ar)
		{
			RepairIOSDevice repair = (RepairIOSDevice)ar.AsyncState;
			// EndRepair runs before SafeInvoke, on the thread that runs the callback.
			RepairResult result = repair.EndRepair(ar);
			this.SafeInvoke(() =>
			{
				RepairDeviceResult repairResult = new RepairDeviceResult();
				// Any result other than RepairResult.Successful is reported as a failure.
				repairResult.RepairResult = result == RepairResult.Successful;
				repairResult.KeepData = this.repairDeviceInfo.KeepData;
				// The stored ID is the UDID when there is one; otherwise it is the ECID as
				// upper-case hex padded to 16 digits, so ECID 0x1A2B gives 0000000000001A2B.
				if (repairResult.RepairResult)
				{
					// 修复后设备正常连上时，FinishPage 记下这台设备
					Global.RepairDeviceID = string.IsNullOrEmpty(this.repairDeviceInfo.UniqueDeviceID) ? this.repairDeviceInfo.ECID.ToString("X").PadLeft(16, '0') : this.repairDeviceInfo.UniqueDeviceID;
				}
				IRepairPageNavigate repairPage = (IRepairPageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IRepairPageNavigate));
				repairPage.ShowFinishPage(repairResult);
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

		private void InitializeComponent()
		{
			this.pbRepair = new GProgressBar();
			this.lblTitle = new GLabel();
			this.lblTipDesc = new GLabel();
			this.lblRepairing = new GLabel();
			this.lblRate = new GLabel();
			this.pnlBanner = new GPanel();
			this.pnlRight = new GPanel();
			this.imgRepairing = new GImage();
			this.pnlRight.SuspendLayout();
			((ISupportInitialize)this.imgRepairing).BeginInit();
			base.SuspendLayout();
			this.pbRepair.Location = new Point(100, 317);
			this.pbRepair.Name = "pbRepair";
			this.pbRepair.ShowPercent = false;
			this.pbRepair.Size = new Size(480, 16);
			this.pbRepair.Maximum = 1000;
			this.lblTitle.AutoHeight = true;
			this.lblTitle.Font = new Font("Tahoma", 13.5f);
			this.lblTitle.ForeColor = Color.FromArgb(0, 162, 234);
			this.lblTitle.Location = new Point(100, 160);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(480, 22);
			this.lblTipDesc.AutoHeight = true;
			this.lblTipDesc.Font = new Font("Tahoma", 9.5f);
			this.lblTipDesc.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblTipDesc.Location = new Point(100, 210);
			this.lblTipDesc.Name = "lblTipDesc";
			this.lblTipDesc.Size = new Size(480, 32);
			this.lblRepairing.AutoHeight = true;
			this.lblRepairing.Font = new Font("Tahoma", 9.75f);
			this.lblRepairing.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblRepairing.Location = new Point(100, 278);
			this.lblRepairing.Name = "lblRepairing";
			this.lblRepairing.Size = new Size(430, 16);
			this.lblRate.Font = new Font("Tahoma", 7f, FontStyle.Bold);
			this.lblRate.ForeColor = Color.FromArgb(0, 162, 234);
			this.lblRate.Location = new Point(536, 280);
			this.lblRate.Name = "lblRate";
			this.lblRate.Size = new Size(44, 12);
			this.lblRate.TextAlign = ContentAlignment.MiddleRight;
			this.pnlBanner.BackColor = Color.Transparent;
			this.pnlBanner.BackgroundSkin = "ImgeShape";
			this.pnlBanner.Location = new Point(333, 0);
			this.pnlBanner.Name = "pnlBanner";
			this.pnlBanner.Size = new Size(797, 104);
			this.pnlRight.BackColor = Color.FromArgb(240, 240, 240);
			this.pnlRight.GControls.Add(this.imgRepairing);
			this.pnlRight.Location = new Point(680, 0);
			this.pnlRight.Name = "pnlRight";
			this.pnlRight.Size = new Size(450, 625);
			this.imgRepairing.Location = new Point(100, 90);
			this.imgRepairing.Name = "imgRepairing";
			this.imgRepairing.Size = new Size(250, 535);
			base.AutoScaleMode = AutoScaleMode.Inherit;
			this.BackColor = Color.White;
			this.Font = new Font("Tahoma", 9f);
			this.ForeColor = Color.FromArgb(64, 64, 64);
			base.GControls.Add(this.lblTitle);
			base.GControls.Add(this.lblTipDesc);
			base.GControls.Add(this.lblRepairing);
			base.GControls.Add(this.lblRate);
			base.GControls.Add(this.pbRepair);
			base.GControls.Add(this.pnlBanner);
			base.GControls.Add(this.pnlRight);
			base.Name = "RepairingPage";
			base.Size = new Size(1130, 625);
			this.pnlRight.ResumeLayout(false);
			((ISupportInitialize)this.imgRepairing).EndInit();
			base.ResumeLayout(false);
		}
	}
}
