// 替身：恢复工具 CreateIPSW.exe。RepairIOSDevice 以 -s "<固件包>" -d "<目标文件夹>" 启动它，
// 等它退出后读标准输出：含 error_succeed 即成功。这里把固件包（zip/.ipsw）解到目标文件夹。
using System;
using System.IO;
using System.IO.Compression;

namespace RestoreTools
{
    class CreateIPSW
    {
        static int Main(string[] args)
        {
            string source = Arg(args, "-s");
            string dest = Arg(args, "-d");
            if (source == null || dest == null || !File.Exists(source))
            {
                Console.WriteLine("error_nofile: " + source);
                return 1;
            }
            try
            {
                string root = Path.GetFullPath(dest).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                using (ZipArchive zip = ZipFile.OpenRead(source))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string path = Path.GetFullPath(Path.Combine(root, entry.FullName.Replace('\\', '/')));
                        if (!path.StartsWith(root, StringComparison.Ordinal))
                            continue;
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        if (entry.Name.Length > 0)
                            entry.ExtractToFile(path, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("error_unzip: " + ex.Message);
                return 1;
            }
            Console.WriteLine("error_succeed");
            return 0;
        }

        // 参数值；Windows 的反斜杠路径换成本机的分隔符
        internal static string Arg(string[] args, string name)
        {
            int i = Array.IndexOf(args, name);
            if (i < 0 || i + 1 >= args.Length)
                return null;
            return args[i + 1].Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
