// Stand-in for the DevExpress WinForms suite: repository items, the settings of an editor that a standalone editor or a grid column's cell editor uses (DevExpress.XtraEditors.Repository).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>An editor's settings. A grid formats a cell through GetDisplayText, paints it through
    /// DrawCell and edits it in the control that CreateEditor makes.</summary>
    public abstract class RepositoryItem : Component, ISupportInitialize
    {
        readonly FormatInfo displayFormat = new FormatInfo();
        bool readOnly, autoHeight = true;
        int initCount;

        /// <summary>Raised when a setting changes (not while between BeginInit and EndInit).</summary>
        public event EventHandler PropertiesChanged;

        public string Name { get; set; } = "";
        public FormatInfo DisplayFormat { get { return displayFormat; } }
        public bool AutoHeight { get { return autoHeight; } set { autoHeight = value; OnPropertiesChanged(); } }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnPropertiesChanged(); } }

        public void BeginInit() { initCount++; }
        public void EndInit() { if (initCount > 0 && --initCount == 0) OnPropertiesChanged(); }

        protected internal void OnPropertiesChanged()
        {
            if (initCount == 0 && PropertiesChanged != null) PropertiesChanged(this, EventArgs.Empty);
        }

        /// <summary>The text a cell shows for the value.</summary>
        public virtual string GetDisplayText(object value) { return displayFormat.GetDisplayText(value); }

        /// <summary>A new editor control that works with these settings.</summary>
        public abstract BaseEdit CreateEditor();

        /// <summary>Paints a value in a cell: the display text by default.</summary>
        public virtual void DrawCell(Graphics g, Rectangle bounds, object value, Font font, Color foreColor, HorzAlignment alignment)
        {
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
            if (alignment == HorzAlignment.Center) flags |= TextFormatFlags.HorizontalCenter;
            else if (alignment == HorzAlignment.Far) flags |= TextFormatFlags.Right;
            TextRenderer.DrawText(g, GetDisplayText(value), font, bounds, foreColor, flags);
        }

        void ISupportInitialize.BeginInit() { BeginInit(); }
        void ISupportInitialize.EndInit() { EndInit(); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        int maxLength;

        public int MaxLength { get { return maxLength; } set { maxLength = value; OnPropertiesChanged(); } }

        public override BaseEdit CreateEditor() { return new TextEdit(this); }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public override BaseEdit CreateEditor() { return new MemoEdit(this); }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        readonly EditorButtonCollection buttons = new EditorButtonCollection();
        TextEditStyles textEditStyle = TextEditStyles.Standard;

        public RepositoryItemButtonEdit()
        {
            buttons.CollectionChanged += delegate { OnPropertiesChanged(); };
        }

        public EditorButtonCollection Buttons { get { return buttons; } }
        public TextEditStyles TextEditStyle { get { return textEditStyle; } set { textEditStyle = value; OnPropertiesChanged(); } }

        public override BaseEdit CreateEditor() { return new ButtonEdit(this); }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        readonly ComboBoxItemCollection items = new ComboBoxItemCollection();

        public RepositoryItemComboBox()
        {
            items.CollectionChanged += delegate { OnPropertiesChanged(); };
        }

        public ComboBoxItemCollection Items { get { return items; } }

        public override BaseEdit CreateEditor() { return new ComboBoxEdit(this); }
    }

    /// <summary>The time part settings of a date editor.</summary>
    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
        /// <summary>
        /// In this stub the editor is a plain ButtonEdit. DevExpress's RepositoryItemTimeEdit
        /// creates a TimeEdit instead.
        /// </summary>
        public override BaseEdit CreateEditor() { return new ButtonEdit(this); }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        readonly RepositoryItemTimeEdit vistaTimeProperties = new RepositoryItemTimeEdit();

        public RepositoryItemDateEdit()
        {
            DisplayFormat.FormatType = FormatType.DateTime;
            DisplayFormat.FormatString = "d";
        }

        public RepositoryItemTimeEdit VistaTimeProperties { get { return vistaTimeProperties; } }

        public override BaseEdit CreateEditor() { return new DateEdit(this); }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        decimal minValue, maxValue;
        bool isFloatValue = true;

        public decimal MinValue { get { return minValue; } set { minValue = value; OnPropertiesChanged(); } }
        public decimal MaxValue { get { return maxValue; } set { maxValue = value; OnPropertiesChanged(); } }
        public bool IsFloatValue { get { return isFloatValue; } set { isFloatValue = value; OnPropertiesChanged(); } }

        /// <summary>MinValue and MaxValue both 0 mean no limits.</summary>
        internal decimal Clamp(decimal value)
        {
            if (minValue == 0 && maxValue == 0) return value;
            return Math.Max(minValue, Math.Min(maxValue, value));
        }

        public override BaseEdit CreateEditor() { return new SpinEdit(this); }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = "";

        public string Caption { get { return caption; } set { caption = value; OnPropertiesChanged(); } }

        internal static bool IsChecked(object value)
        {
            if (value is bool) return (bool)value;
            if (value == null || value is DBNull) return false;
            try { return Convert.ToDecimal(value) != 0; } catch { return false; }
        }

        public override void DrawCell(Graphics g, Rectangle bounds, object value, Font font, Color foreColor, HorzAlignment alignment)
        {
            Size s = new Size(13, 13);
            Point p = new Point(bounds.X + (bounds.Width - s.Width) / 2, bounds.Y + (bounds.Height - s.Height) / 2);
            if (alignment == HorzAlignment.Near) p.X = bounds.X + 2;
            ControlPaint.DrawCheckBox(g, new Rectangle(p, s), IsChecked(value) ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
        }

        public override BaseEdit CreateEditor() { return new CheckEdit(this); }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        PictureSizeMode sizeMode = PictureSizeMode.Clip;

        public PictureSizeMode SizeMode { get { return sizeMode; } set { sizeMode = value; OnPropertiesChanged(); } }

        public override string GetDisplayText(object value) { return ""; }

        /// <summary>An Image, or the bytes of a picture file.</summary>
        internal static Image ToImage(object value)
        {
            if (value is Image) return (Image)value;
            byte[] bytes = value as byte[];
            if (bytes == null || bytes.Length == 0) return null;
            try { return Image.FromStream(new System.IO.MemoryStream(bytes)); } catch (ArgumentException) { return null; }
        }

        internal static PictureBoxSizeMode ToPictureBoxSizeMode(PictureSizeMode mode)
        {
            switch (mode)
            {
                case PictureSizeMode.Zoom: return PictureBoxSizeMode.Zoom;
                default: return PictureBoxSizeMode.Normal;
            }
        }

        public override void DrawCell(Graphics g, Rectangle bounds, object value, Font font, Color foreColor, HorzAlignment alignment)
        {
            Image image = ToImage(value);
            if (image == null || bounds.Width <= 0 || bounds.Height <= 0) return;
            Rectangle r = new Rectangle(bounds.Location, image.Size);
            if (sizeMode != PictureSizeMode.Clip || image.Width > bounds.Width || image.Height > bounds.Height)
            {
                float scale = sizeMode == PictureSizeMode.Clip ? 1f : Math.Min((float)bounds.Width / image.Width, (float)bounds.Height / image.Height);
                r.Size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
                r.X = bounds.X + (bounds.Width - r.Width) / 2;
                r.Y = bounds.Y + (bounds.Height - r.Height) / 2;
            }
            Region clip = g.Clip;
            g.SetClip(bounds);
            g.DrawImage(image, r);
            g.Clip = clip;
        }

        public override BaseEdit CreateEditor() { return new PictureEdit(this); }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        int minimum, maximum = 100;

        public int Minimum { get { return minimum; } set { minimum = value; OnPropertiesChanged(); } }
        public int Maximum { get { return maximum; } set { maximum = value; OnPropertiesChanged(); } }

        public override BaseEdit CreateEditor() { return new ProgressBarControl(this); }
    }
}
