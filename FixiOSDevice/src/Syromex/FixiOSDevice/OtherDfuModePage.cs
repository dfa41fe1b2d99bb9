/*
 * The guide into DFU mode for the other models (Volume Down instead of the Home button), reached
 * from DfuModePage with the same device; Back returns there.
 */
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
	public class OtherDfuModePage : ModeGuidePage
	{
		public OtherDfuModePage() : base(ML.GetText("INF_Repair_DfuGuide", "How to enter DFU mode"),
			ML.GetText("INF_Repair_OtherDfuGuideSteps", "1. Hold the Side and Volume Down buttons together for 10 seconds.\r\n\r\n2. Release the Side button and keep holding Volume Down for another 10 seconds, until the device is recognized in DFU mode."),
			null)
		{
			base.Name = "OtherDfuModePage";
		}

		protected override void ShowBack(IDevicePageNavigate page)
		{
			page.ShowDfuModePage(this.param);
		}
	}
}
