// Stand-in for the DevExpress WinForms suite: printing a grid (DevExpress.XtraPrinting).
// A PrintableComponentLink lays its component (a GridControl) out on pages of the chosen paper: the page header
// and footer lines in the top and bottom margins, then the main view's column captions and rows as a table.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraPrinting
{
    /// <summary>
    /// The link prints only the main view's cell columns as a plain bordered table, with fixed grey
    /// and black colours and a caption row on every page, whereas the DevExpress link also prints
    /// group rows and footers, paints with the view's print appearances and builds its document
    /// from bricks.
    /// </summary>
    public enum BrickAlignment { None = 0, Near = 1, Center = 2, Far = 3 }

    /// <summary>A page header or footer: Content holds up to three texts printed at the left, in the middle and at the right;
    /// LineAlignment places them at the top, middle or bottom of the margin. [Page #], [Pages #] and [Date Printed] are filled in.</summary>
    public class PageArea
    {
        readonly StringCollection content = new StringCollection();
        public StringCollection Content { get { return content; } }
        public Font Font { get; set; } = new Font("Tahoma", 10f);
        public BrickAlignment LineAlignment { get; set; } = BrickAlignment.Near;
    }

    public class PageHeaderArea : PageArea { }

    public class PageFooterArea : PageArea { }

    public class PageHeaderFooter
    {
        public PageHeaderArea Header { get; } = new PageHeaderArea();
        public PageFooterArea Footer { get; } = new PageFooterArea();
    }

    /// <summary>Holds the links whose documents it shows.</summary>
    public class PrintingSystem : Component
    {
        public PrintingSystem() { Links = new LinkCollection(this); }
        public LinkCollection Links { get; private set; }

        public class LinkCollection : System.Collections.CollectionBase
        {
            readonly PrintingSystem owner;
            internal LinkCollection(PrintingSystem owner) { this.owner = owner; }
            public void Add(object link) { List.Add(link); if (link is PrintableComponentLink) ((PrintableComponentLink)link).PrintingSystem = owner; }
            public void AddRange(object[] links) { foreach (object l in links) Add(l); }
        }
    }

    /// <summary>Prints a component (a GridControl: its main view's shown columns and rows).</summary>
    public class PrintableComponentLink : Component
    {
        readonly PageHeaderFooter pageHeaderFooter = new PageHeaderFooter();
        List<Page> pages;

        public IComponent Component { get; set; }
        public PrintingSystem PrintingSystem { get; set; }
        public bool Landscape { get; set; }
        public PaperKind PaperKind { get; set; } = PaperKind.A4;
        /// <summary>The page margins in hundredths of an inch.</summary>
        public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);
        /// <summary>The PageHeaderFooter with the header and footer texts.</summary>
        public object PageHeaderFooter { get { return pageHeaderFooter; } }

        public int PageCount { get { return pages == null ? 0 : pages.Count; } }

        /// <summary>Paper size in hundredths of an inch, turned for landscape.</summary>
        public Size PageSize
        {
            get
            {
                Size s;
                switch (PaperKind)
                {
                    case PaperKind.Letter: s = new Size(850, 1100); break;
                    case PaperKind.Legal: s = new Size(850, 1400); break;
                    case PaperKind.A3: s = new Size(1169, 1654); break;
                    case PaperKind.A5: s = new Size(583, 827); break;
                    case PaperKind.B5: s = new Size(693, 984); break;
                    default: s = new Size(827, 1169); break;
                }
                return Landscape ? new Size(s.Height, s.Width) : s;
            }
        }

        class Page { public int First, Count; }

        public void CreateDocument(PrintingSystem ps)
        {
            if (ps != null) PrintingSystem = ps;
            CreateDocument();
        }

        /// <summary>Lays the component's rows out on pages.</summary>
        public void CreateDocument()
        {
            ColumnView view = View;
            pages = new List<Page>();
            int rows = view == null ? 0 : view.RowCount;
            Rectangle body = BodyBounds;
            using (Bitmap b = new Bitmap(1, 1))
            {
                b.SetResolution(100, 100);
                Graphics g = Graphics.FromImage(b);
                int rowHeight = RowHeight(g);
                int perPage = Math.Max(1, (body.Height - rowHeight) / rowHeight);
                int first = 0;
                do
                {
                    pages.Add(new Page { First = first, Count = Math.Min(perPage, rows - first) });
                    first += perPage;
                } while (first < rows);
                g.Dispose();
            }
        }

        ColumnView View
        {
            get
            {
                GridControl grid = Component as GridControl;
                return grid == null ? null : grid.MainView as ColumnView;
            }
        }

        Font TableFont { get { GridControl grid = Component as GridControl; return grid != null ? grid.Font : Control.DefaultFont; } }

        int RowHeight(Graphics g) { return (int)Math.Ceiling(TableFont.GetHeight(g)) + 6; }

        Rectangle BodyBounds
        {
            get
            {
                Size s = PageSize;
                return new Rectangle(Margins.Left, Margins.Top, s.Width - Margins.Left - Margins.Right, s.Height - Margins.Top - Margins.Bottom);
            }
        }

        /// <summary>Paints one page (units: hundredths of an inch).</summary>
        internal void PaintPage(Graphics g, int index)
        {
            if (pages == null) CreateDocument();
            Size size = PageSize;
            Rectangle body = BodyBounds;
            PageHeaderFooter hf = pageHeaderFooter;
            PaintArea(g, hf.Header, new Rectangle(body.X, 0, body.Width, body.Y), index);
            PaintArea(g, hf.Footer, new Rectangle(body.X, body.Bottom, body.Width, size.Height - body.Bottom), index);
            ColumnView view = View;
            if (view == null) return;
            List<GridColumn> columns = view.CellColumns();
            if (columns.Count == 0) return;
            int total = 0;
            foreach (GridColumn c in columns) total += c.Width;
            int[] x = new int[columns.Count + 1];
            x[0] = body.X;
            for (int i = 0; i < columns.Count; i++) x[i + 1] = x[i] + (int)((long)columns[i].Width * body.Width / total);
            int rh = RowHeight(g), y = body.Y;
            Font font = TableFont;
            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter, LineAlignment = StringAlignment.Center };
            using (Font bold = new Font(font, FontStyle.Bold))
            {
                g.FillRectangle(Brushes.Gainsboro, body.X, y, body.Width, rh);
                for (int i = 0; i < columns.Count; i++)
                {
                    g.DrawRectangle(Pens.Gray, x[i], y, x[i + 1] - x[i], rh);
                    g.DrawString(columns[i].Caption, bold, Brushes.Black, new RectangleF(x[i] + 3, y, x[i + 1] - x[i] - 6, rh), sf);
                }
            }
            y += rh;
            Page page = pages[index];
            for (int h = page.First; h < page.First + page.Count; h++)
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    g.DrawRectangle(Pens.Gray, x[i], y, x[i + 1] - x[i], rh);
                    object v = view.GetRowCellValue(h, columns[i]);
                    // Cell alignment follows only the value's type here, whereas the DevExpress
                    // link takes it from the column's appearance.
                    sf.Alignment = v is decimal || v is int || v is double || v is long ? StringAlignment.Far : StringAlignment.Near;
                    g.DrawString(view.GetRowCellDisplayText(h, columns[i]), font, Brushes.Black, new RectangleF(x[i] + 3, y, x[i + 1] - x[i] - 6, rh), sf);
                }
                y += rh;
            }
        }

        void PaintArea(Graphics g, PageArea area, Rectangle r, int index)
        {
            if (area.Content.Count == 0 || r.Height <= 0) return;
            StringAlignment[] horz = { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far };
            StringAlignment vert = area.LineAlignment == BrickAlignment.Center ? StringAlignment.Center
                : area.LineAlignment == BrickAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            Rectangle inner = Rectangle.Inflate(r, 0, -20);
            for (int i = 0; i < Math.Min(3, area.Content.Count); i++)
            {
                // Only these three placeholders are filled in, whereas the DevExpress link also
                // fills in others such as [Time Printed] and [User Name], which this stub prints
                // as written.
                string text = (area.Content[i] ?? "").Replace("[Page #]", (index + 1).ToString()).Replace("[Pages #]", PageCount.ToString())
                    .Replace("[Date Printed]", DateTime.Today.ToShortDateString());
                using (StringFormat sf = new StringFormat { Alignment = horz[i], LineAlignment = vert })
                    g.DrawString(text, area.Font, Brushes.Black, inner, sf);
            }
        }

        /// <summary>A PrintDocument that prints the pages.</summary>
        public PrintDocument CreatePrintDocument()
        {
            if (pages == null) CreateDocument();
            PrintDocument doc = new PrintDocument();
            int page = 0;
            doc.BeginPrint += delegate { page = 0; };
            doc.QueryPageSettings += delegate (object s, QueryPageSettingsEventArgs e) { e.PageSettings.Landscape = Landscape; e.PageSettings.Margins = Margins; };
            doc.PrintPage += delegate (object s, PrintPageEventArgs e)
            {
                PaintPage(e.Graphics, page++);
                e.HasMorePages = page < PageCount;
            };
            return doc;
        }

        /// <summary>Shows the pages in a preview window, from which they can be printed.</summary>
        public void ShowPreview()
        {
            if (pages == null) CreateDocument();
            new DevExpress.XtraReports.UI.ReportPrintTool(this).ShowPreviewDialog();
        }

        /// <summary>The page as a picture (1 pixel = 1/100 inch, times the zoom).</summary>
        public Bitmap RenderPage(int index, float zoom)
        {
            Size s = PageSize;
            Bitmap b = new Bitmap((int)(s.Width * zoom), (int)(s.Height * zoom));
            b.SetResolution(100, 100);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                g.PageUnit = GraphicsUnit.Pixel;
                g.ScaleTransform(zoom, zoom);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                PaintPage(g, index);
            }
            return b;
        }
    }
}
