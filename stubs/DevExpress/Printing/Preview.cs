// Stand-in for the DevExpress WinForms suite: the print preview window (DevExpress.XtraReports.UI.ReportPrintTool).
// Shows the link's pages as pictures, one below the other, with buttons to print them and to close.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    /// <summary>
    /// Takes a PrintableComponentLink and offers only printing and closing, whereas the DevExpress
    /// ReportPrintTool is built from a report rather than a link, and its preview window also
    /// zooms, pages through and exports the document.
    /// </summary>
    public class ReportPrintTool
    {
        readonly PrintableComponentLink link;

        public ReportPrintTool(PrintableComponentLink link) { this.link = link; }

        public void ShowPreviewDialog() { using (Form f = CreateForm()) f.ShowDialog(); }

        Form CreateForm()
        {
            Form f = new Form();
            f.Text = "Druckvorschau";
            f.Size = new Size(900, 750);
            f.StartPosition = FormStartPosition.CenterScreen;
            FlowLayoutPanel pages = new FlowLayoutPanel();
            pages.Dock = DockStyle.Fill;
            pages.AutoScroll = true;
            pages.BackColor = Color.DimGray;
            pages.FlowDirection = FlowDirection.TopDown;
            pages.WrapContents = false;
            for (int i = 0; i < link.PageCount; i++)
            {
                PictureBox p = new PictureBox();
                p.Image = link.RenderPage(i, Math.Min(1f, 820f / link.PageSize.Width));
                p.Size = p.Image.Size;
                p.Margin = new Padding(20, 10, 20, 10);
                pages.Controls.Add(p);
            }
            Panel bar = new Panel();
            bar.Dock = DockStyle.Top;
            bar.Height = 36;
            Button print = new Button();
            print.Text = "Drucken...";
            print.SetBounds(8, 6, 100, 24);
            print.Click += delegate { Print(f); };
            Button close = new Button();
            close.Text = "Schließen";
            close.SetBounds(116, 6, 100, 24);
            close.Click += delegate { f.Close(); };
            Label info = new Label();
            info.AutoSize = true;
            info.Location = new Point(230, 11);
            info.Text = link.PageCount == 1 ? "1 Seite" : link.PageCount + " Seiten";
            bar.Controls.AddRange(new Control[] { print, close, info });
            f.Controls.Add(pages);
            f.Controls.Add(bar);
            f.CancelButton = close;
            f.FormClosed += delegate { foreach (Control c in pages.Controls) ((PictureBox)c).Image.Dispose(); };
            return f;
        }

        void Print(Form owner)
        {
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                MessageBox.Show(owner, "Es ist kein Drucker eingerichtet.", "Drucken", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            using (PrintDocument doc = link.CreatePrintDocument())
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.Document = doc;
                dialog.UseEXDialog = true;
                if (dialog.ShowDialog(owner) == DialogResult.OK) doc.Print();
            }
        }
    }
}
