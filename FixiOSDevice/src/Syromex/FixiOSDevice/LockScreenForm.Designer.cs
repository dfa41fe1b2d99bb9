namespace Syromex.FixiOSDevice
{
    partial class LockScreenForm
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
            this.btnCancel = new WUL.Ctrls.GButton();
            this.imgFindiPhone = new WUL.Ctrls.GImage();
            this.lblDesc = new WUL.Ctrls.GLabel();
            this.lblEraser = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.imgFindiPhone)).BeginInit();
            this.SuspendLayout();

            this.btnCancel.BackgroundSkin = "WhiteButton";
            this.btnCancel.Location = new System.Drawing.Point(371, 234);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(91, 32);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Ok";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

            this.imgFindiPhone.Location = new System.Drawing.Point(20, 43);
            this.imgFindiPhone.Name = "imgFindiPhone";
            this.imgFindiPhone.Size = new System.Drawing.Size(180, 190);
            this.imgFindiPhone.SkinName = "LockScreen(0)";

            this.lblDesc.AutoHeight = true;
            this.lblDesc.Font = new System.Drawing.Font("Open Sans", 9.5F);
            this.lblDesc.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblDesc.Location = new System.Drawing.Point(226, 69);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(241, 18);
            this.lblDesc.Text = "请在手机上输入锁屏密码";

            this.lblEraser.AutoHeight = true;
            this.lblEraser.Font = new System.Drawing.Font("Open Sans", 9.5F, System.Drawing.FontStyle.Bold);
            this.lblEraser.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblEraser.Location = new System.Drawing.Point(226, 139);
            this.lblEraser.Name = "lblEraser";
            this.lblEraser.Size = new System.Drawing.Size(241, 18);
            this.lblEraser.TabIndex = 6;
            this.lblEraser.Text = "请在手机上输入锁屏密码";
            this.lblEraser.Visible = false;

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(490, 283);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.imgFindiPhone);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.lblDesc);
            this.GControls.Add(this.lblEraser);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LockScreenForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SkinName = "SkinForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Trial Hint";
            this.LanguageChanged += new System.EventHandler(this.LockScreenForm_LanguageChanged);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LockScreenForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.imgFindiPhone)).EndInit();
            this.ResumeLayout(false);
        }

        private WUL.Ctrls.GButton btnCancel;
        private WUL.Ctrls.GImage imgFindiPhone;
        private WUL.Ctrls.GLabel lblDesc;
        private WUL.Ctrls.GLabel lblEraser;
    }
}
