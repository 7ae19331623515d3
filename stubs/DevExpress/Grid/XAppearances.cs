// Stand-in for the DevExpress WinForms suite: appearance schemes for grid views (DevExpress.XtraGrid.Design.XAppearances).
//
// The scheme file is plain XML:
//   <Schemes>
//     <Scheme Name="Klassisch">
//       <Appearance Name="Row" BackColor="White" ForeColor="Black" FontName="Tahoma" FontSize="8.25" FontStyle="Regular" />
//       <Appearance Name="EvenRow" BackColor="#F0F4FA" BackColor2="#E0E8F4" />
//       ...
//     </Scheme>
//   </Schemes>
// Appearance names are those of the view's Appearance: for a GridView Row, EvenRow, OddRow, FocusedRow, SelectedRow,
// HeaderPanel, Preview, Empty, HorzLine, VertLine; for a CardView Card, CardCaption, FocusedCardCaption, FieldCaption,
// FieldValue, EmptySpace. Colours are names or #RRGGBB; FontSize is in points with a '.' decimal point; FontStyle
// lists Bold, Italic, Underline, Strikeout separated by commas. Every attribute may be left out.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Design
{
    public class XAppearances
    {
        readonly Dictionary<string, XmlElement> schemes = new Dictionary<string, XmlElement>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> names = new List<string>();

        /// <summary>Reads the schemes of the file; a missing file gives no schemes.</summary>
        public XAppearances(string fileName)
        {
            if (!File.Exists(fileName)) return;
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Scheme"))
            {
                string name = e.GetAttribute("Name");
                if (name.Length == 0 || schemes.ContainsKey(name)) continue;
                schemes[name] = e;
                names.Add(name);
            }
        }

        /// <summary>The names of the schemes, in the file's order.</summary>
        public string[] FormatNames { get { return names.ToArray(); } }

        /// <summary>Gives the view the colours and fonts of the scheme; an unknown name leaves the view as it is.</summary>
        public void LoadScheme(string name, BaseView view)
        {
            XmlElement scheme;
            if (name == null || view == null || !schemes.TryGetValue(name, out scheme)) return;
            PropertyInfo p = view.GetType().GetProperty("Appearance");
            object appearances = p == null ? null : p.GetValue(view, null);
            if (appearances == null) return;
            foreach (PropertyInfo ap in appearances.GetType().GetProperties())
            {
                AppearanceObject a = ap.GetValue(appearances, null) as AppearanceObject;
                if (a != null) a.Reset();
            }
            foreach (XmlElement e in scheme.SelectNodes("Appearance"))
            {
                PropertyInfo ap = appearances.GetType().GetProperty(e.GetAttribute("Name"));
                AppearanceObject a = ap == null ? null : ap.GetValue(appearances, null) as AppearanceObject;
                if (a != null) Apply(e, a);
            }
            view.LayoutChanged();
        }

        static void Apply(XmlElement e, AppearanceObject a)
        {
            if (e.HasAttribute("BackColor")) a.BackColor = ColorTranslator.FromHtml(e.GetAttribute("BackColor"));
            if (e.HasAttribute("BackColor2")) a.BackColor2 = ColorTranslator.FromHtml(e.GetAttribute("BackColor2"));
            if (e.HasAttribute("ForeColor")) a.ForeColor = ColorTranslator.FromHtml(e.GetAttribute("ForeColor"));
            if (e.HasAttribute("FontName") || e.HasAttribute("FontSize") || e.HasAttribute("FontStyle"))
            {
                Font def = System.Windows.Forms.Control.DefaultFont;
                string family = e.HasAttribute("FontName") ? e.GetAttribute("FontName") : def.FontFamily.Name;
                float size = e.HasAttribute("FontSize") ? float.Parse(e.GetAttribute("FontSize"), CultureInfo.InvariantCulture) : def.SizeInPoints;
                FontStyle style = e.HasAttribute("FontStyle") ? (FontStyle)Enum.Parse(typeof(FontStyle), e.GetAttribute("FontStyle"), true) : FontStyle.Regular;
                a.Font = new Font(family, size, style);
            }
        }
    }
}
