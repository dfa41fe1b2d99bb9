/*
 * Tracks phone connections through two native notification streams and a Windows message window.
 * The mobile-device subscription covers normal devices, and the restorable-device registration
 * covers DFU, recovery and restore modes. One shared instance owns the native handles:
 * StartiTunesListen subscribes on a thread-pool thread, and StopListen or Dispose releases them
 * all. Restore-mode devices get their serial number and chip and board IDs filled from registry
 * key names and their model matched in Configs.Instance.SupportDevice. They are then raised
 * through Connect, and a system-recovery device holds back normal notifications while
 * hasRestoreMode is set.
 */
using JFixedDevice.Windows;
using System;
using System.Windows.Forms;
using ZALRELIN.Device.IOS.COM;
using ZALRELIN.Device.CommonUtil;
using System.Threading;
using System.Diagnostics;

using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Syromex.FixiOSDevice
{
	public class IOSDeviceManager : IDisposable
	{
		/// <summary>
		/// Created lazily by GetInstance, with no locking, and reached through Instance.
		/// </summary>
		private static IOSDeviceManager singleton;

		/// <summary>
		/// Set by a successful subscription or by StartUSBListen, and cleared by StopListen.
		/// DeviceNotificationCallback ignores everything while it is false.
		/// </summary>
		private bool isListening = false;

		private IntPtr notificationPtr = IntPtr.Zero;

		private IntPtr restoreNotificationPtr = IntPtr.Zero;

		/// <summary>
		/// Held in fields so the delegates handed to native code stay reachable and are not
		/// collected while the subscriptions are active.
		/// </summary>
		private DeviceNotificationCallback deviceNotificationCallback;

		private RestoreNotificationCallback restoreNotificationCallback;

		private USBListenWindow usbListener;

		/// <summary>
		/// Set by DeviceRestoreNotificationCallback for a system-recovery device with a nonzero
		/// product type. While true, DeviceNotificationCallback drops normal notifications.
		/// </summary>
		private bool hasRestoreMode;

		private IOSDeviceManager()
		{
			deviceNotificationCallback = DeviceNotificationCallback;
			restoreNotificationCallback = DeviceRestoreNotificationCallback;
			Connect += EnumUSBDeviceInfo.OnDeviceConnected;
		}

		protected virtual void Dispose(bool disposing)
		{
			// Both the explicit and the finalizer path release the native subscriptions and the
			// listener window.
			StopListen();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~IOSDeviceManager()
		{
			Dispose(false);
		}

		private static IOSDeviceManager GetInstance()
		{
			if (singleton == null)
			{
				singleton = new IOSDeviceManager();
			}
			return singleton;
		}

		public void StartiTunesListen()
		{
			// Returns at once, so the subscription exists only after the queued work item runs.
			ThreadPool.QueueUserWorkItem(DoStartiTunesListen);
		}

		private void DoStartiTunesListen(object o)
		{
			lock (this)
			{
				hasRestoreMode = false;
				// If StartUSBListen has already set isListening, no native subscription is made
				// here.
				if (!isListening)
				{
					try
					{
						isListening = AppleMobileDeviceAPI.AMDeviceNotificationSubscribe(deviceNotificationCallback, 1u, 1u, 0u, out notificationPtr);

						AppleMobileDeviceAPI.AMRestorableDeviceRegisterForNotifications(restoreNotificationCallback, IntPtr.Zero, out restoreNotificationPtr);
					}
					catch (Exception ex)
					{
						Trace.WriteLine("StartiTunesListen:");
						Trace.WriteLine(ex.ToString());
					}
				}
			}
		}

		public bool StartUSBListen()
		{
			if (usbListener == null)
			{
				usbListener = new USBListenWindow(this);
				// Always returns true, and a second call keeps the existing window.
				isListening = true;
			}
			return true;
		}

		public bool StopListen()
		{
			lock (this)
			{
				hasRestoreMode = false;
				if (usbListener != null)
				{
					// Destroys the listener window before the native subscriptions are dropped. Each
					// handle is zeroed after release, so repeated calls are harmless.
					usbListener.DestroyHandle();
					usbListener = null;
				}
				try
				{
					if (notificationPtr != IntPtr.Zero)
					{
						AppleMobileDeviceAPI.AMDeviceNotificationUnsubscribe(notificationPtr);
						notificationPtr = IntPtr.Zero;
					}
					if (restoreNotificationPtr != IntPtr.Zero)
					{
						AppleMobileDeviceAPI.AMRestorableDeviceUnregisterForNotifications(restoreNotificationPtr);
						restoreNotificationPtr = IntPtr.Zero;
					}
					if (isListening)
					{
						isListening = false;
					}
				}
				catch (DllNotFoundException ex)
				{
					Trace.WriteLine("Stop iTunesListen Error:");
					Trace.WriteLine(ex.ToString());
				}
				return true;
			}
		}
		protected virtual void OnDeviceConnectEventHandler(DeviceConnectEventArgs args)
		{
			// Exceptions thrown by Connect handlers are swallowed, so one failing handler cannot
			// break the native callback.
			try
			{
				if (this.Connect != null)
					this.Connect(this, args);
			}
			catch
			{
			}
		}

		private void DeviceNotificationCallback(ref AMDeviceNotificationCallbackInfo callbackInfo)
		{
			if (!isListening)
			{
				return;
			}
			try
			{
				// Waits 3 × 400 ms = 1.2 s first, so a restore notification arriving meanwhile can
				// set hasRestoreMode and suppress this event.
				for (int i = 0; i < 3; i++)
				{
					Thread.Sleep(400);
				}
				if (hasRestoreMode)
				{
					return;
				}
				if (callbackInfo.dev_ptr != IntPtr.Zero)
				{
					switch (callbackInfo.msg)
					{
						case NotificationMessage.Connected:
							this.OnDeviceConnectEventHandler(new DeviceConnectEventArgs(new IOSDevice(callbackInfo.dev_ptr), DeviceConnectAction.MuxConnection));
							break;
						case NotificationMessage.Disconnected:
							this.OnDeviceConnectEventHandler(new DeviceConnectEventArgs(new IOSDevice(callbackInfo.dev_ptr), DeviceConnectAction.MuxDisconnect));
							break;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private void DeviceRestoreNotificationCallback(IntPtr device, int type, IntPtr user_info)
		{
			// Each restore notification starts by clearing the suppression flag, so only the
			// latest system-recovery device, while it is added, keeps normal notifications blocked.
			hasRestoreMode = false;
			int state = AppleMobileDeviceAPI.AMRestorableDeviceGetState(device);
			int productId = AppleMobileDeviceAPI.AMRestorableDeviceGetProductID(device);
			// Goes on only for the six listed product IDs or for state 3. Any other device in any
			// other state is ignored.
			if (productId != 4647 && productId != 4642
				&& productId != 4736 && productId != 4737 && productId != 4738 && productId != 4739
				&& (state != 3))
			{
				return;
			}
			UnNormalDeviceInfo deviceInfo = new UnNormalDeviceInfo();
			deviceInfo.HasRecovery = false;
			if (this.Connect != null)
			{
				// A type of 0 means an add action, and any other value means a remove action, in
				// every branch below.
				DeviceConnectAction action = ((type == 0) ? DeviceConnectAction.AddiTunesRestoreDevice : DeviceConnectAction.RemoveiTunesRestoreDevice);
				// The code treats these two product IDs as DFU-mode devices and reads all four
				// identifiers through the DFU handle.
				if (productId == 4647 || productId == 4642)
				{
					IntPtr dfuDevice = AppleMobileDeviceAPI.AMRestorableDeviceGetDFUModeDevice(device);
					action = ((type == 0) ? DeviceConnectAction.AddiTunesDFUDevice : DeviceConnectAction.RemoveiTunesDFUDevice);
					deviceInfo.ECID = (long)AppleMobileDeviceAPI.AMDFUModeDeviceGetECID(dfuDevice);
					deviceInfo.ChipID = AppleMobileDeviceAPI.AMDFUModeDeviceGetChipID(dfuDevice);
					deviceInfo.ProductID = AppleMobileDeviceAPI.AMDFUModeDeviceGetProductType(dfuDevice);
					deviceInfo.BoardID = AppleMobileDeviceAPI.AMDFUModeDeviceGetBoardID(dfuDevice);
				}
				else if (state == 3)
				{
					hasRestoreMode = (type == 0);
					action = ((type == 0) ? DeviceConnectAction.AdSystemRecoveryDevice : DeviceConnectAction.RemoveSystemRecoveryDevice);
					deviceInfo.ECID = AppleMobileDeviceAPI.AMRestorableDeviceGetECID(device);
					deviceInfo.ProductID = AppleMobileDeviceAPI.AMRestorableDeviceGetProductType(device);
					// A zero product type means this device is reported as a plain mux connection,
					// and normal notifications are not held back.
					if (deviceInfo.ProductID == 0)
					{
						hasRestoreMode = false;
						action = ((type == 0) ? DeviceConnectAction.MuxConnection : DeviceConnectAction.MuxDisconnect);
					}
				}
				else
				{
					deviceInfo.HasRecovery = true;
					IntPtr recoveryDevice = AppleMobileDeviceAPI.AMRestorableDeviceGetRecoveryModeDevice(device);
					action = ((type == 0) ? DeviceConnectAction.AddiTunesRestoreDevice : DeviceConnectAction.RemoveiTunesRestoreDevice);
					deviceInfo.ECID = (long)AppleMobileDeviceAPI.AMRecoveryModeDeviceGetECID(recoveryDevice);
					deviceInfo.ChipID = AppleMobileDeviceAPI.AMRecoveryModeDeviceGetChipID(recoveryDevice);
					deviceInfo.ProductID = AppleMobileDeviceAPI.AMRecoveryModeDeviceGetProductType(recoveryDevice);
					deviceInfo.BoardID = AppleMobileDeviceAPI.AMRecoveryModeDeviceGetBoardID(recoveryDevice);
					// When all three identifiers read zero, the device is reported as a plain mux
					// event instead of a restore device.
					if (deviceInfo.ProductID == 0 && deviceInfo.ChipID == 0 && deviceInfo.BoardID == 0)
					{
						action = ((type == 0) ? DeviceConnectAction.MuxConnection : DeviceConnectAction.MuxDisconnect);
					}
				}
				string CPID = "";
				string BDID = "";
				// CPID and BDID start empty and stay empty unless a registry key matches while
				// ChipID or BoardID is zero.
				GetSerialNumberFromReg(ref deviceInfo, ref CPID, ref BDID);
				GetProductInfoFromXML(ref deviceInfo, CPID, BDID);
				// Called directly, not through OnDeviceConnectEventHandler, so exceptions from
				// handlers are not caught here.
				this.Connect(this, new DeviceConnectEventArgs(deviceInfo, action));
			}
		}

		private void GetSerialNumberFromReg(ref UnNormalDeviceInfo deviceInfo, ref string CPID, ref string BDID)
		{
			// The ECID is written as uppercase hex padded to 16 digits; for example, 0x1A2B gives
			// "_ECID:0000000000001A2B".
			string keyECID = string.Format("_ECID:{0}", deviceInfo.ECID.ToString("X").PadLeft(16, '0'));
			String pathKey = @"SYSTEM\CurrentControlSet\Control\DeviceClasses";
			Microsoft.Win32.RegistryKey regKey = Registry.LocalMachine.OpenSubKey(pathKey, false);
			string[] subkeyNames = regKey.GetSubKeyNames();
			bool needExit = false;
			for (int i = 0; i < subkeyNames.Length; i++)
			{
				// The scan stops at the first device-interface key whose name carries the vendor
				// tag, a serial section and the ECID.
				if (needExit) break;
				string subClassName = subkeyNames[i];
				Microsoft.Win32.RegistryKey classRegKey = regKey.OpenSubKey(subClassName, false);
				string[] arrVIDKeys = classRegKey.GetSubKeyNames();
				for (int j = 0; j < arrVIDKeys.Length; j++)
				{
					string subKeyName = arrVIDKeys[j].ToUpper();
					bool hasKey = subKeyName.Contains("#VID_05AC&");
					hasKey = hasKey && subKeyName.Contains("]#{") && subKeyName.Contains("_SRNM:[");
					hasKey = hasKey && subKeyName.Contains(keyECID);
					if (hasKey)
					{
						// Takes the text between "_SRNM:[" and "]#{"; for example,
						// "_SRNM:[ABC123]#{" yields "ABC123". An empty or reversed span leaves
						// SerialNumber unchanged.
						int startIndex = subKeyName.IndexOf("_SRNM:[") + "_SRNM:[".Length;
						int endIndex = subKeyName.IndexOf("]#{");
						int keyLen = endIndex - startIndex;
						if (keyLen > 0)
							deviceInfo.SerialNumber = subKeyName.Substring(startIndex, keyLen);

						try
						{
							if (deviceInfo.ChipID == 0 || deviceInfo.BoardID == 0)
							{
								CPID = GetIDFromString(subKeyName, "CPID:");
								BDID = GetIDFromString(subKeyName, "BDID:");
								// A leading zero is dropped by keeping only the second character,
								// so "08" becomes "8". A one-character "0" throws, and the empty
								// catch absorbs it.
								if (!string.IsNullOrEmpty(BDID) && BDID.Substring(0, 1) == "0")
								{
									BDID = BDID.Substring(1, 1);
								}
							}
                        }
						catch { } 

						needExit = true;
						break;
					}
				}
				classRegKey.Close();
			}
			regKey.Close();
		}


		private string GetIDFromString(string textValue, string key)
		{
			bool hasSplit = false;
			// Both keys are five characters long, so this offset lands just after either key. The
			// ID is the text up to the next underscore, or empty when no underscore follows.
			int keyStartIndex = textValue.IndexOf(key) + "CPID:".Length;
			int idx = keyStartIndex;
			for (; idx < textValue.Length; idx++)
			{
				string subValue = textValue.Substring(idx, 1);
				if (subValue == "_")
				{
					hasSplit = true;
					break;
				}
			}
			if (hasSplit)
			{
				int len = idx - keyStartIndex;
				return textValue.Substring(keyStartIndex, len);
			}
			return "";
		}

		private void GetProductInfoFromXML(ref UnNormalDeviceInfo deviceInfo, string CPID, string BDID)
		{
            // Formats the product type as lowercase hex with a prefix; for example, 0x12AB gives
            // "0x12ab" for an exact match against ProductCode.
            string pid = string.Format("0x{0:x}", deviceInfo.ProductID).ToLower();
            DeviceTypeMap[] maps = Configs.Instance.SupportDevice;
			for (int i = 0; i < maps.Length; i++)
			{
				if (deviceInfo.ProductID == 0)
				{
					// With no product type, an entry matches when its code contains both CPID and
					// BDID, ignoring case. When CPID is empty, no entry matches.
					if (CPID != "" && maps[i].ProductCode.ToLower().Contains(CPID.ToLower()) && maps[i].ProductCode.ToLower().Contains(BDID.ToLower()))
					{
						deviceInfo.DeviceName = maps[i].DisplayName;
						deviceInfo.DeviceType = maps[i].ProductType;
						break;
					}
				}
				else
				{
					if (maps[i].ProductCode.ToLower() == pid)
					{
						deviceInfo.DeviceName = maps[i].DisplayName;
						deviceInfo.DeviceType = maps[i].ProductType;
						break;
					}
				}
			}
		}

		private unsafe void OnDeviceArrival(NativeMethods.DEV_BROADCAST_DEVICEINTERFACE* pDevInf, DeviceConnectAction action)
		{
		}

		private unsafe void USBDeviceChange(int Msg, IntPtr WParam, IntPtr LParam)
		{
			int iMessage = (int)WParam;
			switch (iMessage)
			{
				// Continues only for device-interface broadcasts of the well-known arrival and
				// remove-complete codes. A node-change message is accepted without a header.
				case 0x8000:
				case 0x8004:
					NativeMethods.DEV_BROADCAST_HDR* hdr = (NativeMethods.DEV_BROADCAST_HDR*)LParam;
					int HeadType = hdr->bch_devicetype;
					if (HeadType != 5) return;
					break;

				case 0x0007:
					break;
			}
		}

		public event DeviceConnectEventHandler Connect;

		#region Public Properties
		public bool IsListening
		{
			get
			{
				return isListening;
			}
		}

		public static IOSDeviceManager Instance
		{
			get
			{
				return GetInstance();
			}
		}
		#endregion
		/// <summary>
		/// Inner class, the class that listen the usb message
		/// </summary>
		private class USBListenWindow : NativeWindow
		{
			private IOSDeviceManager manager;

			public USBListenWindow(IOSDeviceManager manager)
			{
				CreateParams cp = new CreateParams();
				cp.ClassStyle = 0;
				// A handle with default parameters gives a hidden window that can receive
				// WM_DEVICECHANGE.
				this.CreateHandle(cp);
				this.manager = manager;
				// Registration covers every GUID in USBDEVINTERFACE_GUIDLIST. If it fails, the
				// constructor throws, and StartUSBListen then leaves usbListener null.
				if (!NativeMethods.RegisterDevicesNotify(new HandleRef(this, this.Handle), NativeMethods.USBDEVINTERFACE_GUIDLIST))
				{
					throw new Exception("注册USB消息失败");
				}
			}

			protected override void WndProc(ref Message m)
			{
				base.WndProc(ref m);//先把消息处理一下
				// Default processing runs first, and then only device-change messages are
				// forwarded to the manager.
				if (m.Msg == 0x219 && manager != null)//The message we are looking for WM_DEVICECHANGE ==0x219
				{
					manager.USBDeviceChange(m.Msg, m.WParam, m.LParam);
				}
			}
		}
	}
}
