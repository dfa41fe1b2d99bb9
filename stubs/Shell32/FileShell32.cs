/*
 * Stand-in for the Windows shell call SHGetFileInfo (shell32.dll), which has no counterpart on this
 * machine: it answers with a plain icon (a folder or a file shape, 16 or 32 pixels) and the type
 * name "File folder" or "<EXT> File". The icon handle is the caller's to free (User32.DestroyIcon).
 * Compiled into the main program beside Win32Helper, which calls it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace Syromex.FixiOSDevice
{
    public static class FileShell32
    {
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        public static IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags)
        {
            bool folder = (dwFileAttributes & FILE_ATTRIBUTE_DIRECTORY) != 0;
            int size = (uFlags & SHGFI_SMALLICON) != 0 ? 16 : 32;
            using (Bitmap bitmap = new Bitmap(size, size))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    if (folder)
                    {
                        g.FillRectangle(Brushes.Goldenrod, 1, size / 4, size - 2, size * 5 / 8);
                    }
                    else
                    {
                        g.FillRectangle(Brushes.White, size / 6, 1, size * 2 / 3, size - 2);
                        g.DrawRectangle(Pens.Gray, size / 6, 1, size * 2 / 3, size - 2);
                    }
                }
                psfi.hIcon = bitmap.GetHicon();
            }
            string ext = Path.GetExtension(pszPath ?? "").TrimStart('.').ToUpper();
            psfi.szTypeName = folder ? "File folder" : (ext.Length > 0 ? ext + " File" : "File");
            psfi.szDisplayName = Path.GetFileName(pszPath);
            return new IntPtr(1);
        }
    }
}
