/*
 * Runs the cloud process's Program.Main in-process and checks what it reports, while a background
 * thread plays the parent program's end of a named pipe and collects each response package it
 * reads. Run passes a fresh pipe name as the first argument and the account, password and command
 * after it, and points the process at a data file through ICLOUD_DATA. The test itself sends a
 * package with null Data as the end marker, so the reader stops only once Main has returned. The
 * tests then compare the sequence of package types and the payloads for sign-in, backup listing,
 * decryption and three failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using DrFone.DrFonePipe;
using DrFone.iCloudProcess;
using Xunit;

public class ICloudProcessTests
{
	static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "icloud-data.txt");

	// 像父程序一样在管道另一端收包，同时用这些参数跑一次云进程；
	// 进程结束后测试自己再发一个空包作结尾，收到它就收齐了
	static List<ResponeiCloudDataPackage> Run(string data, params string[] args)
	{
		// A new GUID per run keeps pipe names from colliding between runs; the "N" format gives 32
		// hex digits with no dashes.
		string name = "icloud-test-" + Guid.NewGuid().ToString("N");
		List<ResponeiCloudDataPackage> got = new List<ResponeiCloudDataPackage>();
		Thread reader = new Thread(delegate ()
		{
			// The server instance is created inside the reader thread, so the reader may not yet
			// be listening when Main starts.
			NamedPipeServerStream pipe = new NamedPipeServerStream(name, PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances);
			while (true)
			{
				pipe.WaitForConnection();
				// A second instance is created before this package is read, so a listening
				// instance already exists for the sender's next connection.
				NamedPipeServerStream next = new NamedPipeServerStream(name, PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances);
				// Each connection carries exactly one serialized DataPackage; the instance is
				// disposed after reading it and the prepared one takes its place.
				DataPackage package = (DataPackage)new BinaryFormatter().Deserialize(pipe);
				pipe.Dispose();
				pipe = next;
				// Null Data is the end marker sent by Run after Main returns; every other package
				// must wrap a ResponeiCloudDataPackage, or the cast below throws on the reader
				// thread.
				if (package.Data == null)
					break;
				got.Add((ResponeiCloudDataPackage)package.Data);
			}
			pipe.Dispose();
		});
		// As a background thread, a reader that never receives the end marker does not keep the
		// test process alive.
		reader.IsBackground = true;
		reader.Start();
		Environment.SetEnvironmentVariable("ICLOUD_DATA", data);
		Program.Main(new[] { name }.Concat(args).ToArray());
		// The empty package goes through the same pipe API the process uses, after Main has
		// returned, and ends the reader loop.
		NamedPipeApi.SendDataPackpage(new DataPackage(), false);
		// Fails the run if the reader has not finished within 10 seconds.
		Assert.True(reader.Join(10000));
		return got;
	}

	static ResponeiCloudDataType[] Types(List<ResponeiCloudDataPackage> got)
	{
		return got.Select(p => p.DataType).ToArray();
	}

	[Fact]
	public void SignInSendsLoginSuccessful()
	{
		// A plain sign-in yields exactly one package.
		Assert.Equal(new[] { ResponeiCloudDataType.RDT_LoginSuccessful }, Types(Run(Data, "user@example.com", "secret", "login")));
	}

	[Fact]
	public void BackupListSendsDevicesAndTheirBackupsInOrder()
	{
		List<ResponeiCloudDataPackage> got = Run(Data, "user@example.com", "secret", "backups");
		// Listing backups sends the sign-in result first and the device and backup list second, so
		// the list is at index 1.
		Assert.Equal(new[] { ResponeiCloudDataType.RDT_LoginSuccessful, ResponeiCloudDataType.R_GetICloudInfoSuccess }, Types(got));
		GetICloudInfoSuccess info = (GetICloudInfoSuccess)got[1].Data;
		// BackupInfos is indexed in the same order as DeviceInfos: entry 0 holds the first
		// device's backups.
		Assert.Equal(new[] { "iPhone9,1", "iPad6,11" }, info.DeviceInfos.Select(d => d.deviceType));
		ICloud_BackupDeviceInfo phone = info.DeviceInfos[0];
		Assert.Equal(2, phone.backupCnt);
		// totalSize is an unsigned long, hence the UL suffix on the expected byte count.
		Assert.Equal(3183476736UL, phone.totalSize);
		Assert.Equal("2019-04-11 21:03:00", phone.lastBackupTime);
		Assert.Equal(new[] { "B-1001", "B-1002" }, info.BackupInfos[0].Select(b => b.backupID));
		Assert.Equal("12.1.4", info.BackupInfos[0][1].systemVersion);
		// The second device has a single backup, and it is marked incomplete.
		Assert.False(info.BackupInfos[1].Single().backupComplete);
	}

	[Fact]
	public void DecryptionSendsBeginThenSuccessAfterTheList()
	{
		// Decryption repeats sign-in and the list before the begin and success packages.
		Assert.Equal(new[] { ResponeiCloudDataType.RDT_LoginSuccessful, ResponeiCloudDataType.R_GetICloudInfoSuccess,
			ResponeiCloudDataType.RDT_BeginDecryptionFils, ResponeiCloudDataType.RDT_DecryptionFilsSuccessful },
			Types(Run(Data, "user@example.com", "secret", "decrypt", "B-1002")));
	}

	[Fact]
	public void FailuresSendTheirCodesAndStopTheRun()
	{
		// 密码错：只有验证失败和错误码
		ResponeiCloudDataPackage failed = Run(Data, "user@example.com", "wrong", "decrypt", "B-1002").Single();
		Assert.Equal(ResponeiCloudDataType.R_VerifyFailure, failed.DataType);
		// A wrong password yields a single VerifyFailure carrying the engine's wrong-password
		// code; no list is sent.
		Assert.Equal(ICloudEngine.ErrorWrongPassword, ((VerifyFailure)failed.Data).ErrorCode);

		// 服务连不上：网络错误
		failed = Run(Data + ".missing", "user@example.com", "secret", "backups").Single();
		// Appending ".missing" to the data path makes the service unreachable, which yields a
		// single network error.
		Assert.Equal(ResponeiCloudDataType.R_networkError, failed.DataType);
		NetworkError error = (NetworkError)failed.Data;
		Assert.Equal(ICloudEngine.ErrorConnect, error.ConnectErrorCode);
		// The detail text includes the path that could not be reached.
		Assert.Contains(".missing", error.DetailString);

		// 备份不完整：开始后解密失败
		List<ResponeiCloudDataPackage> got = Run(Data, "user@example.com", "secret", "decrypt", "B-2001");
		// For backup B-2001, decryption starts and then fails, so the failure is the last package.
		Assert.Equal(ResponeiCloudDataType.RDT_DecryptionFilsFailure, got.Last().DataType);
		// Index 2 holds the begin package, after sign-in and the list.
		Assert.Equal(ResponeiCloudDataType.RDT_BeginDecryptionFils, got[2].DataType);
		// The decryption failure reuses the VerifyFailure payload type for its error code.
		Assert.Equal(ICloudEngine.ErrorBackupIncomplete, ((VerifyFailure)got.Last().Data).ErrorCode);
	}
}
