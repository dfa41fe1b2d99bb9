namespace Syromex.FixiOSDevice
{
    partial class RepairPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.RepairPages = new WUL.Ctrls.GWizardControl();
            this.WizardPage = new WUL.Ctrls.GWizardPage();
            this.pcRepair = new WUL.Ctrls.GPageControl();
            this.btnBack = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.RepairPages)).BeginInit();
            this.RepairPages.SuspendLayout();
            this.WizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcRepair)).BeginInit();
            this.SuspendLayout();
            // 
            // RepairPages
            // 
            this.RepairPages.ActivePage = this.WizardPage;
            this.RepairPages.Location = new System.Drawing.Point(0, 0);
            this.RepairPages.Name = "RepairPages";
            this.RepairPages.Pages.Add(this.WizardPage);
            this.RepairPages.Size = new System.Drawing.Size(1130, 625);
            this.RepairPages.TabStop = true;
            // 
            // WizardPage
            // 
            this.WizardPage.GControls.Add(this.pcRepair);
            this.WizardPage.Location = new System.Drawing.Point(0, 0);
            this.WizardPage.Name = "WizardPage";
            this.WizardPage.Size = new System.Drawing.Size(1130, 625);
            this.WizardPage.TabStop = false;
            // 
            // pcRepair
            // 
            this.pcRepair.BackColor = System.Drawing.Color.Transparent;
            this.pcRepair.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pcRepair.Location = new System.Drawing.Point(0, 0);
            this.pcRepair.Name = "pcRepair";
            this.pcRepair.Size = new System.Drawing.Size(1130, 625);
            this.pcRepair.TabIndex = 2;
            this.pcRepair.TabStop = false;
            // 
            // btnBack
            // 
            this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnBack.BackgroundSkin = "BackButton";
            this.btnBack.Font = new System.Drawing.Font("Open Sans", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBack.ForeColor = System.Drawing.Color.White;
            this.btnBack.Location = new System.Drawing.Point(13, 581);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(32, 32);
            this.btnBack.TabIndex = 12;
            this.btnBack.Visible = false;
            // 
            // RepairPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.GControls.Add(this.RepairPages);
            this.GControls.Add(this.btnBack);
            this.Name = "RepairPage";
            this.Size = new System.Drawing.Size(1130, 625);
            ((System.ComponentModel.ISupportInitialize)(this.RepairPages)).EndInit();
            this.RepairPages.ResumeLayout(false);
            this.WizardPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcRepair)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private WUL.Ctrls.GWizardControl RepairPages;
        private WUL.Ctrls.GWizardPage WizardPage;
        private WUL.Ctrls.GPageControl pcRepair;
        private WUL.Ctrls.GButton btnBack;
    }
}
