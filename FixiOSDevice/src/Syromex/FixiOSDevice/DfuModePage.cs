/*
 * The guide into DFU mode for models with a Home button. RecoverInfoPage hands it the recovery-mode
 * device (an UnNormalDeviceInfo); the device then comes back in DFU mode and goes to DfuInfoPage.
 */
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
	public class DfuModePage : ModeGuidePage
	{
		public DfuModePage() : base(ML.GetText("INF_Repair_DfuGuide", "How to enter DFU mode"),
			ML.GetText("INF_Repair_DfuGuideSteps", "1. Hold the Power and Home buttons together for 10 seconds.\r\n\r\n2. Release the Power button and keep holding the Home button for another 10 seconds, until the device is recognized in DFU mode."),
			ML.GetText("INF_Repair_OtherModels", "Device without a Home button?"))
		{
			base.Name = "DfuModePage";
		}

		protected override void ShowOther(IDevicePageNavigate page)
		{
			page.ShowOtherDfuModePage(this.param);
		}
	}
}
