/*
 * Drives the main window's pages through a simulated phone described by a text file whose path is
 * in SIM_DEVICE. The ProgramFolder fixture is created once for the "SimulatedDevice" collection;
 * it points the runtime's main arguments at the test output and registers iTunes in the registry.
 * Each test gets a new shown MainForm, rewrites the description file, restarts listening so that
 * the phone reports, and navigates the way pages do, through FixiOSDeviceServiceProvider. Waits
 * pump Windows messages until a control of an exact page type is visible, and each test fails with
 * a TimeoutException that names what never appeared.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Syromex.FixiOSDevice;
using WUL.Localization;
using ZALRELIN.Device.IOS.COM;
using Xunit;

// 测试进程像主程序一样从它的文件夹启动：Global.AppPath（Application.ExecutablePath）指向测试输出里的 FixiOSDevice.exe，
// 那里有 conf.xml、恢复工具和本机代替品。在用到模拟手机的测试之前设好，免得 Configs.Instance 先从 testhost 的文件夹读了目录。
public class ProgramFolder
{
	/// <summary>
	/// Under Mono, "__Internal" resolves the symbol in the running executable itself rather than in
	/// a separate library.
	/// </summary>
	[DllImport("__Internal")]
	private static extern int mono_runtime_set_main_args(int argc, string[] argv);

	/// <summary>
	/// The iTunes uninstall key path, which MainProgramTests also uses.
	/// </summary>
	internal const string ITunesKey = AppleMobileDeviceAPI.itunesRegPath + "iTunes";

	public ProgramFolder()
	{
		mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FixiOSDevice.exe") });
		InstallITunes();
	}

	// 装了 iTunes 的 Windows：开始页的 iTunes 检查通过
	internal static void InstallITunes()
	{
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ITunesKey))
		{
			key.SetValue("DisplayName", "iTunes");
			key.SetValue("DisplayVersion", "12.9.5.7");
		}
	}
}

/// <summary>
/// xUnit creates the fixture once for all classes marked with this collection, and runs their tests
/// one at a time rather than in parallel.
/// </summary>
[CollectionDefinition("SimulatedDevice")]
public class SimulatedDeviceCollection : ICollectionFixture<ProgramFolder>
{
}

// 主窗口里的页面：设备通知各自落到接收它的页面，DFU 指南，修复页跑完进完成页。
// 像 Program 那样开 MainForm、监听设备，像页面那样经 FixiOSDeviceServiceProvider 导航；设备是 SIM_DEVICE 的模拟手机。
[Collection("SimulatedDevice")]
public class PagesTests : IDisposable
{
	/// <summary>
	/// One key=value pair per line; tests build variants with Replace and add Mode and Disconnect
	/// lines in front.
	/// </summary>
	private const string Phone = "ProductType=iPhone9,1\nECID=0x1A2B3C4D5E6F\nChipID=0x8010\nBoardID=0x08\n" +
		"SerialNumber=F2LTEST0001\nProductVersion=12.1.4\nUniqueDeviceID=0123456789abcdef\nDeviceName=Test Phone\n";

	/// <summary>
	/// Static, so every test in the class writes the same file that SIM_DEVICE names.
	/// </summary>
	private static readonly string deviceFile = Path.Combine(Path.GetTempPath(), "pages-device-" + Guid.NewGuid().ToString("N") + ".txt");

	private MainForm form;

	public PagesTests()
	{
		// Set before the form exists, so listening started from it reads this file.
		Environment.SetEnvironmentVariable("SIM_DEVICE", deviceFile);
		// Windows 总有这个键；恢复模式的通知要读它
		Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\DeviceClasses").Close();
		Global.RepairTimes = 0;
		form = new MainForm();
		form.Show();
	}

	public void Dispose()
	{
		// Listening stops before the form is disposed, and a late notification waits out the sleep
		// below.
		IOSDeviceManager.Instance.StopListen();
		form.Dispose();
		// 已经进了回调的通知（普通通知先等 1.2 秒）在下一个测试之前报完
		Thread.Sleep(1500);
	}

	/// <summary>
	/// Resolves a navigation interface through the same provider the pages use.
	/// </summary>
	private static T Nav<T>()
	{
		return (T)FixiOSDeviceServiceProvider.Instance.GetService(typeof(T));
	}

	// 模拟手机换成 description，重新监听（模拟手机在订阅时报告）
	private static void Plug(string description)
	{
		// Stopping first means the new subscription reports the phone from the rewritten file.
		IOSDeviceManager.Instance.StopListen();
		File.WriteAllText(deviceFile, description);
		IOSDeviceManager.Instance.StartiTunesListen();
	}

	// 处理消息直到 done
	internal static void Pump(Func<bool> done, int seconds, string what)
	{
		// Pump runs on the UI thread, so DoEvents is what lets queued notifications and page
		// changes happen while waiting; the 20 ms sleep keeps the loop from spinning.
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!done())
		{
			if (DateTime.Now > end)
				throw new TimeoutException(what);
			Application.DoEvents();
			Thread.Sleep(20);
		}
	}

	// 处理消息直到这个类型的页显示出来
	private Control WaitForPage(Type type, int seconds = 20)
	{
		Pump(() => Shown(form, type) != null, seconds, type.Name + " not shown");
		return Shown(form, type);
	}

	private T WaitForPage<T>(int seconds = 20) where T : Control
	{
		return (T)WaitForPage(typeof(T), seconds);
	}

	/// <summary>
	/// Depth-first search that skips hidden controls together with their children and matches the
	/// exact type only, not subclasses.
	/// </summary>
	internal static Control Shown(Control parent, Type type)
	{
		foreach (Control c in parent.Controls)
		{
			if (!c.Visible)
				continue;
			if (c.GetType() == type)
				return c;
			Control found = Shown(c, type);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Unlike Shown, this also searches hidden controls and returns the first control whose Text
	/// equals the given text.
	/// </summary>
	private static Control WithText(Control parent, string text)
	{
		foreach (Control c in parent.Controls)
		{
			if (c.Text == text)
				return c;
			Control found = WithText(c, text);
			if (found != null)
				return found;
		}
		return null;
	}

	[Fact]
	public void NormalDeviceIsReadShownAndLeftOnDisconnect()
	{
		// Starts on the unknown-device page so that the arrival has a page to replace.
		Nav<IMainPageNavigate>().ShowDevicePage(null);
		WaitForPage<UnkownDevicePage>();
		// 第四位不在年份表里的序列号（新的随机格式）：生产日期不可知
		Plug("Mode=normal\nDisconnect=6\n" + Phone.Replace("F2LTEST0001", "F2L2EST0001"));
		DateTime plugged = DateTime.Now;

		// The model name shown comes from the catalogue, not from the product type string.
		NormalInfoPage page = WaitForPage<NormalInfoPage>();
		Assert.NotNull(WithText(page, "iPhone 7"));
		Assert.NotNull(WithText(page, "F2L2EST0001"));
		Assert.Equal("N/A", page.Controls.Find("lblDateValue", true)[0].Text);
		// 回收器的信号也到通知线程（它跑过托管代码）：拔出照样等到时候
		GC.Collect();
		WaitForPage<UnkownDevicePage>();
		// With Disconnect=6 in the description, the return to the unknown-device page must come
		// between 5.8 and 12 seconds after plugging.
		Assert.InRange((DateTime.Now - plugged).TotalSeconds, 5.8, 12);
	}

	[Fact]
	public void StartWithoutITunesShowsTheITunesPage()
	{
		// The form from the constructor is replaced with one built after the iTunes key is
		// deleted.
		form.Dispose();
		Registry.LocalMachine.DeleteSubKeyTree(ProgramFolder.ITunesKey);
		try
		{
			form = new MainForm();
			form.Show();
			((Button)form.Controls.Find("btnStartScan", true)[0]).PerformClick();
			// Without the key, Start leads to the iTunes page instead of scanning.
			WaitForPage<ItunesPage>();
		}
		finally
		{
			// Reinstalled in finally, so later tests still pass the iTunes check even if this one
			// fails.
			ProgramFolder.InstallITunes();
		}
	}

	[Fact]
	public void LockedDeviceAsksForThePasscodeUntilItIsUnplugged()
	{
		bool asked = false;
		using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
		{
			// 锁屏窗是模态的：它开着时计时器照样走
			timer.Interval = 100;
			// The tick runs through the message loop, so it fires even while the modal passcode
			// window blocks the caller.
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
					asked |= open is LockScreenForm;
			};
			timer.Start();
			Nav<IMainPageNavigate>().ShowDevicePage(null);
			// 序列号只在 lockdown 会话里读得到：读不到它的设备是锁屏的
			Plug("Mode=normal\nDisconnect=5\n" + Phone.Replace("SerialNumber=F2LTEST0001\n", ""));
			// Waits until the passcode window has been seen open at least once.
			Pump(() => asked, 20, "no passcode asked");
		}
		WaitForPage<UnkownDevicePage>();
		// A locked phone never reaches the normal info page.
		Assert.Null(Shown(form, typeof(NormalInfoPage)));
	}

	[Theory]
	[InlineData("recovery", typeof(RecoverInfoPage))]
	[InlineData("dfu", typeof(DfuInfoPage))]
	[InlineData("restore", typeof(RestoreInfoPage))]
	public void DeviceConnectedBeforeStartLandsOnItsModePage(string mode, Type pageType)
	{
		// Here the phone is plugged before Start, and the Connect event shows that the manager has
		// seen it.
		bool connected = false;
		DeviceConnectEventHandler seen = (sender, e) => connected = true;
		IOSDeviceManager.Instance.Connect += seen;
		Plug("Mode=" + mode + "\n" + Phone);
		// Polls without pumping messages, for at most 100 × 100 ms = 10 seconds.
		for (int i = 0; i < 100 && !connected; i++)
			Thread.Sleep(100);
		// Unsubscribing keeps this handler from outliving the test on the singleton manager.
		IOSDeviceManager.Instance.Connect -= seen;
		Assert.True(connected);

		// 开始页的 Start
		Nav<IMainPageNavigate>().ShowDevicePage(null);
		// The non-generic wait is needed because the page type comes from InlineData.
		Control page = WaitForPage(pageType);
		// 目录里 ChipID 0x8010 / BoardID 0x08 的机型
		Assert.NotNull(WithText(page, "iPhone 7"));
	}

	[Fact]
	public void DfuGuideLeadsTheRecoveryDeviceIntoDfuMode()
	{
		// The Next button is found by its localized text, so this follows the current language.
		Nav<IMainPageNavigate>().ShowDevicePage(null);
		Plug("Mode=recovery\nDisconnect=4\n" + Phone);
		RecoverInfoPage info = WaitForPage<RecoverInfoPage>();
		((Button)WithText(info, ML.GetText("INF_Repair_Next"))).PerformClick();
		WaitForPage<DfuModePage>();

		// 设备离开恢复模式，以 DFU 模式回来
		Thread.Sleep(6000);
		Application.DoEvents();
		Assert.NotNull(Shown(form, typeof(DfuModePage)));
		Plug("Mode=dfu\n" + Phone);
		DfuInfoPage dfu = WaitForPage<DfuInfoPage>();
		// In DFU mode the ECID 0x1A2B3C4D5E6F is shown as 16 uppercase hex digits,
		// "00001A2B3C4D5E6F".
		Assert.NotNull(WithText(dfu, "00001A2B3C4D5E6F"));
	}

	[Fact]
	public void RecoveryPageShowsAndCopiesTheSerialOfTheUsbInterfaceKey()
	{
		// Windows 在手机第一次插上时记下的 USB 接口键
		string usbKey = @"SYSTEM\CurrentControlSet\Control\DeviceClasses\{a5dcbf10-6530-11d2-901f-00c04fb951ed}\" +
			"##?#USB#VID_05AC&PID_1281#CPID:8010_CPRV:11_BDID:08_ECID:00001A2B3C4D5E6F_IBFL:3C_SRNM:[F2LUSBKEY01]#{a5dcbf10-6530-11d2-901f-00c04fb951ed}";
		// The key carries the same ChipID, BoardID and ECID as Phone, but SRNM holds a different
		// serial than Phone's, which shows that the page takes the serial from this key.
		Registry.LocalMachine.CreateSubKey(usbKey).Close();
		try
		{
			Nav<IMainPageNavigate>().ShowDevicePage(null);
			Plug("Mode=recovery\n" + Phone);
			RecoverInfoPage info = WaitForPage<RecoverInfoPage>();
			Assert.NotNull(WithText(info, "F2LUSBKEY01"));

			// OnClick is protected, so a click on the serial label is simulated through
			// reflection.
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(info.Controls.Find("lblSerial", true)[0], new object[] { EventArgs.Empty });
			Assert.Equal("F2LUSBKEY01", Clipboard.GetText());
			// Resetting the clipboard shows that the copy button copies on its own, not just
			// leaves the label's copy in place.
			Clipboard.SetText("-");
			((Button)info.Controls.Find("btnCopy", true)[0]).PerformClick();
			Assert.Equal("F2LUSBKEY01", Clipboard.GetText());
		}
		finally
		{
			// Removes the USB key created for this test, whatever the outcome.
			Registry.LocalMachine.DeleteSubKey(usbKey);
		}
	}

	[Fact]
	public void RecoveryDeviceOfAModelNotInTheCatalogueTakesTheDfuGuide()
	{
		Nav<IMainPageNavigate>().ShowDevicePage(null);
		// ChipID 0x8950 has no catalogue entry, yet Next still leads into the DFU guide.
		Plug("Mode=recovery\nProductType=iPhone5,1\nECID=0x5A5A\nChipID=0x8950\nBoardID=0x00\n");
		RecoverInfoPage info = WaitForPage<RecoverInfoPage>();
		((Button)WithText(info, ML.GetText("INF_Repair_Next"))).PerformClick();
		WaitForPage<DfuModePage>();
	}

	private static string Firmware(string productType, string version)
	{
		// A zip with an .ipsw name whose only entry is a Restore.plist naming the version and the
		// supported product type.
		string zip = Path.Combine(Path.GetTempPath(), "pages-fw-" + Guid.NewGuid().ToString("N") + ".ipsw");
		using (ZipOutputStream archive = new ZipOutputStream(File.Create(zip)))
		using (StreamWriter writer = new StreamWriter(archive))
		{
			archive.PutNextEntry(new ZipEntry("Restore.plist"));
			writer.Write("<?xml version=\"1.0\"?><plist version=\"1.0\"><dict><key>ProductVersion</key><string>" + version +
				"</string><key>SupportedProductTypes</key><array><string>" + productType + "</string></array></dict></plist>");
		}
		return zip;
	}

	// ReadyPage 在授权检查之后这样进修复页；修复跑完进完成页
	private FinishPage Repair(RepairDeviceInfo info, int seconds)
	{
		// The main navigation switches to repair first; then the repair navigation starts the run
		// with the given info.
		Nav<IMainPageNavigate>().ShowRepairPage(null);
		Nav<IRepairPageNavigate>().ShowRepairPage(info);
		// The repairing page is already visible when ShowRepairPage returns, before any pumping.
		Assert.NotNull(Shown(form, typeof(RepairingPage)));
		return WaitForPage<FinishPage>(seconds);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RepairRunEndsOnFinishPageWithItsResult(bool keepData)
	{
		// The phone starts on 10.3 and the package carries 12.1.4; a successful run rewrites the
		// version in the description file.
		File.WriteAllText(deviceFile, "Mode=recovery\n" + Phone.Replace("12.1.4", "10.3"));
		RepairDeviceInfo info = new RepairDeviceInfo();
		info.FirmwarePath = Firmware("iPhone9,1", "12.1.4");
		info.KeepData = keepData;
		info.ECID = 0x1A2B3C4D5E6F;
		info.ProductType = "iPhone9,1";

		FinishPage finish = Repair(info, 120);

		// Success means the finish page has no failure text, whether or not the data is kept.
		Assert.Null(WithText(finish, ML.GetText("INF_Repair_Fail")));
		Assert.Contains("ProductVersion=12.1.4", File.ReadAllText(deviceFile));
		File.Delete(info.FirmwarePath);
	}

	[Fact]
	public void FirmwareOfAnotherModelEndsOnFinishPageAsFailure()
	{
		File.WriteAllText(deviceFile, "Mode=recovery\n" + Phone);
		RepairDeviceInfo info = new RepairDeviceInfo();
		info.FirmwarePath = Firmware("iPad5,3", "12.1.4");
		info.ProductType = "iPhone9,1";

		FinishPage finish = Repair(info, 60);

		Assert.NotNull(WithText(finish, ML.GetText("INF_Repair_Fail")));
		// A package made for another model fails, and the phone is left in recovery mode.
		Assert.Contains("Mode=recovery", File.ReadAllText(deviceFile));
		File.Delete(info.FirmwarePath);

		// 重试成功：标题不再是失败
		RepairDeviceResult retried = new RepairDeviceResult();
		// Showing the finish page again with a successful result updates the page already shown,
		// and its failure title goes away.
		retried.RepairResult = true;
		Nav<IRepairPageNavigate>().ShowFinishPage(retried);
		Assert.Null(WithText(finish, ML.GetText("INF_Repair_Fail")));
	}

	[Fact]
	public void FirmwareThatCannotBeUnpackedEndsOnFinishPageAsFailure()
	{
		File.WriteAllText(deviceFile, "Mode=recovery\n" + Phone);
		RepairDeviceInfo info = new RepairDeviceInfo();
		info.FirmwarePath = Firmware("iPhone9,1", "12.1.4");
		info.ProductType = "iPhone9,1";
		// 上一次修复解开的固件还在临时文件夹里，这次的包坏了
		new FastZip().ExtractZip(info.FirmwarePath, Path.Combine(Global.GetTempFolder(), "Repair"), null);
		// The package is overwritten after extraction, so only the leftover unpacked files in the
		// temp folder are valid.
		File.WriteAllText(info.FirmwarePath, "not a firmware package");

		FinishPage finish = Repair(info, 60);

		Assert.NotNull(WithText(finish, ML.GetText("INF_Repair_Fail")));
		Assert.Contains("Mode=recovery", File.ReadAllText(deviceFile));
		File.Delete(info.FirmwarePath);
	}
}
