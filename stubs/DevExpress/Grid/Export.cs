// Stand-in for the DevExpress WinForms suite: exporting a grid view's shown columns and rows to a file
// (DevExpress.XtraExport providers and DevExpress.XtraGrid.Export.BaseExportLink).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace DevExpress.XtraExport
{
    /// <summary>A table to export: column captions, each row's values and display texts.</summary>
    public class ExportTable
    {
        public string[] Captions;
        public List<object[]> Values = new List<object[]>();
        public List<string[]> Texts = new List<string[]>();
    }

    /// <summary>Writes an exported table to its file.</summary>
    public interface IExportProvider
    {
        void Write(ExportTable table);
    }

    public abstract class ExportProviderBase : IExportProvider
    {
        protected ExportProviderBase(string fileName) { FileName = fileName; }
        public string FileName { get; private set; }
        public abstract void Write(ExportTable table);
    }

    /// <summary>An HTML page with one table: a header row of captions, then the rows' texts.</summary>
    public class ExportHtmlProvider : ExportProviderBase
    {
        public ExportHtmlProvider(string fileName) : base(fileName) { }

        public override void Write(ExportTable table)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(Path.GetFileNameWithoutExtension(FileName)) + "</title></head><body>");
            sb.AppendLine("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\">");
            sb.Append("<tr>");
            foreach (string c in table.Captions) sb.Append("<th>" + WebUtility.HtmlEncode(c) + "</th>");
            sb.AppendLine("</tr>");
            foreach (string[] row in table.Texts)
            {
                sb.Append("<tr>");
                foreach (string t in row) sb.Append("<td>" + (t.Length == 0 ? "&nbsp;" : WebUtility.HtmlEncode(t)) + "</td>");
                sb.AppendLine("</tr>");
            }
            sb.AppendLine("</table></body></html>");
            File.WriteAllText(FileName, sb.ToString(), Encoding.UTF8);
        }
    }

    /// <summary>XML: a root "Tabelle" with one "Zeile" element a row, holding one element a column named after its caption.</summary>
    public class ExportXmlProvider : ExportProviderBase
    {
        public ExportXmlProvider(string fileName) : base(fileName) { }

        public override void Write(ExportTable table)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter w = XmlWriter.Create(FileName, settings))
            {
                w.WriteStartElement("Tabelle");
                foreach (string[] row in table.Texts)
                {
                    w.WriteStartElement("Zeile");
                    for (int i = 0; i < row.Length; i++) w.WriteElementString(XmlConvert.EncodeLocalName(table.Captions[i]), row[i]);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }
    }

    /// <summary>An Excel 97-2003 workbook (.xls, written through NPOI): captions in the first row, numbers and dates as such.</summary>
    public class ExportXlsProvider : ExportProviderBase
    {
        public ExportXlsProvider(string fileName) : base(fileName) { }

        public override void Write(ExportTable table)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Tabelle1");
            ICellStyle bold = book.CreateCellStyle();
            IFont font = book.CreateFont();
            font.IsBold = true;
            bold.SetFont(font);
            ICellStyle date = book.CreateCellStyle();
            date.DataFormat = book.CreateDataFormat().GetFormat("dd.mm.yyyy");
            IRow header = sheet.CreateRow(0);
            for (int i = 0; i < table.Captions.Length; i++)
            {
                ICell cell = header.CreateCell(i);
                cell.SetCellValue(table.Captions[i]);
                cell.CellStyle = bold;
            }
            for (int r = 0; r < table.Values.Count; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int i = 0; i < table.Captions.Length; i++)
                {
                    object v = table.Values[r][i];
                    ICell cell = row.CreateCell(i);
                    if (v is DateTime) { cell.SetCellValue((DateTime)v); cell.CellStyle = date; }
                    else if (v is bool) cell.SetCellValue((bool)v);
                    else if (v is int || v is long || v is short || v is byte || v is decimal || v is double || v is float)
                        cell.SetCellValue(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                    else cell.SetCellValue(table.Texts[r][i]);
                }
            }
            using (FileStream f = File.Create(FileName)) book.Write(f);
        }
    }

    /// <summary>Plain text: a line of captions, then one line a row, cells separated by tabs.</summary>
    public class ExportTxtProvider : ExportProviderBase
    {
        public ExportTxtProvider(string fileName) : base(fileName) { }

        public override void Write(ExportTable table)
        {
            using (StreamWriter w = new StreamWriter(FileName, false, Encoding.UTF8))
            {
                w.WriteLine(string.Join("\t", table.Captions));
                foreach (string[] row in table.Texts) w.WriteLine(string.Join("\t", row));
            }
        }
    }
}

namespace DevExpress.XtraGrid.Export
{
    using DevExpress.XtraExport;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;

    /// <summary>Joins a view to an export provider.</summary>
    public class BaseExportLink
    {
        readonly ColumnView view;
        readonly IExportProvider provider;

        public BaseExportLink(ColumnView view, IExportProvider provider)
        {
            if (provider == null) throw new ArgumentNullException("provider");
            this.view = view;
            this.provider = provider;
        }

        /// <summary>Writes the view's shown columns and shown rows (in their order) through the provider.</summary>
        public void ExportTo(bool exportAll)
        {
            view.CloseEditor();
            List<GridColumn> columns = view.CellColumns();
            ExportTable t = new ExportTable();
            t.Captions = columns.ConvertAll(c => c.Caption).ToArray();
            for (int h = 0; h < view.RowCount; h++)
            {
                object[] values = new object[columns.Count];
                string[] texts = new string[columns.Count];
                for (int i = 0; i < columns.Count; i++)
                {
                    values[i] = view.GetRowCellValue(h, columns[i]);
                    texts[i] = view.GetRowCellDisplayText(h, columns[i]);
                }
                t.Values.Add(values);
                t.Texts.Add(texts);
            }
            provider.Write(t);
        }
    }
}
