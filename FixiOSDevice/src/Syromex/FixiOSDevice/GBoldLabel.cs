/*
 * Draws marked-up text as a row of child labels, one per text run, so that runs wrapped in
 * <b>…</b> are bold and can be enlarged and recoloured, and long text wraps across several lines.
 * Setting LabelText normalises the markup and calls ReBuild. ReBuild runs BuildStrings, which
 * splits the text into runs tagged "=1" for bold or "=0" for normal, then BuildLabels, which
 * recreates one label per run and hands them to ArrangeLabels. ArrangeLabels places the labels
 * left to right, splits any label that overflows and inserts the rest as a new label, records each
 * label's line in its Tag, and updates LineCount, EndPoint and ItemHeight.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
namespace Syromex.FixiOSDevice
{
    /// <summary>控件说明。
    /// 1、带加粗效果的label，可使特定的字体加粗，加粗的字体可放大
    /// 2、有自动换行设计
    /// 3、以空格分词，实现单词以上级别换行，无空格单词按字母换行
    /// 4、支持用设计<br>换行
    /// </summary>
    [ToolboxItem(true)]
    public class GBoldLabel : GUserControl
    { 
        #region 属性
        /// <summary>
        /// Normalised markup behind LabelText; ReBuild does nothing while it is null or empty.
        /// </summary>
        private string text;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true), Description("控件文本，支持<b>xxx</b>加粗字体，支持<br>换行...所以为LabelText者，用Text，多语言不能加载，反复试new及override死活不行")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [Localizable(true)]
        public string LabelText
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
                // Loops because one Replace pass leaves doubles behind when three tags are
                // stacked: "<b><b><b>" becomes "<b><b>" after one pass and "<b>" after two.
                while (this.text.IndexOf("<b><b>") != -1)
                    this.text = this.text.Replace("<b><b>", "<b>");
                while (this.text.IndexOf("</b></b>") != -1)
                    this.text = this.text.Replace("</b></b>", "</b>");


                // Non-breaking spaces become ordinary spaces so that the space-based word wrapping
                // in ArrangeLabels can split at them.
                this.text = this.text.Replace('\u00A0', ' ');
                // "\r\n" is replaced before the single characters so that it yields one <br>
                // rather than two.
                this.text = this.text.Replace("\r\n", "<br>");
                this.text = this.text.Replace("\r", "<br>");
                this.text = this.text.Replace("\n", "<br>");
                // Drops spaces next to <br> so a wrapped line neither ends nor starts with a stray
                // space, e.g. "a <br> b" becomes "a<br>b".
                this.text = this.text.Replace(" <br> ", "<br>");
                this.text = this.text.Replace("<br> ", "<br>");
                this.text = this.text.Replace(" <br>", "<br>");

                this.ReBuild();
            }
        }
        private bool centerText = false;
        [DefaultValue(false), Browsable(true)]
        public bool CenterText
        {
            get
            {
                return this.centerText;
            }
            set
            {
                this.centerText = value;
                // Rebuilds only when AutoSize is off, because the AutoSize layout puts everything
                // on one line and returns before any centring.
                if (!this.AutoSize)
                    this.ReBuild();
            }
        }
        private bool autoHeight = false;
        [DefaultValue(false), Browsable(true)]
        public bool AutoHeight
        {
            get
            {
                return this.autoHeight;
            }
            set
            {
                this.autoHeight = value;
                // Resizes from the last layout without rebuilding; this has no effect until at
                // least one label exists.
                this.DoAutoHeight();
            }
        }
        private bool centerLeft = false;
        [Description("与CenterText合用，居中时靠左显示"), DefaultValue(false), Browsable(true)]
        public bool CenterLeft
        {
            get
            {
                return this.centerLeft;
            }
            set
            {
                this.centerLeft = value;
                if (!this.AutoSize)
                    this.ReBuild();
            }
        }
        /// <summary>
        /// Number of laid-out lines: BuildLabels resets it to 1 and ArrangeLabels increments it on
        /// each wrap.
        /// </summary>
        private int lineCount = 1;
        private int lineSpace = 4;
        [Browsable(true), DefaultValue(4)]
        public int LineSpace
        {
            get
            {
                return this.lineSpace;
            }
            set
            {
                this.lineSpace = value;
                if (!this.AutoSize)
                    this.ReBuild();
            }
        }
        /// <summary>
        /// Left offset of every line after the first; AddLabel trims leading spaces from labels
        /// placed at this offset.
        /// </summary>
        private int indentSpace = 0;
        [Description("第二行开始缩进像素距离"), DefaultValue(0), Browsable(true)]
        public int IndentSpace
        {
            get
            {
                return this.indentSpace;
            }
            set
            {
                this.indentSpace = value;
                if (!this.AutoSize)
                    this.ReBuild();
            }
        }
        private bool zoomBold = false;
        [Browsable(true), DefaultValue(false)]
        public bool ZoomBold
        {
            get
            {
                return this.zoomBold;
            }
            set
            {
                this.zoomBold = value;
                this.ReBuild();
            }
        }
        private Color boldColor;
        [DefaultValue(typeof(System.Drawing.Color), "ControlText"), Browsable(true)]
        public Color BoldColor
        {
            get
            {
                return this.boldColor;
            }
            set
            {
                this.boldColor = value;
                this.ReBuild();
            }
        }

        /// <summary>
        /// Right edge and top of the last label, e.g. Left 40, Width 30 and Top 22 give (70, 22);
        /// in AutoSize mode it is (Width, 0).
        /// </summary>
        private Point endPoint = new Point(0, 0);
        [Browsable(false)]
        public int LineCount { get { return this.lineCount; } }
        [Browsable(false)]
        public Point EndPoint { get { return this.endPoint; } }

        [Browsable(false)]
        public int ItemHeight { get { return this.itemHeight; } }
        #endregion 属性

        #region 初始化

        public GBoldLabel()
        {
            InitializeComponent();
            // Both lists must exist before the first ReBuild, which OnLoad and OnResize can
            // trigger.
            strings = new List<string>();
            labels = new List<WUL.Ctrls.GLabel>();

            // BoldColor starts as the current ForeColor, and later ForeColor changes do not update
            // it.
            this.boldColor = this.ForeColor;
            this.Width = 88;
            this.Height = 13;
            this.text = this.Name;
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Lays out once the control has loaded, because Font, ForeColor and AutoSize changes
            // made before the handle exists skip ReBuild.
            this.ReBuild();
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Every resize repeats the whole wrap, because the line breaks depend on Width.
            this.ReBuild();
        }
        protected override void OnAutoSizeChanged(EventArgs e)
        {
            base.OnAutoSizeChanged(e);
            if (this.IsHandleCreated) this.ReBuild();
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Routes the standard Text property into LabelText, so that text also gets the
            // normalisation and a rebuild.
            this.LabelText = this.Text;
        }
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (this.IsHandleCreated) this.ReBuild();
        }
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            if (this.IsHandleCreated) this.ReBuild();
        }
        #endregion 初始化

        #region 逻辑实现
        /// <summary>
        /// Re-entrancy guard: setting AutoSize or Height inside ArrangeLabels raises
        /// OnAutoSizeChanged or OnResize, which would otherwise start a second ReBuild partway
        /// through the layout.
        /// </summary>
        private bool building = false;
        private void ReBuild()
        {
            if (this.text == "" || this.text == null || building) return;
            building = true;
            try
            {
                // Strings must be built first, because BuildLabels reads the run list that
                // BuildStrings fills.
                this.BuildStrings();
                this.BuildLabels();
            }
            finally
            {
                // Cleared in finally so a layout that throws does not block every later rebuild.
                building = false;
            }
        }

        /// <summary>
        /// Runs from the last BuildStrings, each ending in "=1" (bold) or "=0" (normal);
        /// BuildLabels strips those two characters.
        /// </summary>
        List<string> strings = null;
        private void BuildStrings()
        {
            try
            {
                this.strings.Clear();
                string s = "";
                int startIndex = 0;
                while (true)
                {
                    int a = this.text.IndexOf("<b>", startIndex);
                    int b = this.text.IndexOf("</b>", startIndex);
                    // With no closing tag after startIndex, the rest of the text, including any
                    // <b>, is treated as plain text.
                    if (b == -1)
                        a = -1;	// 没有结束标记：余下的当正常文字
                    // At an opening tag, takes the text up to the next </b>: for "Hi <b>Bob</b>
                    // go" with startIndex 3, b is 9, so the length is 9-3-3=3, the run is "Bob=1",
                    // and scanning resumes at 13.
                    if (startIndex == a)
                    {
                        int lenBld = b - startIndex - 3;
                        s = this.text.Substring(startIndex + 3, lenBld) + "=1";	// 加粗
                        this.strings.Add(s);

                        startIndex = b + 4;
                    }
                    else if (a != -1)
                    {
                        // Text before the next opening tag becomes a normal run, and the loop then
                        // returns to that tag; in the example this yields "Hi =0".
                        int lenNorm = a - startIndex;
                        s = this.text.Substring(startIndex, lenNorm) + "=0";	// 正常
                        this.strings.Add(s);
                        startIndex = a;
                    }
                    else
                        break;
                }
                // Adds trailing text after the last tag, such as " go=0", or the whole text when
                // there are no tags.
                if (startIndex < this.text.Length)
                {
                    s = this.text.Substring(startIndex, this.text.Length - startIndex) + "=0";  // 正常
                    this.strings.Add(s);
                }
            }
            catch
            {
            }
        }
        List<WUL.Ctrls.GLabel> labels = null;
        private void BuildLabels()
        {
            // Bold labels own a Font that BuildLabels created for them, so that font is disposed
            // along with the label; the control's own Font is left alone.
            foreach (WUL.Ctrls.GLabel old in this.labels)
            {
                if (old.Font.Bold && old.Font != this.Font)
                    old.Font.Dispose();
                old.Dispose();
            }
            this.Controls.Clear();
            this.labels.Clear();
            // Layout counters start again at one line for every rebuild.
            this.lineCount = 1;

            string s = "";
            System.Drawing.Font ft;
            for (int i = 0; i <= strings.Count - 1; i++)
            {
                s = this.strings[i];
                // ZoomBold makes bold runs one point larger than the control font.
                float boldSize = (this.zoomBold ? this.Font.Size + 1 : this.Font.Size);
                // The final flag character chooses the font: each bold run gets a new bold Font,
                // and normal runs share this.Font.
                ft = s.Substring(s.Length - 1, 1) == "1"
                ? new System.Drawing.Font(this.Font.FontFamily, boldSize, FontStyle.Bold)
                : this.Font;
                this.labels.Add(this.CreateLabel(s.Substring(0, s.Length - 2), ft));
            }

            // Suspends layout so adding and moving many labels does not relayout the control after
            // each change.
            this.SuspendLayout();
            this.ArrangeLabels();
            this.ResumeLayout(true);
        }

        private WUL.Ctrls.GLabel CreateLabel(string text, Font font)
        {
            WUL.Ctrls.GLabel label = new WUL.Ctrls.GLabel();
            label.AutoSize = true;
            label.Text = text;
            label.Font = font;
            // Only bold labels get BoldColor; normal labels keep the label's default ForeColor.
            if (font.Bold)
                label.ForeColor = this.boldColor;
            return label;
        }
        private void AddLabel(WUL.Ctrls.GLabel label, int left = 0, int top = 0)
        {
            // Continuation lines start at indentSpace, and their leading spaces are trimmed so the
            // indent stays exact.
            if (this.lineCount > 1 && left == this.indentSpace)
                label.Text = label.Text.TrimStart();
            this.Controls.Add(label);
            // Tag holds the zero-based line index, which the centring pass in ArrangeLabels uses
            // to group labels by line.
            label.Tag = this.lineCount - 1;
            label.Left = left;
            label.Top = top;

            // An enlarged bold label is raised by 1 pixel when the larger font measures exactly
            // one pixel taller than the base font, and by 2 otherwise.
            if (label.Font.Bold && this.zoomBold)
            {
                int newHeight = TextRenderer.MeasureText(label.Text, label.Font).Height;
                int oldHeight = TextRenderer.MeasureText(label.Text, this.Font).Height;
                label.Top -= (newHeight - oldHeight == 1) ? 1 : 2;
            }
        }
        /// <summary>
        /// 判断是不是单独的加粗处理
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        private bool IsSingleBoldWord(WUL.Ctrls.GLabel label)
        {
            // True only for a bold label whose exact text appears in the markup after a space and
            // inside its own tags, e.g. "Bob" in "Hi <b>Bob</b>"; ArrangeLabels then moves such a
            // label whole to the next line.
            if (!label.Font.Bold)
                return false;
            string source = " <b>" + label.Text + "</b>";
            return this.text.IndexOf(source) == -1 ? false : true;
        }

        private void DoAutoHeight()
        {
            // Uses the first label's height for every line: 3 lines of 15 pixels with LineSpace 4
            // give 3*15 + 2*4 + 2 = 55.
            if (this.autoHeight && !this.AutoSize && labels.Count > 0)
                this.Height = this.lineCount * this.labels[0].Height + (this.lineCount - 1) * this.lineSpace + 2;
        }

        private int GetNextLineTop(WUL.Ctrls.GLabel label)
        {
            if (!label.Font.Bold || !this.zoomBold)
                return label.Height + this.lineSpace;
            // An enlarged bold label advances the next line by 2 pixels less than a normal label
            // does.
            return label.Height + this.lineSpace - 2;
        }

        /// <summary>
        /// Height of the last placed label, or of the whole control in AutoSize mode.
        /// </summary>
        int itemHeight;
        private void ArrangeLabels()
        {
            WUL.Ctrls.GLabel label;
            int top = 0;
            int left = 0;
            // The first label's height is taken as the line height for vertical centring.
            int txtHeight = this.labels.Count > 0 ? this.labels[0].Height : 0;

            // AutoSize mode places every label on one line at top 0, with no wrapping, indent or
            // centring.
            if (this.AutoSize == true)
            {
                for (int i = 0; i <= this.labels.Count - 1; i++)
                {
                    label = this.labels[i];
                    this.AddLabel(label, left, 0);

                    // Each label advances by its width minus 7, so adjacent labels overlap: a
                    // 50-pixel label at left 0 puts the next at 43.
                    left = left + label.Width - 7;
                }

                // 这里又设置this.AutoSize，会有自动加大一些，计算结果不一致
                this.AutoSize = true;
                endPoint = new Point(this.Width, 0);
                itemHeight = this.Height;
                return;
            }

            // Lines wrap 4 pixels short of the control width.
            int maxWidth = this.Width - 4;
            // Count is re-read on every iteration, so remainder labels inserted at i+1 are laid
            // out in later iterations.
            for (int i = 0; i <= this.labels.Count - 1; i++)
            {
                label = this.labels[i];

                // A label is placed unchanged only if it fits in the remaining width and contains
                // no <br>.
                if (left + label.Width - 7 <= maxWidth && label.Text.IndexOf("<br>") == -1)
                {
                    this.AddLabel(label, left, top);
                    left = left + label.Width - 7;
                }
                else
                {
                    // Remaining width, with the 7-pixel overlap added back: for Width 204 and left
                    // 150, maxWidth is 200 and lastWidth is 57.
                    int lastWidth = maxWidth - left + 7;
                    // Keeps the full original text so the remainder can be cut off after
                    // label.Text has been shortened.
                    string s1 = label.Text;
                    WUL.Ctrls.GLabel label1;

                    // 能找到<br>时，处理支持换行
                    if (label.Text.IndexOf("<br>") != -1)
                    {
                        // Keeps only the text before the first <br>; the AutoSize label's Width
                        // then reflects the shorter text.
                        label.Text = label.Text.Remove(label.Text.IndexOf("<br>"));
                        // If the part before <br> fits, it ends this line and the rest starts the
                        // next one; otherwise the code falls through to word or character
                        // splitting, and the <br> stays in the remainder.
                        if (label.Width <= lastWidth)
                        {
                            this.AddLabel(label, left, top);
                            this.lineCount++;
                            left = this.indentSpace;
                            top = top + this.GetNextLineTop(label);
                            // Takes the text after the kept part and removes its leading <br>: for
                            // "ab<br>cd", the label keeps "ab" and s1 goes from "<br>cd" to "cd".
                            s1 = s1.Substring(label.Text.Length, s1.Length - label.Text.Length).TrimStart();
                            if (s1.IndexOf("<br>") == 0)
                                s1 = s1.Remove(0, 4);
                            if (s1 != "")
                            {
                                label1 = this.CreateLabel(s1, label.Font);
                                this.labels.Insert(i + 1, label1);
                            }
                            continue;
                        }
                    }

                    // 能找到空格时，有空格处理，否则当做单词实现
                    if (label.Text.IndexOf(" ") != -1)
                    {
                        // Drops trailing words one at a time until the label fits or no space is
                        // left.
                        while (label.Width > lastWidth && label.Text.LastIndexOf(" ") != -1)
                            label.Text = label.Text.Remove(label.Text.LastIndexOf(" "));
                    }
                    else
                    {
                        // 有一种情况需要换行的，就是当前label是一个整词加粗处理
                        if (this.IsSingleBoldWord(label))
                        {
                            // A whole bold word is moved unsplit to the next line instead of being
                            // broken by characters.
                            this.lineCount++;
                            left = this.indentSpace;
                            top = top + this.GetNextLineTop(label);
                            this.AddLabel(label, left, top);
                            left = left + label.Width - 7;
                            continue;
                        }

                        // Drops characters one at a time until the label fits, always keeping at
                        // least one.
                        while (label.Width > lastWidth && label.Text.Length > 1)
                            label.Text = label.Text.Remove(label.Text.Length - 1);
                    }

                    // If the shortened label fits, it ends the current line; if not, it is placed
                    // at the start of the next line and the remainder follows it there.
                    bool addedLabel = label.Width <= lastWidth;
                    if (addedLabel)
                        this.AddLabel(label, left, top);
                    this.lineCount++;
                    left = this.indentSpace;
                    top = top + this.GetNextLineTop(label);

                    if (!addedLabel)
                    {
                        this.AddLabel(label, left, top);
                        left = left + label.Width - 7;
                        // The remainder is not trimmed here, because it continues on the same new
                        // line right after the label.
                        s1 = s1.Substring(label.Text.Length, s1.Length - label.Text.Length);
                    }

                    // 仍然可能有文字
                    else
                    {
                        s1 = s1.Substring(label.Text.Length, s1.Length - label.Text.Length).TrimStart();
                    }

                    // The remainder becomes a new label with the same font, inserted right after
                    // the current one so the next iteration lays it out.
                    if (s1 != "")
                    {
                        label1 = this.CreateLabel(s1, label.Font);
                        this.labels.Insert(i + 1, label1);
                    }
                }
            }

            //居中 
            if (this.centerText)
            {
                // CenterLeft skips horizontal centring, leaving only vertical centring.
                if (!centerLeft)
                {
                    // 每一行都要处理
                    for (int i1 = 0; i1 <= this.lineCount - 1; i1++)
                    {
                        // 一行中控件水平排布在一起
                        int width = 0;
                        for (int i = 0; i <= this.labels.Count - 1; i++)
                        {
                            label = this.labels[i];
                            if ((int)label.Tag == i1)
                                width += label.Width - 7;
                        }
                        if (maxWidth > width)
                        {
                            // Shifts each line right by half its spare width: maxWidth 200 and a
                            // line width of 120 give a shift of 40.
                            int span = (maxWidth - width) / 2;
                            for (int i = 0; i <= this.labels.Count - 1; i++)
                            {
                                label = this.labels[i];
                                if ((int)label.Tag == i1)
                                    label.Left += span;
                            }
                        }
                    }
                }

                if (!this.autoHeight)
                {
                    // 2 lines of 15 pixels with LineSpace 4 give 34; with Height 60 the offset is
                    // 13, or 12 when ZoomBold is on.
                    int bldHeight = this.lineCount * txtHeight + (this.lineCount - 1) * this.lineSpace;
                    if (this.Height > bldHeight)
                    {
                        int span = (this.Height - bldHeight) / 2;
                        if (this.zoomBold)  // 上下都要减1
                            span--;
                        for (int i = 0; i <= this.labels.Count - 1; i++)
                        {
                            label = this.labels[i];
                            label.Top += span;
                        }
                    }
                }
            }

            // EndPoint and ItemHeight come from the last label in the list, which is the last one
            // placed.
            label = this.labels[this.labels.Count - 1];
            endPoint = new Point(label.Left + label.Width, label.Top);
            itemHeight = label.Height;

            // Any height change here raises OnResize, which the building flag absorbs.
            this.DoAutoHeight();
        }
        #endregion 逻辑实现

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GBoldLabel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "GBoldLabel";
            this.Size = new System.Drawing.Size(200, 60);
            this.ResumeLayout(false);
        }
    }
}
