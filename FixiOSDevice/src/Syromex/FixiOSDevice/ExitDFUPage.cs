/*
 * The guide out of DFU mode, reached from DfuInfoPage with the DFU device; the device then
 * restarts normally and comes back as a normal device.
 */
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
	public class ExitDFUPage : ModeGuidePage
	{
		public ExitDFUPage() : base(ML.GetText("INF_Repair_ExitDfuGuide", "How to exit DFU mode"),
			ML.GetText("INF_Repair_ExitDfuGuideSteps", "1. Hold the Power and Home buttons (Side and Volume Down on models without a Home button) together for 10 seconds.\r\n\r\n2. Release them when the logo appears; the device restarts normally."),
			null)
		{
			base.Name = "ExitDFUPage";
		}
	}
}
