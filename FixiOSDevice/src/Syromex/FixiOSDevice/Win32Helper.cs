/*
 * Looks up shell icons and type names for file names and folder kinds, and caches the results in
 * static dictionaries so that each distinct request reaches the shell once. GetFileAttributes
 * picks the large or small cache. On a miss it calls GetFileIconAndAttribute, which queries the
 * shell, keeps a clone of the icon, frees the shell's handle and stores the result. GetFolderImage
 * follows the same pattern through GetFolderIcon, and FileProperty carries the bitmap and type
 * name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Syromex.FixiOSDevice
{
    public static class FilePropertyHelper
    {
        /// <summary>
        /// There is one cache per icon size, keyed by lowercased name, and entries are never
        /// removed.
        /// </summary>
        static Dictionary<string, FileProperty> largeDic = new Dictionary<string, FileProperty>();
        static Dictionary<string, FileProperty> smallDic = new Dictionary<string, FileProperty>();
        /// <summary>
        /// The key joins size, folder type and overlay flag as text, for example "LargeOpenFalse".
        /// </summary>
        static Dictionary<string, Image> folderDic = new Dictionary<string, Image>();
        public static FileProperty GetFileAttributes(string name, IconSize size,bool linkOverlay)
        {
            FileProperty fileProperty = null;
            // Null or empty names become "Unknown", and lowercasing makes "A.TXT" and "a.txt"
            // share one cache entry.
            name = string.IsNullOrEmpty(name) ? "Unknown" : name;
            name = name.ToLower();
            if (size == IconSize.Large)
            {
                if (!largeDic.ContainsKey(name))
                {
                    // A miss both builds and caches the entry, so only the first call for each
                    // name and size queries the shell.
                    fileProperty = GetFileIconAndAttribute(name, size, linkOverlay);
                }
                else
                {
                    fileProperty = largeDic[name];
                }
            }
            else
            {
                if (!smallDic.ContainsKey(name))
                {
                    fileProperty = GetFileIconAndAttribute(name, size, linkOverlay);
                }
                else
                {
                    fileProperty = smallDic[name];
                }
            }
            return fileProperty;
        }


        private static FileProperty GetFileIconAndAttribute(string name, IconSize size, bool linkOverlay)
        {
            FileProperty fileProperty = null;
            const uint SHGFI_USEFILEATTRIBUTES = 0x000000010; /* 指定该函数不应试图获取文件的相关信息(因为该文件不存在).*/
            const uint SHGFI_ICON = 0x000000100;/* SHFILEINFO.hIcon.文件图标的句柄*/
            const uint SHGFI_LARGEICON = 0x000000000;// Large icon.  32×32像素的图标 
            const uint SHGFI_SMALLICON = 0x000000001; // Small icon 16×16像素的图标
            const uint SHGFI_LINKOVERLAY = 0x000008000; //添加快捷方式覆盖图标 
            const uint SHGFI_TYPENAME = 0x000000400;// SHFILEINFO.szTypeName 返回文件类型名
            const uint BASIC_SHGFI_FLAGS = SHGFI_TYPENAME | SHGFI_ICON | SHGFI_USEFILEATTRIBUTES;
            //get the file info by name
            FileShell32.SHFILEINFO shfi = new FileShell32.SHFILEINFO();
            // SHGFI_LARGEICON is zero, so the |= adds nothing and large is the shell's default,
            // while small adds bit 1.
            uint flags = BASIC_SHGFI_FLAGS;
            if (linkOverlay)
            {
                flags += SHGFI_LINKOVERLAY;
            }
            if (IconSize.Small == size)
            {
                flags += SHGFI_SMALLICON;
            }
            else
            {
                flags |= SHGFI_LARGEICON;
            }
            // 128 is FILE_ATTRIBUTE_NORMAL. With SHGFI_USEFILEATTRIBUTES the shell uses it and the
            // extension instead of reading the file, so the name need not exist on disk.
            FileShell32.SHGetFileInfo(name, 128, ref shfi, (uint)Marshal.SizeOf(shfi), flags);
            // Icon.FromHandle does not own the handle, so the clone is what is kept, and
            // DestroyIcon can then release the shell's handle.
            Icon icon = (Icon)Icon.FromHandle(shfi.hIcon).Clone();
            User32.DestroyIcon(shfi.hIcon);
            fileProperty = new FileProperty(icon.ToBitmap(),shfi.szTypeName);
            if (size == IconSize.Large)
            {
                // Add throws on a duplicate key, but GetFileAttributes calls this only after
                // ContainsKey found no entry.
                largeDic.Add(name, fileProperty);
            }
            else
            {
                smallDic.Add(name, fileProperty);
            }
            return fileProperty;
        }

        public static Image GetFolderImage(IconSize size, FolderType folderType, bool linkOverlay)
        {
            Image image = null;
            string key = size.ToString() + folderType.ToString() + linkOverlay.ToString(); 
            if (folderDic.ContainsKey(key))
            {
                image = folderDic[key];
            }
            else
            {
                // The icon is converted to a bitmap and cached, so later calls with the same key
                // return the same Image instance.
                image = GetFolderIcon(size, folderType, linkOverlay).ToBitmap();
                folderDic.Add(key, image);
            }
            return image;
        }

        private static Icon GetFolderIcon(IconSize size, FolderType folderType, bool linkOverlay)
        {
            const uint SHGFI_USEFILEATTRIBUTES = 0x000000010; /* 指定该函数不应试图获取文件的相关信息(因为该文件不存在).*/
            const uint SHGFI_ICON = 0x000000100;/* SHFILEINFO.hIcon.文件图标的句柄*/
            const uint SHGFI_LARGEICON = 0x000000000;// Large icon.  32×32像素的图标 
            const uint SHGFI_LINKOVERLAY = 0x000008000; //添加快捷方式覆盖图标 

            uint flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES;
            // Adding 2 sets SHGFI_OPENICON for the open-folder icon, and the small size adds 1 for
            // SHGFI_SMALLICON.
            if (FolderType.Open == folderType)
            {
                flags += 2;
            }
            if (IconSize.Small == size)
            {
                flags++; //get small icon
            }
            else
            {
                flags |= SHGFI_LARGEICON; //get big icon
            }
            if (linkOverlay)
            {
                flags += SHGFI_LINKOVERLAY;
            }//incloude the quick-access flag icon.
            FileShell32.SHFILEINFO shfi = new FileShell32.SHFILEINFO();
            // 0x10 is FILE_ATTRIBUTE_DIRECTORY, so with SHGFI_USEFILEATTRIBUTES the shell returns
            // the generic folder icon whatever the name string holds.
            FileShell32.SHGetFileInfo("AnyNonEmptyStringWillDo", 0x10, ref shfi, (uint)Marshal.SizeOf(shfi), flags);
            Icon icon = (Icon)Icon.FromHandle(shfi.hIcon).Clone();
            User32.DestroyIcon(shfi.hIcon);
            return icon;
        }
    }

    public class User32
    {
        [DllImport("User32.dll")]
        public static extern int DestroyIcon(IntPtr hIcon);
    }

    /// <summary>
    /// Holds an icon bitmap and the shell's type name for a file, both fixed at construction.
    /// </summary>
    public class FileProperty
    {
        Image icon = null;  
        string fileType = "";

        public FileProperty(System.Drawing.Image fileIcon, string fileType)
        {
            this.icon = fileIcon;
            this.fileType = fileType;
        }

        public Image FileIcon
        {
            get { return this.icon; }
        }

        public string FileType
        {
            get { return this.fileType; }
        }
    }
}
