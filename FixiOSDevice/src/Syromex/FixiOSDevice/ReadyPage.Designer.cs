namespace Syromex.FixiOSDevice
{
    partial class ReadyPage
    {
        private System.ComponentModel.IContainer components = null;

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
            this.btnReg = new WUL.Ctrls.GButton();
            this.pnlBanner = new WUL.Ctrls.GPanel();
            this.pnlRight = new WUL.Ctrls.GPanel();
            this.gImage2 = new WUL.Ctrls.GImage();
            this.cbData = new WUL.Ctrls.GCheckBox();
            this.lblData = new WUL.Ctrls.GLabel();
            this.lblUnConnect = new WUL.Ctrls.GLabel();
            this.lblName = new WUL.Ctrls.GLabel();
            this.lblSerial = new WUL.Ctrls.GLabel();
            this.lblNameValue = new WUL.Ctrls.GLabel();
            this.lblSerialValue = new WUL.Ctrls.GLabel();
            this.pnlRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
            this.SuspendLayout();

            this.btnReg.BackgroundSkin = "WhiteButton";
            this.btnReg.Location = new System.Drawing.Point(100, 327);
            this.btnReg.Name = "btnReg";
            this.btnReg.Size = new System.Drawing.Size(150, 32);
            this.btnReg.Text = "修复系统";
            this.btnReg.Click += new System.EventHandler(this.btnReg_Click);

            this.pnlBanner.BackColor = System.Drawing.Color.Transparent;
            this.pnlBanner.BackgroundSkin = "ImgeShape";
            this.pnlBanner.Location = new System.Drawing.Point(333, 0);
            this.pnlBanner.Name = "pnlBanner";
            this.pnlBanner.Size = new System.Drawing.Size(797, 104);
            this.pnlBanner.TabIndex = 28;

            this.pnlRight.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.pnlRight.GControls.Add(this.gImage2);
            this.pnlRight.Location = new System.Drawing.Point(680, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(450, 625);
            this.pnlRight.TabIndex = 27;

            this.gImage2.Location = new System.Drawing.Point(100, 90);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new System.Drawing.Size(250, 535);
            this.gImage2.SkinName = "VerftImage";
            this.gImage2.TabIndex = 2;

            this.cbData.AutoSize = true;
            this.cbData.Checked = true;
            this.cbData.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbData.Location = new System.Drawing.Point(103, 395);
            this.cbData.Name = "cbData";
            this.cbData.Size = new System.Drawing.Size(13, 13);
            this.cbData.TabIndex = 57;
            this.cbData.TabStop = true;

            this.lblData.AutoHeight = true;
            this.lblData.Font = new System.Drawing.Font("Open Sans", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblData.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblData.Location = new System.Drawing.Point(122, 392);
            this.lblData.Name = "lblData";
            this.lblData.Size = new System.Drawing.Size(261, 18);
            this.lblData.TabIndex = 56;
            this.lblData.Text = "保留数据";

            this.lblUnConnect.AutoHeight = true;
            this.lblUnConnect.Font = new System.Drawing.Font("Open Sans", 13.5F, System.Drawing.FontStyle.Bold);
            this.lblUnConnect.ForeColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblUnConnect.Location = new System.Drawing.Point(102, 135);
            this.lblUnConnect.Name = "lblUnConnect";
            this.lblUnConnect.Size = new System.Drawing.Size(480, 24);
            this.lblUnConnect.TabIndex = 61;
            this.lblUnConnect.TabStop = true;
            this.lblUnConnect.Text = "Firmware download is complete";

            this.lblName.AutoSize = true;
            this.lblName.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblName.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblName.Location = new System.Drawing.Point(103, 207);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(87, 16);
            this.lblName.TabIndex = 62;
            this.lblName.Text = "Device Name:";

            this.lblSerial.AutoSize = true;
            this.lblSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSerial.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblSerial.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblSerial.Location = new System.Drawing.Point(103, 259);
            this.lblSerial.Name = "lblSerial";
            this.lblSerial.Size = new System.Drawing.Size(92, 16);
            this.lblSerial.TabIndex = 63;
            this.lblSerial.Text = "Bursh Version:";

            this.lblNameValue.AutoSize = true;
            this.lblNameValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblNameValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblNameValue.Location = new System.Drawing.Point(262, 207);
            this.lblNameValue.Name = "lblNameValue";
            this.lblNameValue.Size = new System.Drawing.Size(106, 16);
            this.lblNameValue.TabIndex = 71;
            this.lblNameValue.Text = "Warranty Period:";

            this.lblSerialValue.AutoSize = true;
            this.lblSerialValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblSerialValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblSerialValue.Location = new System.Drawing.Point(262, 259);
            this.lblSerialValue.Name = "lblSerialValue";
            this.lblSerialValue.Size = new System.Drawing.Size(106, 16);
            this.lblSerialValue.TabIndex = 70;
            this.lblSerialValue.Text = "Warranty Period:";

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.GControls.Add(this.btnReg);
            this.GControls.Add(this.pnlRight);
            this.GControls.Add(this.pnlBanner);
            this.GControls.Add(this.cbData);
            this.GControls.Add(this.lblData);
            this.GControls.Add(this.lblSerial);
            this.GControls.Add(this.lblName);
            this.GControls.Add(this.lblUnConnect);
            this.GControls.Add(this.lblSerialValue);
            this.GControls.Add(this.lblNameValue);
            this.Name = "ReadyPage";
            this.Size = new System.Drawing.Size(1130, 625);
            this.pnlRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private WUL.Ctrls.GButton btnReg;
        private WUL.Ctrls.GPanel pnlBanner;
        private WUL.Ctrls.GPanel pnlRight;
        private WUL.Ctrls.GImage gImage2;
        private WUL.Ctrls.GCheckBox cbData;
        private WUL.Ctrls.GLabel lblData;
        private WUL.Ctrls.GLabel lblUnConnect;
        private WUL.Ctrls.GLabel lblName;
        private WUL.Ctrls.GLabel lblSerial;
        private WUL.Ctrls.GLabel lblNameValue;
        private WUL.Ctrls.GLabel lblSerialValue;
    }
}
