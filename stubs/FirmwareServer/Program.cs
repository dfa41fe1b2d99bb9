// 替身：固件下载服务器。conf.xml 里的固件地址由环境变量 FIXIOS_FIRMWARE_URL 指到这里（见 Configs）。
//   FirmwareServer.exe <文件夹> [端口]     在 http://127.0.0.1:<端口>/（默认 8090）提供文件夹里的文件（GET、HEAD）；
//                                         也当 http_proxy：链接服务的 go.php?...&m=c8（目录更新）给出文件夹里的 conf.xml
//   FirmwareServer.exe --make <文件夹> <ProductType> <ProductVersion>
//                                         做一个小固件包 <ProductType>_<ProductVersion>_Restore.ipsw：
//                                         zip（存储不压缩、固定时间，内容相同则 SHA-1 相同），含 Restore.plist 和一个填充文件；
//                                         打印文件名、大小和 SHA-1（conf.xml 的 MD5Value）
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;

namespace FirmwareServer
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 4 && args[0] == "--make")
            {
                string file = MakePackage(args[1], args[2], args[3]);
                using (SHA1 sha = SHA1.Create())
                using (FileStream fs = File.OpenRead(file))
                {
                    string hash = BitConverter.ToString(sha.ComputeHash(fs)).Replace("-", "");
                    Console.WriteLine("{0} {1} {2}", Path.GetFileName(file), fs.Length, hash);
                }
                return 0;
            }
            if (args.Length < 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: FirmwareServer.exe <folder> [port] | --make <folder> <ProductType> <ProductVersion>");
                return 2;
            }
            string root = Path.GetFullPath(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8090;
            // HttpListener 只认 Host 为 127.0.0.1 的请求；代理请求的目标是别的主机，所以直接读 HTTP
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("serving {0} on http://127.0.0.1:{1}/", root, port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(delegate { Serve(root, client); });
            }
        }

        static void Serve(string root, TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    // GET /<文件> HTTP/1.1，经代理时 GET http://<主机>/<路径> HTTP/1.1；其后的头不用
                    string[] request = reader.ReadLine().Split(' ');
                    // The headers are read and dropped, so a Range request still gets status 200
                    // and the whole file, where an HTTP server that honours Range answers 206 with
                    // the part asked for.
                    while (reader.ReadLine().Length > 0) { }
                    Uri url = new Uri(new Uri("http://127.0.0.1/"), request[1]);
                    string name = Uri.UnescapeDataString(url.AbsolutePath).TrimStart('/');
                    // Only the directory-update query of go.php is answered, with conf.xml; any
                    // other go.php request looks for a file of that name and gets 404 when there
                    // is none.
                    if (name == "go.php" && ("&" + url.Query.TrimStart('?') + "&").Contains("&m=c8&"))
                        name = "conf.xml";
                    string path = Path.GetFullPath(Path.Combine(root, name));
                    Console.WriteLine("{0} {1} -> /{2}", request[0], request[1], name);
                    bool found = path.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(path);
                    using (FileStream fs = found ? File.OpenRead(path) : null)
                    {
                        // Each connection carries one response, announced by Connection: close,
                        // whereas HTTP/1.1 otherwise keeps a connection open for further requests.
                        byte[] head = Encoding.ASCII.GetBytes(string.Format("HTTP/1.1 {0}\r\nContent-Type: application/octet-stream\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
                            found ? "200 OK" : "404 Not Found", found ? fs.Length : 0));
                        stream.Write(head, 0, head.Length);
                        if (found && request[0] != "HEAD")
                            fs.CopyTo(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
            }
        }

        static string MakePackage(string folder, string productType, string version)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, string.Format("{0}_{1}_Restore.ipsw", productType, version));
            string plist = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\">\n<dict>\n" +
                "\t<key>ProductType</key>\n\t<string>" + productType + "</string>\n" +
                "\t<key>ProductVersion</key>\n\t<string>" + version + "</string>\n" +
                "\t<key>SupportedProductTypes</key>\n\t<array>\n\t\t<string>" + productType + "</string>\n\t</array>\n" +
                "</dict>\n</plist>\n";
            byte[] filler = new byte[4 * 1024 * 1024];
            for (int i = 0; i < filler.Length; i++)
                filler[i] = (byte)(i * 7 + i / 4096);
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(file)))
            {
                Add(zip, "Restore.plist", Encoding.UTF8.GetBytes(plist));
                Add(zip, "Firmware/system.img", filler);
            }
            return file;
        }

        static void Add(ZipOutputStream zip, string name, byte[] data)
        {
            ZipEntry entry = new ZipEntry(name);
            entry.CompressionMethod = CompressionMethod.Stored;
            entry.DateTime = new DateTime(2019, 1, 1);
            entry.Size = data.Length;
            zip.PutNextEntry(entry);
            zip.Write(data, 0, data.Length);
            zip.CloseEntry();
        }
    }
}
