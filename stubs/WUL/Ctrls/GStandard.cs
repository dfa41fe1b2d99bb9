// 替身：外部界面库 WUL.Ctrls 的普通控件。每个都是对应的 WinForms 控件（按钮会点、显示 Text），
// 皮肤名只保存，不画。
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace WUL.Ctrls
{
    /// <summary>
    /// 按钮：皮肤的底图和颜色不画，画成系统的普通按钮，显示 Text
    /// </summary>
    public class GButton : Button
    {
        private bool hot;
        private bool pressed;

        public string BackgroundSkin { get; set; }
        public string GlyphSkin { get; set; }

        public bool VisibleCore
        {
            get { return Visible; }
            set { Visible = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            PushButtonState state = !Enabled ? PushButtonState.Disabled
                : pressed ? PushButtonState.Pressed
                : hot ? PushButtonState.Hot : PushButtonState.Normal;
            ButtonRenderer.DrawButton(e.Graphics, ClientRectangle, Text, Font, Focused && ShowFocusCues, state);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hot = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hot = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = e.Button == MouseButtons.Left;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }
    }

    public class GLabel : Label
    {
        private bool autoHeight;
        private string toolTip;

        public GLabel()
        {
            CanHitTest = true;
        }

        /// <summary>
        /// 宽度不变，高度随文字（自动换行）变化
        /// </summary>
        public bool AutoHeight
        {
            get { return autoHeight; }
            set
            {
                autoHeight = value;
                FitHeight(this, autoHeight);
            }
        }

        /// <summary>
        /// 鼠标停留时显示的提示
        /// </summary>
        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                toolTip = value;
                Tips.SetToolTip(this, value);
            }
        }

        internal static readonly ToolTip Tips = new ToolTip();

        public bool CanHitTest { get; set; }

        public bool VisibleCore
        {
            get { return Visible; }
            set { Visible = value; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeight(this, autoHeight);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitHeight(this, autoHeight);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitHeight(this, autoHeight);
        }

        internal static void FitHeight(Control control, bool autoHeight)
        {
            if (!autoHeight || control.AutoSize || control.Width <= 0)
                return;
            Size size = TextRenderer.MeasureText(control.Text, control.Font, new Size(control.Width, int.MaxValue), TextFormatFlags.WordBreak);
            if (size.Height != control.Height)
                control.Height = size.Height;
        }
    }

    public class GLinkLabelLinkClickedEventArgs : EventArgs
    {
    }

    public delegate void GLinkLabelLinkClickedEventHandler(object sender, GLinkLabelLinkClickedEventArgs e);

    public class GLinkLabel : LinkLabel
    {
        private bool autoHeight;

        public bool AutoHeight
        {
            get { return autoHeight; }
            set
            {
                autoHeight = value;
                GLabel.FitHeight(this, autoHeight);
            }
        }

        public new event GLinkLabelLinkClickedEventHandler LinkClicked;

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            if (LinkClicked != null)
                LinkClicked(this, new GLinkLabelLinkClickedEventArgs());
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            GLabel.FitHeight(this, autoHeight);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            GLabel.FitHeight(this, autoHeight);
        }
    }

    public class GCheckBox : CheckBox
    {
    }

    public class GEdit : TextBox
    {
        public string SkinName { get; set; }
    }

    /// <summary>
    /// 下拉框：没有选中项时用灰字显示 PlaceHolderText
    /// </summary>
    public class GComboBox : ComboBox
    {
        private string toolTip;

        public GComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        public string PlaceHolderText { get; set; }
        public bool ReadOnly { get; set; }
        public Color ReadOnlyBackColor { get; set; }

        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                toolTip = value;
                GLabel.Tips.SetToolTip(this, value);
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            bool placeHolder = e.Index < 0 || e.Index >= Items.Count;
            string text = placeHolder ? PlaceHolderText : GetItemText(Items[e.Index]);
            TextRenderer.DrawText(e.Graphics, text, Font, e.Bounds, placeHolder ? SystemColors.GrayText : e.ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }

    public class GProgressBar : ProgressBar
    {
        public bool ShowPercent { get; set; }

        public bool VisibleCore
        {
            get { return Visible; }
            set { Visible = value; }
        }
    }

    public class GToolTip : ToolTip
    {
    }
}
