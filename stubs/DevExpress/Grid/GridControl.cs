// Stand-in for the DevExpress WinForms suite: the grid control (DevExpress.XtraGrid.GridControl).
// A control that paints its MainView over the rows of DataSource and hands mouse and keys to it.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    /// <summary>The views of a grid.</summary>
    public class ViewRepositoryCollection : CollectionBase
    {
        readonly GridControl grid;
        internal ViewRepositoryCollection(GridControl grid) { this.grid = grid; }
        public void Add(BaseView view) { if (!List.Contains(view)) List.Add(view); }
        public void AddRange(BaseView[] views) { foreach (BaseView v in views) Add(v); }
        protected override void OnInsertComplete(int index, object value) { ((BaseView)value).GridControl = grid; }
    }

    /// <summary>The editors the columns of a grid's views use.</summary>
    public class GridRepositoryItemCollection : CollectionBase
    {
        public void Add(RepositoryItem item) { if (!List.Contains(item)) List.Add(item); }
        public void AddRange(RepositoryItem[] items) { foreach (RepositoryItem i in items) Add(i); }
    }

    /// <summary>
    /// In this stub, KeyboardFocusView always returns MainView, and GetViewAt returns MainView for
    /// any point inside the client area. The DevExpress grid can return an open detail view from
    /// both of these.
    /// </summary>
    public class GridControl : Control, ISupportInitialize
    {
        public const int InvalidRowHandle = -2147483648;
        public const int NewItemRowHandle = -2147483647;

        readonly ViewRepositoryCollection views;
        readonly GridRepositoryItemCollection repositoryItems = new GridRepositoryItemCollection();
        internal readonly VScrollBar VScroll;
        internal readonly HScrollBar HScroll;
        BaseView mainView;
        object dataSource;
        string dataMember = "";
        int updateCount;
        bool layoutPending = true;
        DevExpress.Utils.ToolTipController toolTipController;

        public GridControl()
        {
            views = new ViewRepositoryCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            VScroll = new VScrollBar();
            HScroll = new HScrollBar();
            VScroll.Visible = HScroll.Visible = false;
            VScroll.Scroll += delegate { if (mainView != null) { mainView.OnScroll(); Invalidate(); } };
            HScroll.Scroll += delegate { if (mainView != null) { mainView.OnScroll(); Invalidate(); } };
            Controls.Add(VScroll);
            Controls.Add(HScroll);
            Size = new Size(400, 200);
        }

        public ViewRepositoryCollection ViewCollection { get { return views; } }
        public GridRepositoryItemCollection RepositoryItems { get { return repositoryItems; } }

        /// <summary>The view the grid shows.</summary>
        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                if (mainView == value) return;
                if (mainView != null) mainView.OnHidden();
                mainView = value;
                VScroll.Value = HScroll.Value = 0;
                if (value != null)
                {
                    views.Add(value);
                    if (value.GridControl != this) value.GridControl = this;
                }
                UpdateView();
            }
        }

        /// <summary>Shows hints over the grid: raises its GetActiveObjectInfo as the mouse moves over the grid.</summary>
        public DevExpress.Utils.ToolTipController ToolTipController
        {
            get { return toolTipController; }
            set
            {
                if (toolTipController != null) toolTipController.RemoveClientControl(this);
                toolTipController = value;
                if (value != null) value.AddClientControl(this);
            }
        }

        /// <summary>The view with the keyboard focus: the main view.</summary>
        public BaseView KeyboardFocusView { get { return mainView; } }

        /// <summary>A DataView, DataTable or DataSet (with DataMember) whose rows the views show.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; OnDataSourceChanged(); }
        }

        public string DataMember
        {
            get { return dataMember; }
            set { dataMember = value ?? ""; OnDataSourceChanged(); }
        }

        void OnDataSourceChanged()
        {
            foreach (BaseView v in views) v.OnDataSourceChanged();
            UpdateView();
        }

        /// <summary>The view at a point of the grid (client coordinates), or null.</summary>
        public BaseView GetViewAt(Point pt) { return ClientRectangle.Contains(pt) ? mainView : null; }

        public void BeginInit() { }
        public void EndInit() { UpdateView(); }

        /// <summary>Holds back repainting (and re-sorting the views' rows) until EndUpdate.</summary>
        public void BeginUpdate() { updateCount++; }

        public void EndUpdate()
        {
            if (updateCount > 0) updateCount--;
            if (updateCount == 0) { foreach (BaseView v in views) v.RefreshData(); UpdateView(); }
        }

        internal bool IsUpdateLocked { get { return updateCount > 0; } }

        /// <summary>The area the view paints in: the client area without the shown scroll bars.</summary>
        internal Rectangle ViewBounds
        {
            get
            {
                Rectangle r = ClientRectangle;
                if (VScroll.Visible) r.Width -= VScroll.Width;
                if (HScroll.Visible) r.Height -= HScroll.Height;
                return r;
            }
        }

        /// <summary>Marks the view's layout (rows, scroll bars) for renewal at the next paint or hit test.</summary>
        internal void UpdateView()
        {
            layoutPending = true;
            if (updateCount == 0) Invalidate();
        }

        internal void EnsureLayout()
        {
            if (!layoutPending || updateCount > 0 || mainView == null || !IsHandleCreated) return;
            layoutPending = false;
            mainView.UpdateScrollBars(ClientRectangle);
        }

        /// <summary>Shows or hides a scroll bar along the right or bottom edge.</summary>
        internal void SetScrollBar(ScrollBar bar, bool visible, int maximum, int largeChange)
        {
            if (visible)
            {
                bar.Minimum = 0;
                bar.LargeChange = Math.Max(1, largeChange);
                bar.SmallChange = bar is VScrollBar ? 1 : 20;
                bar.Maximum = Math.Max(0, maximum);
                if (bar.Value > Math.Max(0, maximum - bar.LargeChange + 1)) bar.Value = Math.Max(0, maximum - bar.LargeChange + 1);
            }
            else if (bar.Value != 0) bar.Value = 0;
            bar.Visible = visible;
            Rectangle r = ClientRectangle;
            if (bar is VScrollBar) bar.SetBounds(r.Right - bar.Width, 0, bar.Width, r.Height - (HScroll.Visible ? HScroll.Height : 0));
            else bar.SetBounds(0, r.Bottom - bar.Height, r.Width - (VScroll.Visible ? VScroll.Width : 0), bar.Height);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateView();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateView();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            EnsureLayout();
            if (mainView != null) mainView.Draw(e.Graphics, ViewBounds);
            else e.Graphics.Clear(BackColor);
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Focused && CanFocus) Focus();
            if (mainView != null) mainView.OnMouseDown(e);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (mainView != null) mainView.OnMouseMove(e);
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (mainView != null) mainView.OnMouseUp(e);
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (mainView != null) mainView.OnMouseWheel(e);
            base.OnMouseWheel(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && mainView != null) mainView.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!e.Handled && mainView != null) mainView.OnKeyPress(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
                case Keys.PageUp: case Keys.PageDown: case Keys.Home: case Keys.End: case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) foreach (BaseView v in views) if (v is ColumnView) ((ColumnView)v).Detach();
            base.Dispose(disposing);
        }
    }
}
