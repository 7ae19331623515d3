// Stand-in for the DevExpress WinForms suite: event arguments, delegates, hit information and menus of the grid views.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Base
{
    public class FocusedRowChangedEventArgs : EventArgs { }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    /// <summary>Asks for (IsGetData) or hands on the value of an unbound column in a row.</summary>
    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, int rowHandle, System.Data.DataRow row, object value, bool isGetData)
        {
            Column = column; RowHandle = rowHandle; Row = row; Value = value; IsGetData = isGetData;
        }
        public GridColumn Column { get; private set; }
        public int RowHandle { get; private set; }
        public System.Data.DataRow Row { get; private set; }
        public bool IsGetData { get; private set; }
        public object Value { get; set; }
    }
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    /// <summary>Lets a handler paint an element (Graphics, Bounds); Handled = true skips the view's own painting.</summary>
    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(Graphics graphics, Rectangle bounds, AppearanceObject appearance)
        {
            Graphics = graphics; Bounds = bounds; Appearance = appearance;
        }
        public Graphics Graphics { get; private set; }
        public Rectangle Bounds { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);
}

namespace DevExpress.XtraGrid.Drawing
{
    /// <summary>What the row indicator (the row header cell at the left) shows.</summary>
    public class IndicatorObjectInfoArgs
    {
        public IndicatorObjectInfoArgs(int rowHandle, Rectangle bounds)
        {
            IsRowIndicator = rowHandle >= 0 || rowHandle == GridControl.NewItemRowHandle;
            Bounds = bounds;
        }
        public bool IsRowIndicator { get; private set; }
        public Rectangle Bounds { get; private set; }
        public string DisplayText { get; set; } = "";
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum NewItemRowPosition { None, Top, Bottom }

    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }

    public enum GridMenuType { Column, Group, Summary, User, Row }

    /// <summary>Lets a handler colour one cell: Appearance starts with the view's colours for that cell.</summary>
    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
        {
            RowHandle = rowHandle; Column = column; Appearance = appearance;
        }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class RowIndicatorCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowIndicatorCustomDrawEventArgs(Graphics graphics, Rectangle bounds, AppearanceObject appearance, int rowHandle, DevExpress.XtraGrid.Drawing.IndicatorObjectInfoArgs info)
            : base(graphics, bounds, appearance)
        {
            RowHandle = rowHandle; Info = info;
        }
        public int RowHandle { get; private set; }
        public DevExpress.XtraGrid.Drawing.IndicatorObjectInfoArgs Info { get; private set; }
    }
    public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);

    /// <summary>Raised for a row added through the grid; RowHandle is GridControl.NewItemRowHandle, GetDataRow gives the new row.</summary>
    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; private set; }
    }
    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    /// <summary>Raised before a menu of the view shows; handlers may add items to Menu or set Allow = false.</summary>
    public class GridMenuEventArgs : EventArgs
    {
        public GridMenuEventArgs(GridMenuType menuType, DevExpress.XtraGrid.Menu.GridViewMenu menu)
        {
            MenuType = menuType; Menu = menu;
        }
        public GridMenuType MenuType { get; private set; }
        public DevExpress.XtraGrid.Menu.GridViewMenu Menu { get; set; }
        public bool Allow { get; set; } = true;
    }
    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

    // Master-detail event arguments: the view shows no detail rows, so these events are never raised.
    public class MasterRowGetRelationNameEventArgs : EventArgs { }
    public class MasterRowGetChildListEventArgs : EventArgs { }
    public class MasterRowCanExpandEventArgs : EventArgs { }
    public class MasterRowGetLevelDefaultViewEventArgs : EventArgs { }
    public class CustomMasterRowEventArgs : EventArgs { }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, Row, RowCell, RowIndicator, RowPreview, Column, ColumnEdge, ColumnPanel, RowIndicatorPanel, EmptyRow, VScrollBar, HScrollBar }

    /// <summary>What lies at a point of the grid: a row (RowHandle), a cell of it (Column), a column header.</summary>
    public class GridHitInfo
    {
        public GridHitInfo() { RowHandle = GridControl.InvalidRowHandle; }
        public GridHitTest HitTest { get; set; }
        public int RowHandle { get; set; }
        public GridColumn Column { get; set; }
        public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
        public bool InRow { get { return HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator || HitTest == GridHitTest.RowPreview; } }
        public bool InColumn { get { return HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnEdge; } }
    }
}

namespace DevExpress.XtraGrid.Menu
{
    /// <summary>A menu of a view.</summary>
    public class GridViewMenu : DXPopupMenu
    {
        public GridViewMenu(DevExpress.XtraGrid.Views.Grid.GridView view) { View = view; }
        public DevExpress.XtraGrid.Views.Grid.GridView View { get; private set; }
    }

    /// <summary>The column header's right-click menu; Column is the column clicked.</summary>
    public class GridViewColumnMenu : GridViewMenu
    {
        public GridViewColumnMenu(DevExpress.XtraGrid.Views.Grid.GridView view, GridColumn column) : base(view) { Column = column; }
        public GridColumn Column { get; private set; }
    }
}
