namespace Syromex.FixiOSDevice
{
    partial class WAFTrailForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.gImage1 = new WUL.Ctrls.GImage();
            this.lblTitle = new WUL.Ctrls.GLabel();
            this.lblDesc = new WUL.Ctrls.GLabel();
            this.btnRegister = new WUL.Ctrls.GButton();
            this.btnBuyNow = new WUL.Ctrls.GButton();
            this.btnContinue = new WUL.Ctrls.GButton();
            this.pnlBg = new WUL.Ctrls.GPanel();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.gPanel2 = new WUL.Ctrls.GPanel();
            this.pnlShare = new WUL.Ctrls.GPanel();
            this.lblShareLinkText = new WUL.Ctrls.GLabel();
            this.pnlBanner = new WUL.Ctrls.GPanel();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.pnlBg.SuspendLayout();
            this.pnlShare.SuspendLayout();
            this.SuspendLayout();
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(33, 50);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(40, 40);
            this.gImage1.SkinName = "iconImage2";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoHeight = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9.5F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(94, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(420, 16);
            this.lblTitle.Text = "gLabel1";
            // 
            // lblDesc
            // 
            this.lblDesc.AutoEllipsis = true;
            this.lblDesc.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblDesc.ForeColor = System.Drawing.Color.White;
            this.lblDesc.Location = new System.Drawing.Point(94, 31);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(424, 90);
            this.lblDesc.Text = "gLabel2";
            // 
            // btnRegister
            // 
            this.btnRegister.BackgroundSkin = "BlueButton";
            this.btnRegister.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.btnRegister.ForeColor = System.Drawing.Color.White;
            this.btnRegister.GlyphSkin = "RegCovn";
            this.btnRegister.Location = new System.Drawing.Point(24, 337);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(110, 30);
            this.btnRegister.Text = "Register";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // btnBuyNow
            // 
            this.btnBuyNow.BackgroundSkin = "OrangeButton";
            this.btnBuyNow.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.btnBuyNow.GlyphSkin = "TrailBuyCov";
            this.btnBuyNow.Location = new System.Drawing.Point(408, 337);
            this.btnBuyNow.Name = "btnBuyNow";
            this.btnBuyNow.Size = new System.Drawing.Size(110, 30);
            this.btnBuyNow.Text = "Buy now";
            this.btnBuyNow.Click += new System.EventHandler(this.btnBuyNow_Click);
            // 
            // btnContinue
            // 
            this.btnContinue.BackgroundSkin = "WhiteButton";
            this.btnContinue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.btnContinue.Location = new System.Drawing.Point(281, 337);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(120, 30);
            this.btnContinue.Text = "Continue";
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // pnlBg
            // 
            this.pnlBg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.pnlBg.GControls.Add(this.gPanel1);
            this.pnlBg.GControls.Add(this.lblTitle);
            this.pnlBg.GControls.Add(this.lblDesc);
            this.pnlBg.GControls.Add(this.gPanel2);
            this.pnlBg.Location = new System.Drawing.Point(0, 30);
            this.pnlBg.Name = "pnlBg";
            this.pnlBg.Size = new System.Drawing.Size(530, 293);
            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(162)))), ((int)(((byte)(234)))));
            this.gPanel1.Location = new System.Drawing.Point(0, 0);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(530, 125);
            this.gPanel1.TabIndex = 2;
            this.gPanel1.UseWaitCursor = true;
            // 
            // gPanel2
            // 
            this.gPanel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.gPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gPanel2.Location = new System.Drawing.Point(0, 292);
            this.gPanel2.Name = "gPanel2";
            this.gPanel2.Size = new System.Drawing.Size(530, 1);
            this.gPanel2.TabIndex = 1;
            this.gPanel2.UseWaitCursor = true;
            // 
            // pnlShare
            // 
            this.pnlShare.BackColor = System.Drawing.Color.Transparent;
            this.pnlShare.BackgroundSkin = "SearchPanelTips";
            this.pnlShare.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlShare.GControls.Add(this.lblShareLinkText);
            this.pnlShare.Location = new System.Drawing.Point(305, 227);
            this.pnlShare.Name = "pnlShare";
            this.pnlShare.Size = new System.Drawing.Size(184, 52);
            this.pnlShare.TabIndex = 28;
            this.pnlShare.Visible = false;
            // 
            // lblShareLinkText
            // 
            this.lblShareLinkText.AutoHeight = true;
            this.lblShareLinkText.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblShareLinkText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(71)))), ((int)(((byte)(71)))));
            this.lblShareLinkText.Location = new System.Drawing.Point(10, 8);
            this.lblShareLinkText.Name = "lblShareLinkText";
            this.lblShareLinkText.Size = new System.Drawing.Size(158, 26);
            this.lblShareLinkText.TabIndex = 1;
            this.lblShareLinkText.Text = "Gelöschte Daten permanent und unwiderruflich entfernen.";
            // 
            // pnlBanner
            // 
            this.pnlBanner.Location = new System.Drawing.Point(11, 8);
            this.pnlBanner.Name = "pnlBanner";
            this.pnlBanner.Size = new System.Drawing.Size(508, 24);
            // 
            // WAFTrailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(530, 381);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.pnlBg);
            this.GControls.Add(this.gImage1);
            this.GControls.Add(this.btnRegister);
            this.GControls.Add(this.btnBuyNow);
            this.GControls.Add(this.btnContinue);
            this.GControls.Add(this.pnlShare);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WAFTrailForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SkinName = "SkinForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Trial Hint";
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.pnlBg.ResumeLayout(false);
            this.pnlShare.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private WUL.Ctrls.GImage gImage1;
        private WUL.Ctrls.GLabel lblTitle;
        private WUL.Ctrls.GLabel lblDesc;
        private WUL.Ctrls.GButton btnRegister;
        private WUL.Ctrls.GButton btnBuyNow;
        private WUL.Ctrls.GButton btnContinue;
        private WUL.Ctrls.GPanel pnlBg;
        private WUL.Ctrls.GPanel gPanel2;
        private WUL.Ctrls.GPanel pnlShare;
        private WUL.Ctrls.GLabel lblShareLinkText;
        private WUL.Ctrls.GPanel pnlBanner;
        private WUL.Ctrls.GPanel gPanel1;
    }
}
