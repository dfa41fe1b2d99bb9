// 替身：外部界面库 WUL.Ctrls 的列表控件。表头画各列的文字；每一行画 item.ToString()，
// 以制表符 '\t' 分到各列（与 ListBox 画 ToString() 的做法相同）。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public class GHeader
    {
        /// <summary>
        /// 一列的表头
        /// </summary>
        public class GHeaderItem
        {
            public Font Font { get; set; }
            public Color ForeColor { get; set; }
            public string Name { get; set; }
            public string Text { get; set; }
            public int Width { get; set; }
        }
    }

    public class GCustomListView : GControl
    {
        private readonly List<GHeader.GHeaderItem> columns = new List<GHeader.GHeaderItem>();
        private readonly List<object> items = new List<object>();
        private int updating;

        public GCustomListView()
        {
            HeaderHeight = 24;
            FixedItemSize = 24;
            GridLinesColor = SystemColors.ControlLight;
        }

        public BorderStyle BorderStyle { get; set; }
        public List<GHeader.GHeaderItem> Columns { get { return columns; } }
        public List<object> Items { get { return items; } }
        public int FixedItemSize { get; set; }
        public bool FullLastColumnWidth { get; set; }
        public Color GridLinesColor { get; set; }
        public int HeaderHeight { get; set; }
        public string HeaderSkin { get; set; }
        public ColumnHeaderStyle HeaderStyle { get; set; }
        public Color HighlightForeColor { get; set; }
        public Color HotlightForeColor { get; set; }
        public SelectionMode SelectionMode { get; set; }

        public void BeginUpdate()
        {
            updating++;
        }

        public void EndUpdate()
        {
            if (updating > 0)
                updating--;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (updating > 0)
                return;
            Graphics g = e.Graphics;
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.Left;
            using (Pen pen = new Pen(GridLinesColor))
            {
                int y = 0;
                if (HeaderStyle != ColumnHeaderStyle.None)
                {
                    int x = 0;
                    foreach (GHeader.GHeaderItem col in columns)
                    {
                        TextRenderer.DrawText(g, col.Text, col.Font ?? Font, new Rectangle(x + 4, 0, ColumnWidth(col, x) - 4, HeaderHeight), col.ForeColor.IsEmpty ? ForeColor : col.ForeColor, flags);
                        x += col.Width;
                    }
                    y = HeaderHeight;
                    g.DrawLine(pen, 0, y - 1, Width, y - 1);
                }
                foreach (object item in items)
                {
                    string[] cells = Convert.ToString(item).Split('\t');
                    int x = 0;
                    for (int i = 0; i < columns.Count && i < cells.Length; i++)
                    {
                        TextRenderer.DrawText(g, cells[i], Font, new Rectangle(x + 4, y, ColumnWidth(columns[i], x) - 4, FixedItemSize), ForeColor, flags);
                        x += columns[i].Width;
                    }
                    y += FixedItemSize;
                    g.DrawLine(pen, 0, y - 1, Width, y - 1);
                }
            }
        }

        private int ColumnWidth(GHeader.GHeaderItem col, int x)
        {
            if (FullLastColumnWidth && columns.Count > 0 && col == columns[columns.Count - 1])
                return Math.Max(col.Width, Width - x);
            return col.Width;
        }
    }
}
