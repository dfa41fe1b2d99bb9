/*
 * Downloads a URL to a local file over HTTP in 10 KB chunks. The loop polls the Pause, Resume and
 * Stop flags, and a byte counter is read and reset by Speed. DownloadFile locks the instance, so
 * calls on one object run one at a time. Its callbacks run on the calling thread. A static helper
 * fetches the configuration XML on the thread pool, checks that it parses, and copies it beside
 * the executable.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.IO;
using System.Xml;

namespace Syromex.FixiOSDevice
{
    public class HttpDownload
    {
        const int BUFFER_SIZE = 10240;

        public DownloadProgress DownloadProgress;
        public MethodInvoker DownloadComplete;
        public MethodInvoker DownloadFail;

        Stream fileStream = null;
        bool pauseDownload = false;

        bool stopDownload = false;

        public bool Downloading
        {
            get { return downloading; }
        }
        bool downloading;
        /// <summary>
        /// Bytes read since the last Speed call; updated through Interlocked because Speed may run
        /// on another thread.
        /// </summary>
        long readLengthSec = 0;

        public HttpDownload() { }

        public string Speed()
        {
            // Swaps the counter to zero and formats what it held, so one call per second gives
            // bytes per second, e.g. 512000 shows as "500.00 KB".
            return Global.GetFileSizeStr(Interlocked.Exchange(ref readLengthSec, 0));
        }

        public void Pause()
        {
            // Only sets a flag; the loop stops reading chunks until Resume clears it.
            pauseDownload = true;
        }

        public void Resume()
        {
            pauseDownload = false;
        }

        public void Stop()
        {
            // Takes effect at the next chunk: the request is aborted and neither DownloadComplete
            // nor DownloadFail is raised. The finally block still closes the partial file, which
            // stays on disk.
            stopDownload = true;
        }

        void ReleaseFile()
        {
            if (fileStream != null)
            {
                fileStream.Close();
                fileStream.Dispose();
                fileStream = null;
            }
        }

        /// <summary>
        /// Any error returns 0, which DoDownload treats as failure. A response without a length
        /// gives -1; that passes the zero check and turns off the size cap in the read loop.
        /// </summary>
        public static long GetDownloadLength(string url)
        {
            try
            {
                WebRequest wrq = WebRequest.Create(url);
                WebResponse wrp = wrq.GetResponse();
                wrp.Close();
                return wrp.ContentLength;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("HttpDownload - Get remote ramdisk file size fail! err=" + ex.Message);
                return 0;
            }
        }

        //下载
        public void DownloadFile(string url, string fileName)
        {
            lock (this)
            {
                DoDownload(url, fileName);
            }
        }
        
        void DoDownload(string url, string fileName)
        {
            long length = GetDownloadLength(url);
            // A zero length ends the call with DownloadFail before the target file is touched.
            if (length == 0)
            {
                if (DownloadFail != null)
                    DownloadFail();
                return;
            }
            readLengthSec = 0;

            long readLength = 0;
            long fileLength = 0;

            Stream httpStream = null;

            try
            {
                downloading = true;
               
                // A failed delete is ignored, because FileMode.Create truncates an existing file
                // anyway.
                if (File.Exists(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch { }
                }
                fileStream = new FileStream(fileName, FileMode.Create);
                fileLength = 0;

                pauseDownload = false;
                stopDownload = false;

                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                myRequest.Timeout = 30000;//设置链接超时
                myRequest.ReadWriteTimeout = 30000;//设置读写超时
                if (fileLength > 0)
                {
                    myRequest.AddRange((int)fileLength);
                }

                httpStream = myRequest.GetResponse().GetResponseStream();
                byte[] buff = new byte[BUFFER_SIZE];
                // Reads one chunk ahead: each pass writes the chunk in hand and then reads the
                // next, so the loop ends when a read returns 0 at end of stream.
                int len = httpStream.Read(buff, 0, BUFFER_SIZE);
                while (len > 0)
                {
                    if (stopDownload)
                    {
                        myRequest.Abort();
                        return;
                    }
                    if (!pauseDownload)
                    {
                        Interlocked.Add(ref readLengthSec, len);
                        readLength += len;
                        fileStream.Write(buff, 0, len);

                        len = httpStream.Read(buff, 0, BUFFER_SIZE);

                        // Reports bytes written so far against the expected total, on the
                        // downloading thread.
                        if (DownloadProgress != null)
                            DownloadProgress(readLength, length);

                        // Stops once more bytes have arrived than the reported length; a length of
                        // -1 never triggers this.
                        if (length > 0 && readLength > length)
                        {
                            break;
                        }
                    }
                }
                // The file is closed before DownloadComplete runs, so handlers can open or move
                // it.
                ReleaseFile();
                if (DownloadComplete != null)
                    DownloadComplete();
            }
            catch (Exception ex)
            {
                // Any error, including the 30-second connect and read timeouts, raises
                // DownloadFail, and the partial file is left in place.
                Trace.WriteLine(string.Format("HttpWebRequest downad {0} fail, err = {1}", fileName, ex.Message));
                if (DownloadFail != null)
                    DownloadFail();
            }
            finally
            {
                downloading = false;
                ReleaseFile();
                if (httpStream != null)
                {
                    httpStream.Close();
                    httpStream.Dispose();
                }
            }
        }

        /// <summary>
        /// 下载conf.xml 配置文件
        /// </summary>
        public static void DownloadConfXml()
        {
            // Does nothing when no URL is configured; otherwise the work goes to the thread pool
            // and the call returns at once.
            string url = CustomizeUrl.GetRamdiskUrl();
            if (!string.IsNullOrEmpty(url)) 
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(DoDownloadConfXml), url);
            }
        }

        private static void DoDownloadConfXml(object obj) 
        {
            try
            {
                string url = (string)obj;    
                // Downloads into the temp folder first, so a failed download or unparsable XML
                // never replaces the local copy.
                string filePath = Path.GetTempPath() + Global.CONF_FILE_NAME;
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                HttpDownload hd = new HttpDownload();
                // DownloadFile is synchronous, so the existence check below sees the finished
                // result.
                hd.DownloadFile(url, filePath);

                if (File.Exists(filePath))
                {
                    // load and validate conf.xml
                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, loading pulls in no external DTDs or entities. A parse
                    // error throws into the outer catch and skips the copy.
                    xDoc.XmlResolver = null;
                    xDoc.Load(filePath);
                    
                    // overwrite local conf file
                    string localFile = Path.Combine(Global.AppPath, Global.CONF_FILE_NAME);
                    File.Copy(filePath, localFile, true);
                }
            }
            catch { }
        }
    }
}
