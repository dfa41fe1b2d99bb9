/*
 * SelectPage's help "how to find the device model": where the model is shown on the device, and OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
	/// <summary>
	/// Shows a heading, a help text and an OK button that only closes it.
	/// </summary>
	public class iPhoneModelForm : GHostForm
	{
		private System.ComponentModel.IContainer components;

		private GLabel lblTitle;

		private GLabel lblDesc;

		private GButton btnOK;

		public iPhoneModelForm()
		{
			// Must run first: it creates the controls filled below.
			this.InitializeComponent();
			// The caption is left empty, so the heading appears only in lblTitle.
			this.Text = string.Empty;
			this.lblTitle.Text = ML.GetText("INF_RepairModelHelp", "How to find the model of your device");
			this.lblDesc.Text = ML.GetText("INF_RepairModelHelpDesc", "On the device, open Settings > General > About: the model number is shown next to Model (tap it to see the number that starts with A).\r\n\r\nWhen the device does not start, the model number is printed on its back or in its SIM tray.");
			this.btnOK.Text = ML.GetText("INF_OK");
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			this.Close();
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
		/// Controls are added to GControls, not Controls, at fixed pixel positions in a 500 by 270
		/// client area, scaled by DPI against 96.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new GLabel();
			this.lblDesc = new GLabel();
			this.btnOK = new GButton();
			base.SuspendLayout();
			this.lblTitle.Font = new Font("Tahoma", 11f, FontStyle.Bold);
			this.lblTitle.ForeColor = Color.FromArgb(0, 162, 234);
			this.lblTitle.Location = new Point(40, 45);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(420, 24);
			this.lblDesc.Font = new Font("Tahoma", 9.5f);
			this.lblDesc.ForeColor = Color.FromArgb(102, 102, 102);
			this.lblDesc.Location = new Point(40, 80);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new Size(420, 130);
			this.btnOK.BackgroundSkin = "BlueButton";
			this.btnOK.Location = new Point(376, 220);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(84, 32);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.White;
			base.ClientSize = new Size(500, 270);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.FullSkin = true;
			base.GControls.Add(this.lblTitle);
			base.GControls.Add(this.lblDesc);
			base.GControls.Add(this.btnOK);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "iPhoneModelForm";
			base.Padding = new Padding(0, 32, 0, 0);
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.SkinName = "SkinForm";
			base.StartPosition = FormStartPosition.CenterParent;
			base.ResumeLayout(false);
		}
	}
}
