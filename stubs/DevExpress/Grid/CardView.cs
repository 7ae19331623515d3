// Stand-in for the DevExpress WinForms suite: the card view (DevExpress.XtraGrid.Views.Card.CardView).
// Shows each row as a card: a caption bar, then one "caption: value" line a shown column; cards flow left to right, then down.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Card
{
    /// <summary>
    /// Lays out the rows as equal-sized cards in lines across the client width, at least one card
    /// per line. CardsPerLine, CardBounds and FirstCard give the layout, and the vertical scroll
    /// value counts whole card lines; the horizontal bar is hidden. Painting, hit-testing, mouse
    /// wheel and arrow keys all use these same helpers, so a click or keystroke lands on the card
    /// that was drawn there. A card's height grows with the number of non-grouped shown columns,
    /// one line per column, and is never less than one line.
    /// </summary>
    public class CardViewAppearances
    {
        public AppearanceObject Card { get; } = new AppearanceObject();
        public AppearanceObject CardCaption { get; } = new AppearanceObject();
        public AppearanceObject FocusedCardCaption { get; } = new AppearanceObject();
        public AppearanceObject FieldCaption { get; } = new AppearanceObject();
        public AppearanceObject FieldValue { get; } = new AppearanceObject();
        public AppearanceObject EmptySpace { get; } = new AppearanceObject();
    }

    public class CardView : ColumnView
    {
        const int Gap = 10;
        readonly CardViewAppearances appearance = new CardViewAppearances();

        public CardViewAppearances Appearance { get { return appearance; } }

        /// <summary>The card caption: {0} is the card's number (from 1), {1}, {2} ... the values of the shown columns.</summary>
        public string CardCaptionFormat { get; set; } = "Datensatz {0}";
        public int CardWidth { get; set; } = 200;

        Font ViewFont { get { return GridControl != null ? GridControl.Font : Control.DefaultFont; } }
        int LineHeight { get { return ViewFont.Height + 4; } }
        int CardHeight { get { return LineHeight + 2 + Math.Max(1, CellColumns().Count) * LineHeight + 6; } }

        int CardsPerLine(Rectangle bounds) { return Math.Max(1, (bounds.Width - Gap) / (CardWidth + Gap)); }

        /// <summary>The caption of a card.</summary>
        public string GetCardCaption(int rowHandle)
        {
            List<object> args = new List<object> { rowHandle + 1 };
            foreach (GridColumn c in CellColumns()) args.Add(GetRowCellDisplayText(rowHandle, c));
            try { return string.Format(CardCaptionFormat ?? "", args.ToArray()); }
            catch (FormatException) { return CardCaptionFormat; }
        }

        int FirstCard(Rectangle bounds)
        {
            GridControl g = GridControl;
            return (g != null && g.VScroll.Visible ? g.VScroll.Value : 0) * CardsPerLine(bounds);
        }

        Rectangle CardBounds(Rectangle bounds, int index, int first)
        {
            int per = CardsPerLine(bounds), i = index - first;
            return new Rectangle(bounds.X + Gap + (i % per) * (CardWidth + Gap), bounds.Y + Gap + (i / per) * (CardHeight + Gap), CardWidth, CardHeight);
        }

        internal override void UpdateScrollBars(Rectangle client)
        {
            GridControl grid = GridControl;
            grid.SetScrollBar(grid.HScroll, false, 0, 1);
            Rectangle b = client;
            b.Width -= grid.VScroll.Width;
            int lines = (RowCount + CardsPerLine(b) - 1) / CardsPerLine(b);
            int fit = Math.Max(1, (b.Height - Gap) / (CardHeight + Gap));
            grid.SetScrollBar(grid.VScroll, lines > fit, lines - 1, fit);
        }

        internal override void Draw(Graphics g, Rectangle bounds)
        {
            EnsureRows();
            ViewPaintStyle style = ViewPaintStyle.Default;
            appearance.EmptySpace.FillBackground(g, bounds, style.EmptyBack);
            int first = FirstCard(bounds), focused = FocusedRowHandle;
            List<GridColumn> cells = CellColumns();
            Font font = ViewFont;
            using (Font bold = new Font(font, FontStyle.Bold))
            using (Pen border = new Pen(style.Line))
            {
                for (int h = first; h < RowCount; h++)
                {
                    Rectangle r = CardBounds(bounds, h, first);
                    if (r.Y > bounds.Bottom) break;
                    appearance.Card.FillBackground(g, r, style.CardBack);
                    Rectangle cap = new Rectangle(r.X, r.Y, r.Width, LineHeight + 2);
                    AppearanceObject capApp = h == focused ? appearance.FocusedCardCaption : appearance.CardCaption;
                    capApp.FillBackground(g, cap, h == focused ? style.FocusedBack : style.CardCaptionBack);
                    TextRenderer.DrawText(g, GetCardCaption(h), capApp.GetFont(bold), Rectangle.Inflate(cap, -4, 0),
                        capApp.GetForeColor(h == focused ? style.FocusedFore : style.HeaderFore), TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
                    int y = cap.Bottom + 2;
                    int captionWidth = r.Width * 2 / 5;
                    foreach (GridColumn c in cells)
                    {
                        TextRenderer.DrawText(g, c.Caption + ":", appearance.FieldCaption.GetFont(font), new Rectangle(r.X + 4, y, captionWidth - 4, LineHeight),
                            appearance.FieldCaption.GetForeColor(style.RowFore), TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
                        TextRenderer.DrawText(g, GetRowCellDisplayText(h, c), appearance.FieldValue.GetFont(font), new Rectangle(r.X + captionWidth, y, r.Width - captionWidth - 4, LineHeight),
                            appearance.FieldValue.GetForeColor(style.RowFore), TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
                        y += LineHeight;
                    }
                    g.DrawRectangle(border, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
            }
        }

        /// <summary>The handle of the card at a point, or InvalidRowHandle.</summary>
        public int GetRowHandleAt(Point pt)
        {
            if (GridControl == null) return GridControl.InvalidRowHandle;
            GridControl.EnsureLayout();
            Rectangle bounds = GridControl.ViewBounds;
            int first = FirstCard(bounds);
            for (int h = first; h < RowCount; h++)
            {
                Rectangle r = CardBounds(bounds, h, first);
                if (r.Y > bounds.Bottom) break;
                if (r.Contains(pt)) return h;
            }
            return GridControl.InvalidRowHandle;
        }

        internal override void OnMouseDown(MouseEventArgs e)
        {
            int h = GetRowHandleAt(e.Location);
            if (h >= 0 && e.Button == MouseButtons.Left)
            {
                if (OptionsSelection.MultiSelect && (Control.ModifierKeys & Keys.Control) != 0) { SetFocusedRow(h, false); SelectRow(h); }
                else SetFocusedRow(h, true);
            }
        }

        internal override void OnMouseWheel(MouseEventArgs e)
        {
            ScrollBar v = GridControl.VScroll;
            if (!v.Visible) return;
            v.Value = Math.Max(0, Math.Min(Math.Max(0, v.Maximum - v.LargeChange + 1), v.Value - Math.Sign(e.Delta)));
            GridControl.Invalidate();
        }

        internal override void OnKeyDown(KeyEventArgs e)
        {
            int per = GridControl != null ? CardsPerLine(GridControl.ViewBounds) : 1, h = FocusedRowHandle;
            switch (e.KeyCode)
            {
                case Keys.Left: h--; break;
                case Keys.Right: h++; break;
                case Keys.Up: h -= per; break;
                case Keys.Down: h += per; break;
                default: return;
            }
            if (RowCount > 0) SetFocusedRow(Math.Max(0, Math.Min(RowCount - 1, h)), true);
            e.Handled = true;
        }
    }
}
