/*
 * The guide into recovery mode for the other models (Volume Down instead of the Home button),
 * reached from RecoverModePage; Back returns there.
 */
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
	public class OtherRecoverModePage : ModeGuidePage
	{
		public OtherRecoverModePage() : base(ML.GetText("INF_Repair_RecoveryGuide", "How to enter recovery mode"),
			ML.GetText("INF_Repair_OtherRecoveryGuideSteps", "1. Turn the device off.\r\n\r\n2. Hold the Volume Down button and connect the device to the computer.\r\n\r\n3. Keep holding Volume Down until the connect-to-computer screen appears."),
			null)
		{
			base.Name = "OtherRecoverModePage";
		}

		protected override void ShowBack(IDevicePageNavigate page)
		{
			page.ShowRecoveryModePage(this.param);
		}
	}
}
