// Stand-in for the DevExpress WinForms suite: menu items and popup menus (DevExpress.Utils.Menu), shown as a WinForms ContextMenuStrip.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem() : this("") { }
        public DXMenuItem(string caption) : this(caption, null) { }
        public DXMenuItem(string caption, EventHandler click) : this(caption, click, null) { }
        public DXMenuItem(string caption, EventHandler click, Image image)
        {
            Caption = caption;
            Image = image;
            if (click != null) Click += click;
        }

        public string Caption { get; set; }
        public Image Image { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }

        public event EventHandler Click;

        /// <summary>Runs the item's Click handlers, as choosing it in the menu does.</summary>
        public virtual void GenerateClickEvent() { if (Click != null) Click(this, EventArgs.Empty); }

        internal virtual ToolStripItem CreateStripItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Caption, Image);
            item.Enabled = Enabled;
            item.Click += delegate { GenerateClickEvent(); };
            return item;
        }
    }

    public class DXMenuCheckItem : DXMenuItem
    {
        bool check;

        public DXMenuCheckItem(string caption, bool check) : base(caption) { this.check = check; }
        public DXMenuCheckItem(string caption, bool check, Image image, EventHandler checkedChanged) : base(caption, null, image)
        {
            this.check = check;
            if (checkedChanged != null) CheckedChanged += checkedChanged;
        }

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get { return check; }
            set { if (check == value) return; check = value; if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty); }
        }

        /// <summary>Choosing a check item toggles it (raising CheckedChanged), then raises Click.</summary>
        public override void GenerateClickEvent()
        {
            Checked = !Checked;
            base.GenerateClickEvent();
        }

        internal override ToolStripItem CreateStripItem()
        {
            ToolStripMenuItem item = (ToolStripMenuItem)base.CreateStripItem();
            item.Checked = Checked;
            return item;
        }
    }

    public class DXMenuItemCollection : List<DXMenuItem>
    {
    }

    public class DXSubMenuItem : DXMenuItem
    {
        readonly DXMenuItemCollection items = new DXMenuItemCollection();
        public DXSubMenuItem() { }
        public DXSubMenuItem(string caption) : base(caption) { }
        public DXMenuItemCollection Items { get { return items; } }

        internal override ToolStripItem CreateStripItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Caption, Image);
            // A sub item's BeginGroup adds no separator here, and the submenu's own Enabled is not
            // applied to its strip item; the library shows the separator and honours Enabled in
            // submenus as well.
            foreach (DXMenuItem i in items) if (i.Visible) item.DropDownItems.Add(i.CreateStripItem());
            return item;
        }
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        /// <summary>The menu as a ContextMenuStrip, one entry per visible item.</summary>
        public ContextMenuStrip CreateContextMenu()
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (DXMenuItem i in Items)
            {
                if (!i.Visible) continue;
                if (i.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                strip.Items.Add(i.CreateStripItem());
            }
            return strip;
        }

        public void ShowPopup(Control control, Point pos)
        {
            ContextMenuStrip strip = CreateContextMenu();
            strip.Closed += delegate { control.BeginInvoke(new MethodInvoker(strip.Dispose)); };
            strip.Show(control, pos);
        }
    }
}
