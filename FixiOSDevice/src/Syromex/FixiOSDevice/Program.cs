/*
 * The start of the main program: reads the customer settings shipped beside the exe in the
 * language of the language ini, starts the catalogue refresh (conf.xml), starts listening for devices
 * and opens the main window.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Syromex.FixiOSDevice
{
	internal static class Program
	{
		public const string CustomizeFileName = "customize.xml";

		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			CustomizeClient.Init(Path.Combine(Application.StartupPath, CustomizeFileName), CustomizeClient.StringToLanguageCode(Global.GetCurLang()));
			HttpDownload.DownloadConfXml();
			IOSDeviceManager.Instance.StartiTunesListen();
			Application.Run(new MainForm());
		}
	}
}
