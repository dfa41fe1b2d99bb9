/*
 * The guide into recovery mode for models with a Home button, reached from UnkownDevicePage when
 * a connected device is not recognized; the device then comes back in recovery mode and goes to
 * RecoverInfoPage.
 */
using WUL.Localization;

namespace Syromex.FixiOSDevice
{
	public class RecoverModePage : ModeGuidePage
	{
		public RecoverModePage() : base(ML.GetText("INF_Repair_RecoveryGuide", "How to enter recovery mode"),
			ML.GetText("INF_Repair_RecoveryGuideSteps", "1. Turn the device off.\r\n\r\n2. Hold the Home button and connect the device to the computer.\r\n\r\n3. Keep holding the Home button until the connect-to-computer screen appears."),
			ML.GetText("INF_Repair_OtherModels", "Device without a Home button?"))
		{
			base.Name = "RecoverModePage";
		}

		protected override void ShowOther(IDevicePageNavigate page)
		{
			page.ShowOtherRecoveryModePage(this.param);
		}
	}
}
