/*
 * The licence steps of the program over the licence service (WAF): the check that the repair and
 * the Buy button rest on, the trial form with its Buy / Register / Continue choices, and the member
 * sign-in form.
 */
using System;
using System.Windows.Forms;
using Syromex.AppFramework.Foundation;

namespace Syromex.FixiOSDevice
{
    public static class WAFManger
    {
        public static bool CheckWAFAuath()
        {
            return WAF.IsAuthorized;
        }

        public static void ShowWAFAuathForm()
        {
            using (WAFTrailForm form = new WAFTrailForm())
            {
                form.ShowDialog(Global.MainForm);
                if (form.TrailFormDialogResult == TrailFormDialog.Buy)
                {
                    string url = CustomizeClient.OrderPage;
                    if (String.IsNullOrEmpty(url))
                    {
                        url = CustomizeUrl.GetPIDDefaultpage(CustomizePageType.CPT_OrderPage);
                    }
                    CustomizeClient.OpenUrl(url, true);
                }
                else if (form.TrailFormDialogResult == TrailFormDialog.Register)
                {
                    ShowWAFMemberForm();
                }
            }
        }

        public static void ShowWAFMemberForm()
        {
            WAF.ShowLogonForm(Global.MainForm);
        }
    }
}
