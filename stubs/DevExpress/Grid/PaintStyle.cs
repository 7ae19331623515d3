// Stand-in for the DevExpress WinForms suite: the default colours the grid views paint with (DevExpress.XtraGrid.Registrator).
using System.Drawing;

namespace DevExpress.XtraGrid.Registrator
{
    /// <summary>The colours a view uses where its Appearance sets none.</summary>
    public class ViewPaintStyle
    {
        public static readonly ViewPaintStyle Default = new ViewPaintStyle();

        public Color HeaderBack = SystemColors.Control;
        public Color HeaderFore = SystemColors.ControlText;
        public Color Line = Color.FromArgb(200, 200, 200);
        public Color RowBack = SystemColors.Window;
        public Color RowFore = SystemColors.WindowText;
        public Color SelectedBack = Color.FromArgb(170, 200, 240);
        public Color SelectedFore = SystemColors.WindowText;
        public Color FocusedBack = SystemColors.Highlight;
        public Color FocusedFore = SystemColors.HighlightText;
        public Color PreviewFore = Color.SteelBlue;
        public Color EmptyBack = SystemColors.Window;
        public Color NewRowFore = SystemColors.GrayText;
        public Color CardBack = SystemColors.Window;
        public Color CardCaptionBack = SystemColors.Control;
    }
}
