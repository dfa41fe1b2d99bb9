// 替身：外部界面库 WUL.Ctrls 的容器控件（GControl、GUserControl、GHostForm、页面控件）。
// 皮肤不画：控件用普通 WinForms 的方式绘制，皮肤名只保存下来。
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    /// <summary>
    /// 皮肤控件的基类：一个普通的 Control，GControls 就是它的 Controls
    /// </summary>
    public class GControl : Control, ISupportInitialize
    {
        private bool languageRaised;

        public GControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            CanHitTest = true;
        }

        public GControlCollection GControls
        {
            get { return new GControlCollection(this); }
        }

        public AutoScaleMode AutoScaleMode { get; set; }
        public SizeF AutoScaleDimensions { get; set; }
        public string BackgroundSkin { get; set; }
        public bool CanHitTest { get; set; }

        public bool VisibleCore
        {
            get { return Visible; }
            set { Visible = value; }
        }

        /// <summary>
        /// 语言（界面文字）就绪时触发：控件第一次创建时一次
        /// </summary>
        public event EventHandler LanguageChanged;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (!languageRaised)
            {
                languageRaised = true;
                if (LanguageChanged != null)
                    LanguageChanged(this, EventArgs.Empty);
            }
        }

        public void SafeInvoke(MethodInvoker method)
        {
            Invoker.Run(this, method, false);
        }

        public void SafeBeginInvoke(MethodInvoker method)
        {
            Invoker.Run(this, method, true);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// GControls：子控件按加入的先后叠放，后加入的画在上面（与 WinForms 的 Controls 相反）
    /// </summary>
    public class GControlCollection
    {
        private readonly Control owner;

        internal GControlCollection(Control owner)
        {
            this.owner = owner;
        }

        public void Add(Control control)
        {
            owner.Controls.Add(control);
            control.BringToFront();
        }
    }

    /// <summary>
    /// 在控件的界面线程上执行；控件已释放时不执行
    /// </summary>
    internal static class Invoker
    {
        internal static void Run(Control control, MethodInvoker method, bool async)
        {
            if (control.IsDisposed || control.Disposing)
                return;
            if (control.InvokeRequired)
            {
                if (async)
                    control.BeginInvoke(method);
                else
                    control.Invoke(method);
            }
            else if (async && control.IsHandleCreated)
                control.BeginInvoke(method);
            else
                method();
        }
    }

    /// <summary>
    /// 页面、自定义控件的基类：第一次创建时触发 Load
    /// </summary>
    public class GUserControl : GControl
    {
        private bool loaded;

        public event EventHandler Load;

        protected virtual void OnLoad(EventArgs e)
        {
            if (Load != null)
                Load(this, e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (!loaded)
            {
                loaded = true;
                OnLoad(EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// 顶层窗口：普通 Form，不画皮肤边框
    /// </summary>
    public class GHostForm : Form
    {
        public GControlCollection GControls
        {
            get { return new GControlCollection(this); }
        }

        public bool FullSkin { get; set; }
        public string SkinName { get; set; }

        public event EventHandler LanguageChanged;

        protected override void OnLoad(EventArgs e)
        {
            if (LanguageChanged != null)
                LanguageChanged(this, EventArgs.Empty);
            base.OnLoad(e);
        }

        public void SafeInvoke(MethodInvoker method)
        {
            Invoker.Run(this, method, false);
        }

        public void SafeBeginInvoke(MethodInvoker method)
        {
            Invoker.Run(this, method, true);
        }
    }

    public class GPanel : GControl
    {
    }

    public class GCustomListItem : GControl
    {
    }

    /// <summary>
    /// 多页容器：只显示 ActivePage（铺满），其余页隐藏
    /// </summary>
    public class GPageControl : GControl
    {
        private GControl activePage;

        public GControl ActivePage
        {
            get { return activePage; }
            set
            {
                activePage = value;
                if (value != null && value.Parent != this)
                    Controls.Add(value);
                foreach (Control page in Controls)
                {
                    if (page != value)
                        page.Visible = false;
                }
                if (value != null)
                {
                    value.Visible = true;
                    value.BringToFront();
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.Dock = DockStyle.Fill;
            e.Control.Visible = e.Control == activePage;
        }
    }

    /// <summary>
    /// 向导：Pages 里的 GWizardPage 一次显示一页
    /// </summary>
    public class GWizardControl : GPageControl
    {
        public GControlCollection Pages
        {
            get { return GControls; }
        }

        public new GWizardPage ActivePage
        {
            get { return (GWizardPage)base.ActivePage; }
            set { base.ActivePage = value; }
        }
    }

    public class GWizardPage : GControl
    {
    }
}
