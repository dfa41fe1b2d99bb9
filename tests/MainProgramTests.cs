/*
 * Exercises the main program's standalone helpers directly, without the main window. It covers
 * plist reading and writing, the saved per-phone firmware record, size formatting, the firmware
 * catalogue read from conf.xml, a download from a local HTTP server, device tracking fed by
 * connect events, the usage log, and finding and ending iTunes. Tests that change shared state,
 * such as an environment variable, a registry key or a temp file, put it back or delete it in a
 * finally block or at the end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using GALTENEX.Serialization;
using Microsoft.Win32;
using Syromex.FixiOSDevice;
using Xunit;

// 主程序自己的类：plist、本地记录、固件目录、授权、设备在线、iTunes 检查
public class MainProgramTests
{
	[Fact]
	public void PlistXmlRoundTripKeepsEveryValueKind()
	{
		// The nested string holds & and < so that XML escaping is checked on the round trip.
		NSDictionary inner = new NSDictionary();
		inner.Add("Name", "phone & <name>");
		NSArray list = new NSArray();
		list.Add(1L);
		list.Add("two");
		NSDictionary dic = new NSDictionary();
		dic.Add("Count", 42L);
		dic.Add("Ratio", 0.5);
		dic.Add("Paired", true);
		dic.Add("Blob", new byte[] { 0, 1, 254 });
		dic.Add("When", new DateTime(2019, 1, 2, 3, 4, 5, DateTimeKind.Utc));
		dic.Add("Inner", inner);
		dic.Add("List", list);

		string file = Path.GetTempFileName();
		dic.Save(file);
		NSDictionary back = NSDictionary.FromFile(file);
		File.Delete(file);

		// TryGetValue returns the default given when the key is absent; the 42L written comes back
		// read as an int here.
		Assert.Equal(42, back.TryGetValue("Count", 0));
		Assert.Equal(0.5, back.TryGetValue("Ratio", 0.0));
		Assert.True(back.TryGetValue("Paired", false));
		Assert.Equal(new byte[] { 0, 1, 254 }, back.TryGetValue("Blob", (byte[])null));
		// The date was stored as UTC and is compared with an unspecified-kind value; DateTime
		// equality compares ticks only and ignores Kind.
		Assert.Equal(new DateTime(2019, 1, 2, 3, 4, 5), back.TryGetValue("When", DateTime.MinValue));
		// A slash in the key walks into nested dictionaries: "Inner/Name" reads Name inside Inner.
		Assert.Equal("phone & <name>", back.TryGetValue("Inner/Name", ""));
		Assert.Equal(new object[] { 1L, "two" }, back.TryGetValue("List", (NSArray)null).ToArray());
		// XML produced with the false argument must parse back into a dictionary whose default XML
		// matches the original's exactly.
		Assert.Equal(dic.SaveToXml(), NSDictionary.FromXml(dic.SaveToXml(false)).SaveToXml());
	}

	[Fact]
	public void PingArrayIsWrittenAsPlistDocument()
	{
		NSArray ping = new NSArray();
		ping.Add("DLMessagePing");
		ping.Add("hello");
		XmlDocument doc = ping.SaveAsPList();
		Assert.Equal("plist", doc.DocumentElement.Name);
		// The XPath picks the string children of the root array in document order, so the two
		// items must keep their order.
		Assert.Equal("DLMessagePing hello", string.Join(" ", doc.SelectNodes("/plist/array/string").Cast<XmlNode>().Select(n => n.InnerText)));
	}

	[Fact]
	public void NonPlistDocumentIsRefused()
	{
		// A document whose root element is not plist is refused with FormatException.
		Assert.Throws<FormatException>(() => NSDictionary.FromXml("<dict><key>a</key><string>b</string></dict>"));
		// A float element is not accepted as a value kind, even under a plist root.
		Assert.Throws<FormatException>(() => NSDictionary.FromXml("<plist><dict><key>a</key><float>1</float></dict></plist>"));
	}

	/// <summary>
	/// Adding the process id to the product type keeps these saved records apart from those written
	/// by other test processes.
	/// </summary>
	static RepairDeviceInfo Firmware(long ecid)
	{
		RepairDeviceInfo info = new RepairDeviceInfo();
		info.ProductType = "TestPhone" + Process.GetCurrentProcess().Id + ",1";
		info.IOSVersion = "12.1.4";
		info.SHACode = "CE0AF2A5C731F6C2DB25115116A5F4400B77EFD0";
		info.ECID = ecid;
		return info;
	}

	[Fact]
	public void DeviceInfoIniGivesBackTheFirmwareOfTheSamePhoneOnly()
	{
		RepairDeviceInfo saved = Firmware(0x1A2B);
		saved.FirmwarePath = "/firmware/iPhone9,1_12.1.4_Restore.ipsw";
		Global.SetiPhoneInfo(saved);

		RepairDeviceInfo same = Firmware(0x1A2B);
		// Same product type, version, SHA and ECID finds the saved record and copies its firmware
		// path into the ref argument.
		Assert.True(Global.GetiPhoneInfo(ref same));
		Assert.Equal(saved.FirmwarePath, same.FirmwarePath);

		RepairDeviceInfo other = Firmware(0x1A2C);
		other.FirmwarePath = "stale";
		// A different ECID finds nothing, and the lookup clears the caller's FirmwarePath rather
		// than leaving the stale value.
		Assert.False(Global.GetiPhoneInfo(ref other));
		Assert.Null(other.FirmwarePath);

		RepairDeviceInfo otherSha = Firmware(0x1A2B);
		otherSha.SHACode = "0000";
		// The SHA code is part of the match too: same ECID with another SHA finds nothing.
		Assert.False(Global.GetiPhoneInfo(ref otherSha));
	}

	[Fact]
	public void FileSizesAreShownInTheirUnit()
	{
		// Sizes are scaled by 1024 and shown with two decimals: 1536 = 1.5 × 1024 gives "1.50 KB",
		// and 5L << 20 is exactly 5 MB.
		Assert.Equal("512.00 B", Global.GetFileSizeStr(512));
		Assert.Equal("1.50 KB", Global.GetFileSizeStr(1536));
		Assert.Equal("5.00 MB", Global.GetFileSizeStr(5L << 20));
		Assert.Equal("3.00 GB", Global.GetFileSizeStr(3L << 30));
		Assert.Equal("2.00 TB", Global.GetFileSizeStr(2L << 40));
	}

	[Fact]
	public void CatalogueFromConfXmlPointsAtTheFirmwareServer()
	{
		string conf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "conf.xml");
		// The variable is set only while Configs reads conf.xml and is cleared in finally, so
		// other tests see the unmodified catalogue.
		Environment.SetEnvironmentVariable(Configs.FirmwareUrlVariable, "http://127.0.0.1:8090/");
		Configs configs;
		try
		{
			configs = new Configs(conf);
		}
		finally
		{
			Environment.SetEnvironmentVariable(Configs.FirmwareUrlVariable, null);
		}
		DeviceTypeMap single = configs.SupportDevice.First(d => d.ProductType == "iPhone9,1");
		// Each firmware URL becomes the override base followed by the firmware file name.
		Assert.Equal("http://127.0.0.1:8090/iPhone9,1_12.1.4_Restore.ipsw", single.NewURL);
		Assert.Equal(40, single.MD5Value.Length);
		// A model with a single firmware has no version list.
		Assert.Null(single.VeList);

		DeviceTypeMap multi = configs.SupportDevice.First(d => d.VeList != null);
		// A model with several firmwares has no single version; instead, each entry in its list
		// gets the rewritten base URL.
		Assert.Null(multi.NewIOSVersion);
		Assert.All(multi.VeList, v => Assert.StartsWith("http://127.0.0.1:8090/", v.NewURL));
		Assert.Contains(configs.SupportDevice, d => d.ProductType.StartsWith("iPad"));
		Assert.Contains(configs.SupportDevice, d => d.ProductType.StartsWith("iPod"));
	}

	[Fact]
	public void BoldLabelKeepsTheTextOfAnUnclosedTag()
	{
		GBoldLabel label = new GBoldLabel();
		// An opening tag with no closing tag leaves the raw text, tag included, in the first child
		// control.
		label.LabelText = "<b>abc";
		Assert.Equal("<b>abc", label.Controls[0].Text);
	}

	[Fact]
	public void DownloadWithoutALengthFetchesTheWholeFile()
	{
		// Seed 1 gives the same 100000 body bytes on every run.
		byte[] body = new byte[100000];
		new Random(1).NextBytes(body);
		// Port 0 makes the system pick a free port, read back at the download call.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// 长度请求和下载各一次；回答不带 Content-Length，关连接表示结束
		Thread server = new Thread(() =>
		{
			// The server accepts exactly two connections and then stops listening.
			for (int i = 0; i < 2; i++)
				using (TcpClient client = listener.AcceptTcpClient())
				using (NetworkStream stream = client.GetStream())
				{
					StreamReader request = new StreamReader(stream);
					// Reads request lines until the blank line that ends the headers; the request
					// body, if any, is not read.
					while (request.ReadLine() != "")
					{
					}
					// HTTP/1.0 with no Content-Length: the client can only find the body's end
					// when the connection closes.
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nConnection: close\r\n\r\n");
					// A client that closes before the whole body is written makes the write throw
					// IOException, which is ignored here.
					try
					{
						stream.Write(head, 0, head.Length);
						stream.Write(body, 0, body.Length);
					}
					catch (IOException)
					{
					}
				}
			listener.Stop();
		});
		server.Start();
		string file = Path.GetTempFileName();
		bool done = false;
		HttpDownload download = new HttpDownload();
		download.DownloadComplete = () => done = true;
		// The URL carries the port the listener was given.
		download.DownloadFile("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/fw.ipsw", file);
		server.Join();
		Assert.True(done);
		Assert.Equal(body, File.ReadAllBytes(file));
		File.Delete(file);
	}

	[Fact]
	public void LicenceCheckRefuses()
	{
		// The licence check returns false in this environment.
		Assert.False(WAFManger.CheckWAFAuath());
	}

	[Fact]
	public void AttachedDevicesFollowConnectEvents()
	{
		UnNormalDeviceInfo dfu = new UnNormalDeviceInfo();
		dfu.ECID = 0x5EC1D;
		// The lookup key is the ECID in uppercase hex, left-padded with zeros to 16 digits:
		// 0x5EC1D gives "000000000005EC1D".
		string ecid = dfu.ECID.ToString("X").PadLeft(16, '0');
		int type = -1;
		// Events are fed straight into the static handler with a null sender; a DFU arrival
		// reports type 1.
		EnumUSBDeviceInfo.OnDeviceConnected(null, new DeviceConnectEventArgs(dfu, DeviceConnectAction.AddiTunesDFUDevice));
		Assert.True(EnumUSBDeviceInfo.GetAppleDeviceByEnumUSB(ecid, null, ref type));
		Assert.Equal(1, type);

		// A recovery arrival for the same ECID replaces the entry, and its type becomes 2.
		EnumUSBDeviceInfo.OnDeviceConnected(null, new DeviceConnectEventArgs(dfu, DeviceConnectAction.AdSystemRecoveryDevice));
		Assert.True(EnumUSBDeviceInfo.GetAppleDeviceByEnumUSB(ecid, null, ref type));
		Assert.Equal(2, type);

		// Removing the recovery device drops the ECID, so the lookup fails.
		EnumUSBDeviceInfo.OnDeviceConnected(null, new DeviceConnectEventArgs(dfu, DeviceConnectAction.RemoveSystemRecoveryDevice));
		Assert.False(EnumUSBDeviceInfo.GetAppleDeviceByEnumUSB(ecid, null, ref type));
	}

	[Fact]
	public void UsageEventsReachTheLocalRecord()
	{
		string log = Tracker.Instance.LogFile;
		// One Start event appends a line to the tracker's log file.
		DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.Start, null);
		// The line ends with tab-separated fields and a trailing tab, where the last field is
		// empty for this event.
		Assert.EndsWith("\tSystemRecovery\tStart\t", File.ReadAllLines(log).Last());
	}

	[Fact]
	public void ITunesVersionComesFromTheUninstallKey()
	{
		const string keyPath = ProgramFolder.ITunesKey;
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
		{
			// The existing values are kept so that the finally block can tell whether the key
			// existed before.
			object oldName = key.GetValue("DisplayName");
			object oldVersion = key.GetValue("DisplayVersion");
			try
			{
				key.SetValue("DisplayName", "iTunes");
				key.SetValue("DisplayVersion", "12.9.5.7");
				Assert.Equal("12.9.5.7", CheckEnvironment.GetiTunesVersion());
				Assert.True(CheckEnvironment.CheckiTunesVersion());
				key.SetValue("DisplayVersion", "11.4");
				Assert.False(CheckEnvironment.CheckiTunesVersion());
			}
			finally
			{
				// With no previous DisplayName, the key is taken as created here and the whole
				// tree is removed; otherwise only DisplayVersion is written back.
				if (oldName == null)
					Registry.LocalMachine.DeleteSubKeyTree(keyPath);
				else
					key.SetValue("DisplayVersion", oldVersion);
			}
		}
	}

	[Fact]
	public void RunningITunesIsEnded()
	{
		// A unique folder lets the copy be named exactly "iTunes" without clashing with other
		// runs.
		string exe = Path.Combine(Path.GetTempPath(), "itunes-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(exe);
		exe = Path.Combine(exe, "iTunes");
		// A copy of /bin/sleep runs under the name iTunes, so it is what the process search finds.
		File.Copy("/bin/sleep", exe);
		Process.Start(new ProcessStartInfo("/bin/chmod", "+x " + exe) { UseShellExecute = false }).WaitForExit();
		// Sleeping 60 seconds keeps it running well past the checks below.
		using (Process itunes = Process.Start(new ProcessStartInfo(exe, "60") { UseShellExecute = false }))
		{
			Assert.True(ItunesInspector.ItunesRunning());
			ItunesInspector.KillItunes();
			// The process has already exited when KillItunes returns.
			Assert.True(itunes.HasExited);
			Assert.False(ItunesInspector.ItunesRunning());
		}
		Directory.Delete(Path.GetDirectoryName(exe), true);
	}
}
