// Stand-in for the DevExpress WinForms suite: the table view (DevExpress.XtraGrid.Views.Grid.GridView).
// Paints column headers, a row indicator, the rows' cells (coloured through RowCellStyle) and their preview text;
// sorts by header click, resizes and moves columns by dragging headers, edits cells in the column's repository item editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>The colours and fonts of the parts of a table view.</summary>
    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject Preview { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
        public AppearanceObject HorzLine { get; } = new AppearanceObject();
        public AppearanceObject VertLine { get; } = new AppearanceObject();
    }

    public class GridGroupSummaryItem
    {
        public GridGroupSummaryItem(SummaryItemType summaryType, string fieldName) { SummaryType = summaryType; FieldName = fieldName; }
        public SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; }
    }

    /// <summary>The summaries of the group rows (kept; the view shows no group rows).</summary>
    public class GridGroupSummaryItemCollection : CollectionBase
    {
        /// <summary>
        /// Items are only stored here. This view builds no group rows, so a column's GroupIndex
        /// never groups the data and these summaries are never shown, unlike DevExpress, whose
        /// GridView groups rows by GroupIndex and shows group summaries in them.
        /// </summary>
        public GridGroupSummaryItem Add(SummaryItemType summaryType, string fieldName)
        {
            GridGroupSummaryItem item = new GridGroupSummaryItem(summaryType, fieldName);
            List.Add(item);
            return item;
        }
    }

    public class GridView : ColumnView
    {
        readonly ColumnViewOptionsView optionsView = new ColumnViewOptionsView();
        readonly GridViewAppearances appearance = new GridViewAppearances();
        readonly GridGroupSummaryItemCollection groupSummary = new GridGroupSummaryItemCollection();
        static readonly RepositoryItemCheckEdit checkItem = new RepositoryItemCheckEdit();
        static readonly RepositoryItemPictureEdit pictureItem = new RepositoryItemPictureEdit { SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom };

        // mouse state
        GridColumn pressedColumn, resizeColumn;
        Point pressPoint;
        bool dragging;
        int resizeStartWidth, anchorHandle = GridControl.InvalidRowHandle;
        // cell editor
        BaseEdit editor;
        GridColumn editColumn;
        DataRow editRow;
        object editOriginal;

        public ColumnViewOptionsView OptionsView { get { return optionsView; } }
        public GridViewAppearances Appearance { get { return appearance; } }
        public GridGroupSummaryItemCollection GroupSummary { get { return groupSummary; } }
        /// <summary>
        /// Only stored in this stub and never read while painting, since no group rows or group
        /// footers are drawn; in DevExpress this setting decides when group footers appear.
        /// </summary>
        public GroupFooterShowMode GroupFooterShowMode { get; set; }

        /// <summary>The field whose text shows under each row when OptionsView.ShowPreview is on.</summary>
        public string PreviewFieldName { get; set; } = "";
        /// <summary>Width of the row indicator; -1 for the default.</summary>
        public int IndicatorWidth { get; set; } = -1;

        public event RowCellStyleEventHandler RowCellStyle;
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
        public event CustomDrawEventHandler CustomDrawEmptyForeground;
        public event GridMenuEventHandler ShowGridMenu;

        /// <summary>The text shown under a row: its value of PreviewFieldName.</summary>
        public string GetRowPreviewDisplayText(int rowHandle)
        {
            if (string.IsNullOrEmpty(PreviewFieldName)) return "";
            return GetRowCellDisplayText(rowHandle, PreviewFieldName);
        }

        public DevExpress.XtraGrid.Export.BaseExportLink CreateExportLink(DevExpress.XtraExport.IExportProvider provider)
        {
            return new DevExpress.XtraGrid.Export.BaseExportLink(this, provider);
        }

        #region layout
        internal class ColumnInfo
        {
            public GridColumn Column;
            public int X, Width;
            public int ClipLeft, ClipRight;
            public Rectangle Cell(int y, int height)
            {
                int l = Math.Max(X, ClipLeft), r = Math.Min(X + Width, ClipRight);
                return r > l ? new Rectangle(l, y, r - l, height) : Rectangle.Empty;
            }
        }

        internal class RowInfo
        {
            public int Handle;
            public Rectangle Bounds;
            public int CellHeight;
        }

        internal class ViewLayout
        {
            public Rectangle Bounds;
            public int IndicatorWidth, HeaderHeight, RowHeight;
            public int ScrollLeft, ScrollRight, ScrollWidth;
            public List<ColumnInfo> Columns = new List<ColumnInfo>();
            public List<RowInfo> Rows = new List<RowInfo>();
            public int RowsBottom;
        }

        Font ViewFont { get { return appearance.Row.GetFont(GridControl != null ? GridControl.Font : Control.DefaultFont); } }
        Font HeaderFont { get { return appearance.HeaderPanel.GetFont(GridControl != null ? GridControl.Font : Control.DefaultFont); } }
        Font PreviewFont { get { return appearance.Preview.GetFont(ViewFont); } }

        bool HasNewItemRow { get { return optionsView.NewItemRowPosition != NewItemRowPosition.None && CanAddRows; } }
        bool CanAddRows { get { return DataView != null && DataView.AllowNew && OptionsBehavior.Editable; } }

        /// <summary>Rows shown, with the new item row.</summary>
        int DisplayCount { get { return RowCount + (HasNewItemRow ? 1 : 0); } }

        int HandleAt(int displayIndex)
        {
            if (HasNewItemRow)
            {
                if (optionsView.NewItemRowPosition == NewItemRowPosition.Top) return displayIndex == 0 ? GridControl.NewItemRowHandle : displayIndex - 1;
                if (displayIndex == RowCount) return GridControl.NewItemRowHandle;
            }
            return displayIndex;
        }

        int DisplayIndexOf(int handle)
        {
            bool top = HasNewItemRow && optionsView.NewItemRowPosition == NewItemRowPosition.Top;
            if (handle == GridControl.NewItemRowHandle) return top ? 0 : RowCount;
            return top ? handle + 1 : handle;
        }

        int PreviewHeight(int handle, int width)
        {
            if (!optionsView.ShowPreview || handle < 0) return 0;
            string text = GetRowPreviewDisplayText(handle);
            if (text.Length == 0) return 0;
            Font f = PreviewFont;
            int h = TextRenderer.MeasureText(text, f, new Size(Math.Max(width - 16, 20), 0), TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix).Height;
            return Math.Min(h, f.Height * 6) + 4;
        }

        int BaseRowHeight { get { return ViewFont.Height + 6; } }

        ViewLayout CalcLayout(Rectangle bounds)
        {
            ViewLayout l = new ViewLayout();
            l.Bounds = bounds;
            l.IndicatorWidth = IndicatorWidth > 0 ? IndicatorWidth : 16;
            l.HeaderHeight = HeaderFont.Height + 8;
            l.RowHeight = BaseRowHeight;
            List<GridColumn> cells = CellColumns();
            int avail = Math.Max(bounds.Width - l.IndicatorWidth, 0);
            int[] w = new int[cells.Count];
            int total = 0;
            for (int i = 0; i < w.Length; i++) { w[i] = cells[i].Width; total += w[i]; }
            if (optionsView.ColumnAutoWidth && total > 0)
            {
                int used = 0;
                for (int i = 0; i < w.Length; i++)
                {
                    w[i] = i == w.Length - 1 ? avail - used : (int)((long)w[i] * avail / total);
                    used += w[i];
                }
            }
            int x = bounds.X + l.IndicatorWidth, rightWidth = 0, middleWidth = 0;
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i].Fixed == FixedStyle.Right) rightWidth += w[i];
                else if (cells[i].Fixed == FixedStyle.None) middleWidth += w[i];
            }
            int hOffset = GridControl != null && GridControl.HScroll.Visible ? GridControl.HScroll.Value : 0;
            for (int i = 0; i < cells.Count; i++)
                if (cells[i].Fixed == FixedStyle.Left) { l.Columns.Add(new ColumnInfo { Column = cells[i], X = x, Width = w[i] }); x += w[i]; }
            l.ScrollLeft = x;
            l.ScrollWidth = middleWidth;
            l.ScrollRight = Math.Max(x, Math.Min(bounds.Right - rightWidth, x + middleWidth));
            if (optionsView.ColumnAutoWidth) l.ScrollRight = x + middleWidth;
            int mx = x - hOffset;
            for (int i = 0; i < cells.Count; i++)
                if (cells[i].Fixed == FixedStyle.None) { l.Columns.Add(new ColumnInfo { Column = cells[i], X = mx, Width = w[i], ClipLeft = l.ScrollLeft, ClipRight = l.ScrollRight }); mx += w[i]; }
            int rx = l.ScrollRight;
            for (int i = 0; i < cells.Count; i++)
                if (cells[i].Fixed == FixedStyle.Right) { l.Columns.Add(new ColumnInfo { Column = cells[i], X = rx, Width = w[i] }); rx += w[i]; }
            foreach (ColumnInfo c in l.Columns)
                if (c.Column.Fixed != FixedStyle.None) { c.ClipLeft = c.X; c.ClipRight = c.X + c.Width; }

            int y = bounds.Y + l.HeaderHeight;
            int first = GridControl != null && GridControl.VScroll.Visible ? GridControl.VScroll.Value : 0;
            int count = DisplayCount;
            for (int d = first; d < count && y < bounds.Bottom; d++)
            {
                int h = HandleAt(d);
                int height = l.RowHeight + PreviewHeight(h, bounds.Width - l.IndicatorWidth);
                l.Rows.Add(new RowInfo { Handle = h, Bounds = new Rectangle(bounds.X, y, bounds.Width, height), CellHeight = l.RowHeight });
                y += height;
            }
            l.RowsBottom = y;
            return l;
        }

        internal override void UpdateScrollBars(Rectangle client)
        {
            GridControl grid = GridControl;
            EnsureRows();
            bool vVis = grid.VScroll.Visible, hVis = grid.HScroll.Visible;
            int count = DisplayCount, fit = count;
            ViewLayout l = null;
            for (int pass = 0; pass < 2; pass++)
            {
                Rectangle b = client;
                if (vVis) b.Width -= grid.VScroll.Width;
                l = CalcLayout(b);
                hVis = !optionsView.ColumnAutoWidth && l.ScrollWidth > l.ScrollRight - l.ScrollLeft;
                int area = b.Height - l.HeaderHeight - (hVis ? grid.HScroll.Height : 0);
                fit = 0;
                for (int d = count - 1; d >= 0; d--)
                {
                    area -= l.RowHeight + PreviewHeight(HandleAt(d), b.Width - l.IndicatorWidth);
                    if (area < 0) break;
                    fit++;
                }
                vVis = fit < count;
            }
            grid.SetScrollBar(grid.VScroll, vVis, count - 1, Math.Max(fit, 1));
            grid.SetScrollBar(grid.HScroll, hVis, l.ScrollWidth - 1, Math.Max(l.ScrollRight - l.ScrollLeft, 1));
            grid.SetScrollBar(grid.VScroll, vVis, count - 1, Math.Max(fit, 1));
        }

        /// <summary>Scrolls so that the row is shown whole.</summary>
        public void MakeRowVisible(int rowHandle)
        {
            GridControl grid = GridControl;
            if (grid == null) return;
            grid.EnsureLayout();
            if (!grid.VScroll.Visible) return;
            int d = DisplayIndexOf(rowHandle);
            if (d < 0) return;
            Rectangle b = grid.ViewBounds;
            ViewLayout l = CalcLayout(b);
            int first = grid.VScroll.Value;
            if (d < first) { grid.VScroll.Value = d; grid.Invalidate(); return; }
            int area = b.Height - l.HeaderHeight, top = d;
            for (int i = d; i >= 0; i--)
            {
                area -= l.RowHeight + PreviewHeight(HandleAt(i), b.Width - l.IndicatorWidth);
                if (area < 0) break;
                top = i;
            }
            if (top > first) { grid.VScroll.Value = Math.Min(top, Math.Max(0, grid.VScroll.Maximum - grid.VScroll.LargeChange + 1)); grid.Invalidate(); }
        }

        /// <summary>What lies at a point of the grid (client coordinates).</summary>
        public GridHitInfo CalcHitInfo(Point pt)
        {
            GridHitInfo hi = new GridHitInfo();
            if (GridControl == null) return hi;
            EnsureRows();
            GridControl.EnsureLayout();
            ViewLayout l = CalcLayout(GridControl.ViewBounds);
            if (!l.Bounds.Contains(pt)) return hi;
            if (pt.Y < l.Bounds.Y + l.HeaderHeight)
            {
                hi.HitTest = GridHitTest.ColumnPanel;
                foreach (ColumnInfo c in l.Columns)
                {
                    Rectangle r = c.Cell(l.Bounds.Y, l.HeaderHeight);
                    if (r.IsEmpty) continue;
                    if (Math.Abs(pt.X - (c.X + c.Width)) <= 3 && c.X + c.Width <= c.ClipRight) { hi.Column = c.Column; hi.HitTest = GridHitTest.ColumnEdge; return hi; }
                    if (r.Contains(pt)) { hi.Column = c.Column; hi.HitTest = GridHitTest.Column; }
                }
                return hi;
            }
            foreach (RowInfo ri in l.Rows)
            {
                if (!ri.Bounds.Contains(pt)) continue;
                hi.RowHandle = ri.Handle;
                if (pt.X < l.Bounds.X + l.IndicatorWidth) { hi.HitTest = GridHitTest.RowIndicator; return hi; }
                if (pt.Y >= ri.Bounds.Y + ri.CellHeight) { hi.HitTest = GridHitTest.RowPreview; return hi; }
                hi.HitTest = GridHitTest.Row;
                foreach (ColumnInfo c in l.Columns)
                    if (c.Cell(ri.Bounds.Y, ri.CellHeight).Contains(pt)) { hi.Column = c.Column; hi.HitTest = GridHitTest.RowCell; }
                return hi;
            }
            hi.HitTest = GridHitTest.EmptyRow;
            return hi;
        }

        /// <summary>Bounds of a shown cell, or an empty rectangle.</summary>
        Rectangle CellBounds(int rowHandle, GridColumn column)
        {
            ViewLayout l = CalcLayout(GridControl.ViewBounds);
            foreach (RowInfo ri in l.Rows)
                if (ri.Handle == rowHandle)
                    foreach (ColumnInfo c in l.Columns)
                        if (c.Column == column) return c.Cell(ri.Bounds.Y, ri.CellHeight);
            return Rectangle.Empty;
        }
        #endregion

        #region painting
        internal override void Draw(Graphics g, Rectangle bounds)
        {
            EnsureRows();
            ViewPaintStyle style = ViewPaintStyle.Default;
            ViewLayout l = CalcLayout(bounds);
            appearance.Empty.FillBackground(g, bounds, style.EmptyBack);
            Color lineColor = appearance.HorzLine.GetBackColor(style.Line);
            Color vLineColor = appearance.VertLine.GetBackColor(style.Line);

            if (l.HeaderHeight > 0)
            {
                Rectangle ind = new Rectangle(bounds.X, bounds.Y, l.IndicatorWidth, l.HeaderHeight);
                DrawHeaderCell(g, ind, null, style);
                foreach (ColumnInfo c in l.Columns)
                {
                    Rectangle r = c.Cell(bounds.Y, l.HeaderHeight);
                    if (r.IsEmpty) continue;
                    g.SetClip(r);
                    DrawHeaderCell(g, new Rectangle(c.X, bounds.Y, c.Width, l.HeaderHeight), c.Column, style);
                    g.ResetClip();
                }
            }

            int focused = FocusedRowHandle;
            GridColumn focusedColumn = FocusedColumn;
            using (Pen hPen = new Pen(lineColor), vPen = new Pen(vLineColor))
            {
                foreach (RowInfo ri in l.Rows)
                    DrawRow(g, l, ri, ri.Handle == focused, focusedColumn, style, hPen, vPen);
            }

            Rectangle empty = new Rectangle(bounds.X, l.RowsBottom, bounds.Width, bounds.Bottom - l.RowsBottom);
            if (RowCount == 0) empty = new Rectangle(bounds.X, bounds.Y + l.HeaderHeight, bounds.Width, bounds.Height - l.HeaderHeight);
            if (empty.Height > 0 && CustomDrawEmptyForeground != null)
                CustomDrawEmptyForeground(this, new CustomDrawEventArgs(g, empty, appearance.Empty));

            if (editor != null)
            {
                Rectangle r = CellBounds(GetRowHandle(editRow), editColumn);
                if (r.IsEmpty) CloseEditor(); else if (editor.Bounds != r) editor.Bounds = r;
            }
        }

        void DrawHeaderCell(Graphics g, Rectangle r, GridColumn column, ViewPaintStyle style)
        {
            if (r.Width <= 0) return;
            appearance.HeaderPanel.FillBackground(g, r, style.HeaderBack);
            ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
            if (column == null) return;
            Rectangle text = Rectangle.Inflate(r, -4, 0);
            if (column.SortOrder != ColumnSortOrder.None)
            {
                int cx = r.Right - 10, cy = r.Y + r.Height / 2;
                Point[] tri = column.SortOrder == ColumnSortOrder.Ascending
                    ? new Point[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 3) }
                    : new Point[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) };
                g.FillPolygon(SystemBrushes.ControlDarkDark, tri);
                text.Width -= 14;
            }
            TextRenderer.DrawText(g, column.Caption, HeaderFont, text, appearance.HeaderPanel.GetForeColor(style.HeaderFore),
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
        }

        void DrawRow(Graphics g, ViewLayout l, RowInfo ri, bool focused, GridColumn focusedColumn, ViewPaintStyle style, Pen hPen, Pen vPen)
        {
            int h = ri.Handle;
            Rectangle indicator = new Rectangle(ri.Bounds.X, ri.Bounds.Y, l.IndicatorWidth, ri.Bounds.Height);
            Rectangle rowArea = new Rectangle(ri.Bounds.X + l.IndicatorWidth, ri.Bounds.Y, ri.Bounds.Width - l.IndicatorWidth, ri.Bounds.Height);
            Font font = ViewFont;
            if (h == GridControl.NewItemRowHandle)
            {
                appearance.Row.FillBackground(g, rowArea, style.RowBack);
                DrawIndicator(g, indicator, h, false, style);
                // The prompt text is fixed German here, whereas DevExpress takes the new item
                // row's prompt from its localizer, so it follows the application's language.
                using (Font italic = new Font(font, FontStyle.Italic))
                    TextRenderer.DrawText(g, "Hier klicken, um eine neue Zeile hinzuzufügen", italic, Rectangle.Inflate(rowArea, -4, 0), style.NewRowFore,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
                g.DrawLine(hPen, rowArea.Left, rowArea.Bottom - 1, rowArea.Right, rowArea.Bottom - 1);
                return;
            }
            bool selected = IsRowSelected(h);
            AppearanceObject rowApp = appearance.Row;
            // Even and odd row colours apply here whenever their BackColor is set, while
            // DevExpress applies them only once OptionsView.EnableAppearanceEvenRow or
            // EnableAppearanceOddRow is turned on.
            if (h % 2 == 0 && appearance.EvenRow.Options.UseBackColor) rowApp = appearance.EvenRow;
            if (h % 2 == 1 && appearance.OddRow.Options.UseBackColor) rowApp = appearance.OddRow;
            Color back = rowApp.GetBackColor(appearance.Row.GetBackColor(style.RowBack));
            Color fore = rowApp.GetForeColor(appearance.Row.GetForeColor(style.RowFore));
            if (selected && OptionsSelection.MultiSelect) { back = appearance.SelectedRow.GetBackColor(style.SelectedBack); fore = appearance.SelectedRow.GetForeColor(style.SelectedFore); }
            if (focused) { back = appearance.FocusedRow.GetBackColor(style.FocusedBack); fore = appearance.FocusedRow.GetForeColor(style.FocusedFore); }
            using (Brush b = new SolidBrush(back)) g.FillRectangle(b, rowArea);
            DrawIndicator(g, indicator, h, focused, style);

            foreach (ColumnInfo c in l.Columns)
            {
                Rectangle r = c.Cell(ri.Bounds.Y, ri.CellHeight);
                if (r.IsEmpty) continue;
                object value = GetRowCellValue(h, c.Column);
                AppearanceObject app = new AppearanceObject();
                app.BackColor = back;
                app.ForeColor = fore;
                app.Font = font;
                if (RowCellStyle != null) RowCellStyle(this, new RowCellStyleEventArgs(h, c.Column, app));
                g.SetClip(r);
                app.FillBackground(g, r, back);
                DrawCellValue(g, new Rectangle(c.X, r.Y, c.Width, r.Height), c.Column, value, app.GetFont(font), app.GetForeColor(fore));
                if (focused && c.Column == focusedColumn && GridControl.ContainsFocus && editor == null)
                    ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(r, -1, -1));
                g.ResetClip();
                if (c.X + c.Width <= c.ClipRight) g.DrawLine(vPen, c.X + c.Width - 1, r.Top, c.X + c.Width - 1, r.Bottom - 1);
            }
            if (ri.Bounds.Height > ri.CellHeight)
            {
                Rectangle p = new Rectangle(rowArea.X + 12, ri.Bounds.Y + ri.CellHeight + 1, rowArea.Width - 16, ri.Bounds.Height - ri.CellHeight - 2);
                TextRenderer.DrawText(g, GetRowPreviewDisplayText(h), PreviewFont, p, focused ? fore : appearance.Preview.GetForeColor(style.PreviewFore),
                    TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
            }
            g.DrawLine(hPen, rowArea.Left, ri.Bounds.Bottom - 1, rowArea.Right, ri.Bounds.Bottom - 1);
        }

        void DrawIndicator(Graphics g, Rectangle r, int rowHandle, bool focused, ViewPaintStyle style)
        {
            if (r.Width <= 0) return;
            IndicatorObjectInfoArgs info = new IndicatorObjectInfoArgs(rowHandle, r);
            if (rowHandle == GridControl.NewItemRowHandle) info.DisplayText = "*";
            RowIndicatorCustomDrawEventArgs e = new RowIndicatorCustomDrawEventArgs(g, r, appearance.HeaderPanel, rowHandle, info);
            if (CustomDrawRowIndicator != null) CustomDrawRowIndicator(this, e);
            if (e.Handled) return;
            appearance.HeaderPanel.FillBackground(g, r, style.HeaderBack);
            ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
            Rectangle text = r;
            if (focused)
            {
                int cy = r.Y + Math.Min(r.Height, BaseRowHeight) / 2;
                g.FillPolygon(SystemBrushes.ControlText, new Point[] { new Point(r.X + 4, cy - 4), new Point(r.X + 8, cy), new Point(r.X + 4, cy + 4) });
                text.X += 9; text.Width -= 9;
            }
            if (info.DisplayText.Length > 0)
                TextRenderer.DrawText(g, info.DisplayText, ViewFont, new Rectangle(text.X, r.Y, text.Width - 2, Math.Min(r.Height, BaseRowHeight)),
                    appearance.HeaderPanel.GetForeColor(style.HeaderFore), TextFormatFlags.VerticalCenter | TextFormatFlags.Right | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
        }

        /// <summary>Paints a value: a check box or picture as the column's editor does, else its display text.</summary>
        void DrawCellValue(Graphics g, Rectangle r, GridColumn column, object value, Font font, Color fore)
        {
            RepositoryItem item = column.ColumnEdit;
            if (item == null && value is bool) item = checkItem;
            if (item == null && (value is Image || value is byte[])) item = pictureItem;
            if (item is RepositoryItemCheckEdit || item is RepositoryItemPictureEdit)
            {
                item.DrawCell(g, Rectangle.Inflate(r, -1, -1), value, font, fore, HorzAlignment.Center);
                return;
            }
            HorzAlignment align = IsNumber(value) ? HorzAlignment.Far : HorzAlignment.Near;
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
            if (align == HorzAlignment.Far) flags |= TextFormatFlags.Right;
            TextRenderer.DrawText(g, GetDisplayText(column, value), font, Rectangle.Inflate(r, -3, 0), fore, flags);
        }

        static bool IsNumber(object o)
        {
            return o is int || o is long || o is short || o is decimal || o is double || o is float || o is byte;
        }
        #endregion

        #region mouse and keys
        internal override void OnMouseDown(MouseEventArgs e)
        {
            CloseEditor();
            GridHitInfo hi = CalcHitInfo(e.Location);
            if (e.Button == MouseButtons.Right)
            {
                if (hi.InColumn && hi.Column != null) ShowColumnMenu(hi, e.Location);
                return;
            }
            if (e.Button != MouseButtons.Left) return;
            if (hi.HitTest == GridHitTest.ColumnEdge)
            {
                resizeColumn = hi.Column; pressPoint = e.Location; resizeStartWidth = hi.Column.Width;
                return;
            }
            if (hi.HitTest == GridHitTest.Column) { pressedColumn = hi.Column; pressPoint = e.Location; dragging = false; return; }
            if (!hi.InRow) return;
            if (hi.RowHandle == GridControl.NewItemRowHandle)
            {
                if (hi.Column != null) FocusedColumn = hi.Column;
                AddNewRow();
                if (hi.Column != null) ShowEditor();
                return;
            }
            bool sameCell = hi.RowHandle == FocusedRowHandle && hi.Column != null && hi.Column == FocusedColumn;
            if (hi.Column != null) FocusedColumn = hi.Column;
            Keys mods = Control.ModifierKeys;
            if (OptionsSelection.MultiSelect && (mods & Keys.Control) != 0)
            {
                SetFocusedRow(hi.RowHandle, false);
                if (IsRowSelected(hi.RowHandle)) UnselectRow(hi.RowHandle); else SelectRow(hi.RowHandle);
                anchorHandle = hi.RowHandle;
            }
            else if (OptionsSelection.MultiSelect && (mods & Keys.Shift) != 0 && anchorHandle >= 0)
            {
                SetFocusedRow(hi.RowHandle, false);
                ClearSelection();
                SelectRange(anchorHandle, hi.RowHandle);
            }
            else
            {
                SetFocusedRow(hi.RowHandle, true);
                anchorHandle = hi.RowHandle;
                if (hi.InRowCell && e.Clicks == 1 && CanEdit(hi.Column))
                {
                    if (EditItem(hi.Column) is RepositoryItemCheckEdit) ToggleCheck(hi.RowHandle, hi.Column);
                    else if (sameCell) ShowEditor();
                }
            }
        }

        internal override void OnMouseMove(MouseEventArgs e)
        {
            GridControl grid = GridControl;
            if (resizeColumn != null)
            {
                resizeColumn.Width = resizeStartWidth + e.X - pressPoint.X;
                return;
            }
            if (pressedColumn != null && Math.Abs(e.X - pressPoint.X) > 4) dragging = true;
            if (dragging) { grid.Cursor = Cursors.Hand; return; }
            GridHitInfo hi = CalcHitInfo(e.Location);
            grid.Cursor = hi.HitTest == GridHitTest.ColumnEdge ? Cursors.VSplit : Cursors.Default;
        }

        internal override void OnMouseUp(MouseEventArgs e)
        {
            GridColumn pressed = pressedColumn;
            bool wasDragging = dragging;
            pressedColumn = null; resizeColumn = null; dragging = false;
            GridControl.Cursor = Cursors.Default;
            if (pressed == null) return;
            GridHitInfo hi = CalcHitInfo(new Point(e.X, Math.Min(e.Y, GridControl.ViewBounds.Y + 2)));
            if (wasDragging)
            {
                if (hi.Column != null && hi.Column != pressed) pressed.VisibleIndex = hi.Column.VisibleIndex;
                return;
            }
            if (hi.Column != pressed) return;
            Keys mods = Control.ModifierKeys;
            if ((mods & Keys.Control) != 0) { pressed.SortOrder = ColumnSortOrder.None; return; }
            ColumnSortOrder next = pressed.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            if ((mods & Keys.Shift) == 0)
                foreach (GridColumn c in Columns) if (c != pressed && c.GroupIndex < 0) c.SortOrder = ColumnSortOrder.None;
            pressed.SortOrder = next;
        }

        internal override void OnMouseWheel(MouseEventArgs e)
        {
            ScrollBar v = GridControl.VScroll;
            if (!v.Visible) return;
            CloseEditor();
            int max = Math.Max(0, v.Maximum - v.LargeChange + 1);
            v.Value = Math.Max(0, Math.Min(max, v.Value - Math.Sign(e.Delta) * 3));
            GridControl.Invalidate();
        }

        internal override void OnScroll() { CloseEditor(); }

        internal override void OnHidden() { CloseEditor(); }

        internal override void OnKeyDown(KeyEventArgs e)
        {
            int count = RowCount, h = FocusedRowHandle;
            int page = Math.Max(1, GridControl.VScroll.Visible ? GridControl.VScroll.LargeChange : count);
            switch (e.KeyCode)
            {
                case Keys.Up: MoveFocus(h - 1, e.Shift); break;
                case Keys.Down: MoveFocus(h + 1, e.Shift); break;
                case Keys.PageUp: MoveFocus(h - page, e.Shift); break;
                case Keys.PageDown: MoveFocus(h + page, e.Shift); break;
                case Keys.Home: if (e.Control) MoveFocus(0, e.Shift); else MoveColumn(int.MinValue); break;
                case Keys.End: if (e.Control) MoveFocus(count - 1, e.Shift); else MoveColumn(int.MaxValue); break;
                case Keys.Left: MoveColumn(-1); break;
                case Keys.Right: MoveColumn(1); break;
                case Keys.Enter: case Keys.F2: ShowEditor(); break;
                case Keys.Space:
                    if (CanEdit(FocusedColumn) && EditItem(FocusedColumn) is RepositoryItemCheckEdit) ToggleCheck(h, FocusedColumn);
                    else return;
                    break;
                case Keys.A:
                    if (!e.Control) return;
                    SelectAll();
                    break;
                default: return;
            }
            e.Handled = true;
        }

        internal override void OnKeyPress(KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar) || e.KeyChar == ' ' && EditItem(FocusedColumn) is RepositoryItemCheckEdit) return;
            GridColumn c = FocusedColumn;
            if (FocusedRowHandle < 0 || !CanEdit(c)) return;
            RepositoryItem item = EditItem(c);
            ShowEditor();
            if (editor == null) return;
            e.Handled = true;
            if (item is RepositoryItemTextEdit && !(item is RepositoryItemPopupBase) && !(item is RepositoryItemSpinEdit))
            {
                editor.EditValue = e.KeyChar.ToString();
                foreach (Control inner in editor.Controls)
                    if (inner is TextBoxBase) ((TextBoxBase)inner).SelectionStart = ((TextBoxBase)inner).TextLength;
            }
        }

        void MoveFocus(int handle, bool extend)
        {
            int count = RowCount;
            if (count == 0) return;
            handle = Math.Max(0, Math.Min(count - 1, handle));
            if (extend && OptionsSelection.MultiSelect && anchorHandle >= 0)
            {
                SetFocusedRow(handle, false);
                ClearSelection();
                SelectRange(anchorHandle, handle);
            }
            else
            {
                SetFocusedRow(handle, true);
                anchorHandle = handle;
            }
            MakeRowVisible(handle);
        }

        void MoveColumn(int delta)
        {
            List<GridColumn> cells = CellColumns();
            if (cells.Count == 0) return;
            int i = cells.IndexOf(FocusedColumn);
            if (delta == int.MinValue) i = 0;
            else if (delta == int.MaxValue) i = cells.Count - 1;
            else i = Math.Max(0, Math.Min(cells.Count - 1, i + delta));
            FocusedColumn = cells[i];
        }

        internal override void OnFocusedRowMoved() { CloseEditor(); }
        #endregion

        #region column menu
        /// <summary>The header's right-click menu: sorting and hiding entries, then what ShowGridMenu handlers add.</summary>
        void ShowColumnMenu(GridHitInfo hi, Point pt)
        {
            GridColumn column = hi.Column;
            GridViewColumnMenu menu = new GridViewColumnMenu(this, column);
            // The menu captions are fixed German strings, while DevExpress builds its column menu
            // from localized texts. This menu offers only sorting, hiding and showing columns, far
            // fewer entries than the DevExpress column header menu.
            menu.Items.Add(new DXMenuItem("Aufsteigend sortieren", delegate { SortOnly(column, ColumnSortOrder.Ascending); }));
            menu.Items.Add(new DXMenuItem("Absteigend sortieren", delegate { SortOnly(column, ColumnSortOrder.Descending); }));
            menu.Items.Add(new DXMenuItem("Sortierung aufheben", delegate { column.SortOrder = ColumnSortOrder.None; }));
            DXMenuItem hide = new DXMenuItem("Spalte ausblenden", delegate { column.Visible = false; });
            hide.BeginGroup = true;
            hide.Enabled = VisibleColumns.Count > 1;
            menu.Items.Add(hide);
            DXSubMenuItem show = new DXSubMenuItem("Spalten anzeigen");
            foreach (GridColumn c in Columns)
            {
                GridColumn col = c;
                DXMenuCheckItem item = new DXMenuCheckItem(c.Caption, c.Visible);
                item.Click += delegate { col.Visible = !col.Visible; };
                show.Items.Add(item);
            }
            menu.Items.Add(show);
            GridMenuEventArgs e = new GridMenuEventArgs(GridMenuType.Column, menu);
            if (ShowGridMenu != null) ShowGridMenu(this, e);
            if (e.Allow && e.Menu != null && e.Menu.Items.Count > 0) e.Menu.ShowPopup(GridControl, pt);
        }

        void SortOnly(GridColumn column, ColumnSortOrder order)
        {
            foreach (GridColumn c in Columns) if (c != column && c.GroupIndex < 0) c.SortOrder = ColumnSortOrder.None;
            column.SortOrder = order;
        }
        #endregion

        #region editing
        /// <summary>The editor settings of a column: its ColumnEdit, else one fitting the field's type.</summary>
        RepositoryItem EditItem(GridColumn column)
        {
            if (column == null) return null;
            if (column.ColumnEdit != null) return column.ColumnEdit;
            Type t = FieldType(column);
            if (t == typeof(bool)) return checkItem;
            if (t == typeof(byte[]) || typeof(Image).IsAssignableFrom(t)) return pictureItem;
            if (t == typeof(DateTime)) return new RepositoryItemDateEdit();
            return new RepositoryItemTextEdit();
        }

        Type FieldType(GridColumn column)
        {
            switch (column.UnboundType)
            {
                case UnboundColumnType.Boolean: return typeof(bool);
                case UnboundColumnType.DateTime: return typeof(DateTime);
                case UnboundColumnType.Integer: return typeof(int);
                case UnboundColumnType.Decimal: return typeof(decimal);
                case UnboundColumnType.String: return typeof(string);
                case UnboundColumnType.Object: return typeof(object);
            }
            DataView dv = DataView;
            return dv != null && dv.Table.Columns.Contains(column.FieldName) ? dv.Table.Columns[column.FieldName].DataType : typeof(object);
        }

        void ToggleCheck(int rowHandle, GridColumn column)
        {
            object v = GetRowCellValue(rowHandle, column);
            bool on = v is bool ? (bool)v : (v != null && !(v is DBNull) && Convert.ToDecimal(v) != 0);
            Type t = FieldType(column);
            object nv = t == typeof(bool) || t == typeof(object) ? (object)!on : Convert.ChangeType(on ? 0 : 1, t);
            SetRowCellValue(rowHandle, column, nv);
        }

        /// <summary>Opens the editor of the focused cell, made by the column's repository item.</summary>
        public void ShowEditor()
        {
            GridControl grid = GridControl;
            if (editor != null || grid == null || !grid.IsHandleCreated) return;
            int h = FocusedRowHandle;
            GridColumn column = FocusedColumn;
            if (h < 0 || !CanEdit(column)) return;
            RepositoryItem item = EditItem(column);
            if (item is RepositoryItemPictureEdit) return;
            if (item is RepositoryItemCheckEdit) { ToggleCheck(h, column); return; }
            MakeRowVisible(h);
            Rectangle r = CellBounds(h, column);
            if (r.IsEmpty) return;
            object value = GetRowCellValue(h, column);
            editor = item.CreateEditor();
            editColumn = column;
            editRow = GetDataRow(h);
            editor.EditValue = value is DBNull ? null : value;
            editOriginal = editor.EditValue;
            editor.Bounds = r;
            editor.KeyDown += Editor_KeyDown;
            editor.Leave += Editor_Leave;
            grid.Controls.Add(editor);
            editor.BringToFront();
            editor.Focus();
            grid.Invalidate();
        }

        void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !(editor is MemoEdit)) { CloseEditor(); GridControl.Focus(); e.Handled = true; }
            else if (e.KeyCode == Keys.Escape) { HideEditor(); GridControl.Focus(); e.Handled = true; }
        }

        void Editor_Leave(object sender, EventArgs e) { CloseEditor(); }

        /// <summary>Closes the cell editor and stores its value in the cell.</summary>
        public override void CloseEditor()
        {
            BaseEdit ed = editor;
            if (ed == null) return;
            object value = ed.EditValue;
            RemoveEditor(ed);
            if (Equals(value, editOriginal)) return;
            int h = GetRowHandle(editRow);
            if (h < 0) return;
            // A rejected value is reported in a plain message box and dropped, since the editor
            // has already been removed at this point. DevExpress instead treats it as an invalid
            // value, by default shows an error and keeps the editor open so the value can be
            // corrected.
            try { SetRowCellValue(h, editColumn, value); }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                MessageBox.Show("Ungültiger Wert: " + ex.Message, editColumn.Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>Closes the cell editor without keeping its value.</summary>
        public void HideEditor()
        {
            if (editor != null) RemoveEditor(editor);
        }

        void RemoveEditor(BaseEdit ed)
        {
            editor = null;
            ed.Leave -= Editor_Leave;
            ed.KeyDown -= Editor_KeyDown;
            GridControl grid = GridControl;
            if (ed.ContainsFocus && grid != null) grid.Focus();
            if (grid != null) grid.Controls.Remove(ed);
            if (grid != null && grid.IsHandleCreated) grid.BeginInvoke(new MethodInvoker(ed.Dispose)); else ed.Dispose();
            if (grid != null) grid.Invalidate();
        }
        #endregion

        #region layout in the registry
        /// <summary>Stores each column's position, width, sorting, grouping and fixing under the key (below HKEY_CURRENT_USER unless it names a root).</summary>
        public void SaveLayoutToRegistry(string path)
        {
            // Each column gets one registry value holding six numbers joined by semicolons:
            // visible index, width, sort order, sort index, fixed style and group index.
            // DevExpress saves a serialized layout of the whole view, including options this stub
            // does not store, such as filters.
            using (RegistryKey key = OpenKey(path, true))
            {
                foreach (GridColumn c in Columns)
                    key.SetValue(ColumnKey(c), string.Join(";", new string[] {
                        c.VisibleIndex.ToString(CultureInfo.InvariantCulture), c.Width.ToString(CultureInfo.InvariantCulture),
                        ((int)c.SortOrder).ToString(CultureInfo.InvariantCulture), c.SortIndex.ToString(CultureInfo.InvariantCulture),
                        ((int)c.Fixed).ToString(CultureInfo.InvariantCulture), c.GroupIndex.ToString(CultureInfo.InvariantCulture) }));
            }
        }

        /// <summary>Restores what SaveLayoutToRegistry stored; columns without a stored value stay as they are.</summary>
        public void RestoreLayoutFromRegistry(string path)
        {
            List<KeyValuePair<GridColumn, int[]>> found = new List<KeyValuePair<GridColumn, int[]>>();
            using (RegistryKey key = OpenKey(path, false))
            {
                if (key == null) return;
                foreach (GridColumn c in Columns)
                {
                    string[] parts = Convert.ToString(key.GetValue(ColumnKey(c))).Split(';');
                    if (parts.Length < 6) continue;
                    int[] v = new int[6];
                    bool ok = true;
                    for (int i = 0; i < 6; i++) ok &= int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out v[i]);
                    if (ok) found.Add(new KeyValuePair<GridColumn, int[]>(c, v));
                }
            }
            if (found.Count == 0) return;
            // Columns are first hidden and unsorted, then shown again in ascending order of their
            // stored visible index, so that each assignment shifts the later ones into place. Sort
            // orders are then applied in ascending order of their stored sort index, which
            // rebuilds the same sort priority. A stored visible index below zero leaves the column
            // hidden.
            BeginUpdate();
            try
            {
                foreach (KeyValuePair<GridColumn, int[]> p in found)
                {
                    p.Key.Width = p.Value[1];
                    p.Key.Fixed = (FixedStyle)p.Value[4];
                    p.Key.GroupIndex = p.Value[5];
                    p.Key.Visible = false;
                    p.Key.SortOrder = ColumnSortOrder.None;
                }
                found.Sort((a, b) => a.Value[0].CompareTo(b.Value[0]));
                foreach (KeyValuePair<GridColumn, int[]> p in found) if (p.Value[0] >= 0) p.Key.VisibleIndex = p.Value[0];
                found.Sort((a, b) => a.Value[3].CompareTo(b.Value[3]));
                foreach (KeyValuePair<GridColumn, int[]> p in found) if (p.Value[2] != 0 && p.Value[3] >= 0) p.Key.SortOrder = (ColumnSortOrder)p.Value[2];
            }
            finally { EndUpdate(); }
        }

        static string ColumnKey(GridColumn c) { return string.IsNullOrEmpty(c.Name) ? c.FieldName : c.Name; }

        static RegistryKey OpenKey(string path, bool create)
        {
            RegistryKey root = Registry.CurrentUser;
            path = path.Trim('\\');
            string[] roots = { "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE" };
            foreach (string r in roots)
                if (path.StartsWith(r, StringComparison.OrdinalIgnoreCase))
                {
                    if (r == "HKEY_LOCAL_MACHINE") root = Registry.LocalMachine;
                    path = path.Substring(r.Length).TrimStart('\\');
                }
            return create ? root.CreateSubKey(path) : root.OpenSubKey(path);
        }
        #endregion
    }
}
