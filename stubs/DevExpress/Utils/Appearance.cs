// Stand-in for the DevExpress WinForms suite: appearance settings (colours, font, alignment) and display formats.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }

    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>Which of an appearance's values are in force.</summary>
    public class AppearanceOptions
    {
        public bool UseForeColor;
        public bool UseBackColor;
        public bool UseFont;
    }

    /// <summary>Colours and font of an element; setting a value switches its Use* option on.</summary>
    public class AppearanceObject
    {
        Color foreColor = Color.Empty, backColor = Color.Empty, backColor2 = Color.Empty;
        Font font;
        readonly AppearanceOptions options = new AppearanceOptions();

        public event EventHandler Changed;

        public AppearanceOptions Options { get { return options; } }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; options.UseForeColor = !value.IsEmpty; OnChanged(); }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; options.UseBackColor = !value.IsEmpty; OnChanged(); }
        }

        public Color BackColor2
        {
            get { return backColor2; }
            set { backColor2 = value; OnChanged(); }
        }

        public Font Font
        {
            get { return font; }
            set { font = value; options.UseFont = value != null; OnChanged(); }
        }

        /// <summary>The font in force: this one's when used, else the given default.</summary>
        public Font GetFont(Font defaultFont) { return options.UseFont && font != null ? font : defaultFont; }
        public Color GetForeColor(Color defaultColor) { return options.UseForeColor && !foreColor.IsEmpty ? foreColor : defaultColor; }
        public Color GetBackColor(Color defaultColor) { return options.UseBackColor && !backColor.IsEmpty ? backColor : defaultColor; }

        /// <summary>Fills the rectangle with BackColor, or a gradient to BackColor2 when that is set.</summary>
        public void FillBackground(Graphics g, Rectangle r, Color defaultColor)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            Color c = GetBackColor(defaultColor);
            if (options.UseBackColor && !backColor2.IsEmpty && backColor2 != c)
                using (Brush b = new LinearGradientBrush(r, c, backColor2, LinearGradientMode.Horizontal)) g.FillRectangle(b, r);
            else
                using (Brush b = new SolidBrush(c)) g.FillRectangle(b, r);
        }

        public void Assign(AppearanceObject source)
        {
            foreColor = source.foreColor; backColor = source.backColor; backColor2 = source.backColor2; font = source.font;
            options.UseForeColor = source.options.UseForeColor; options.UseBackColor = source.options.UseBackColor;
            options.UseFont = source.options.UseFont;
            OnChanged();
        }

        public void Reset()
        {
            foreColor = backColor = backColor2 = Color.Empty; font = null;
            options.UseForeColor = options.UseBackColor = options.UseFont = false;
            OnChanged();
        }

        protected void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
    }

    /// <summary>How a value is turned into display text: a .NET format string applied to numbers or dates.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; } = FormatType.None;
        public string FormatString { get; set; } = "";

        public string GetDisplayText(object value)
        {
            if (value == null || value is DBNull) return "";
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString))
            {
                string f = FormatString.Contains("{") ? FormatString : "{0:" + FormatString + "}";
                try { return string.Format(f, value); } catch (FormatException) { }
            }
            return value.ToString();
        }
    }
}
