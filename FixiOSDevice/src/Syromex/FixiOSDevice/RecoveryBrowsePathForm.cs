/*
 * Shows a skinned folder-picker dialog whose tree lists the Desktop, My Documents, a My Computer
 * node holding the fixed and ready removable drives, and then each non-system Desktop subfolder as
 * its own top-level node. Child folders are listed from disk only when a node expands, and the
 * tree is rebuilt whenever the window gets the message the existing comment ties to USB plugging.
 * Picking a folder that holds an .ipsw or .zip file enables Start and stores that folder in
 * FirmwarePath. SetRecoveryModel switches the dialog to this firmware mode and walks the tree
 * towards LastBackupPath; otherwise Recover returns the last selected or expanded folder through
 * RecoveryPath. A one-shot timer refreshes the drive node after loading and, in repaired mode,
 * checks LastBackupPath itself for firmware.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using WUL.Core;

namespace Syromex.FixiOSDevice
{
    public class RecoveryBrowsePathForm : GHostForm
    {
        /// <summary>
        /// Keys for ML.GetText lookups, not display text; the ones passed with a second argument
        /// fall back to that English text.
        /// </summary>
        private const string infoNoDiskSpace = "INF_NoDiskSpace";
        private const string infoDiskWriteProtection = "INF_DiskWriteProtection";
        private const string infoSelectFolder = "INF_SelectFolder";
        private const string infoMyComputer = "INF_MyComputer";
        private const string infoDesktop = "INF_Desktop";
        private const string infoMyDocument = "INF_MyDocument";
        private const string infoNewFolder = "INF_NewFolder";
        private const string infoThePathTooLong = "INF_ThePathTooLong";
        private const string infoLocalDisk = "INF_LocalDisk";
        private const string infoRemovable = "INF_Removable";
        private const string theFolderNameInvalid = "INF_FolderNameInvalid";

        /// <summary>
        /// Owns the image list and the timer, so disposing it in Dispose releases both.
        /// </summary>
        private Container components = null;
        private GLabel lblCaution;
        private GButton btnRecover;
        private GButton btnNewFolder;
        private ImageList treeImageList;
        private WUL.Forms.WSSkinImageList wsTreeImageList;
        private GToolTip tipTS;
        private GButton btnStartScan;
        private GButton btnCancel;
        public GTreeView tvFolders;
        private Timer timer1;

        /// <summary>
        /// Points to the most recently constructed instance, set in the constructor.
        /// </summary>
        public static RecoveryBrowsePathForm BrowsePathForm = null;

        /// <summary>
        /// Folder node that New Folder acts on and that SetRecoveryModel selects; updated by
        /// expand, selection, path matching and folder creation.
        /// </summary>
        private GTreeNode currNode;
        /// <summary>
        /// True while BuildFolderTreeRoot fills the tree, so the selection handler ignores the
        /// selections made during the build.
        /// </summary>
        private bool loadData;
        /// <summary>
        /// Stay zero until the first handled selection change records the tree top, button top and
        /// form height; ResizeControl moves btnRecover only once lvFolderDefaultTop is non-zero.
        /// </summary>
        private int lvFolderDefaultTop;
        private int buttonDefaultTop;
        private int formHeight;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout at 96 DPI with DPI auto-scaling; the constructor and SetRecoveryModel
        /// later move and hide some of these buttons, and the Load handler clears the caption set
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.lblCaution = new global::WUL.Ctrls.GLabel();
            this.tvFolders = new global::WUL.Ctrls.GTreeView();
            this.treeImageList = new System.Windows.Forms.ImageList(this.components);
            this.btnRecover = new global::WUL.Ctrls.GButton();
            this.btnNewFolder = new global::WUL.Ctrls.GButton();
            this.wsTreeImageList = new global::WUL.Forms.WSSkinImageList();
            this.tipTS = new global::WUL.Ctrls.GToolTip();
            this.btnStartScan = new global::WUL.Ctrls.GButton();
            this.btnCancel = new global::WUL.Ctrls.GButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblCaution
            // 
            this.lblCaution.AutoEllipsis = true;
            this.lblCaution.Font = new System.Drawing.Font("Open Sans", 9.5F);
            this.lblCaution.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblCaution.Location = new System.Drawing.Point(19, 40);
            this.lblCaution.Name = "lblCaution";
            this.lblCaution.Size = new System.Drawing.Size(355, 40);
            this.lblCaution.Text = "Select the iTunes backup file from other folder to recover your data.";
            this.lblCaution.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tvFolders
            // 
            this.tvFolders.BackgroundSkin = "NormalEdit";
            this.tvFolders.Font = new System.Drawing.Font("Open Sans", 9F);
            this.tvFolders.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.tvFolders.HideSelection = false;
            this.tvFolders.ImageList = this.treeImageList;
            this.tvFolders.Indent = 18;
            this.tvFolders.ItemHeight = 21;
            this.tvFolders.Location = new System.Drawing.Point(23, 84);
            this.tvFolders.Name = "tvFolders";
            this.tvFolders.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.tvFolders.ScrollBarSize = new System.Drawing.Size(6, 6);
            this.tvFolders.ShowLines = false;
            this.tvFolders.Size = new System.Drawing.Size(352, 274);
            this.tvFolders.TabIndex = 4;
            this.tvFolders.TabStop = true;
            this.tvFolders.SelectedNodeChanged += new System.EventHandler(this.tvFolders_SelectedNodeChanged);
            this.tvFolders.BeforeCollapse += new WUL.Ctrls.GTreeViewCancelEventHandler(this.tvFolders_BeforeCollapse);
            this.tvFolders.BeforeExpand += new WUL.Ctrls.GTreeViewCancelEventHandler(this.tvFolders_BeforeExpand);
            this.tvFolders.DoubleClick += new System.EventHandler(this.tvFolders_DoubleClick);
            // 
            // treeImageList
            // 
            this.treeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.treeImageList.ImageSize = new System.Drawing.Size(29, 18);
            this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnRecover
            // 
            this.btnRecover.BackgroundSkin = "BlueButton";
            this.btnRecover.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnRecover.Location = new System.Drawing.Point(247, 377);
            this.btnRecover.Name = "btnRecover";
            this.btnRecover.Size = new System.Drawing.Size(128, 32);
            this.btnRecover.TabIndex = 3;
            this.btnRecover.Text = "Recover";
            this.btnRecover.Click += new System.EventHandler(this.btnRecover_Click);
            // 
            // btnNewFolder
            // 
            this.btnNewFolder.BackgroundSkin = "WhiteButton";
            this.btnNewFolder.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnNewFolder.Location = new System.Drawing.Point(109, 377);
            this.btnNewFolder.Name = "btnNewFolder";
            this.btnNewFolder.Size = new System.Drawing.Size(128, 32);
            this.btnNewFolder.TabIndex = 2;
            this.btnNewFolder.Text = "New Folder";
            this.btnNewFolder.Click += new System.EventHandler(this.btnNewFolder_Click);
            // 
            // wsTreeImageList
            // 
            this.wsTreeImageList.ImageList = this.treeImageList;
            this.wsTreeImageList.SkinName = "FolderImageList";
            // 
            // tipTS
            // 
            this.tipTS.BackColor = System.Drawing.SystemColors.Info;
            this.tipTS.ForeColor = System.Drawing.SystemColors.InfoText;
            // 
            // btnStartScan
            // 
            this.btnStartScan.BackgroundSkin = "BlueButton";
            this.btnStartScan.DialogResult = DialogResult.OK;
            this.btnStartScan.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnStartScan.Location = new System.Drawing.Point(160, 328);
            this.btnStartScan.Name = "btnStartScan";
            this.btnStartScan.Size = new System.Drawing.Size(114, 32);
            this.btnStartScan.Text = "Start Scan";
            this.btnStartScan.Click += new System.EventHandler(this.btnStartScan_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundSkin = "WhiteButton";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnCancel.Location = new System.Drawing.Point(284, 328);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(101, 32);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            // 
            // timer1
            // 
            this.timer1.Interval = 30;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // RecoveryBrowsePathForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(397, 424);
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.lblCaution);
            this.GControls.Add(this.tvFolders);
            this.GControls.Add(this.btnRecover);
            this.GControls.Add(this.btnNewFolder);
            this.GControls.Add(this.btnStartScan);
            this.GControls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RecoveryBrowsePathForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SkinName = "SkinForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Syromex Dr.Fone for iOS";
            this.LanguageChanged += new System.EventHandler(RecoveryBrowsePathForm_LanguageChanged);
            this.Load += new System.EventHandler(this.RecoveryBrowsePathForm_Load);
            this.PreviewKeyDown += new PreviewKeyDownEventHandler(this.RecoveryBrowsePathForm_PreviewKeyDown);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Instance field initializers run before the constructor body, so these paths are already
        /// set when BuildFolderTreeRoot compares nodes against them.
        /// </summary>
        private readonly string DESKTOPPATH = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        private readonly string MYDOCUMENTPATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// Path of the folder last selected or expanded; empty until then, and returned unchanged
        /// by RecoveryPath.
        /// </summary>
        private string recoverPath = string.Empty;

        /// <summary>
        /// 初始化
        /// </summary>
        public RecoveryBrowsePathForm()
        {
            // The image added here lands at index 0 of treeImageList because the constructor adds
            // it first; the numeric image indexes used below are positions in this list.
            InitializeComponent();
            treeImageList.Images.Add(FilePropertyHelper.GetFolderImage(IconSize.Small, FolderType.Closed, false));    
            BrowsePathForm = this;
            // Root order after the build is Desktop at 0, My Documents at 1, My Computer at 2 and
            // Desktop subfolders from 3, which is why the code indexes Nodes[0], Nodes[1] and
            // Nodes[2] directly.
            BuildFolderTreeRoot();
            currNode = tvFolders.Nodes[1];
            // Widens Start and places it 10 pixels left of Cancel; at the designed positions that
            // gives 284 - 10 - 200 = 74, and New Folder ends at 247 - 10 - 128 = 109.
            btnStartScan.Width = 200;
            btnStartScan.Left = btnCancel.Left - 10 - btnStartScan.Width;
            btnNewFolder.Left = btnRecover.Left - 10 - btnNewFolder.Width;
            btnStartScan.Text = ML.GetText("INF_Start_Fix");
        }

        /// <summary>
        /// 获取恢复文件目录
        /// </summary>
        public string RecoveryPath
        {
            get{
                return recoverPath;
            }
        }

        // 原始恢复路径
        public string LastBackupPath { get; set; }
        // 选择到的固件路径
        public string FirmwarePath { get; set; }

        /// <summary>
        /// Must run after LastBackupPath is set, because LoadRecoveryPath reads it here; any
        /// exception leaves the dialog in whatever state it reached.
        /// </summary>
        public void SetRecoveryModel(bool repairedMode = false)
        {
            try{
                btnStartScan.Visible = true;
                btnStartScan.Enabled = false;

                btnCancel.Visible = true;

                btnNewFolder.Visible = false;
                btnRecover.Visible = false;

                btnStartScan.Top = btnNewFolder.Top;
                btnCancel.Top = btnStartScan.Top;

                // Desktop is the default target; LoadRecoveryPath may replace it with a node
                // nearer LastBackupPath.
                currNode = tvFolders.Nodes[0];
                LoadRecoveryPath();
                tvFolders.SelectedNode = currNode;

                // Set after the tree walk; the timer tick arrives through the UI message loop, so
                // a call made on the UI thread before the dialog runs has set this flag by the
                // time the tick checks it.
                this.repairedMode = repairedMode;
            }
            catch{
            }
        }

        /// <summary>
        /// Returns the localization key itself, not translated text.
        /// </summary>
        private string InfoSelectFolder
        {
            get
            {
                return infoSelectFolder;
            }
        }

        /// <summary>
        /// 添加文件夹树节点
        /// </summary>
        /// <param name="parentNode">父节点</param>
        /// <param name="path">添加节点的路径</param>
        /// <param name="imageIndex">图标索引</param>
        /// <param name="driveInfo">磁盘信息</param>
        /// <returns>返回添加后的节点</returns>
        private GTreeNode AddPathNode(GTreeNode parentNode, string path, int imageIndex, System.IO.DriveInfo driveInfo=null)
        {
            GTreeNode newNode;

            // An empty path builds the My Computer node, which has no Tag and no expand mark. A
            // drive root such as "C:\" is shown as "C:[Local disk](NTFS,size)", with the volume
            // label replacing the type when one exists. Desktop and My Documents get localized
            // names; any other path shows its last segment. If reading drive details throws, null
            // is returned before the node is attached, so that drive is left out.
            if (!string.IsNullOrEmpty(path))
            {
                if (System.IO.Path.GetPathRoot(path) == path)
                {
                    newNode = new GTreeNode(path);
                    if (driveInfo != null)
                    {
                        try{
                            string driveType = GetDriveType(driveInfo.DriveType);
                            driveType = driveInfo.VolumeLabel == "" ? driveType : driveInfo.VolumeLabel;
                            string trimPath = path.Replace("\\", "");
                            newNode.Text = string.Format("{0}[{1}]({2},{3})", trimPath, driveType, driveInfo.DriveFormat, Global.GetFileSizeStr(driveInfo.TotalSize));
                        }
                        catch{
                            System.Diagnostics.Trace.Write("Read Drive Error!");
                            return null;
                        }
                    }
                }
                else if (path == DESKTOPPATH || path == MYDOCUMENTPATH)
                {
                    newNode = new GTreeNode();
                    newNode.Text = path == DESKTOPPATH ? ML.GetText(infoDesktop) : ML.GetText(infoMyDocument);
                }
                else
                {
                    newNode = new GTreeNode(System.IO.Path.GetFileName(path));
                }
                newNode.Tag = path;
            }
            else
            {
                newNode = new GTreeNode(ML.GetText(infoMyComputer, "My Computer"));
            }
            // HasChildren only decides whether an expand mark is drawn; the child nodes themselves
            // are created later in tvFolders_BeforeExpand.
            newNode.HasChildren = HasSubDirFromPath(path);
            newNode.ImageIndex = imageIndex;
            if (parentNode != null)
            {
                parentNode.Nodes.Add(newNode);
            }
            else
            {
                this.tvFolders.Nodes.Add(newNode);
            }
            return newNode;
        }
        
        /// <summary>
        /// 构造树节点列表
        /// </summary>
        private void BuildFolderTreeRoot()
        {
            // Also called from WndProc after the tree is cleared, so it must rebuild every root
            // node in the fixed order the rest of the form indexes.
            loadData = true;
            try
            {
                // 构造桌面图标节点
                AddPathNode(null, DESKTOPPATH, 4);
                System.Diagnostics.Trace.WriteLine("***************** RecoverPath_Desktop: " + DESKTOPPATH);

                // 构造我的文档图标节点
                GTreeNode myNode = AddPathNode(null, MYDOCUMENTPATH, 5);
                System.Diagnostics.Trace.WriteLine("***************** RecoverPath_MyDocuments: " + MYDOCUMENTPATH);

                // 构造要显示磁盘目录节点
                GTreeNode diskNode = AddPathNode(null, string.Empty, 6);
                DriveInfo[] diskInfoSet = DriveInfo.GetDrives();
                int treeIndex;
                foreach (DriveInfo item in diskInfoSet)
                {
                    // Removable drives are listed only when IsReady is true; a drive whose icon
                    // lookup fails is skipped as well.
                    if (item.DriveType == DriveType.Fixed || (item.DriveType == DriveType.Removable && item.IsReady))
                    {
                        if (GetFolderIcon(item.Name))
                        {
                            treeIndex = GetImageIndex(item);
                            AddPathNode(diskNode, item.Name, treeIndex, item);
                        }
                    }
                }

                diskNode.Expand();
                // Selecting My Documents here does not run the selection handler's firmware check,
                // because loadData is still true.
                myNode.IsSelected = true;
                btnNewFolder.Enabled = true;
                btnRecover.Enabled = true;
                this.tvFolders.Focus();

                // Desktop subfolders become top-level nodes because HasSubDirFromPath returns
                // false for the Desktop, so the Desktop node itself is never expanded into them.
                string[] strSet = System.IO.Directory.GetDirectories(DESKTOPPATH);
                foreach (string str in strSet)
                {
                    try{
                        if (IsSystemHidden(new System.IO.DirectoryInfo(str))) 
                        {
                            continue;
                        }
                        AddPathNode(null, str, 7);
                    }
                    catch (SystemException){
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("BuildFolderTreeRoot:" + e.Message);
            }

            // Starts the one-shot refresh in timer1_Tick.
            timer1.Enabled = true;
            //标识数据加载，防止在加载过程中进行下拉列表SelectedIndexChanged操作数据显示异常 
            loadData = false;
        }

        /// <summary>
        /// 加载恢复路径
        /// </summary>
        private void LoadRecoveryPath()
        {
            // Chooses where to look by where LastBackupPath lies: under the Desktop it scans the
            // top-level Desktop folders from index 3, under My Documents it walks Nodes[1],
            // otherwise it tries each drive under Nodes[2]. Only a descendant of the first node
            // whose path LastBackupPath contains can be matched, and a failed lookup is swallowed.
            if (string.IsNullOrEmpty(LastBackupPath))
            {
                return;
            }
            try
            {
                int count = tvFolders.Nodes.Count;
                if (LastBackupPath.Contains(DESKTOPPATH))
                {
                    for (int i = 3; i < count; i++)
                    {
                        GTreeNode node = tvFolders.Nodes[i];
                        string nodePath = (string)node.Tag;
                        if (LastBackupPath.Contains(nodePath))
                        {
                            if (!MatchPath(node, LastBackupPath))
                            {
                                currNode = tvFolders.Nodes[0];
                            }
                            break;
                        }
                    }
                }
                else if (LastBackupPath.Contains(MYDOCUMENTPATH))
                {
                    GTreeNode node = tvFolders.Nodes[1];
                    if (!MatchPath(node, LastBackupPath))
                    {
                        currNode = tvFolders.Nodes[1];
                    }
                }
                else
                {
                    GTreeNode node = tvFolders.Nodes[2];
                    for (int i = 0; i < node.Nodes.Count; i++)
                    {
                        try
                        {
                            GTreeNode childNode = node.Nodes[i];
                            string nodePath = (string)childNode.Tag;
                            if (LastBackupPath.Contains(nodePath))
                            {
                                if (MatchPath(childNode, LastBackupPath))
                                {
                                    currNode = childNode;
                                }
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Expands the node, which rebuilds its children from disk through tvFolders_BeforeExpand,
        /// then follows the child whose path is a whole-segment prefix of path. For path "C:\A\B"
        /// from the "C:\" drive node, child "C:\A" recurses and its child "C:\A\B" equals path, so
        /// that node is selected and true returns; when no child matches, the result is false.
        /// </summary>
        private bool MatchPath(GTreeNode node, string path) 
        {
            bool ret = false;
            node.Expand();
            int count = node.Nodes.Count;
            for (int j = 0; j < count; j++)
            {
                GTreeNode child = node.Nodes[j];
                string childPath = (string)child.Tag;
                if (PathParamCompare(path, childPath))
                {
                    if (path == childPath)
                    {
                        ret = true;
                        child.IsSelected = true;
                        break;
                    }
                    else
                    {
                        return MatchPath(child, path);
                    }
                }
            }
            return ret;
        }
        
        /// <summary>
        /// 判断路径匹配情况
        /// </summary>
        /// <param name="sourcePath">源参数路径</param>
        /// <param name="newPath">新配置路径</param>
        /// <returns>true匹配成功</returns>
        private bool PathParamCompare(string sourcePath, string newPath)
        {
            // The substring test is only a quick reject; the segment loop then requires every
            // backslash-separated part of newPath to equal the same part of sourcePath.
            // "C:\Users\ab" contains "C:\Users\a", but "ab" differs from "a", so the result is
            // false; when newPath has more segments than sourcePath, the result is false.
            if (!sourcePath.Contains(newPath))
            {
                return false;
            }

            try
            {
                string[] arr1 = sourcePath.Split('\\');
                string[] arr2 = newPath.Split('\\');
                if (arr1.Length >= arr2.Length)
                {
                    for (int i = 0; i < arr2.Length; i++)
                    {
                        if (arr1[i] != arr2[i])
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// 获得驱动器的类型 
        /// </summary>
        /// <param name="driveType">驱动器类型</param>
        private string GetDriveType(DriveType driveType)
        {
            // Types other than Fixed and Removable give an empty string.
            string type = string.Empty;
            switch (driveType)
            {
                case DriveType.Fixed:
                    type = ML.GetText(infoLocalDisk, "Local disk");
                    break;
                case DriveType.Removable:
                    type = ML.GetText(infoRemovable, "Removable");
                    break;
            }
            return type;
        }

        /// <summary>
        /// 获取目录图标
        /// </summary>
        /// <param name="folderPath"></param>
        private bool GetFolderIcon(string folderPath)
        {
            // Adds the item's small icon to treeImageList as a side effect and returns whether
            // that worked, so the caller lists only drives whose icon could be read.
            bool ret = false;
            try
            {
                FileProperty fileProperty = FilePropertyHelper.GetFileAttributes(folderPath, 
                    IconSize.Small, false); //获取文件属性
                if (fileProperty != null)
                {
                    treeImageList.Images.Add(fileProperty.FileIcon);
                    ret = true;
                }
            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLine("GetFolderIcon:" + e.Message);
            }
            return ret;
        }

        /// <summary>
        /// 取得磁盘图标索引号
        /// </summary>
        /// <param name="driveInfo">驱动器</param>
        /// <returns>图标索引号</returns>
        private int GetImageIndex(DriveInfo driveInfo)
        {
            // Returns the image slot for a drive type: 1 for the fixed drive holding the windir
            // folder, 0 for other fixed drives, 2 for removable, 3 for CD and 0 for anything else.
            int imageIndex = 0;
            switch (driveInfo.DriveType)
            {
                case DriveType.Fixed:
                    string windir = Environment.GetEnvironmentVariable("windir");
                    string windowsDriveName = Path.GetPathRoot(windir);
                    imageIndex = driveInfo.Name == windowsDriveName ? 1 : 0;
                    break;
                case DriveType.CDRom:
                    imageIndex = 3;
                    break;
                case DriveType.Removable:
                    imageIndex = 2;
                    break;
            }
            return imageIndex;
        }

        /// <summary>
        /// 从路径获得子目录，判断是否子目录存在
        /// </summary>
        /// <param name="parentPath">父路径</param>
        /// <returns>如果没有子目录返回false,有子目录返回true</returns>
        private bool HasSubDirFromPath(string parentPath)
        {
            // Returns true at the first subdirectory that is not marked System; if checking its
            // attributes throws, that directory still counts. Empty paths and the Desktop always
            // return false, and a failure to list the folder returns false as well.
            if (string.IsNullOrEmpty(parentPath))
            {
                return false;
            }
            if (parentPath == DESKTOPPATH)
            {
                return false;
            }
            bool ret = false;
            try
            {
                string[] strSet = System.IO.Directory.GetDirectories(parentPath);
                foreach (string str in strSet)
                {
                    try
                    {
                        if (IsSystemHidden(new System.IO.DirectoryInfo(str))) {
                            continue;
                        }
                    }
                    catch (SystemException)
                    {
                    }
                    ret = true;
                    break;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("HasSubDirFromPath:" + e.Message);
            }
            return ret;
        }

        /// <summary>
        /// 根据目录内容调整控件大小 
        /// </summary>
        private void ResizeControl(bool colored = false)
        {
            // Only ever called with false here, which sets the grey caution colour.
            if (colored)
            {
                lblCaution.ForeColor = Color.Red;
            }
            else
            {
                lblCaution.ForeColor = Color.FromArgb(77, 77, 77);
            }
            if (lvFolderDefaultTop != 0)
            {
                btnRecover.Top = btnNewFolder.Top;
            }
        }

        /// <summary>
        /// 当前节点是否是桌面或我的文档
        /// </summary>
        /// <param name="currNode"></param>
        /// <returns></returns>
        private bool IsMyDesktopOrMyDocuments(GTreeNode currNode)
        {
            // Nodes without a string Tag, such as My Computer, return false.
            bool ret = false;
            string currNodePath = currNode.Tag as string;
            if (currNodePath != null)
            {
                ret = IsDesktopOrDocuments(currNodePath);
            }
            return ret;
        }

        /// <summary>
        /// 判断目录是否可写，删除
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        private bool IsCanWrite(string dirPath)
        {
            // Tests writability by creating and then deleting a GUID-named subfolder; any
            // exception counts as not writable.
            bool ret = true;
            try
            {
                string newPath = Path.Combine(dirPath, Guid.NewGuid().ToString());
                Directory.CreateDirectory(Path.Combine(dirPath, newPath));
                Directory.Delete(newPath);
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 判断磁盘是否是只读的 
        /// </summary>
        /// <param name="dirInfo"></param>
        /// <returns></returns>
        private bool IsReadOnly(DirectoryInfo dirInfo)
        {
            // Treats a folder as unreadable when listing its subfolders throws for any reason.
            bool ret = true;
            try
            {
                dirInfo.GetDirectories();
                ret = false;
            }
            catch (Exception)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Returns the free bytes available to the user on the fixed or removable drive whose root
        /// matches the path's root, or 0 when the path is empty or no such drive is found.
        /// </summary>
        private long GetFreeDiskSpace(string path)
        {
            long freeSpace = 0;
            if (string.IsNullOrEmpty(path))
            {
                return freeSpace;
            }
            string rootPath = Path.GetPathRoot(path);
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Removable)
                {
                    if (drive.Name == rootPath)
                    {
                        freeSpace = drive.AvailableFreeSpace;
                    }
                }
            }
            return freeSpace;
        }

        /// <summary>
        /// Drive roots, whose Parent is null, are never filtered. Otherwise only the System flag
        /// counts: "Hidden, System, Directory" is filtered, while a folder marked only Hidden is
        /// kept.
        /// </summary>
        private bool IsSystemHidden(System.IO.DirectoryInfo dirInfo)
        {
            if (dirInfo.Parent == null)
            {
                return false;
            }
            string attr = dirInfo.Attributes.ToString();
            if (attr.IndexOf("System") > -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Number 1 means no suffix. If "New Folder" already exists, the call recurses with 2 and
        /// tries "New Folder (2)", then "(3)" and so on, comparing names without regard to case. If
        /// the parent cannot be listed, the name is returned unchecked.
        /// </summary>
        private string GetNewFolderName(string newFolderPath, int number)
        {
            string folderName = Path.GetFileName(newFolderPath);
            if (number > 1)
            {
                folderName = folderName + " (" + number + ")";
            }
            bool isSame = false;
            try
            {
                string[] strSet = Directory.GetDirectories(Path.GetDirectoryName(newFolderPath));
                foreach (string str in strSet)
                {
                    if (string.Compare(Path.GetFileName(str), folderName, true) == 0)
                    {
                        isSame = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("GetNewFolderName:" + e.Message);
            }
            if (isSame)
            {
                return GetNewFolderName(newFolderPath, ++number);
            }
            return folderName;
        }

        /// <summary>
        /// 判断节点是否是桌面或文档
        /// </summary>
        /// <param name="nodePath"></param>
        /// <returns></returns>
        private bool IsDesktopOrDocuments(string nodePath)
        {
            // Uses substring containment, so any path inside the Desktop or My Documents also
            // counts.
            bool ret = false;
            if (string.IsNullOrEmpty(nodePath))
            {
                return ret;
            }
            if (nodePath.Contains(DESKTOPPATH) || nodePath.Contains(MYDOCUMENTPATH))
            {
                ret = true;
            }
            return ret;
        }
        #region --------------------事件处理----------------------

        /// <summary>
        /// 展开目录节点前事件处理过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvFolders_BeforeExpand(object sender, GTreeViewCancelEventArgs e)
        {
            // A root node outside the Desktop and My Documents (My Computer) keeps the drive
            // children built at startup and returns early, disabling both buttons only if it is
            // selected. Any other node has its children discarded and rebuilt from disk on each
            // expansion, so folders created or removed meanwhile show up.
            currNode = e.Node;
            ResizeControl(false);
            if (currNode.ParentNode == null && !IsMyDesktopOrMyDocuments(currNode))
            {
                if (currNode.IsSelected)
                {
                    btnRecover.Enabled = false;
                    btnNewFolder.Enabled = false;
                }
                return;
            }
            else
            {
                btnRecover.Enabled = true;
                btnNewFolder.Enabled = true;
            }
            tvFolders.BeginUpdate();
            try
            {
                //清除节点，重新构造节点
                e.Node.Nodes.Clear();
                string fullName = e.Node.Tag as string;
                if (!string.IsNullOrEmpty(fullName))
                {
                    recoverPath = fullName;
                    btnNewFolder.Enabled = true;
                    string[] strSet = Directory.GetDirectories(fullName);
                    foreach (string str in strSet)
                    {
                        try
                        {
                            DirectoryInfo info = new DirectoryInfo(str);
                            // Subfolders whose own subfolders cannot be listed are left out, as
                            // are System-marked ones; a failure on one entry skips only that
                            // entry.
                            if (IsReadOnly(info))
                            {
                                continue;
                            }
                            if (IsSystemHidden(new System.IO.DirectoryInfo(str))) {
                                continue;
                            }
                            GTreeNode node = new GTreeNode(Path.GetFileName(str));
                            node.HasChildren = HasSubDirFromPath(str);
                            node.Tag = str;
                            node.ImageIndex = 7;
                            e.Node.Nodes.Add(node);
                        }
                        catch (SystemException){
                        }
                    }
                }
                e.Node.Nodes.Sort();
                // A node with both a parent and a grandparent, such as a folder directly inside a
                // drive, switches to image 8 while expanded; tvFolders_BeforeCollapse sets it back
                // to 7.
                if (e.Node.Parent != null && e.Node.Parent.Parent != null)
                {
                    e.Node.ImageIndex = 8;
                }
                e.Node.IsSelected = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                tvFolders.EndUpdate();
            }
        }

        /// <summary>
        /// 折叠目录节点前事件处理 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvFolders_BeforeCollapse(object sender, GTreeViewCancelEventArgs e)
        {
            if (e.Node.Parent != null && e.Node.Parent.Parent != null)
            {
                e.Node.ImageIndex = 7;
            }
        }

        /// <summary>
        /// 树节点按钮事件处理过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvFolders_SelectedNodeChanged(object sender, EventArgs e)
        {
            // Start is disabled first, so moving to a folder without firmware turns it off again.
            // It is re-enabled when any file in the selected folder ends in .ipsw or .zip, in any
            // letter case, and FirmwarePath then holds the folder, not the file. Nodes without a
            // path, such as My Computer, only disable it; an unreadable folder is treated as
            // empty.
            if (loadData) {
                return;
            }
            if (lvFolderDefaultTop == 0)
            {
                lvFolderDefaultTop = tvFolders.Top;
                buttonDefaultTop = btnNewFolder.Top;
                formHeight = Size.Height;
            }

            btnStartScan.Enabled = false;

            currNode = tvFolders.SelectedNode;
            string fullName = (string)currNode.Tag;
            if (!string.IsNullOrEmpty(fullName))
            {
                recoverPath = fullName;
                string[] files = new string[0];
                try
                {
                    files = System.IO.Directory.GetFiles(fullName);
                }
                catch (SystemException)
                {
                }
                foreach (string file in files)
                {
                    string extension = System.IO.Path.GetExtension(file);
                    if ((!string.IsNullOrEmpty(extension) && extension.ToLower() == ".ipsw") ||
                        (!string.IsNullOrEmpty(extension) && extension.ToLower() == ".zip"))
                    {
                        btnStartScan.Enabled = true;
                        FirmwarePath = fullName;
                    }
                }
            }
        }

        /// <summary>
        /// 处理响应创建新文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNewFolder_Click(object sender, EventArgs e)
        {
            // Does nothing on a node without a path. On the Desktop, the new folder becomes a
            // top-level node to match how Desktop subfolders are listed; elsewhere the parent is
            // expanded first, so it is rebuilt from disk before the directory exists, and the new
            // node is then appended. The node is selected and put into label edit.
            GTreeNode newNode = null;
            string currentPath = Convert.ToString(currNode.Tag);
            if (string.IsNullOrEmpty(currentPath))
            {
                System.Diagnostics.Trace.WriteLine("RecovertyBrowsePathForm_btnNewFolder_Click: currentPathis null");
                return;
            }
            string newFolderName = ML.GetText(infoNewFolder, "New Folder");
            string newFolderPath = Path.Combine(currentPath, newFolderName);
            newFolderPath = Path.Combine(currentPath, GetNewFolderName(newFolderPath, 1));
            //添加节点
            //树节点当前路径为桌面时，桌面属于默认节点中
            if (currentPath == DESKTOPPATH)
            {
                newNode = new GTreeNode(Path.GetFileName(newFolderPath));
                this.tvFolders.Nodes.Add(newNode);
            }
            else
            {
                currNode.Expand();
                newNode = new GTreeNode(Path.GetFileName(newFolderPath));
                currNode.Nodes.Add(newNode);
            }
            newNode.ImageIndex = 7;
            newNode.Tag = newFolderPath;
            //添加节点对应的目录
            Directory.CreateDirectory(newFolderPath);
            newNode.IsSelected = true;
            newNode.BeginEdit(Path.GetFileName(newFolderPath));
            currNode = newNode;
        }
        /// <summary>
        /// Set by SetRecoveryModel and read by timer1_Tick to check LastBackupPath for firmware.
        /// </summary>
        private bool repairedMode = false;

        /// <summary>
        /// 拨插USB接口响应
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Clearing and rebuilding resets the tree to its startup shape, so expanded folders
            // and the current selection are lost.
            base.WndProc(ref m);
            //如果为拨插USB，重新绑定磁盘树节点
            if (m.Msg == 0x219)
            {
                this.tvFolders.Nodes.Clear();
                BuildFolderTreeRoot();
            }
        }

        /// <summary>
        /// Leaves the window caption empty at runtime.
        /// </summary>
        private void RecoveryBrowsePathForm_Load(object sender, EventArgs e)
        {
            this.Text = "";
        }

        /// <summary>
        /// Setting DialogResult closes a modal dialog.
        /// </summary>
        private void RecoveryBrowsePathForm_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// A double-click accepts only when the current folder already enabled Start, so
        /// FirmwarePath is set.
        /// </summary>
        private void tvFolders_DoubleClick(object sender, EventArgs e)
        {
            if (btnStartScan.Enabled)
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// The button carries DialogResult.OK from the designer, so the caller receives OK; the
        /// handler also hides the form.
        /// </summary>
        private void btnStartScan_Click(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// The caller reads the chosen folder from RecoveryPath.
        /// </summary>
        private void btnRecover_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            System.Diagnostics.Trace.WriteLine("***************** RecoverPath: " + recoverPath);
            Close();
        }

        /// <summary>
        /// Runs once: the drive node is collapsed and re-expanded, which keeps its children because
        /// tvFolders_BeforeExpand returns early for it. In repaired mode, Start is enabled when
        /// LastBackupPath itself holds an .ipsw or .zip file; a missing or null path lands in the
        /// catch and is only traced.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            GTreeNode sysnode = tvFolders.Nodes[2];
            if (sysnode != null)
            {
                sysnode.Collapse();
                sysnode.Expand();
            }
            timer1.Enabled = false;
            if (repairedMode)
            {
                try
                {
                    string[] files = System.IO.Directory.GetFiles(LastBackupPath);
                    foreach (string file in files)
                    {
                        string extension = System.IO.Path.GetExtension(file);
                        if ((!string.IsNullOrEmpty(extension) && extension.ToLower() == ".ipsw") ||
                            (!string.IsNullOrEmpty(extension) && extension.ToLower() == ".zip"))
                        {
                            btnStartScan.Enabled = true;
                            FirmwarePath = this.LastBackupPath;
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("repairedMode Auto Select Path: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// After a language change, the caution text becomes the firmware hint, replacing the
        /// designer's backup wording.
        /// </summary>
        private void RecoveryBrowsePathForm_LanguageChanged(object sender, EventArgs e)
        {
            lblCaution.Text = ML.GetText("INF_SelectFirmwareHint");
        }

        #endregion
    }
}
