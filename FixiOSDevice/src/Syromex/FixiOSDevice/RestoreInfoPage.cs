/*
 * Shows a device connected in system-recovery (restore) mode, the UnNormalDeviceInfo that
 * UnkownDevicePage hands over: the DfuInfoPage layout with its own title and no DFU exit guide.
 */
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
	public class RestoreInfoPage : DfuInfoPage
	{
		public RestoreInfoPage() : base(ML.GetText("INF_Repair_RestoreMode", "Restore Mode"))
		{
			this.lblExit.Visible = false;
			base.Name = "RestoreInfoPage";
		}
	}
}
