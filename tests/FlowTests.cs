/*
 * Drives a real MainForm through the firmware and repair pages, with a local FirmwareServer.exe
 * run under mono serving packages from a temporary folder. Each test gets a new form and a
 * WinForms timer. While any modal dialog is open, the timer records the dialog's type and closes
 * it, or, for the trial form, clicks the button named in trialChoice. Tests that need firmware
 * make a package, start the server, point the catalogue URL at it and reset the cached catalogue,
 * then navigate through the service provider. Dispose stops the timer, the form and the server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Syromex.FixiOSDevice;
using Xunit;

// 固件流程：选择页的 Download -> 下载页 -> 校验页 -> 准备页，固件包测试时由 FirmwareServer.exe --make 做出、由它在本机提供；
// 准备页的“开始”先过授权检查，未付费时弹出试用窗、不开始修复。像 Program 那样开 MainForm，像页面那样经 FixiOSDeviceServiceProvider 导航。
[Collection("SimulatedDevice")]
public class FlowTests : IDisposable
{
	private readonly string folder = Path.Combine(Path.GetTempPath(), "flow-fw-" + Guid.NewGuid().ToString("N"));
	private readonly MainForm form;
	/// <summary>
	/// A Windows Forms timer ticks on the UI thread from the message loop. A modal dialog runs its
	/// own loop, so ticks still arrive while ShowDialog blocks the test.
	/// </summary>
	private readonly System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
	// 弹出的模态窗会挡住测试：试用窗按 trialChoice，别的关掉
	private readonly List<Type> dialogs = new List<Type>();
	/// <summary>
	/// This is the button clicked on WAFTrailForm. The theory test changes it before it clicks
	/// Start.
	/// </summary>
	private string trialChoice = "btnContinue";
	private Process server;

	public FlowTests()
	{
		form = new MainForm();
		form.Show();
		closer.Interval = 200;
		closer.Tick += delegate
		{
			// ToArray takes a snapshot first, because closing a form changes
			// Application.OpenForms, and changing it while it is enumerated would throw. Non-modal
			// forms, like the ConfirmForm shown with Show, are left alone.
			foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
			{
				dialogs.Add(open.GetType());
				if (open is WAFTrailForm)
					((Button)Child(open, trialChoice)).PerformClick();
				else
					open.Close();
			}
		};
		closer.Start();
	}

	public void Dispose()
	{
		closer.Dispose();
		form.Dispose();
		// The folder is removed only when a server was started, which is the case in each test
		// here that fills the folder.
		if (server == null)
			return;
		server.Kill();
		Directory.Delete(folder, true);
	}

	private static T Nav<T>()
	{
		return (T)FixiOSDeviceServiceProvider.Instance.GetService(typeof(T));
	}

	private static Process FirmwareServer(string args)
	{
		string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FirmwareServer.exe");
		// Standard output is redirected so that StartServer can wait for the server's first line.
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + args);
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		return Process.Start(start);
	}

	// 做好固件包（wrongVersion 时把另一版本的包放在目录要的文件名下），起服务器
	private void Serve(string wrongVersion)
	{
		// With no wrongVersion the package is made for 12.1.4. With "12.0", a 12.0 package is made
		// and then moved under the 12.1.4 file name, so the download gets content that does not
		// match the expected hash. WaitForExit makes sure the file exists before the move.
		using (Process make = FirmwareServer("--make " + folder + " iPhone9,1 " + (wrongVersion ?? "12.1.4")))
			make.WaitForExit();
		if (wrongVersion != null)
			File.Move(Path.Combine(folder, "iPhone9,1_" + wrongVersion + "_Restore.ipsw"), Path.Combine(folder, "iPhone9,1_12.1.4_Restore.ipsw"));
		StartServer();
	}

	// 服务器提供 folder，目录的固件地址指到它；返回端口
	private int StartServer()
	{
		// Binding to port 0 lets the system pick a free port, which is read and released for the
		// server to use.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server = FirmwareServer(folder + " " + port);
		// Blocks until the server writes its first line, so no request is sent before it listens.
		server.StandardOutput.ReadLine();
		Environment.SetEnvironmentVariable(Configs.FirmwareUrlVariable, "http://127.0.0.1:" + port + "/");
		// 目录每个进程只读一次：让下一次读取用上这个地址
		typeof(Configs).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return port;
	}

	private T WaitForPage<T>() where T : Control
	{
		PagesTests.Pump(() => PagesTests.Shown(form, typeof(T)) != null, 60, typeof(T).Name + " not shown");
		return (T)PagesTests.Shown(form, typeof(T));
	}

	private static Control Child(Control parent, string name)
	{
		// Searches all descendants and takes the first match. A missing name throws instead of
		// returning null.
		return parent.Controls.Find(name, true)[0];
	}

	// 开始页的 Start 之后，恢复模式的 iPhone 7 到了选择页，按 Download
	private void DownloadFromSelectPage()
	{
		UnNormalDeviceInfo device = new UnNormalDeviceInfo();
		// Ticks gives the device a different ECID on each call.
		device.ECID = DateTime.Now.Ticks;
		device.DeviceType = "iPhone9,1";
		device.DeviceName = "Test Phone";
		// The device page is shown first, and the select page is then opened from it, in the same
		// order the start page uses.
		Nav<IMainPageNavigate>().ShowDevicePage(null);
		Nav<IDevicePageNavigate>().ShowSelectPage(device);
		Button download = (Button)Child(WaitForPage<SelectPage>(), "BtnDown");
		Assert.True(download.Enabled);
		download.PerformClick();
		// The download page must already be shown right after the click, before any message is
		// pumped.
		Assert.NotNull(PagesTests.Shown(form, typeof(DownloadPage)));
	}

	[Fact]
	public void DownloadedFirmwareThatMatchesItsShaLeadsToReadyPage()
	{
		Serve(null);
		// 下载在线程池里跑：页面上的控件只能由界面线程改
		Control.CheckForIllegalCrossThreadCalls = true;
		try
		{
			DownloadFromSelectPage();
			Thread.Sleep(1500);
		}
		finally
		{
			Control.CheckForIllegalCrossThreadCalls = false;
		}

		ReadyPage ready = WaitForPage<ReadyPage>();
		Assert.Equal("Test Phone", Child(ready, "lblNameValue").Text);
		Assert.Equal("12.1.4", Child(ready, "lblSerialValue").Text);
		Assert.Empty(dialogs);
	}

	[Fact]
	public void DownloadedFirmwareWithAnotherShaShowsTheErrorAndGoesBack()
	{
		Serve("12.0");
		DownloadFromSelectPage();

		VerifyingPage verifying = WaitForPage<VerifyingPage>();
		// The test waits for the hash error to become visible, then checks that the flow did not
		// move on to the ready page.
		PagesTests.Pump(() => Child(verifying, "lblCheckOutError").Visible, 60, "no verify error");
		Assert.Null(PagesTests.Shown(form, typeof(ReadyPage)));
		((Button)Child(verifying, "btnBack")).PerformClick();
		SelectPage select = WaitForPage<SelectPage>();
		// Going back keeps the version the catalogue named for the device.
		Assert.Equal("12.1.4", Child(select, "cmbVersion").Text);
		Assert.Empty(dialogs);
	}

	[Theory]
	[InlineData("btnContinue", "")]
	[InlineData("btnBuyNow", "http://links.vendor.example/go.php?pid={0}&m=db\n")]
	public void UnpaidStartShowsTheTrialFormAndStartsNoRepair(string choice, string opened)
	{
		// GetTempFileName creates an empty file. With Continue nothing is opened, and the empty
		// format string gives "", which equals the untouched log.
		string log = Path.GetTempFileName();
		Environment.SetEnvironmentVariable("OPENURL_LOG", log);
		trialChoice = choice;
		RepairDeviceInfo info = new RepairDeviceInfo();
		info.DeviceName = "Test Phone";
		info.ProductType = "iPhone9,1";
		info.IOSVersion = "12.1.4";
		// 校验页这样进准备页
		Nav<IMainPageNavigate>().ShowDevicePage(null);
		Nav<IDevicePageNavigate>().ShowReadyPage(info);
		ReadyPage ready = WaitForPage<ReadyPage>();

		((Button)Child(ready, "btnReg")).PerformClick();

		// Clicking Start must raise exactly one modal dialog, the trial form, and the ready page
		// must stay shown.
		Assert.Equal(new[] { typeof(WAFTrailForm) }, dialogs);
		Assert.NotNull(PagesTests.Shown(form, typeof(ReadyPage)));
		Assert.Null(PagesTests.Shown(form, typeof(RepairingPage)));
		// Buy now：设置里没有订购页时打开按 PID 拼出的订购链接
		Assert.Equal(string.Format(opened, CustomizeClient.PID), File.ReadAllText(log));
		File.Delete(log);
	}

	[Fact]
	public void ConfirmFormTakesTheWordItAsksFor()
	{
		using (ConfirmForm confirm = new ConfirmForm(new RepairDeviceInfo()))
		{
			confirm.Show();
			Control word = Child(confirm, "gEditDelete");
			Button ok = (Button)Child(confirm, "btnOK");
			// A wrong word leaves DialogResult at None, so the form does not close. Only "Delete"
			// sets OK.
			word.Text = "000000";
			ok.PerformClick();
			Assert.Equal(DialogResult.None, confirm.DialogResult);
			word.Text = "Delete";
			ok.PerformClick();
			Assert.Equal(DialogResult.OK, confirm.DialogResult);
		}
	}

	[Fact]
	public void CustomerSettingsListTheirLanguagesAndOpenTheToolsLink()
	{
		// 像 Program.Main 那样读 exe 旁边的客户设置
		CustomizeClient.Init(Path.Combine(Application.StartupPath, Program.CustomizeFileName), LanguageCode.ENG);
		// The customer settings next to the exe must list German among their languages.
		Assert.Contains("DEU", CustomizeClient.SupportLanguage);
		string log = Path.GetTempFileName();
		Environment.SetEnvironmentVariable("OPENURL_LOG", log);
		CustomizeUrl.OpenCustomUrl(CustomizeUrlType.CUT_ToolsAll);
		// The opened tools link is logged with a newline, so the check ends on "&num=22\n".
		Assert.EndsWith("&num=22\n", File.ReadAllText(log));
		File.Delete(log);
	}

	[Fact]
	public void CatalogueRefreshThroughTheProxyTakesOnlyAnXmlCatalogue()
	{
		string local = Path.Combine(Global.AppPath, Global.CONF_FILE_NAME);
		string shipped = File.ReadAllText(local);
		string served = Path.Combine(folder, "conf.xml");
		Directory.CreateDirectory(folder);
		IWebProxy direct = WebRequest.DefaultWebProxy;
		// 像 http_proxy 指到固件服务器那样：目录更新的链接由它回答
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + StartServer() + "/");
		// DoDownloadConfXml is private and static, so it is invoked through reflection with the
		// ramdisk URL as its only argument.
		MethodInfo refresh = typeof(HttpDownload).GetMethod("DoDownloadConfXml", BindingFlags.NonPublic | BindingFlags.Static);
		try
		{
			File.WriteAllText(served, "not a catalogue");
			refresh.Invoke(null, new object[] { CustomizeUrl.GetRamdiskUrl() });
			// A reply that is not XML must leave the local catalogue byte for byte as shipped.
			Assert.Equal(shipped, File.ReadAllText(local));

			File.WriteAllText(served, shipped.Replace("</SupportDevice>", "<Device ProductCode=\"0x801506\" DisplayName=\"iPhone X\" ProductType=\"iPhone10,3\" Model=\"A1865\"/></SupportDevice>"));
			refresh.Invoke(null, new object[] { CustomizeUrl.GetRamdiskUrl() });
			// A valid catalogue replaces the local file. Reading it anew shows the added device.
			Assert.Contains(new Configs(local).SupportDevice, d => d.DisplayName == "iPhone X");
		}
		finally
		{
			// Restoring the proxy and the shipped file keeps later tests from seeing this test's
			// catalogue or proxy.
			WebRequest.DefaultWebProxy = direct;
			File.WriteAllText(local, shipped);
		}
	}
}
