/*
 * Shows a modal hint asking the user to enter the lock-screen passcode on the phone, with a
 * picture that depends on the client language. While it is open, it listens to the device
 * manager's Connect event and closes itself with DialogResult.No on any MuxDisconnect. The Ok
 * button closes it with Cancel, and CloseForm closes it with Yes, so callers tell the outcome
 * apart by the dialog result. The handler is removed again in FormClosed.
 */
using System;
using System.Windows.Forms;
using Syromex.Express.IO;
using WUL.Core;
using WUL.Ctrls;
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
    public partial class LockScreenForm : GHostForm
    {
        private string currentDeviceID;
        public LockScreenForm(string deviceID)
        {
            InitializeComponent();
            SetimgFindiPhone();
            this.currentDeviceID = deviceID;
            // Removing the handler before adding it means this instance is never subscribed twice,
            // even if the same delegate were added elsewhere.
            IOSDeviceManager.Instance.Connect -= new DeviceConnectEventHandler(OnDeviceConnected);
            IOSDeviceManager.Instance.Connect += new DeviceConnectEventHandler(OnDeviceConnected);
            this.Text = "";
        }
        
        ~LockScreenForm()
        {
            IOSDeviceManager.Instance.Connect -= new DeviceConnectEventHandler(OnDeviceConnected);
        }

        /// <summary>
        /// lblEraser starts hidden in the designer, and this is the only shown code that reveals
        /// it.
        /// </summary>
        public void ShowTryHint()
        {
            this.lblEraser.Visible = true;
        }
        /// <summary>
        /// Starts from LockScreen(0) and overrides it for eight languages, for example DEU gives
        /// LockScreen(2), so any unlisted language keeps image 0.
        /// </summary>
        private void SetimgFindiPhone()
        {
            imgFindiPhone.SkinName = "LockScreen(0)";
            if (CustomizeClient.LanguageCode == LanguageCode.JPN)
            {               
                imgFindiPhone.SkinName = "LockScreen(1)";
                return;
            }
            else if (CustomizeClient.LanguageCode == LanguageCode.DEU)
            {               
                imgFindiPhone.SkinName = "LockScreen(2)";
                return;
            }
            else if (CustomizeClient.LanguageCode == LanguageCode.FRA)
            {               
                imgFindiPhone.SkinName = "LockScreen(3)";
                return;
            }
            else if (CustomizeClient.LanguageCode == LanguageCode.ITA)
            {               
                imgFindiPhone.SkinName = "LockScreen(4)";
                return;
            }
            else if (CustomizeClient.LanguageCode == LanguageCode.ESP)
            {               
                imgFindiPhone.SkinName = "LockScreen(5)";
                return;
            }
            else if (CustomizeClient.LanguageCode == LanguageCode.PTG)
            {               
                imgFindiPhone.SkinName = "LockScreen(6)";
                return;
            }
            else if (CustomizeClient.LanguageCode == LanguageCode.CHS)
            {              
                imgFindiPhone.SkinName = "LockScreen(7)";
                return;
            }
            else if (CustomizeClient.LanguageCode == LanguageCode.CHT)
            {               
                imgFindiPhone.SkinName = "LockScreen(8)";
            }
           
        }

        private void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
        {
            // Setting DialogResult on a modal form closes it. This happens for any MuxDisconnect,
            // whichever device it concerns, and any exception in the check is swallowed.
            this.SafeBeginInvoke(delegate()
            {
                try
                {
                    if (e.ConnectionAction == DeviceConnectAction.MuxDisconnect)
                    {
                        this.DialogResult = DialogResult.No;
                        return;
                    }
                }
                catch
                {

                }
            });
        }     

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The designer labels this button "Ok", but it reports Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        public void CloseForm()
        {
            this.DialogResult = DialogResult.Yes;
        }

        private void LockScreenForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The device manager is a singleton, so without this it would keep calling into a
            // closed form.
            IOSDeviceManager.Instance.Connect -= new DeviceConnectEventHandler(OnDeviceConnected);
        }

        private void LockScreenForm_LanguageChanged(object sender, EventArgs e)
        {
            // Only the button text is relocalized; the labels keep their designer text.
            btnCancel.Text = ML.GetText("INF_OK");
        }

    }
}
