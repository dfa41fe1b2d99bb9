/*
 * Shows a fixed-size dialog with three pictures and captions that list connection conditions to
 * check. Its one button closes the dialog, and the window caption is cleared once the dialog is
 * shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
    public class ConnectedForm : GHostForm
    {
        #region UI
        private System.ComponentModel.IContainer components;


        private GImage gImage2;
        private GImage gImage1;
        private GImage gImage3;
        private GImage gImage4;
        private GImage gImage5;
        private GImage gImage6;
        private GButton btnTry;
        private GCheckBox cb_check;
        private GLabel lblTitle;
        private GLabel lblDesc1;
        private GLabel lblDesc2;
        private GLabel lblDesc3; 
        #endregion

        #region 基础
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



        /// <summary>
        /// BeginInit/EndInit and SuspendLayout wrap the setup, so the images and the layout settle
        /// only after every property has been set.
        /// </summary>
        private void InitializeComponent()
        {
            this.gImage2 = new WUL.Ctrls.GImage();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.gImage3 = new WUL.Ctrls.GImage();
            this.gImage4 = new WUL.Ctrls.GImage();
            this.gImage5 = new WUL.Ctrls.GImage();
            this.gImage6 = new WUL.Ctrls.GImage();
            this.btnTry = new WUL.Ctrls.GButton();
            this.cb_check = new WUL.Ctrls.GCheckBox();
            this.lblTitle = new WUL.Ctrls.GLabel();
            this.lblDesc1 = new WUL.Ctrls.GLabel();
            this.lblDesc2 = new WUL.Ctrls.GLabel();
            this.lblDesc3 = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage6)).BeginInit();
            this.SuspendLayout();
            // 
            // gImage2
            // 
            this.gImage2.Location = new System.Drawing.Point(48, 96);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new System.Drawing.Size(180, 140);
            this.gImage2.SkinName = "RepaireHint(0)";
            this.gImage2.TabIndex = 3;
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(275, 96);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(180, 140);
            this.gImage1.SkinName = "RepaireHint(1)";
            this.gImage1.TabIndex = 4;
            // 
            // gImage3
            // 
            this.gImage3.Location = new System.Drawing.Point(503, 96);
            this.gImage3.Name = "gImage3";
            this.gImage3.Size = new System.Drawing.Size(180, 140);
            this.gImage3.SkinName = "RepaireHint(2)";
            this.gImage3.TabIndex = 5;
            // 
            // gImage4
            // 
            this.gImage4.Location = new System.Drawing.Point(48, 242);
            this.gImage4.Name = "gImage4";
            this.gImage4.Size = new System.Drawing.Size(15, 15);
            this.gImage4.SkinName = "hintImag";
            this.gImage4.TabIndex = 6;
            // 
            // gImage5
            // 
            this.gImage5.Location = new System.Drawing.Point(275, 242);
            this.gImage5.Name = "gImage5";
            this.gImage5.Size = new System.Drawing.Size(15, 15);
            this.gImage5.SkinName = "hintImag";
            this.gImage5.TabIndex = 7;
            // 
            // gImage6
            // 
            this.gImage6.Location = new System.Drawing.Point(503, 242);
            this.gImage6.Name = "gImage6";
            this.gImage6.Size = new System.Drawing.Size(15, 15);
            this.gImage6.SkinName = "hintImag";
            this.gImage6.TabIndex = 8;
            // 
            // btnTry
            // 
            this.btnTry.BackgroundSkin = "BlueButton";
            this.btnTry.Location = new System.Drawing.Point(597, 283);
            this.btnTry.Name = "btnTry";
            this.btnTry.Size = new System.Drawing.Size(84, 32);
            this.btnTry.TabIndex = 9;
            this.btnTry.Text = "Try again";
            this.btnTry.Click += new System.EventHandler(this.btnTry_Click);
            // 
            // cb_check
            // 
            this.cb_check.Checked = true;
            this.cb_check.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_check.ForeColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.cb_check.Location = new System.Drawing.Point(427, 287);
            this.cb_check.Name = "cb_check";
            this.cb_check.Size = new System.Drawing.Size(164, 17);
            this.cb_check.TabIndex = 67;
            this.cb_check.TabStop = true;
            this.cb_check.Text = "Don't show again";
            this.cb_check.Visible = false;
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", (float)(9.5F));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblTitle.Location = new System.Drawing.Point(61, 45);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(609, 42);
            this.lblTitle.TabIndex = 68;
            this.lblTitle.Text="if the brush process fails frequently,make sure that the device contains the following condition";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDesc1
            // 
            this.lblDesc1.AutoHeight = true;
            this.lblDesc1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDesc1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblDesc1.Location = new System.Drawing.Point(64, 242);
            this.lblDesc1.Name = "lblDesc1";
            this.lblDesc1.Size = new System.Drawing.Size(159, 14);
            this.lblDesc1.TabIndex = 69;
            this.lblDesc1.Text= "Worn or poor lighting cable";
            // 
            // lblDesc2
            // 
            this.lblDesc2.AutoHeight = true;
            this.lblDesc2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDesc2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblDesc2.Location = new System.Drawing.Point(291, 242);
            this.lblDesc2.Name = "lblDesc2";
            this.lblDesc2.Size = new System.Drawing.Size(164, 14);
            this.lblDesc2.TabIndex = 70;
            this.lblDesc2.Text = "Extension cord or connector";
            // 
            // lblDesc3
            // 
            this.lblDesc3.AutoHeight = true;
            this.lblDesc3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDesc3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblDesc3.Location = new System.Drawing.Point(519, 242);
            this.lblDesc3.Name = "lblDesc3";
            this.lblDesc3.Size = new System.Drawing.Size(164, 14);
            this.lblDesc3.TabIndex = 71;
            this.lblDesc3.Text = "Unstabke usb port";
            // 
            // ConnectedForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(738, 328);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.gImage2);
            this.GControls.Add(this.gImage1);
            this.GControls.Add(this.gImage3);
            this.GControls.Add(this.gImage4);
            this.GControls.Add(this.gImage5);
            this.GControls.Add(this.gImage6);
            this.GControls.Add(this.btnTry);
            this.GControls.Add(this.cb_check);
            this.GControls.Add(this.lblTitle);
            this.GControls.Add(this.lblDesc1);
            this.GControls.Add(this.lblDesc2);
            this.GControls.Add(this.lblDesc3);
            this.Location = new System.Drawing.Point(194, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectedForm";
            this.Padding = new System.Windows.Forms.Padding(0, 32, 0, 0);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SkinName = "SkinForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RepairForm";
            this.LanguageChanged += new System.EventHandler(this.ConnectedForm_LanguageChanged);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConnectedForm_FormClosed);
            this.Shown += new System.EventHandler(this.ConnectedForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage6)).EndInit();
            this.ResumeLayout(false);

        } 
        #endregion

        public ConnectedForm()
        {
            InitializeComponent();
            // Replaces the designer's "Try again" with the localized INF_OK text, so it must run
            // after InitializeComponent.
            btnTry.Text = ML.GetText("INF_OK"); 
        }

        private void ConnectedForm_LanguageChanged(object sender, EventArgs e)
        {
            // Clears the caption that the designer set to "RepairForm", both here and on Shown.
            this.Text = "";
        }

        private void ConnectedForm_Shown(object sender, EventArgs e)
        {
            this.Text = "";
        }

        private void btnTry_Click(object sender, EventArgs e)
        {
            this.Close();
        }



        private void ConnectedForm_FormClosed(object sender, FormClosedEventArgs e)
        { 
        }


    }
}
