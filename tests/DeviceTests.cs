/*
 * Exercises the simulated Apple device layer. A description file of key=value lines, whose path
 * goes into the SIM_DEVICE environment variable, decides the mode and the values the simulated
 * phone reports. NormalDevice subscribes to device notifications directly to get a raw device
 * handle for lockdown and service calls. Detect instead drives IOSDeviceManager and waits on its
 * Connect event for one chosen action. It stops any earlier listening before rewriting the file,
 * and a test that needs two events in a row passes keepListening and then a null description. The
 * plist test uses only PListHelper and needs no device.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Syromex.FixiOSDevice;
using Xunit;
using ZALRELIN.Device.IOS.COM;

// 设备：CoreFoundation 代替品上的值与 plist、各模式的设备检测、服务的 Ping。
// SIM_DEVICE 是整个进程的，用到它的测试类都放进 "SimulatedDevice" 集合，免得并行时互相改掉。
[Collection("SimulatedDevice")]
public class DeviceTests
{
	/// <summary>
	/// The ChipID, BoardID and ECID here are what the restore-mode test expects back: ECID
	/// 0x1A2B3C4D5E6F is read as a hexadecimal number.
	/// </summary>
	private const string Phone = "ProductType=iPhone9,1\nECID=0x1A2B3C4D5E6F\nChipID=0x8010\nBoardID=0x08\n" +
		"SerialNumber=F2LTEST0001\nProductVersion=12.1.4\nUniqueDeviceID=0123456789abcdef\nDeviceName=Test Phone\n";

	/// <summary>
	/// The field is static, so every test in the class rewrites the same file. The Guid keeps it
	/// apart from files of other runs.
	/// </summary>
	private static readonly string deviceFile = Path.Combine(Path.GetTempPath(), "sim-device-" + Guid.NewGuid().ToString("N") + ".txt");

	/// <summary>
	/// xUnit builds a new instance for each test, so the variable is set again before every test.
	/// </summary>
	public DeviceTests()
	{
		Environment.SetEnvironmentVariable("SIM_DEVICE", deviceFile);
		// Windows 总有这个键；Mono 的注册表里没有时，恢复模式的回调会在读它时出错
		Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\DeviceClasses").Close();
	}

	/// <summary>
	/// This is written by OnMux, which may run on a notification thread, and polled by
	/// NormalDevice.
	/// </summary>
	private static IntPtr connectedDevice;

	private static void OnMux(ref AMDeviceNotificationCallbackInfo info)
	{
		// Only Connected messages are kept; any other message leaves the handle as it was.
		if (info.msg == NotificationMessage.Connected)
			connectedDevice = info.dev_ptr;
	}

	// 像 IOSDeviceManager 那样订阅，拿到模拟手机的句柄
	private static IntPtr NormalDevice()
	{
		File.WriteAllText(deviceFile, "Mode=normal\n" + Phone);
		// The delegate is held in a local and kept alive up to the unsubscribe. Without that, the
		// garbage collector could free it while native code can still call it.
		DeviceNotificationCallback callback = OnMux;
		IntPtr subscription;
		// Cleared first so that a handle left over from an earlier call cannot pass the wait
		// below.
		connectedDevice = IntPtr.Zero;
		Assert.True(AppleMobileDeviceAPI.AMDeviceNotificationSubscribe(callback, 1u, 1u, 0u, out subscription));
		// Polls at most 50 × 100 ms, that is five seconds, and stops as soon as OnMux has stored a
		// handle.
		for (int i = 0; i < 50 && connectedDevice == IntPtr.Zero; i++)
			Thread.Sleep(100);
		// Unsubscribing before the final assert ends the subscription even when no device arrived.
		AppleMobileDeviceAPI.AMDeviceNotificationUnsubscribe(subscription);
		GC.KeepAlive(callback);
		Assert.NotEqual(IntPtr.Zero, connectedDevice);
		return connectedDevice;
	}

	// 等 IOSDeviceManager 报出 wanted；description 为 null 时接着上一次的监听
	private static DeviceConnectEventArgs Detect(string description, DeviceConnectAction wanted, int milliseconds = 10000, bool keepListening = false)
	{
		IOSDeviceManager manager = IOSDeviceManager.Instance;
		if (description != null)
		{
			// 之前的监听停止后，普通连接的通知仍会迟到 1.2 秒：等它过去
			manager.StopListen();
			Thread.Sleep(1500);
			File.WriteAllText(deviceFile, description);
		}
		// The Connect handler may run on another thread. The blocking collection hands its events
		// to this thread in order.
		BlockingCollection<DeviceConnectEventArgs> events = new BlockingCollection<DeviceConnectEventArgs>();
		DeviceConnectEventHandler handler = (sender, e) => events.Add(e);
		manager.Connect += handler;
		try
		{
			manager.StartiTunesListen();
			DeviceConnectEventArgs args;
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			// The wait shrinks to the time left. For example, with 10000 ms and an unwanted event
			// after 3200 ms, the next wait is about 6800 ms. Math.Max keeps it from going
			// negative: TryTake throws for a negative timeout other than -1, and -1 would wait
			// forever.
			while (events.TryTake(out args, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
			{
				// Events with other actions are skipped. Null comes back only when the deadline
				// passes without the wanted one.
				if (args.ConnectionAction == wanted)
					return args;
			}
			return null;
		}
		finally
		{
			// The handler is removed so that later events do not pile up in this collection. The
			// manager keeps listening only when the caller continues with a null description.
			manager.Connect -= handler;
			if (!keepListening)
				manager.StopListen();
		}
	}

	[Fact]
	public void LockdownValuesComeAsPlistXml()
	{
		IntPtr device = NormalDevice();
		Assert.Contains("<string>12.1.4</string>", AppleMobileDeviceAPI.AMDeviceCopyStrValue(device, null, "ProductVersion"));
		// 28772997619311 is the ECID 0x1A2B3C4D5E6F from Phone written in decimal.
		Assert.Contains("<integer>28772997619311</integer>", AppleMobileDeviceAPI.AMDeviceCopyStrValue(device, null, "UniqueChipID"));
		// An unknown key gives an empty string, not null.
		Assert.Equal(string.Empty, AppleMobileDeviceAPI.AMDeviceCopyStrValue(device, null, "NoSuchKey"));

		// A value set in a domain is read back from that same domain. 0 is the success result.
		Assert.Equal(0, AppleMobileDeviceAPI.AMDeviceSetValue(device, "com.test", "Enabled", new CFBoolean(true)));
		Assert.Contains("<true", AppleMobileDeviceAPI.AMDeviceCopyStrValue(device, "com.test", "Enabled"));
		Assert.IsType<CFBoolean>(AppleMobileDeviceAPI.AMDeviceCopyCFTypeValue(device, "com.test", "Enabled"));
		Assert.IsType<CFString>(AppleMobileDeviceAPI.AMDeviceCopyCFTypeValue(device, null, "DeviceName"));
	}

	[Fact]
	public void PlistConvertsBetweenXmlAndBinary()
	{
		byte[] xml = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><plist version=\"1.0\"><dict><key>Name</key><string>phone &amp; more</string>" +
			"<key>Count</key><integer>42</integer><key>List</key><array><true/><data>AAH+</data></array></dict></plist>");
		byte[] binary, back;
		Assert.True(PListHelper.XML2Plist(xml, out binary));
		// Binary plists begin with the eight ASCII bytes "bplist00", so this shows the XML really
		// became binary.
		Assert.Equal("bplist00", Encoding.ASCII.GetString(binary, 0, 8));
		Assert.True(PListHelper.Plist2XML(binary, out back));
		string text = Encoding.UTF8.GetString(back);
		Assert.Contains("<string>phone &amp; more</string>", text);
		Assert.Contains("<integer>42</integer>", text);
		// The pattern allows whitespace around the base64 because the converted XML may wrap data
		// contents.
		Assert.Matches("<data>\\s*AAH\\+\\s*</data>", text);

		// Three arbitrary bytes are not a plist: the conversion fails and leaves the output null.
		Assert.False(PListHelper.Plist2XML(new byte[] { 1, 2, 3 }, out back));
		Assert.Null(back);
	}

	[Fact]
	public void NormalDeviceConnectsWithItsValuesAndDisconnects()
	{
		// keepListening leaves the manager running, so the Disconnect event from this same
		// description can still be caught by the next call.
		DeviceConnectEventArgs connected = Detect("Mode=normal\nDisconnect=2\n" + Phone, DeviceConnectAction.MuxConnection, 10000, true);
		Assert.NotNull(connected);
		Assert.Equal("12.1.4", connected.Device.ProductVersion);
		Assert.Equal("F2LTEST0001", connected.Device.SerialNumber);
		// UserName carries the DeviceName line of Phone.
		Assert.Equal("Test Phone", connected.Device.UserName);
		Assert.Equal(0x1A2B3C4D5E6FL, connected.Device.ECID);
		Assert.False(connected.Device.Jailbreaked);

		// Passing null reuses the running listen and the file as written, and waits the default
		// ten seconds.
		DeviceConnectEventArgs gone = Detect(null, DeviceConnectAction.MuxDisconnect);
		Assert.Equal("0123456789abcdef", gone.Device.UniqueDeviceID);
	}

	[Theory]
	[InlineData("dfu", DeviceConnectAction.AddiTunesDFUDevice, false)]
	[InlineData("recovery", DeviceConnectAction.AddiTunesRestoreDevice, true)]
	[InlineData("restore", DeviceConnectAction.AdSystemRecoveryDevice, false)]
	public void RestoreModeDeviceConnectsWithItsIds(string mode, DeviceConnectAction action, bool hasRecovery)
	{
		DeviceConnectEventArgs args = Detect("Mode=" + mode + "\n" + Phone, action);
		Assert.NotNull(args);
		Assert.Equal(0x1A2B3C4D5E6FL, args.Undevice.ECID);
		// 0x801008 is ChipID 0x8010 followed by BoardID 0x08 in the low byte, both taken from
		// Phone.
		Assert.Equal(0x801008u, args.Undevice.ProductID);
		Assert.Equal(hasRecovery, args.Undevice.HasRecovery);
	}

	[Fact]
	public void SystemRecoveryHoldsBackTheNormalNotification()
	{
		// A restore-mode phone must give no MuxConnection within three seconds, so Detect runs to
		// its deadline and returns null.
		Assert.Null(Detect("Mode=restore\n" + Phone, DeviceConnectAction.MuxConnection, 3000));
	}

	[Fact]
	public void DeviceAnswersServicePing()
	{
		// The using block disposes the service before the second device handle is fetched.
		using (Service service = new Service(NormalDevice()))
		{
			Assert.True(service.Create("com.apple.mobile.notification_proxy"));
			Assert.True(service.SendPing("hello"));
			byte[] reply, xml;
			// The reply is a binary plist; it is turned into XML to check the echoed ping message
			// and text.
			Assert.True(service.NetReceive(out reply));
			Assert.True(PListHelper.Plist2XML(reply, out xml));
			Assert.Matches("<string>DLMessagePing</string>\\s*<string>hello</string>", Encoding.UTF8.GetString(xml));
		}
		// Creating com.apple.afc2 fails on this simulated phone, which also reports Jailbreaked as
		// false.
		using (Service afc2 = new Service(NormalDevice()))
			Assert.False(afc2.Create("com.apple.afc2"));
	}
}
