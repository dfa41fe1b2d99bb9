// 替身：外部界面库 WUL.Ctrls 的树控件。GTreeView 是普通 TreeView，节点是 GTreeNode；
// HasChildren 为真而还没有子节点时放一个空占位节点，让展开按钮出现，展开时由 BeforeExpand 填充。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public class GTreeViewCancelEventArgs : EventArgs
    {
        public GTreeViewCancelEventArgs(GTreeNode node)
        {
            Node = node;
        }

        public GTreeNode Node { get; private set; }
        public bool Cancel { get; set; }
    }

    public delegate void GTreeViewCancelEventHandler(object sender, GTreeViewCancelEventArgs e);

    public class GTreeView : TreeView
    {
        // 代码里调用 Expand/Collapse 时事件已经发过，不再由 TreeView 重发
        internal bool raising;

        public string BackgroundSkin { get; set; }
        public Size ScrollBarSize { get; set; }

        public new GTreeNodeCollection Nodes
        {
            get { return new GTreeNodeCollection(base.Nodes); }
        }

        public new GTreeNode SelectedNode
        {
            get { return base.SelectedNode as GTreeNode; }
            set { base.SelectedNode = value; }
        }

        public event EventHandler SelectedNodeChanged;
        public new event GTreeViewCancelEventHandler BeforeExpand;
        public new event GTreeViewCancelEventHandler BeforeCollapse;

        internal bool Raise(GTreeNode node, bool expand)
        {
            GTreeViewCancelEventArgs e = new GTreeViewCancelEventArgs(node);
            GTreeViewCancelEventHandler handler = expand ? BeforeExpand : BeforeCollapse;
            if (handler != null)
                handler(this, e);
            return !e.Cancel;
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            if (!raising && e.Node is GTreeNode)
                e.Cancel = !Raise((GTreeNode)e.Node, true);
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCollapse(e);
            if (!raising && e.Node is GTreeNode)
                e.Cancel = !Raise((GTreeNode)e.Node, false);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (SelectedNodeChanged != null)
                SelectedNodeChanged(this, EventArgs.Empty);
        }
    }

    public class GTreeNode : TreeNode
    {
        public GTreeNode()
        {
        }

        public GTreeNode(string text) : base(text)
        {
        }

        public new GTreeNodeCollection Nodes
        {
            get { return new GTreeNodeCollection(base.Nodes); }
        }

        public new GTreeNode Parent
        {
            get { return base.Parent as GTreeNode; }
        }

        public GTreeNode ParentNode
        {
            get { return base.Parent as GTreeNode; }
        }

        public bool HasChildren
        {
            get { return base.Nodes.Count > 0; }
            set
            {
                if (value && base.Nodes.Count == 0)
                    base.Nodes.Add(new TreeNode());
                else if (!value && Nodes.Count == 0)
                    base.Nodes.Clear();
            }
        }

        public new int ImageIndex
        {
            get { return base.ImageIndex; }
            set
            {
                base.ImageIndex = value;
                SelectedImageIndex = value;
            }
        }

        public new bool IsSelected
        {
            get { return TreeView != null && TreeView.SelectedNode == this; }
            set
            {
                if (value && TreeView != null)
                    TreeView.SelectedNode = this;
            }
        }

        public new void Expand()
        {
            Change(true);
        }

        public new void Collapse()
        {
            Change(false);
        }

        // 代码展开/折叠时同步发出 BeforeExpand/BeforeCollapse（即使窗口句柄还没建）
        private void Change(bool expand)
        {
            GTreeView tree = TreeView as GTreeView;
            if (tree != null && (tree.raising || !tree.Raise(this, expand)))
                return;
            if (tree != null)
                tree.raising = true;
            try
            {
                if (expand)
                    base.Expand();
                else
                    base.Collapse();
            }
            finally
            {
                if (tree != null)
                    tree.raising = false;
            }
        }

        public void BeginEdit(string text)
        {
            Text = text;
            if (TreeView != null && TreeView.IsHandleCreated)
            {
                TreeView.LabelEdit = true;
                base.BeginEdit();
            }
        }
    }

    /// <summary>
    /// GTreeNode 的集合（包着 TreeNodeCollection；空占位节点不算）
    /// </summary>
    public class GTreeNodeCollection
    {
        private readonly TreeNodeCollection nodes;

        internal GTreeNodeCollection(TreeNodeCollection nodes)
        {
            this.nodes = nodes;
        }

        private void RemovePlaceholder()
        {
            if (nodes.Count == 1 && !(nodes[0] is GTreeNode))
                nodes.Clear();
        }

        public int Count
        {
            get { return nodes.Count == 1 && !(nodes[0] is GTreeNode) ? 0 : nodes.Count; }
        }

        public GTreeNode this[int index]
        {
            get { return (GTreeNode)nodes[index]; }
        }

        public void Add(GTreeNode node)
        {
            RemovePlaceholder();
            nodes.Add(node);
        }

        public void Clear()
        {
            nodes.Clear();
        }

        /// <summary>
        /// 按文字排序（不区分大小写）
        /// </summary>
        public void Sort()
        {
            List<GTreeNode> list = new List<GTreeNode>();
            for (int i = 0; i < Count; i++)
                list.Add(this[i]);
            list.Sort((a, b) => string.Compare(a.Text, b.Text, StringComparison.CurrentCultureIgnoreCase));
            nodes.Clear();
            nodes.AddRange(list.ToArray());
        }
    }
}
