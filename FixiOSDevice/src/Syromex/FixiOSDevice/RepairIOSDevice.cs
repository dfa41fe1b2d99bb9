/*
 * Repairs an iOS device from a firmware package by running external tools in the background and
 * reporting estimated progress as it goes. BeginRepair stores the package path and keep-data
 * choice, then runs Repair asynchronously through a delegate; EndRepair collects the result.
 * Repair either unpacks the package into a temp "Repair" folder or has CreateIPSW.exe build one
 * there, then launches UpDateIPSW.exe and polls until its output reports success or it stops.
 * Pause, Resume and Cancel change a shared status field that every wait loop polls, and progress
 * is estimated from a simulated elapsed-time counter rather than from tool output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Management;
using System.Threading;

namespace Syromex.FixiOSDevice
{
	internal class RepairIOSDevice
	{
		/// <summary>
		/// Scale for progress events; CalculateProgress maps its fractions onto 0..1000.
		/// </summary>
		private const int ProgressMax = 1000;

		private RepairHandle asyncRepair;

		/// <summary>
		/// -1 means no step has started timing yet; the first step that runs resets it to 0, and
		/// each poll then adds 500.
		/// </summary>
		private long elapsedTime = -1;
		/// <summary>
		/// Written under lock by the control methods and read without lock by the worker loops,
		/// hence volatile.
		/// </summary>
		private volatile RepairStatus status;
		private string ipswFilePath = string.Empty;
		private string destipswPath = string.Empty;
		private Process procRepair;
		private bool keepdata;
		/// <summary>
		/// Set by the output handler on another thread when a success line arrives; Repair's loop
		/// waits for it to leave StatusNOChanged.
		/// </summary>
		private RepairResult repairSJResult = RepairResult.StatusNOChanged;

		private delegate RepairResult RepairHandle();

		public event ProgressEventHandle Progress;
		public string ErrorValue { get; internal set; }
		#region  public methods

		public IAsyncResult BeginRepair(AsyncCallback callback, string ipswpath, bool keepdata, object state)
		{
			// Reset before each run so the progress estimate starts again from the beginning.
			this.keepdata = keepdata;
			ipswFilePath = ipswpath;
			elapsedTime = -1;
			asyncRepair = new RepairHandle(Repair);
			return asyncRepair.BeginInvoke(callback, state);
		}

		public RepairResult EndRepair(IAsyncResult result)
		{
			if (asyncRepair != null)
			{
				// The field is cleared before EndInvoke, so a second EndRepair on the same run
				// returns UnknownError.
				RepairHandle fixhandle = asyncRepair;
				asyncRepair = null;
				return fixhandle.EndInvoke(result);
			}
			return RepairResult.UnknownError;
		}

		public RepairResult Repair()
		{
			// Status is forced to Running here, so a Cancel issued before the worker reaches this
			// point is overwritten.
			lock (this)
			{
				status = RepairStatus.Running;
			}

			if (string.IsNullOrEmpty(ipswFilePath))
			{
                OnProgress(ProgressMax);
                // The path is tested again after the Progress event; if it is still empty the run
                // ends with UnknownError, otherwise it is traced and the run continues.
                if (string.IsNullOrEmpty(ipswFilePath))
                {
                    return RepairResult.UnknownError;
                }
                Trace.WriteLine("ipswFilePath:" + ipswFilePath);
			}

			OnProgress(0);
			destipswPath = System.IO.Path.Combine(Global.GetTempFolder(), "Repair");
			if (!System.IO.Directory.Exists(destipswPath))
			{
				try
				{
					System.IO.Directory.CreateDirectory(destipswPath);
				}
				catch { }
			}

			// Cancel is checked only at a few fixed points between steps, not while the folder is
			// being created.
			if (status == RepairStatus.Cancel)
			{
				return RepairResult.Cancel;
			}

            DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOS, null);
        
            // These arguments are used only by the CreateIPSW.exe branch; the zip branch ignores
            // them.
            string args = string.Format("-s \"{0}\" -d \"{1}\"",ipswFilePath, destipswPath);
            Trace.WriteLine("Repair Param:" + args);
			string resultvalue = string.Empty;
			RepairResult result = RepairResult.Successful;
			if (!keepdata)
			{
				// UnZipFiles joins entry names directly onto the directory, so the trailing
				// separator is required.
				if (!UnZipFiles(ipswFilePath, destipswPath+ "\\"))
					result = RepairResult.UnknownError;
                System.Threading.Thread.Sleep(1000);
                Trace.WriteLine("User Official firmware package.");
            }
			else
			{
                string exePath = System.IO.Path.Combine(Global.AppPath, "CreateIPSW.exe");
                result = RunCRExeApp(exePath, args, ref resultvalue);
                Trace.WriteLine("User Self firmware package.");
            }
			
			if (result == RepairResult.Successful)
			{
				DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOS_Rip, null); 
				if (status == RepairStatus.Cancel)
					return RepairResult.Cancel;

				// Pausing here holds the run before the updater starts, polling every 200 ms until
				// Resume or Cancel changes the status.
				while (status == RepairStatus.Pause)
				{
					System.Threading.Thread.Sleep(200);
				}

				args = string.Format(@"-t {0} -p {1}", "123456", destipswPath);
				string appPath = System.IO.Path.Combine(Global.AppPath, "UpDateIPSW.exe");
				Trace.WriteLine("Repair Device Param:" + args);
				// Both are reset before the updater starts so output from an earlier run cannot
				// decide this one.
				repairSJResult = RepairResult.StatusNOChanged;
				ErrorValue = string.Empty;
                RunRepairApp(appPath, args, ref resultvalue);
				while (repairSJResult == RepairResult.StatusNOChanged)
				{
					while (status == RepairStatus.Pause)
					{
						System.Threading.Thread.Sleep(200);
					}
					//客户端升级失败的情况
					if (!CheckShuaiJIExe())
					{
						//进程退出后等它的输出读完，成功的标记可能还没处理
						try
						{
							procRepair.WaitForExit();
						}
						catch { }
						// If the marker never appeared before the process ended, the run counts as
						// UnknownError.
						if (repairSJResult == RepairResult.StatusNOChanged)
							repairSJResult = RepairResult.UnknownError;
						break;
					}
					System.Threading.Thread.Sleep(500);
					if (status == RepairStatus.Running)
					{
						// Each Running pass sleeps 1.5 s in total but adds only 500 to the
						// counter, so progress advances more slowly here than during unpacking.
						System.Threading.Thread.Sleep(1000);
						elapsedTime+=500;
						OnProgress(CalculateProgress(elapsedTime));
						continue;
					}
					else if (status == RepairStatus.Cancel)
					{
						try
						{
							procRepair.Kill();
						}
						catch { }
						repairSJResult = RepairResult.Cancel;
						break;
					}
				}
				result = repairSJResult;
			}
			if (result == RepairResult.Successful)
			{
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOSSuccess, null);
                // On success the method waits 13 seconds in total before returning.
                Thread.Sleep(8000);
				Thread.Sleep(5000);
			}
            else
            {                
                // On failure, the accumulated updater output is passed along as the error detail.
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.FixiOSFail,ErrorValue);
            }

			return result;
		}

		/// <summary>
		/// Returns false if any exception occurs, closing whichever streams are open; on success
		/// every file has been written under dir.
		/// </summary>
		private bool UnZipFiles(string file, string dir)
		{
			WUL.Zip.ZipInputStream s = null;
			FileStream streamWriter = null;
			try
			{
                if (elapsedTime == -1) elapsedTime = 0;
				if (!Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}
				string baseFullPath = Path.GetFullPath(dir);
				if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					baseFullPath += Path.DirectorySeparatorChar;
				}
				s = new WUL.Zip.ZipInputStream(File.OpenRead(file));
				WUL.Zip.ZipEntry theEntry;
				while ((theEntry = s.GetNextEntry()) != null)
				{
                    // Every entry, including ones that are skipped, advances the progress estimate
                    // by one step.
                    elapsedTime += 500;
                    OnProgress(CalculateProgress(elapsedTime));

					string entryFullPath = Path.GetFullPath(dir + theEntry.Name);
					// Entries whose resolved path falls outside the target folder, such as names
					// containing "..", are skipped.
					if (!entryFullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}

					string directoryName = Path.GetDirectoryName(theEntry.Name);
					string fileName = Path.GetFileName(theEntry.Name);
					if (directoryName != String.Empty)
					{
						Directory.CreateDirectory(dir + directoryName);
					}

					if (fileName != String.Empty)
					{
                       
						streamWriter = File.Create(dir + theEntry.Name);

						int size = 2048;
						byte[] data = new byte[2048];
						while (true)
						{
							// Copies in 2048-byte chunks until Read returns 0, which ends this
							// entry.
							size = s.Read(data, 0, data.Length);
							if (size > 0)
							{
								streamWriter.Write(data, 0, size);
							}
							else
							{
								break;
							}
						}
						streamWriter.Close();
					}
				}
				s.Close();
				return true;
			}
			catch (Exception)
			{
				if (streamWriter != null)
					streamWriter.Close();
				if (s != null)
					s.Close();
				return false;
			}
		}

        private bool CheckShuaiJIExe()  //true执行中 false执行完成
        {
            // Matches any process with this name, not only the one this class started, comparing
            // in lower case.
            Process[] allProcesses = Process.GetProcesses();
            foreach (Process process in allProcesses)
            {
                try
                {
                    if (process.ProcessName.ToLower() == "updateipsw")
                    {
                        return true;
                    }
                }
                catch (InvalidOperationException) { }   //Mono 下进程在枚举后退出时读名字会抛异常
            }
            return false;
        }
        /// <summary>
        /// 根据时间，得到进度值
        /// </summary>
        /// <param name="elapsed">一个长整型 时间（毫秒）</param>
        /// <returns>
        /// 0--10%,30秒
        /// 10--30%,60秒
        /// 30--50%,300秒(5分钟)
        /// 50--70%,540秒(9分钟)
        /// 70--80%,900秒(15分钟)
        /// 80--90%,7200秒(2小时)
        /// 90--99%,一个小时以上
        /// </returns>
        private int CalculateProgress(long elapsed)
        {
            // Breakpoints in counter units: 0, 30000, 60000, 300000, 540000, 900000 and 7200000,
            // each paired with the fraction in percent at the same index.
            int[] num = new int[] { 0, 60 * 500, 60 * 2 * 500, 60 * 10 * 500, 60 * 18 * 500, 60 * 30 * 500, 60 * 240 * 500 };
            double[] percent = new double[] { 0.1, 0.3, 0.5, 0.7, 0.8, 0.9, 0.99 };
            double p = 0.99;
            for (int i = 1; i < 7; i++)
            {
                if (elapsed <= num[i])
                {
                    // Linear interpolation inside the first band that contains elapsed; for
                    // example 45000 falls between 30000 and 60000, giving 0.3 + 0.5 × 0.2 = 0.4,
                    // which returns 400. Values of 0 return 100.
                    p = ((double)(elapsed - num[i - 1]) / (num[i] - num[i - 1] + 0.0)) * (percent[i] - percent[i - 1]) + percent[i - 1];
                    break;
                }
            }
            // Past the last breakpoint p stays 0.99, so the estimate stops at 990 and never
            // reaches ProgressMax.
            return (int)(p * ProgressMax);
        }
		private void OnProgress(int position)
		{
			// No events are raised while paused or cancelled.
			if (status != RepairStatus.Running)
				return;
			ProgressEventArgs e = new ProgressEventArgs(RepairIOSDevice.ProgressMax, position);

			// Copied to a local so a handler removed after the null check cannot cause a null
			// call.
			ProgressEventHandle progress = Progress;
			if (progress != null)
			{
				progress(this, e);
			}
		}

		private RepairResult RunCRExeApp(string appPath, string args, ref string resultValue)
		{
			resultValue = string.Empty;
			int waitime = 2 * 60 * 60 * 1000;
			try
			{
				System.Diagnostics.ProcessStartInfo startinfo = new ProcessStartInfo(appPath, args);
				startinfo.RedirectStandardOutput = true;
				startinfo.UseShellExecute = false;
				startinfo.CreateNoWindow = true;
				startinfo.WindowStyle = ProcessWindowStyle.Hidden;
				System.Diagnostics.Process exe = System.Diagnostics.Process.Start(startinfo);
				// Output is read asynchronously so the tool cannot stall on a full pipe while this
				// loop polls.
				System.Threading.Tasks.Task<string> output = exe.StandardOutput.ReadToEndAsync();
                if (elapsedTime == -1)
                    elapsedTime = 0;
                // While paused the loop neither advances progress nor ends; it keeps polling until
                // the process exits or the status changes.
                while (!exe.HasExited)
                {
                    Thread.Sleep(500);
                    if (status == RepairStatus.Running)
                    {
                        elapsedTime+=500;
                        OnProgress(CalculateProgress(elapsedTime));
                        continue;
                    }
                    else if (status == RepairStatus.Cancel)
                    {
                        try
                        {
                            exe.Kill();
                        }
                        catch { }
                        return RepairResult.Cancel;
                    }
                }
				resultValue = output.Result;
				Trace.WriteLine("Check OutPut: " + resultValue);
				// Success is decided solely by the "error_succeed" marker in the captured output,
				// compared case-insensitively.
				if (resultValue.ToLower().Contains("error_succeed"))
				{
					return RepairResult.Successful;
				}
				if (!exe.WaitForExit(waitime))
				{
					return RepairResult.TimeOut;
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("RunCRExeApp" + args);
				Trace.WriteLine("RunCRExeApp:" + e.Message);
			}
			return RepairResult.UnknownError;
		}

		/// <summary>
		/// Starts the updater without waiting; results arrive through process_OutputDataReceived. A
		/// start failure is only traced, and Repair's loop then ends once it finds no updater
		/// process.
		/// </summary>
		private void RunRepairApp(string appPath, string args, ref string resultValue)
		{
			resultValue = string.Empty;
			try
			{
				System.Diagnostics.ProcessStartInfo startinfo = new ProcessStartInfo(appPath, args);
				startinfo.UseShellExecute = false;
				startinfo.CreateNoWindow = true;
				startinfo.WindowStyle = ProcessWindowStyle.Hidden;
				startinfo.RedirectStandardOutput = true;
				procRepair = System.Diagnostics.Process.Start(startinfo);
                if(elapsedTime == -1)
                    elapsedTime = 0;
				procRepair.OutputDataReceived += new DataReceivedEventHandler(process_OutputDataReceived);
				procRepair.BeginOutputReadLine();
			}
			catch (Exception e)
			{
				Trace.WriteLine("RunRepairApp:" + args);
				Trace.WriteLine("RunRepairApp:" + e.Message);
			}
		}

		void process_OutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			string resultvalue = e.Data;
			if (string.IsNullOrEmpty(resultvalue))
			{
				return;
			}
			Trace.WriteLine("Check OutPut: " + resultvalue);
			// Every non-empty line is kept, so ErrorValue holds the full updater log for the
			// failure report.
			ErrorValue = ErrorValue + resultvalue + "\r\n";
			if (resultvalue.ToLower().Contains("error_succeed"))
			{
				repairSJResult = RepairResult.Successful;
			}
		}

		public void Pause()
		{
			lock (this)
			{
				// Pause takes effect only from Running, and Resume only from Pause; Cancel applies
				// from any state.
				if (status == RepairStatus.Running)
				{
					status = RepairStatus.Pause;
				}
			}
		}

		public void Resume()
		{
			lock (this)
			{
				if (status == RepairStatus.Pause)
				{
					status = RepairStatus.Running;
				}
			}
		}

		public void Cancel()
		{
			lock (this)
			{
				status = RepairStatus.Cancel;
			}
		}
		#endregion
	}
}
