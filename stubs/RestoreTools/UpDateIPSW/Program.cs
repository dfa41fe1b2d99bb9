// 替身：恢复工具 UpDateIPSW.exe。RepairIOSDevice 以 -t <n> -p <解开的固件文件夹> 启动它，异步读标准输出：
// 含 error_succeed 即成功；进程（名为 updateipsw）没了还没成功即失败。
// 固件：文件夹里的 Restore.plist（XML plist，ProductVersion、ProductType / SupportedProductTypes）。
// 设备：环境变量 SIM_DEVICE 指向的模拟设备描述文件（Key=Value）。固件合适时把设备的 ProductVersion 改成
// 固件的版本、Mode 改成 normal，打印 error_succeed；没有固件、固件坏了或不适合这台设备时打印 error_... 并退出。
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;

namespace RestoreTools
{
    class UpDateIPSW
    {
        static int Main(string[] args)
        {
            // -p 后面的路径没有加引号，含空格时被拆成几个参数
            int p = Array.IndexOf(args, "-p");
            string folder = p < 0 ? "" : string.Join(" ", args, p + 1, args.Length - p - 1).Replace('\\', Path.DirectorySeparatorChar);
            string deviceFile = Environment.GetEnvironmentVariable("SIM_DEVICE");
            Thread.Sleep(1000);
            string error = Restore(folder, deviceFile);
            if (error != null)
            {
                Console.WriteLine(error);
                Thread.Sleep(1000);
                return 1;
            }
            Console.WriteLine("error_succeed");
            // 留一会儿，让调用方先读到这一行再发现进程结束
            Thread.Sleep(3000);
            return 0;
        }

        static string Restore(string folder, string deviceFile)
        {
            if (string.IsNullOrEmpty(deviceFile) || !File.Exists(deviceFile))
                return "error_nodevice";
            string plist = Path.Combine(folder, "Restore.plist");
            if (!File.Exists(plist))
                return "error_firmware_missing: " + plist;
            Dictionary<string, List<string>> info;
            try
            {
                info = ReadPlist(plist);
            }
            catch (Exception ex)
            {
                return "error_firmware_invalid: " + ex.Message;
            }
            if (!info.ContainsKey("ProductVersion"))
                return "error_firmware_invalid: no ProductVersion";
            string version = info["ProductVersion"][0];

            string[] lines = File.ReadAllLines(deviceFile);
            string productType = Value(lines, "ProductType");
            List<string> types = info.ContainsKey("SupportedProductTypes") ? info["SupportedProductTypes"]
                : info.ContainsKey("ProductType") ? info["ProductType"] : new List<string>();
            if (!types.Exists(t => string.Equals(t, productType, StringComparison.OrdinalIgnoreCase)))
                return "error_firmware_mismatch: " + productType + " not in " + string.Join(",", types.ToArray());

            Console.WriteLine("restoring " + productType + " to " + version);
            Thread.Sleep(1000);
            lines = SetValue(lines, "ProductVersion", version);
            lines = SetValue(lines, "Mode", "normal");
            File.WriteAllLines(deviceFile, lines);
            return null;
        }

        // 顶层 dict 的字符串值；数组取其中的字符串
        static Dictionary<string, List<string>> ReadPlist(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileName);
            XmlNode dict = doc.SelectSingleNode("/plist/dict");
            if (dict == null)
                throw new InvalidDataException("no plist dict");
            Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
            string key = null;
            foreach (XmlNode node in dict.ChildNodes)
            {
                if (node.Name == "key")
                {
                    key = node.InnerText;
                    continue;
                }
                if (key == null || node.NodeType != XmlNodeType.Element)
                    continue;
                List<string> values = new List<string>();
                if (node.Name == "string")
                    values.Add(node.InnerText);
                else if (node.Name == "array")
                    foreach (XmlNode item in node.SelectNodes("string"))
                        values.Add(item.InnerText);
                if (values.Count > 0)
                    result[key] = values;
                key = null;
            }
            return result;
        }

        static string Value(string[] lines, string key)
        {
            foreach (string line in lines)
            {
                int eq = line.IndexOf('=');
                if (!line.TrimStart().StartsWith("#") && eq > 0 && line.Substring(0, eq).Trim() == key)
                    return line.Substring(eq + 1).Trim();
            }
            return "";
        }

        static string[] SetValue(string[] lines, string key, string value)
        {
            List<string> result = new List<string>(lines);
            int i = result.FindIndex(l => !l.TrimStart().StartsWith("#") && l.IndexOf('=') > 0 && l.Substring(0, l.IndexOf('=')).Trim() == key);
            if (i < 0)
                result.Add(key + "=" + value);
            else
                result[i] = key + "=" + value;
            return result.ToArray();
        }
    }
}
