namespace Syromex.FixiOSDevice
{
	using System;
	using System.IO;
	using System.Net.Sockets;
	using System.Runtime.InteropServices;
	using System.Xml;
	using ZALRELIN.Device.IOS.COM;
	using GALTENEX.Serialization;

	public class Service : IDisposable
	{
		private const int SOCKET_SEND_RECV_SIZE = 65536;
		private const int SOCKET_SEND_RECV_MAX_SIZE = 256 * 1024 * 1024;
		private IntPtr deviceHandle;
		private IntPtr conn;
		private IntPtr socket;
		private IntPtr openConn;
		private bool disposed;
		private bool connected;
		private string name;

		[DllImport("ws2_32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
		private unsafe static extern int recv(IntPtr socket, byte* buffer, int size, SocketFlags flags);

		[DllImport("ws2_32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
		private unsafe static extern int send(IntPtr socket, byte* buffer, int size, SocketFlags flags);

		[DllImport("ws2_32.dll", SetLastError = true, ExactSpelling = true)]
		internal static extern SocketError closesocket([In] IntPtr socketHandle);

		public Service(IntPtr deviceHandle)
		{
			this.deviceHandle = deviceHandle;
		}

		public bool Create(string name)
		{
			long result = 0;
			try
			{
				this.name = name;
				result = AppleMobileDeviceAPI.AMDeviceSecureStartService(deviceHandle, name, IntPtr.Zero, ref conn);
				if (result != 0)
				{
					result = -1;
				}
				else
				{
					socket = AppleMobileDeviceAPI.AMDServiceConnectionGetSocket(conn);
					if (socket == IntPtr.Zero)
					{
						result = -1;
					}
				}

				if (result != 0)
				{
					Destroy();
				}
				
			}
			catch
			{
				result = -1;
			}

			return connected = (result == 0);
		}

		public long CreatePassword(string name)
		{
			long result = 0;
			try
			{
				this.name = name;
				result = AppleMobileDeviceAPI.AMDeviceSecureStartService(deviceHandle, name, IntPtr.Zero, ref conn);
				if (result == 0)
				{
					socket = AppleMobileDeviceAPI.AMDServiceConnectionGetSocket(conn);
				}

				if (result != 0)
				{
					Destroy();
				}

			}
			catch
			{
				result = -1;
			}

			return result;
		}

		public IntPtr GetOpenConnection()
		{
			if (openConn != IntPtr.Zero)
			{
				return openConn;
			}

			int result = AppleMobileDeviceAPI.AFCConnectionOpen(socket, 0, ref openConn);
			if (result != 0)
			{
				return IntPtr.Zero;
			}
			return openConn;
		}

		private void Destroy()
		{
			if (socket != IntPtr.Zero)
			{
				closesocket(socket);
				socket = IntPtr.Zero;
			}

			if (openConn != IntPtr.Zero)
			{
				AppleMobileDeviceAPI.AFCConnectionClose(openConn);
				openConn = IntPtr.Zero;
			}
		}

		/// <summary>
		/// 对应SocketAPI的send函数
		/// </summary>
		public int Send(byte[] buffer, int offset, int size, out SocketError errorCode)
		{
			return Send(buffer, offset, size, SocketFlags.None, out errorCode);
		}

		public int Send(byte[] buffer, int offset, int size)
		{
			SocketError errorCode;
			return Send(buffer, offset, size, SocketFlags.None, out errorCode);
		}

		private unsafe int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags, out SocketError errorCode)
		{
			if (disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (offset < 0 || offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if (size < 0 || size > buffer.Length - offset)
			{
				throw new ArgumentOutOfRangeException("size");
			}
			errorCode = SocketError.Success;
			int result;
			if (buffer.Length == 0)
			{
				result = send(socket, null, 0, socketFlags);
			}
			else
			{
				fixed (byte* ptr = buffer)
				{
					result = send(socket, ptr + offset, size, socketFlags);
				}
			}
			if (result == -1)
			{
				errorCode = (SocketError)Marshal.GetLastWin32Error();
				return 0;
			}
			return result;
		}

		/// <summary>
		/// 对应SocketAPI的recv函数
		/// </summary>
		public int Receive(byte[] buffer, int offset, int size, out SocketError errorCode)
		{
			return Receive(buffer, offset, size, SocketFlags.None, out errorCode);
		}

		public int Receive(byte[] buffer, int offset, int size)
		{
			SocketError errorCode;
			return Receive(buffer, offset, size, SocketFlags.None, out errorCode);
		}

		private unsafe int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags, out SocketError errorCode)
		{
			if (disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (offset < 0 || offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if (size < 0 || size > buffer.Length - offset)
			{
				throw new ArgumentOutOfRangeException("size");
			}
			errorCode = SocketError.Success;
			int result;
			if (buffer.Length == 0)
			{
				result = recv(socket, null, 0, socketFlags);
			}
			else
			{
				fixed (byte* ptr = buffer)
				{
					result = recv(socket, ptr + offset, size, socketFlags);
				}
			}
			if (result == -1 || result == 0)
			{
				errorCode = (SocketError)Marshal.GetLastWin32Error();
				return -1;
			}
			return result;
		}

		/// <summary>
		/// 循环调用send，修改send函数每次发送的只能为65536的限制，最大支持256M
		/// </summary>
		public bool FixSizeSend(byte[] buffer)
		{
			int sendSize = buffer.Length;
			if (buffer.Length > Service.SOCKET_SEND_RECV_MAX_SIZE)
			{
				return false;
			}

			if (buffer.Length > Service.SOCKET_SEND_RECV_SIZE)
			{
				sendSize = Service.SOCKET_SEND_RECV_SIZE;
			}

			int sent;
			SocketError ecode;

			int totalSent = 0;
			int originalSize = buffer.Length;
			do
			{
				sent = Send(buffer, totalSent, sendSize, SocketFlags.None, out ecode);
				if (ecode != SocketError.Success)
				{
					return false;
				} 
				totalSent += sent;
				sendSize = Math.Min(buffer.Length - totalSent, sendSize);
			} while (totalSent - originalSize != 0);

			return true;
		}

		/// <summary>
		/// 循环调用recv，修改recv函数每次接收的只能为65536的限制，最大支持256M
		/// </summary>
		public bool FixSizeReceive(out byte[] buffer, int size)
		{
			buffer = null;
			if (size > Service.SOCKET_SEND_RECV_MAX_SIZE)
			{
				return false;
			}

			buffer = new byte[size];
			int received = 0;
			int expectedSize = size;

			if (size > Service.SOCKET_SEND_RECV_SIZE)
			{
				expectedSize = Service.SOCKET_SEND_RECV_SIZE;
			}

			int startPos = 0;
			SocketError ecode;
			while (true)
			{
				received = this.Receive(buffer, startPos, expectedSize, SocketFlags.None, out ecode);
				if (-1 == received || ecode != SocketError.Success)
				{
					return false;
				}
				size -= received;
				startPos += received;
				expectedSize = Math.Min(buffer.Length - startPos, expectedSize);
				if (size == 0)
				{
					break;
				}
				if (size < expectedSize)
				{
					expectedSize = size;
				}
			}

			return true;
		}

		/// <summary>
		/// 发送接收消息为4字节表示长度，再加消息体
		/// </summary>
		public bool NetSend(byte[] buffer)
		{
			byte[] length = BitConverter.GetBytes(buffer.Length);
			Array.Reverse(length);
			try
			{
				if (false == this.FixSizeSend(length))
				{
					return false;
				}

				if (false == this.FixSizeSend(buffer))
				{
					return false;
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool NetReceive(out byte[] buffer)
		{
			int sizeLength = 4;
			buffer = null;
			try
			{
				byte[] lengthBuffer = null;
				if (false == this.FixSizeReceive(out lengthBuffer, sizeLength))
				{
					return false;
				}
				//低字节序
				Array.Reverse(lengthBuffer);
				int length = BitConverter.ToInt32(lengthBuffer, 0);
				if (false == this.FixSizeReceive(out buffer, length))
				{
					return false;
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		private bool NetSendBinary(byte[] buffer)
		{
			return this.NetSend(this.XML2Plist(buffer));
		}

		private bool NetSendBinary(NSArray plist)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				XmlDocument document = plist.SaveAsPList();
				document.Save(memoryStream);
				return this.NetSendBinary(memoryStream.ToArray());
			}
		}

		public bool SendPing(string message)
		{
			if (String.IsNullOrEmpty(message))
			{
				throw new ArgumentNullException();
			}

			NSArray nsa = new NSArray();
			nsa.Add("DLMessagePing");
			nsa.Add(message);

			return NetSendBinary(nsa);
		}

		private byte[] XML2Plist(byte[] sendData)
		{
			byte[] outdata;
			if (PListHelper.XML2Plist(sendData, out outdata))
			{
				return outdata;
			}

			return null;
		}

		private byte[] Plist2XML(byte[] receiveData)
		{
			byte[] outdata;
			if (PListHelper.Plist2XML(receiveData, out outdata))
			{
				return outdata;
			}

			return null;
		}

		~Service()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				disposed = true;
				Destroy();
			}
		}
		public void Dispose()
		{
			Dispose(true);
		}

		public bool Connected
		{
			get { return connected && !disposed; }
		}

		public SocketType SocketType
		{
			get { return SocketType.Stream; }
		}
	}

}
