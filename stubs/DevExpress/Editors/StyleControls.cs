// Stand-in for the DevExpress WinForms suite: buttons, labels, panels and list boxes (DevExpress.XtraEditors), plain WinForms controls whose Appearance applies.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    /// <summary>A Button whose Appearance colours and font are used, with a tool tip.</summary>
    public class SimpleButton : Button
    {
        readonly AppearanceObject appearance = new AppearanceObject();
        Color defaultBackColor;
        bool pressed;
        string toolTip = "";
        ToolTipController toolTipController;

        public SimpleButton()
        {
            defaultBackColor = BackColor;
            appearance.Changed += delegate { ApplyAppearance(); };
        }

        public AppearanceObject Appearance { get { return appearance; } }

        void ApplyAppearance()
        {
            ForeColor = appearance.GetForeColor(Color.Empty);
            if (appearance.Options.UseBackColor && !appearance.BackColor.IsEmpty)
            {
                UseVisualStyleBackColor = false;
                BackColor = appearance.BackColor;
            }
            else
            {
                BackColor = defaultBackColor;
                UseVisualStyleBackColor = true;
            }
            Font = appearance.Options.UseFont ? appearance.Font : null;
            Invalidate();
        }

        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value ?? ""; ToolTipController.Attach(this, toolTipController, toolTipController, toolTip); }
        }

        public ToolTipController ToolTipController
        {
            get { return toolTipController; }
            set { ToolTipController.Attach(this, toolTipController, value, toolTip); toolTipController = value; }
        }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); if (e.Button == MouseButtons.Left) { pressed = true; Invalidate(); } }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); pressed = false; Invalidate(); }
        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); if (pressed) { pressed = false; Invalidate(); } }

        /// <summary>Drawn here, as Mono's Button hides the text of a button lower than about 24 pixels.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = ClientRectangle;
            appearance.FillBackground(g, r, BackColor);
            ControlPaint.DrawBorder3D(g, r, pressed ? Border3DStyle.Sunken : Border3DStyle.Raised);
            Rectangle content = Rectangle.Inflate(r, -3, -2);
            if (pressed) content.Offset(1, 1);
            Image image = Image;
            if (image == null && ImageList != null && ImageIndex >= 0 && ImageIndex < ImageList.Images.Count) image = ImageList.Images[ImageIndex];
            if (image != null)
            {
                int x = Text.Length == 0 ? content.X + (content.Width - image.Width) / 2 : content.X + 2;
                g.DrawImage(image, x, content.Y + (content.Height - image.Height) / 2, image.Width, image.Height);
                if (Text.Length > 0) { content.X += image.Width + 4; content.Width -= image.Width + 4; }
            }
            TextRenderer.DrawText(g, Text, Font, content, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            if (Focused && ShowFocusCues) ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(r, -3, -3));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) ToolTipController.Attach(this, toolTipController, null, "");
            base.Dispose(disposing);
        }
    }

    /// <summary>A Label whose Appearance colours and font are used.</summary>
    public class LabelControl : Label
    {
        readonly AppearanceObject appearance = new AppearanceObject();

        public LabelControl()
        {
            AutoSize = true;
            appearance.Changed += delegate
            {
                ForeColor = appearance.GetForeColor(Color.Empty);
                BackColor = appearance.GetBackColor(Color.Empty);
                Font = appearance.Options.UseFont ? appearance.Font : null;
            };
        }

        public AppearanceObject Appearance { get { return appearance; } }
    }

    /// <summary>A Panel with a thin border.</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        readonly AppearanceObject appearance = new AppearanceObject();

        public PanelControl()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            appearance.Changed += delegate
            {
                BackColor = appearance.GetBackColor(Color.Empty);
                ForeColor = appearance.GetForeColor(Color.Empty);
                Invalidate();
            };
        }

        public AppearanceObject Appearance { get { return appearance; } }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (appearance.Options.UseBackColor && !appearance.BackColor2.IsEmpty)
                appearance.FillBackground(e.Graphics, ClientRectangle, BackColor);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }

    /// <summary>A panel with its Text as a caption bar at the top.</summary>
    public class GroupControl : PanelControl
    {
        int CaptionHeight { get { return Font.Height + 6; } }

        public override Rectangle DisplayRectangle
        {
            get
            {
                Rectangle r = base.DisplayRectangle;
                return new Rectangle(r.X + 2, r.Y + CaptionHeight, Math.Max(0, r.Width - 4), Math.Max(0, r.Height - CaptionHeight - 2));
            }
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle caption = new Rectangle(1, 1, Width - 2, CaptionHeight - 1);
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, caption);
            TextRenderer.DrawText(e.Graphics, Text, new Font(Font, FontStyle.Bold), caption, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }

    /// <summary>Lets the DrawItem handler change how a list item is drawn (Appearance).</summary>
    public class ListBoxDrawItemEventArgs : EventArgs
    {
        /// <summary>
        /// These arguments carry only the appearance and the item index. DevExpress's
        /// ListBoxDrawItemEventArgs also gives the item, its bounds and state, and a Handled flag
        /// that lets the handler draw the item itself.
        /// </summary>
        public ListBoxDrawItemEventArgs(AppearanceObject appearance, int index)
        {
            Appearance = appearance;
            Index = index;
        }

        public AppearanceObject Appearance { get; private set; }
        public int Index { get; private set; }
    }

    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

    /// <summary>An owner-drawn ListBox: each item is drawn with the appearance its DrawItem handler leaves.</summary>
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        readonly AppearanceObject appearance = new AppearanceObject();
        bool repainting, repaintQueued;

        public new event ListBoxDrawItemEventHandler DrawItem;

        public ListBoxControl()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            appearance.Changed += delegate { Invalidate(); };
        }

        public AppearanceObject Appearance { get { return appearance; } }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count) { e.DrawBackground(); return; }
            bool selected = (e.State & DrawItemState.Selected) != 0;
            AppearanceObject a = new AppearanceObject();
            a.Assign(appearance);
            a.Font = appearance.GetFont(Font);
            a.ForeColor = selected ? SystemColors.HighlightText : appearance.GetForeColor(ForeColor);
            a.BackColor = selected ? SystemColors.Highlight : appearance.GetBackColor(BackColor);
            ListBoxDrawItemEventArgs args = new ListBoxDrawItemEventArgs(a, e.Index);
            // The real control paints after an item change has been handled; Mono's ListBox paints
            // inside Items.Add, before the caller has set up what its DrawItem handler reads. Such
            // an early paint is dropped and done again once the caller is through.
            try { if (DrawItem != null) DrawItem(this, args); repainting = false; }
            catch (Exception) when (IsHandleCreated && !repainting)
            {
                if (!repaintQueued)
                {
                    repaintQueued = true;
                    BeginInvoke((MethodInvoker)delegate { repaintQueued = false; repainting = true; Invalidate(); });
                }
                return;
            }
            a.FillBackground(e.Graphics, e.Bounds, BackColor);
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), a.GetFont(Font), e.Bounds, a.GetForeColor(ForeColor),
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
            if ((e.State & DrawItemState.Focus) != 0) ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
        }
    }
}
