/*
 * Modal trial prompt that lists one localized item in a table control and lets the user buy,
 * register or continue. Each button stores its choice in TrailFormDialogResult and sets
 * DialogResult, which closes the form when it is shown as a dialog. Buy and Register both give OK,
 * so callers read TrailFormDialogResult to tell them apart.
 */
using System;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using Syromex.AppFramework.Foundation;

namespace Syromex.FixiOSDevice
{
    public partial class WAFTrailForm : GHostForm
    {
        public TrailFormDialog TrailFormDialogResult;

        public WAFTrailForm()
        {
            InitializeComponent();
            this.AddTableControl();
          this.Text = "";
            // Register is offered only when WAF.HasLogon is false.
            btnRegister.Visible = !WAF.HasLogon;
        }

        private TableTrailControl screenRecorderControl;

        private void AddTableControl()
        {
            screenRecorderControl = new TableTrailControl(ML.GetText("INF_WAF_FixiOSToNormal"));
            screenRecorderControl.ContentDesc = ML.GetText("INF_WAF_FixiOSToNormalDesc");
            screenRecorderControl.AddItem(ML.GetText("INF_WAF_FixiOSToNormal1"), false, true);
            screenRecorderControl.InvokeFolde();

            this.GControls.Add(screenRecorderControl);
            screenRecorderControl.Top = 120;

        }

        private void btnBuyNow_Click(object sender, EventArgs e)
        {
            this.TrailFormDialogResult = TrailFormDialog.Buy;
            this.DialogResult = DialogResult.OK;
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            this.TrailFormDialogResult = TrailFormDialog.Continue;
            // Continue is the only choice that returns Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            this.TrailFormDialogResult = TrailFormDialog.Register;
            this.DialogResult = DialogResult.OK;
        }

        
    }
}
