/*
 * A collapsible list item: a title strip on top and a three-column table below, drawn over a grey
 * background panel. Each AddItem call adds one table row, grows the control by one 32-pixel row
 * and records that height as the unfolded size. InvokeFolde then sets the height to that recorded
 * size or to the 40-pixel strip, depending on whether the table is visible. On a language change,
 * the price label text is refreshed and placed right after the title.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Syromex.FixiOSDevice {
    public class TableTrailControl : WUL.Ctrls.GCustomListItem {

        WUL.Ctrls.GCheckBox cb;
        WUL.Ctrls.GLabel lblTitle;
        WUL.Ctrls.GLabel lblPrice;
        WUL.Ctrls.GCustomListView list;
        WUL.Ctrls.GPanel gPanel1;
        WUL.Ctrls.GHeader.GHeaderItem colItemMainBenefits;
        WUL.Ctrls.GHeader.GHeaderItem colItemTrial;
        WUL.Ctrls.GHeader.GHeaderItem colItemRegistered;
        WUL.Ctrls.GPanel pnlBanner;
        WUL.Ctrls.GPanel pnlBg;
        WUL.Ctrls.GImage gImage1;
        WUL.Ctrls.GLabel lblHintDesc;
        WUL.Ctrls.GPanel pnlBottom;

        #region 成员变量
        /// <summary>
        /// foldHeight is fixed at 40 by the constructor; unFoldHeight stays 0 until the first
        /// AddItem call.
        /// </summary>
        int foldHeight;
        int unFoldHeight;
        #endregion

        #region Init

        private System.ComponentModel.IContainer components;
        override protected void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.cb = new WUL.Ctrls.GCheckBox();
            this.lblTitle = new WUL.Ctrls.GLabel();
            this.lblPrice = new WUL.Ctrls.GLabel();
            this.list = new WUL.Ctrls.GCustomListView();
            this.colItemMainBenefits = new WUL.Ctrls.GHeader.GHeaderItem();
            this.colItemTrial = new WUL.Ctrls.GHeader.GHeaderItem();
            this.colItemRegistered = new WUL.Ctrls.GHeader.GHeaderItem();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.pnlBanner = new WUL.Ctrls.GPanel();
            this.pnlBg = new WUL.Ctrls.GPanel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.lblHintDesc = new WUL.Ctrls.GLabel();
            this.pnlBottom = new WUL.Ctrls.GPanel();
            this.pnlBg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // cb
            // 
            this.cb.AutoSize = true;
            this.cb.Checked = true;
            this.cb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb.Location = new System.Drawing.Point(16, 14);
            this.cb.Name = "cb";
            this.cb.Size = new System.Drawing.Size(12, 12);
            this.cb.TabStop = true;
            this.cb.Visible = false;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoEllipsis = true;
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.lblTitle.Location = new System.Drawing.Point(33, 11);
            this.lblTitle.MaximumSize = new System.Drawing.Size(400, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(58, 16);
            this.lblTitle.Text = "gLabel1";
            // 
            // lblPrice
            // 
            this.lblPrice.AutoSize = true;
            this.lblPrice.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblPrice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(163)))), ((int)(((byte)(44)))));
            this.lblPrice.Location = new System.Drawing.Point(97, 11);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.Size = new System.Drawing.Size(58, 16);
            this.lblPrice.Text = "gLabel2";
            this.lblPrice.Visible = false;
            // 
            // list
            // 
            this.list.BackColor = System.Drawing.Color.Transparent;
            this.list.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.list.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
            this.colItemMainBenefits,
            this.colItemTrial,
            this.colItemRegistered});
            this.list.FixedItemSize = 32;
            this.list.FullLastColumnWidth = true;
            this.list.GridLinesColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.list.HeaderHeight = 30;
            this.list.HeaderSkin = "WAFHeader";
            this.list.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.list.HighlightForeColor = System.Drawing.SystemColors.ControlText;
            this.list.HotlightForeColor = System.Drawing.Color.Gray;
            this.list.Location = new System.Drawing.Point(33, 89);
            this.list.Name = "list";
            this.list.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.list.Size = new System.Drawing.Size(486, 183);
            this.list.TabStop = true;
            // 
            // colItemMainBenefits
            // 
            this.colItemMainBenefits.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.colItemMainBenefits.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.colItemMainBenefits.Name = "colItemMainBenefits";
            this.colItemMainBenefits.Text = "gHeaderItem1";
            this.colItemMainBenefits.Width = 215;
            // 
            // colItemTrial
            // 
            this.colItemTrial.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.colItemTrial.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.colItemTrial.Name = "colItemTrial";
            this.colItemTrial.Text = "gHeaderItem1";
            this.colItemTrial.Width = 140;
            // 
            // colItemRegistered
            // 
            this.colItemRegistered.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.colItemRegistered.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            this.colItemRegistered.Name = "colItemRegistered";
            this.colItemRegistered.Text = "gHeaderItem2";
            this.colItemRegistered.Width = 110;
            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.gPanel1.Location = new System.Drawing.Point(1, 39);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(530, 1);
            // 
            // pnlBanner
            // 
            this.pnlBanner.Location = new System.Drawing.Point(11, 8);
            this.pnlBanner.Name = "pnlBanner";
            this.pnlBanner.Size = new System.Drawing.Size(508, 24);
            // 
            // pnlBg
            // 
            this.pnlBg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.pnlBg.GControls.Add(this.gImage1);
            this.pnlBg.GControls.Add(this.lblHintDesc);
            this.pnlBg.Location = new System.Drawing.Point(1, 41);
            this.pnlBg.Name = "pnlBg";
            this.pnlBg.Size = new System.Drawing.Size(529, 235);
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(15, 18);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(12, 12);
            this.gImage1.SkinName = "WAFHintImg";
            // 
            // lblHintDesc
            // 
            this.lblHintDesc.ForeColor = System.Drawing.Color.Gray;
            this.lblHintDesc.Location = new System.Drawing.Point(32, 3);
            this.lblHintDesc.Name = "lblHintDesc";
            this.lblHintDesc.Size = new System.Drawing.Size(460, 40);
            this.lblHintDesc.Text = "gLabel1";
            this.lblHintDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.pnlBottom.Location = new System.Drawing.Point(0, 1);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(530, 1);
            this.pnlBottom.TabIndex = 27;
            // 
            // TableTrailControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.GControls.Add(this.pnlBg);
            this.GControls.Add(this.pnlBanner);
            this.GControls.Add(this.cb);
            this.GControls.Add(this.lblTitle);
            this.GControls.Add(this.lblPrice);
            this.GControls.Add(this.list);
            this.GControls.Add(this.gPanel1);
            this.GControls.Add(this.pnlBottom);
            this.Name = "TableTrailControl";
            this.Size = new System.Drawing.Size(530, 275);
            this.LanguageChanged += new System.EventHandler(this.TableTrailControl_LanguageChanged);
            this.pnlBg.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Line breaks are removed from the title so it stays on one line. The starting height is
        /// 120, so after two AddItem calls the height is 184.
        /// </summary>
        public TableTrailControl(string strTitle) {
            InitializeComponent();
            this.Height = 120;
            foldHeight = 40;
            string txtTitle = strTitle.Replace("\n", "");
            txtTitle = txtTitle.Replace("\r", "");
            this.lblTitle.Text = txtTitle;
        }

        #endregion

        #region 公开接口
        public string ContentDesc {
            set {
                this.lblHintDesc.Text = value;
            }
        }
        public void AddItem(string content, bool trial, bool registered) {
            this.list.BeginUpdate();

            TrailFileItem item = new TrailFileItem(content, trial, registered);
            this.list.Items.Add(item);

            this.list.EndUpdate();
            // The 32 matches list.FixedItemSize. Starting from 120, one item gives a height of
            // 152, a pnlBg height of 111 (it starts at y=41) and a pnlBottom top of 151.
            this.Height += 32;

            unFoldHeight = this.Height;

            pnlBg.Height = this.Height - 41;
            pnlBottom.Top = this.Height - 1;
        }
        #endregion

        #region 属性
        public bool Checked {
            get {
                // A disabled checkbox always reports unchecked.
                if (this.cb.Enabled == false) return false;
                return this.cb.Checked;
            }
        }
        #endregion

        #region invoke 接口

        public void InvokeFolde() {
            // This only reads list.Visible; it never changes it.
            this.Height = (this.list.Visible ? unFoldHeight : foldHeight);
            this.pnlBg.BackColor = Color.FromArgb(242, 242, 242);


        }
        #endregion

        private void TableTrailControl_LanguageChanged(object sender, EventArgs e) {
            this.lblPrice.Text = WUL.Localization.ML.GetText("INF_WAFBuyed");
            int titleLimitWidth = 500;
            if (this.lblPrice.Visible) {
                // For example, with a width of 530, a price label 60 wide and the title at 33, the
                // limit is 530-60-33-20=417.
                titleLimitWidth = Width - this.lblPrice.Width - this.lblTitle.Left - 20;
            }
            this.lblTitle.MaximumSize = new System.Drawing.Size(titleLimitWidth, 0);
            this.lblPrice.Left = this.lblTitle.Left + this.lblTitle.Width;
        }
    }

}
