namespace Syromex.FixiOSDevice {
    partial class SelectPage {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.BtnDown               = new WUL.Ctrls.GButton();
            this.lblModel              = new WUL.Ctrls.GLinkLabel();
            this.lblSelect             = new WUL.Ctrls.GLabel();
            this.btnSelect             = new WUL.Ctrls.GButton();
            this.lblReady              = new WUL.Ctrls.GLabel();
            this.btnCopy               = new WUL.Ctrls.GButton();
            this.lblCopy               = new WUL.Ctrls.GLabel();
            this.pnlBanner             = new WUL.Ctrls.GPanel();
            this.cmbDevice             = new WUL.Ctrls.GComboBox();
            this.cmbSupport            = new WUL.Ctrls.GComboBox();
            this.cmbModel              = new WUL.Ctrls.GComboBox();
            this.cmbVersion            = new WUL.Ctrls.GComboBox();
            this.pnlBanner.SuspendLayout();
            this.SuspendLayout();
            // 
            // BtnDown
            // 
            this.BtnDown.BackgroundSkin         = "BlueButton";
            this.BtnDown.Font                   = new System.Drawing.Font("Tahoma", 9.5F);
            this.BtnDown.Location               = new System.Drawing.Point(495, 292);
            this.BtnDown.Name                   = "BtnDown";
            this.BtnDown.Size                   = new System.Drawing.Size(140, 32);
            this.BtnDown.Text                   = "Download";
            this.BtnDown.Click                  += new System.EventHandler(this.BtnDown_Click);
            // 
            // lblModel
            // 
            this.lblModel.ActiveLinkColor       = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblModel.Font                  = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblModel.LinkColor             = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblModel.Location              = new System.Drawing.Point(398, 412);
            this.lblModel.Name                  = "lblModel";
            this.lblModel.Size                  = new System.Drawing.Size(334, 25);
            this.lblModel.TabStop               = true;
            this.lblModel.Text                  = "如何查看设备型号？";
            this.lblModel.TextAlign             = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblModel.VisitedLinkColor      = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblModel.LinkClicked           += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lblModel_LinkClicked);
            // 
            // lblSelect
            // 
            this.lblSelect.AutoSize             = true;
            this.lblSelect.Font                 = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblSelect.ForeColor            = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblSelect.Location             = new System.Drawing.Point(97, 535);
            this.lblSelect.Name                 = "lblSelect";
            this.lblSelect.Size                 = new System.Drawing.Size(331, 16);
            this.lblSelect.TabIndex             = 17;
            this.lblSelect.Text                 = "●已下载固件包到电脑。选择固件包，修复系统。";
            // 
            // btnSelect
            // 
            this.btnSelect.BackgroundSkin       = "WhiteSmallButton";
            this.btnSelect.Font                 = new System.Drawing.Font("Tahoma", 9.5F);
            this.btnSelect.Location             = new System.Drawing.Point(460, 531);
            this.btnSelect.Name                 = "btnSelect";
            this.btnSelect.Size                 = new System.Drawing.Size(100, 22);
            this.btnSelect.TabIndex             = 18;
            this.btnSelect.Text                 = "Select";
            this.btnSelect.Click                += new System.EventHandler(this.btnSelect_Click);
            // 
            // lblReady
            // 
            this.lblReady.Font                  = new System.Drawing.Font("Tahoma", 10.5F);
            this.lblReady.ForeColor             = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblReady.Location              = new System.Drawing.Point(97, 0);
            this.lblReady.Name                  = "lblReady";
            this.lblReady.Size                  = new System.Drawing.Size(930, 65);
            this.lblReady.Text                  = "检测到已连接设备的型号和iOS系统版本如下，请确认。如未读取到或有误，请重新选择";
            this.lblReady.TextAlign             = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnCopy
            // 
            this.btnCopy.BackgroundSkin         = "WhiteSmallButton";
            this.btnCopy.Font                   = new System.Drawing.Font("Tahoma", 9.5F);
            this.btnCopy.Location               = new System.Drawing.Point(460, 499);
            this.btnCopy.Name                   = "btnCopy";
            this.btnCopy.Size                   = new System.Drawing.Size(100, 22);
            this.btnCopy.TabIndex               = 19;
            this.btnCopy.Text                   = "Copy";
            this.btnCopy.Click                  += new System.EventHandler(this.btnCopy_Click);
            // 
            // lblCopy
            // 
            this.lblCopy.AutoSize               = true;
            this.lblCopy.Font                   = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblCopy.ForeColor              = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblCopy.Location               = new System.Drawing.Point(97, 503);
            this.lblCopy.Name                   = "lblCopy";
            this.lblCopy.Size                   = new System.Drawing.Size(361, 16);
            this.lblCopy.TabIndex               = 20;
            this.lblCopy.Text                   = "●无法下载固件？点击这里复制链接，从浏览器下载。";
            // 
            // pnlBanner
            // 
            this.pnlBanner.BackColor            = System.Drawing.Color.White;
            this.pnlBanner.Dock                 = System.Windows.Forms.DockStyle.Top;
            this.pnlBanner.GControls.Add(this.lblReady);
            this.pnlBanner.Location             = new System.Drawing.Point(0, 0);
            this.pnlBanner.Name                 = "pnlBanner";
            this.pnlBanner.Size                 = new System.Drawing.Size(1130, 65);
            this.pnlBanner.TabIndex             = 36;
            // 
            // cmbDevice
            // 
            this.cmbDevice.DropDownStyle        = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDevice.Font                 = new System.Drawing.Font("Tahoma", 9.5F);
            this.cmbDevice.ForeColor            = System.Drawing.Color.FromArgb(77, 77, 77);
            this.cmbDevice.Items.AddRange(new object[] {
            "iPhone",
            "iPad",
            "iPod"});
            this.cmbDevice.Location             = new System.Drawing.Point(100, 180);
            this.cmbDevice.Name                 = "cmbDevice";
            this.cmbDevice.Padding              = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.cmbDevice.PlaceHolderText      = "设备类型";
            this.cmbDevice.ReadOnly             = true;
            this.cmbDevice.ReadOnlyBackColor    = System.Drawing.Color.White;
            this.cmbDevice.Size                 = new System.Drawing.Size(225, 33);
            this.cmbDevice.TabStop              = true;
            this.cmbDevice.SelectedIndexChanged += new System.EventHandler(this.cmbDevice_SelectedIndexChanged);
            // 
            // cmbSupport
            // 
            this.cmbSupport.DropDownStyle       = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSupport.Font                = new System.Drawing.Font("Tahoma", 9.5F);
            this.cmbSupport.ForeColor           = System.Drawing.Color.FromArgb(77, 77, 77);
            this.cmbSupport.Location            = new System.Drawing.Point(335, 180);
            this.cmbSupport.Name                = "cmbSupport";
            this.cmbSupport.Padding             = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.cmbSupport.PlaceHolderText     = "设备类型";
            this.cmbSupport.ReadOnly            = true;
            this.cmbSupport.ReadOnlyBackColor   = System.Drawing.Color.White;
            this.cmbSupport.Size                = new System.Drawing.Size(225, 33);
            this.cmbSupport.TabIndex            = 10;
            this.cmbSupport.TabStop             = true;
            this.cmbSupport.SelectedIndexChanged += new System.EventHandler(this.cmbSupport_SelectedIndexChanged);
            // 
            // cmbModel
            // 
            this.cmbModel.DropDownStyle         = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModel.Font                  = new System.Drawing.Font("Tahoma", 9.5F);
            this.cmbModel.ForeColor             = System.Drawing.Color.FromArgb(77, 77, 77);
            this.cmbModel.Location              = new System.Drawing.Point(570, 179);
            this.cmbModel.Name                  = "cmbModel";
            this.cmbModel.Padding               = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.cmbModel.PlaceHolderText       = "设备类型";
            this.cmbModel.ReadOnly              = true;
            this.cmbModel.ReadOnlyBackColor     = System.Drawing.Color.White;
            this.cmbModel.Size                  = new System.Drawing.Size(225, 33);
            this.cmbModel.TabIndex              = 12;
            this.cmbModel.TabStop               = true;
            this.cmbModel.SelectedIndexChanged += new System.EventHandler(this.cmbModel_SelectedIndexChanged);
            // 
            // cmbVersion
            // 
            this.cmbVersion.DropDownStyle       = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVersion.Font                = new System.Drawing.Font("Tahoma", 9.5F);
            this.cmbVersion.ForeColor           = System.Drawing.Color.FromArgb(77, 77, 77);
            this.cmbVersion.Location            = new System.Drawing.Point(805, 180);
            this.cmbVersion.Name                = "cmbVersion";
            this.cmbVersion.Padding             = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.cmbVersion.PlaceHolderText     = "Firmware version";
            this.cmbVersion.ReadOnly            = true;
            this.cmbVersion.ReadOnlyBackColor   = System.Drawing.Color.White;
            this.cmbVersion.Size                = new System.Drawing.Size(225, 33);
            this.cmbVersion.TabIndex            = 14;
            this.cmbVersion.TabStop             = true;
            this.cmbVersion.SelectedIndexChanged += new System.EventHandler(this.cmbModel_SelectedIndexChanged);
            // 
            // SelectPage
            // 
            this.AutoScaleMode       = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor           = System.Drawing.Color.FromArgb(240, 240, 240);
            this.Font                = new System.Drawing.Font("Tahoma", 9F);
            this.ForeColor           = System.Drawing.Color.FromArgb(64, 64, 64);
            this.GControls.Add(this.cmbDevice);
            this.GControls.Add(this.cmbSupport);
            this.GControls.Add(this.cmbModel);
            this.GControls.Add(this.cmbVersion);
            this.GControls.Add(this.BtnDown);
            this.GControls.Add(this.lblModel);
            this.GControls.Add(this.lblSelect);
            this.GControls.Add(this.btnSelect);
            this.GControls.Add(this.btnCopy);
            this.GControls.Add(this.lblCopy);
            this.GControls.Add(this.pnlBanner);
            this.Name                = "SelectPage";
            this.Size                = new System.Drawing.Size(1130, 625);
            this.pnlBanner.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private WUL.Ctrls.GButton            BtnDown;
        private WUL.Ctrls.GComboBox          cmbDevice;
        private WUL.Ctrls.GComboBox          cmbSupport;
        private WUL.Ctrls.GComboBox          cmbModel;
        private WUL.Ctrls.GComboBox          cmbVersion;
        private WUL.Ctrls.GLinkLabel         lblModel;
        private WUL.Ctrls.GLabel             lblSelect;
        private WUL.Ctrls.GButton            btnSelect;
        private WUL.Ctrls.GLabel             lblReady;
        private WUL.Ctrls.GButton            btnCopy;
        private WUL.Ctrls.GLabel             lblCopy;
        private WUL.Ctrls.GPanel             pnlBanner;
    }
}
