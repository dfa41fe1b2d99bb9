/*
 * A confirmation dialog that closes with OK only after the user types "delete", compared
 * case-insensitively. While it is open, it listens to the device manager's Connect event. If the
 * device under repair disconnects, it sends the main and device navigation services back to their
 * device and unknown pages. The subscription is made in the constructor and removed in FormClosed,
 * so the handler only runs for the dialog's lifetime.
 */
using System;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
    public class ConfirmForm : GHostForm
    {
        #region 自定义变量
        /// <summary>
        /// The device being repaired, used to match disconnect events: Param is treated as the
        /// IOSDevice for mux disconnects, and ECID is used for recovery and DFU disconnects.
        /// </summary>
        private RepairDeviceInfo repairDeviceInfo;
        #endregion

        #region designer
        private System.ComponentModel.IContainer components;
        private GImage gImage1;
        private GPanel gPanel1;
        private GLabel lblConfirm;
        private GEdit gEditDelete;
        private GButton btnCancel;
        private GButton btnOK;
        private GLabel lblDesc;
        #endregion

        #region public ConfirmForm()
        public ConfirmForm(RepairDeviceInfo deviceinfo)
        {
            // Controls must exist before the subscription and the KeyPress hookup below touch
            // gEditDelete.
            InitializeComponent();
            repairDeviceInfo = deviceinfo;
            IOSDeviceManager.Instance.Connect -= new DeviceConnectEventHandler(OnDeviceConnected);
            // The handler stays attached until ConfirmForm_FormClosed detaches it.
            IOSDeviceManager.Instance.Connect += new DeviceConnectEventHandler(OnDeviceConnected);
            gEditDelete.KeyPress += new KeyPressEventHandler(gEditDelete_KeyPress);
            gEditDelete.Focus();
            this.Text = string.Empty;
            // The localized texts replace the "Eraser" and "Cancel" captions set in
            // InitializeComponent, so the order of these calls matters.
            this.btnOK.Text = ML.GetText("INF_Yes");
            this.btnCancel.Text = ML.GetText("INF_Cancel");
        }

        /// <summary>
        /// Limits typing to 20 characters: once the box holds 20, printable keys are swallowed, but
        /// control characters such as Backspace still pass so the text can be shortened.
        /// </summary>
        private void gEditDelete_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (gEditDelete.Text.Length >= 20 && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// A mux disconnect is matched by UniqueDeviceID, and recovery or DFU disconnects by ECID.
        /// On a match, the main page shows the device page and the device area shows the unknown
        /// page, both with a null argument. Events for other devices, or other actions, do nothing.
        /// </summary>
        private void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(delegate()
            {
                if (e.ConnectionAction == DeviceConnectAction.MuxDisconnect)
                {
                    if (repairDeviceInfo.Param != null)
                    {
                        // A direct cast, so a Param of any other type throws InvalidCastException
                        // here.
                        IOSDevice device = (IOSDevice)repairDeviceInfo.Param;
                        if (device != null &&
                            e.Device.UniqueDeviceID == device.UniqueDeviceID)
                        {
                            //跳到start 或者 首页
                            IMainPageNavigate mainNavigate = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.
                                GetService(typeof(IMainPageNavigate));
                            mainNavigate.ShowDevicePage(null);
                            IDevicePageNavigate deviceNavigate = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.
                                GetService(typeof(IDevicePageNavigate));
                            deviceNavigate.ShowUnkownPage(null);
                        }
                    }
                }
                else if (e.ConnectionAction == DeviceConnectAction.RecoveryDisconnect ||
                    e.ConnectionAction == DeviceConnectAction.DFUDisconnect)
                {
                    // An ECID of 0 on the repair info never matches, so such a device is not
                    // tracked through recovery or DFU disconnects.
                    if (repairDeviceInfo.ECID != 0 &&
                        e.Undevice.ECID == repairDeviceInfo.ECID)
                    {
                        IMainPageNavigate mainNavigate = (IMainPageNavigate)FixiOSDeviceServiceProvider.Instance.
                            GetService(typeof(IMainPageNavigate));
                        mainNavigate.ShowDevicePage(null);
                        IDevicePageNavigate deviceNavigate = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.
                            GetService(typeof(IDevicePageNavigate));
                        deviceNavigate.ShowUnkownPage(null);
                    }
                }
            }));
        }
        /// <summary>
        /// Escape closes the form, and Enter runs the same check as the OK button. In both cases
        /// the key is still passed on to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                this.Close();
            }
            else if (keyData == Keys.Enter)
            {
                btnOK_Click(null, null);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Lowercases before comparing, so "Delete" or "DELETE" is accepted, but "delete " with a
        /// trailing space is not. On a mismatch the box switches to the red skin and selects its
        /// text so the user can retype at once. On a match the dialog result becomes OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (gEditDelete.Text.ToLower() != "delete")
            {
                this.gEditDelete.SkinName = "RedEdit";
                this.gEditDelete.SelectAll();
                this.gEditDelete.Focus();
            }
            else
            {
                this.DialogResult = DialogResult.OK;
            }
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Detaches from the process-wide device manager so it no longer calls into a closed form.
        /// </summary>
        private void ConfirmForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            IOSDeviceManager.Instance.Connect -= new DeviceConnectEventHandler(OnDeviceConnected);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gImage1 = new WUL.Ctrls.GImage();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.lblConfirm = new WUL.Ctrls.GLabel();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.btnOK = new WUL.Ctrls.GButton();
            this.gEditDelete = new WUL.Ctrls.GEdit();
            this.lblDesc = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();

            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(20, 63);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(36, 36);
            this.gImage1.SkinName = "ConfirmWarning";

            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(223)))), ((int)(((byte)(223)))));
            this.gPanel1.Location = new System.Drawing.Point(80, 128);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(385, 1);

            // 
            // lblConfirm
            // 
            this.lblConfirm.AutoHeight = true;
            this.lblConfirm.Font = new System.Drawing.Font("Open Sans", 9.5f);
            this.lblConfirm.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblConfirm.Location = new System.Drawing.Point(77, 131);
            this.lblConfirm.Name = "lblConfirm";
            this.lblConfirm.Size = new System.Drawing.Size(388, 18);
            this.lblConfirm.Text = "Please enter \"delete\" to confirm.";

            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundSkin = "WhiteButton";
            this.btnCancel.Location = new System.Drawing.Point(377, 200);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(91, 32);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

            // 
            // btnOK
            // 
            this.btnOK.BackgroundSkin = "BlueButton";
            this.btnOK.Location = new System.Drawing.Point(275, 200);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(91, 32);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "Eraser";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);

            // 
            // gEditDelete
            // 
            this.gEditDelete.Location = new System.Drawing.Point(81, 171);
            this.gEditDelete.Name = "gEditDelete";
            this.gEditDelete.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.gEditDelete.Size = new System.Drawing.Size(120, 28);
            this.gEditDelete.SkinName = "NormalEdit";
            this.gEditDelete.TabStop = true;

            // 
            // lblDesc
            // 
            this.lblDesc.Font = new System.Drawing.Font("Open Sans", 9.5f);
            this.lblDesc.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblDesc.Location = new System.Drawing.Point(80, 46);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(388, 73);
            this.lblDesc.TabIndex = 6;
            this.lblDesc.Text = "Please enter \"delete\" to confirm.";

            // 
            // ConfirmForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(501, 250);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.gImage1);
            this.GControls.Add(this.gPanel1);
            this.GControls.Add(this.lblConfirm);
            this.GControls.Add(this.gEditDelete);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.btnOK);
            this.GControls.Add(this.lblDesc);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SkinName = "SkinForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Trial Hint";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConfirmForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
