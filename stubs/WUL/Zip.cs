// 替身：外部界面库 WUL.Zip 的 zip 读取，交给 NuGet 的 SharpZipLib 完成。
using System.IO;

namespace WUL.Zip
{
    public class ZipEntry
    {
        internal ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry entry)
        {
            Name = entry.Name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// 逐个条目读 zip 流：GetNextEntry 之后 Read 读出该条目解压后的内容
    /// </summary>
    public class ZipInputStream : ICSharpCode.SharpZipLib.Zip.ZipInputStream
    {
        public ZipInputStream(Stream baseStream) : base(baseStream)
        {
        }

        public new ZipEntry GetNextEntry()
        {
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = base.GetNextEntry();
            return entry == null ? null : new ZipEntry(entry);
        }
    }
}
