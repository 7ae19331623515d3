// Stand-in for the DevExpress WinForms suite: the base views (DevExpress.XtraGrid.Views.Base).
// A ColumnView shows the rows of its grid's data source (a DataView, a DataTable, or a DataSet with DataMember).
// Row handles are the shown rows, 0 .. RowCount-1, after the data view's own filter and the columns' sort.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// Gives a view its rows, cells, focus and selection over a DataView found from the grid's
    /// DataSource and DataMember. Setting GridControl, changing columns or sorting, or a change in
    /// the list marks the view dirty. EnsureRows, reached through RowCount, FocusedRowHandle and
    /// the cell getters, then rebuilds the handle list: it sorts by grouped columns in GroupIndex
    /// order and then by sorted columns. While BeginSort or an update lock holds and rows are
    /// already shown, it keeps the old order and appends rows that came in. Focus and selection are
    /// stored as DataRow objects, so they follow a row to its new handle. Cell values come from the
    /// data row, or from CustomUnboundColumnData for unbound columns.
    /// </summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        GridControl gridControl;
        int updateCount;

        public string Name { get; set; } = "";
        public object Tag { get; set; }

        /// <summary>The grid that shows this view; setting it adds the view to the grid's views.</summary>
        public GridControl GridControl
        {
            get { return gridControl; }
            set
            {
                if (gridControl == value) return;
                gridControl = value;
                if (value != null) value.ViewCollection.Add(this);
                OnDataSourceChanged();
            }
        }

        public virtual void BeginInit() { }
        public virtual void EndInit() { }

        /// <summary>Holds back painting and re-sorting until EndUpdate.</summary>
        public virtual void BeginUpdate() { updateCount++; }

        public virtual void EndUpdate()
        {
            if (updateCount > 0) updateCount--;
            if (updateCount == 0) { RefreshData(); }
        }

        public bool IsLocked { get { return updateCount > 0 || (gridControl != null && gridControl.IsUpdateLocked); } }

        /// <summary>Reads the rows of the data source anew and repaints.</summary>
        public virtual void RefreshData() { LayoutChanged(); }

        /// <summary>Repaints the view when it is shown.</summary>
        public virtual void LayoutChanged()
        {
            if (gridControl != null && gridControl.MainView == this) gridControl.UpdateView();
        }

        public bool IsMainView { get { return gridControl != null && gridControl.MainView == this; } }

        internal virtual void OnDataSourceChanged() { }

        // Painting and input, called by the grid while this is its main view.
        internal abstract void Draw(Graphics g, Rectangle bounds);
        internal abstract void UpdateScrollBars(Rectangle bounds);
        internal virtual void OnMouseDown(MouseEventArgs e) { }
        internal virtual void OnMouseMove(MouseEventArgs e) { }
        internal virtual void OnMouseUp(MouseEventArgs e) { }
        internal virtual void OnMouseWheel(MouseEventArgs e) { }
        internal virtual void OnKeyDown(KeyEventArgs e) { }
        internal virtual void OnKeyPress(KeyPressEventArgs e) { }
        internal virtual void OnScroll() { }
        internal virtual void OnHidden() { }
    }

    public class ColumnViewOptionsBehavior
    {
        public bool Editable = true;
    }

    public class ColumnViewOptionsSelection
    {
        public bool MultiSelect;
    }

    public class ColumnViewOptionsView
    {
        public bool ShowGroupPanel = true;
        public bool ShowPreview;
        public bool ColumnAutoWidth = true;
        public DevExpress.XtraGrid.Views.Grid.NewItemRowPosition NewItemRowPosition;
    }

    /// <summary>A view with columns over the rows of the data source: row handles, cell values, sorting, focus and selection.</summary>
    public abstract class ColumnView : BaseView
    {
        readonly GridColumnCollection columns;
        internal readonly List<GridColumn> visibleColumns = new List<GridColumn>();
        internal readonly List<GridColumn> sortedColumns = new List<GridColumn>();
        readonly ColumnViewOptionsBehavior optionsBehavior = new ColumnViewOptionsBehavior();
        readonly ColumnViewOptionsSelection optionsSelection = new ColumnViewOptionsSelection();

        DataView source;
        List<DataRow> rows = new List<DataRow>();
        Dictionary<DataRow, int> handles = new Dictionary<DataRow, int>();
        bool dirty = true, resortPending = true, sortLock;
        DataRow focusedRow;
        int focusedHandle = GridControl.InvalidRowHandle;
        readonly HashSet<DataRow> selected = new HashSet<DataRow>();
        int[] selectedCache;
        bool cacheMulti;
        DataRowView newRow;
        GridColumn focusedColumn;

        protected ColumnView() { columns = new GridColumnCollection(this); }

        public GridColumnCollection Columns { get { return columns; } }
        public ColumnViewOptionsBehavior OptionsBehavior { get { return optionsBehavior; } }
        public ColumnViewOptionsSelection OptionsSelection { get { return optionsSelection; } }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event DevExpress.XtraGrid.Views.Grid.InitNewRowEventHandler InitNewRow;

        /// <summary>The shown columns in their order.</summary>
        public GridColumnReadOnlyCollection VisibleColumns { get { return new GridColumnReadOnlyCollection(visibleColumns); } }

        /// <summary>The shown columns that are not grouped: the cells of a row, left to right.</summary>
        internal List<GridColumn> CellColumns()
        {
            List<GridColumn> list = new List<GridColumn>();
            foreach (FixedStyle f in new FixedStyle[] { FixedStyle.Left, FixedStyle.None, FixedStyle.Right })
                foreach (GridColumn c in visibleColumns) if (c.Fixed == f && c.GroupIndex < 0) list.Add(c);
            return list;
        }

        public GridColumn FocusedColumn
        {
            get
            {
                List<GridColumn> cells = CellColumns();
                return focusedColumn != null && cells.Contains(focusedColumn) ? focusedColumn : (cells.Count > 0 ? cells[0] : null);
            }
            set { focusedColumn = value; LayoutChanged(); }
        }

        #region columns
        internal void OnColumnAdded(GridColumn c)
        {
            c.view = this;
            int index = c.VisibleIndexStored();
            if (index >= 0) PlaceColumn(c, index);
            if (c.SortOrder != ColumnSortOrder.None && !sortedColumns.Contains(c)) sortedColumns.Add(c);
            MarkDirty(true);
        }

        internal void OnColumnRemoved(GridColumn c)
        {
            visibleColumns.Remove(c);
            sortedColumns.Remove(c);
            c.view = null;
            MarkDirty(true);
        }

        internal void OnColumnsCleared()
        {
            foreach (GridColumn c in visibleColumns) c.view = null;
            foreach (GridColumn c in sortedColumns) c.view = null;
            visibleColumns.Clear();
            sortedColumns.Clear();
            MarkDirty(true);
        }

        internal void PlaceColumn(GridColumn c, int index)
        {
            visibleColumns.Remove(c);
            if (index >= 0) visibleColumns.Insert(Math.Min(index, visibleColumns.Count), c);
            LayoutChanged();
        }

        internal void OnSortChanged(GridColumn c)
        {
            if (c.SortOrder == ColumnSortOrder.None) sortedColumns.Remove(c);
            else if (!sortedColumns.Contains(c)) sortedColumns.Add(c);
            MarkDirty(true);
        }

        /// <summary>Adds a column for each field of the data source (as the view does when bound with no columns).</summary>
        void PopulateColumns()
        {
            if (source == null) return;
            foreach (DataColumn dc in source.Table.Columns)
            {
                if (columns.ColumnByFieldName(dc.ColumnName) != null) continue;
                GridColumn c = new GridColumn();
                c.FieldName = dc.ColumnName;
                c.Caption = dc.Caption;
                c.Name = "col" + dc.ColumnName;
                columns.Add(c);
                c.Visible = true;
            }
        }

        #endregion

        #region data source
        /// <summary>The data view whose rows are shown.</summary>
        internal DataView DataView { get { return source; } }

        internal override void OnDataSourceChanged()
        {
            DataView dv = GridControl == null ? null : ResolveSource(GridControl.DataSource, GridControl.DataMember);
            if (dv == source) { MarkDirty(true); return; }
            if (source != null) source.ListChanged -= Source_ListChanged;
            source = dv;
            newRow = null;
            if (source != null)
            {
                source.ListChanged += Source_ListChanged;
                if (columns.Count == 0) PopulateColumns();
            }
            MarkDirty(true);
        }

        internal void Detach()
        {
            if (source != null) source.ListChanged -= Source_ListChanged;
            source = null;
        }

        /// <summary>
        /// Only a DataView, a DataTable, a DataSet, or a list source whose list is a DataView gives
        /// rows in this stub. Any other source, such as a plain IList or BindingList, gives null
        /// and an empty view, whereas DevExpress grids also bind to those lists.
        /// </summary>
        static DataView ResolveSource(object ds, string member)
        {
            if (ds is DataView) return (DataView)ds;
            if (ds is DataTable) return ((DataTable)ds).DefaultView;
            if (ds is DataSet)
            {
                DataSet set = (DataSet)ds;
                if (!string.IsNullOrEmpty(member) && set.Tables.Contains(member)) return set.Tables[member].DefaultView;
                return set.Tables.Count > 0 ? set.Tables[0].DefaultView : null;
            }
            if (ds is IListSource) return ((IListSource)ds).GetList() as DataView;
            return null;
        }

        void Source_ListChanged(object sender, ListChangedEventArgs e)
        {
            MarkDirty(true);
        }

        internal void MarkDirty(bool resort)
        {
            dirty = true;
            if (resort) resortPending = true;
            LayoutChanged();
        }

        public override void RefreshData()
        {
            MarkDirty(true);
            base.RefreshData();
        }

        /// <summary>Keeps the rows as they are ordered (new rows at the end) until EndSort.</summary>
        public void BeginSort() { sortLock = true; }

        public void EndSort() { sortLock = false; MarkDirty(true); }

        /// <summary>Brings the shown rows up to date with the data source.</summary>
        internal void EnsureRows()
        {
            if (!dirty) return;
            dirty = false;
            bool resort = resortPending && !sortLock && !IsLocked;
            if (resort) resortPending = false;
            List<DataRow> list = new List<DataRow>();
            if (source != null)
            {
                HashSet<DataRow> present = new HashSet<DataRow>();
                List<DataRow> fresh = new List<DataRow>();
                for (int i = 0; i < source.Count; i++)
                {
                    DataRowView v = source[i];
                    if (newRow != null && v.Row == newRow.Row) continue;
                    present.Add(v.Row);
                    fresh.Add(v.Row);
                }
                if (resort || rows.Count == 0)
                {
                    list = fresh;
                    SortRows(list);
                }
                else
                {
                    // keep the old order, append rows that came in
                    foreach (DataRow r in rows) if (present.Remove(r)) list.Add(r);
                    foreach (DataRow r in fresh) if (present.Contains(r)) list.Add(r);
                }
            }
            rows = list;
            selectedCache = null;
            handles = new Dictionary<DataRow, int>(list.Count);
            for (int i = 0; i < list.Count; i++) handles[list[i]] = i;
            selected.RemoveWhere(r => !handles.ContainsKey(r));

            DataRow prevRow = focusedRow;
            if (focusedRow != null && handles.ContainsKey(focusedRow)) focusedHandle = handles[focusedRow];
            else if (focusedHandle == GridControl.NewItemRowHandle && newRow != null) { }
            else
            {
                focusedHandle = rows.Count == 0 ? GridControl.InvalidRowHandle : Math.Max(0, Math.Min(focusedHandle, rows.Count - 1));
                focusedRow = focusedHandle >= 0 ? rows[focusedHandle] : null;
            }
            if (focusedRow != prevRow)
            {
                if (focusedRow != null && selected.Count == 0) selected.Add(focusedRow);
                RaiseFocusedRowChanged();
            }
        }

        void SortRows(List<DataRow> list)
        {
            List<GridColumn> keys = new List<GridColumn>();
            List<GridColumn> grouped = new List<GridColumn>();
            foreach (GridColumn c in columns) if (c.GroupIndex >= 0) grouped.Add(c);
            grouped.Sort((a, b) => a.GroupIndex.CompareTo(b.GroupIndex));
            keys.AddRange(grouped);
            foreach (GridColumn c in sortedColumns) if (!keys.Contains(c)) keys.Add(c);
            if (keys.Count == 0) return;

            int n = list.Count;
            object[][] values = new object[n][];
            for (int i = 0; i < n; i++)
            {
                values[i] = new object[keys.Count];
                for (int k = 0; k < keys.Count; k++) values[i][k] = GetRowValue(list[i], i, keys[k]);
            }
            int[] order = new int[n];
            for (int i = 0; i < n; i++) order[i] = i;
            Array.Sort(order, (a, b) =>
            {
                for (int k = 0; k < keys.Count; k++)
                {
                    int r = CompareValues(values[a][k], values[b][k]);
                    if (r != 0) return keys[k].SortOrder == ColumnSortOrder.Descending ? -r : r;
                }
                return a.CompareTo(b);
            });
            List<DataRow> sorted = new List<DataRow>(n);
            foreach (int i in order) sorted.Add(list[i]);
            list.Clear();
            list.AddRange(sorted);
        }

        internal static int CompareValues(object a, object b)
        {
            bool na = a == null || a is DBNull, nb = b == null || b is DBNull;
            if (na || nb) return na == nb ? 0 : (na ? -1 : 1);
            if (a is string && b is string) return string.Compare((string)a, (string)b, StringComparison.CurrentCultureIgnoreCase);
            if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        static bool IsNumber(object o)
        {
            return o is int || o is long || o is short || o is byte || o is decimal || o is double || o is float || o is uint || o is ulong;
        }
        #endregion

        #region rows and cells
        public int RowCount { get { EnsureRows(); return rows.Count; } }

        /// <summary>The data row of a handle; null for a handle that shows no row.</summary>
        public DataRow GetDataRow(int rowHandle)
        {
            EnsureRows();
            if (rowHandle >= 0 && rowHandle < rows.Count) return rows[rowHandle];
            if (rowHandle == GridControl.NewItemRowHandle && newRow != null) return newRow.Row;
            return null;
        }

        /// <summary>The handle that shows this data row, or InvalidRowHandle.</summary>
        internal int GetRowHandle(DataRow row)
        {
            EnsureRows();
            int h;
            return row != null && handles.TryGetValue(row, out h) ? h : GridControl.InvalidRowHandle;
        }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            DataRow row = GetDataRow(rowHandle);
            return row == null || column == null ? null : GetRowValue(row, rowHandle, column);
        }

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            GridColumn c = columns.ColumnByFieldName(fieldName);
            if (c != null) return GetRowCellValue(rowHandle, c);
            DataRow row = GetDataRow(rowHandle);
            return row == null ? null : FieldValue(row, fieldName);
        }

        static object FieldValue(DataRow row, string field)
        {
            if (row.RowState == DataRowState.Deleted || !row.Table.Columns.Contains(field)) return null;
            return row[field];
        }

        object GetRowValue(DataRow row, int rowHandle, GridColumn column)
        {
            if (column.UnboundType != UnboundColumnType.Bound || !row.Table.Columns.Contains(column.FieldName))
            {
                if (column.UnboundType == UnboundColumnType.Bound) return null;
                CustomColumnDataEventArgs e = new CustomColumnDataEventArgs(column, rowHandle, row, null, true);
                if (CustomUnboundColumnData != null) CustomUnboundColumnData(this, e);
                return e.Value;
            }
            return FieldValue(row, column.FieldName);
        }

        /// <summary>Stores a value in a cell: in the data row, or through CustomUnboundColumnData for an unbound column.</summary>
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            DataRow row = GetDataRow(rowHandle);
            if (row == null || column == null) return;
            if (column.UnboundType != UnboundColumnType.Bound)
            {
                CustomColumnDataEventArgs e = new CustomColumnDataEventArgs(column, rowHandle, row, value, false);
                if (CustomUnboundColumnData != null) CustomUnboundColumnData(this, e);
            }
            else if (row.Table.Columns.Contains(column.FieldName))
            {
                row[column.FieldName] = ConvertValue(value, row.Table.Columns[column.FieldName].DataType);
            }
            LayoutChanged();
        }

        /// <summary>Turns an edited value (often text) into the column's type; empty text gives DBNull.</summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (type.IsInstanceOfType(value)) return value;
            if (value is string && ((string)value).Length == 0 && type != typeof(string)) return DBNull.Value;
            if (type == typeof(bool) && value is string) return bool.Parse((string)value);
            return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
        }

        /// <summary>The text a cell shows: the column's display format, or the value's own text (dates without a time as short dates).</summary>
        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            return GetDisplayText(column, GetRowCellValue(rowHandle, column));
        }

        public string GetRowCellDisplayText(int rowHandle, string fieldName)
        {
            GridColumn c = columns.ColumnByFieldName(fieldName);
            return c != null ? GetRowCellDisplayText(rowHandle, c) : Convert.ToString(GetRowCellValue(rowHandle, fieldName));
        }

        internal static string GetDisplayText(GridColumn column, object value)
        {
            if (value == null || value is DBNull) return "";
            if (column.DisplayFormat.FormatType != FormatType.None && !string.IsNullOrEmpty(column.DisplayFormat.FormatString))
                return column.DisplayFormat.GetDisplayText(value);
            if (column.ColumnEdit != null && column.ColumnEdit.DisplayFormat.FormatType != FormatType.None && !(value is bool))
                return column.ColumnEdit.GetDisplayText(value);
            if (value is DateTime) return ((DateTime)value).TimeOfDay == TimeSpan.Zero ? ((DateTime)value).ToShortDateString() : ((DateTime)value).ToString();
            if (value is bool) return (bool)value ? "Ja" : "Nein";
            if (value is byte[] || value is Image) return "";
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
        #endregion

        #region focus and selection
        public int FocusedRowHandle
        {
            get { EnsureRows(); return focusedHandle; }
            set { SetFocusedRow(value, true); }
        }

        internal void SetFocusedRow(int rowHandle, bool selectIt)
        {
            EnsureRows();
            if (rowHandle != GridControl.NewItemRowHandle || newRow == null)
                rowHandle = rows.Count == 0 || rowHandle < 0 ? (rowHandle == GridControl.InvalidRowHandle || rows.Count == 0 ? GridControl.InvalidRowHandle : 0) : Math.Min(rowHandle, rows.Count - 1);
            int prev = focusedHandle;
            DataRow prevRow = focusedRow;
            focusedHandle = rowHandle;
            focusedRow = GetDataRow(rowHandle);
            selectedCache = null;
            if (selectIt && focusedRow != null) { selected.Clear(); selected.Add(focusedRow); }
            if (prev != focusedHandle || prevRow != focusedRow) { OnFocusedRowMoved(); RaiseFocusedRowChanged(); }
            LayoutChanged();
        }

        internal virtual void OnFocusedRowMoved() { }

        void RaiseFocusedRowChanged()
        {
            if (FocusedRowChanged != null) FocusedRowChanged(this, new FocusedRowChangedEventArgs());
        }

        /// <summary>The selected row handles in row order; without multi-selection, the focused row.</summary>
        public int[] GetSelectedRows()
        {
            EnsureRows();
            if (selectedCache != null && cacheMulti == optionsSelection.MultiSelect) return (int[])selectedCache.Clone();
            List<int> list = new List<int>();
            if (!optionsSelection.MultiSelect)
            {
                if (focusedRow != null && handles.ContainsKey(focusedRow)) list.Add(focusedHandle);
            }
            else
            {
                foreach (DataRow r in selected) list.Add(handles[r]);
                list.Sort();
            }
            selectedCache = list.ToArray();
            cacheMulti = optionsSelection.MultiSelect;
            return (int[])selectedCache.Clone();
        }

        public int SelectedRowsCount { get { return GetSelectedRows().Length; } }

        internal bool IsRowSelected(int rowHandle)
        {
            EnsureRows();
            DataRow r = GetDataRow(rowHandle);
            if (r == null) return false;
            return optionsSelection.MultiSelect ? selected.Contains(r) : r == focusedRow;
        }

        public void SelectRow(int rowHandle)
        {
            DataRow r = GetDataRow(rowHandle);
            if (r == null) return;
            if (!optionsSelection.MultiSelect) { SetFocusedRow(rowHandle, false); return; }
            selected.Add(r);
            selectedCache = null;
            LayoutChanged();
        }

        internal void UnselectRow(int rowHandle)
        {
            DataRow r = GetDataRow(rowHandle);
            if (r != null && selected.Remove(r)) { selectedCache = null; LayoutChanged(); }
        }

        /// <summary>Selects the rows from one handle to another (both included).</summary>
        internal void SelectRange(int startRowHandle, int endRowHandle)
        {
            for (int h = Math.Min(startRowHandle, endRowHandle); h <= Math.Max(startRowHandle, endRowHandle); h++) SelectRow(h);
        }

        public void SelectAll()
        {
            EnsureRows();
            if (!optionsSelection.MultiSelect) return;
            foreach (DataRow r in rows) selected.Add(r);
            selectedCache = null;
            LayoutChanged();
        }

        public void ClearSelection()
        {
            EnsureRows();
            selected.Clear();
            selectedCache = null;
            LayoutChanged();
        }
        #endregion

        #region editing
        /// <summary>Whether the cell may be edited: the view is editable and the column allows it.</summary>
        internal bool CanEdit(GridColumn column)
        {
            return optionsBehavior.Editable && column != null && column.OptionsColumn.AllowEdit
                && (column.ColumnEdit == null || !column.ColumnEdit.ReadOnly);
        }

        /// <summary>Commits the open cell editor's value.</summary>
        public virtual void CloseEditor() { }

        /// <summary>Ends the edit of the focused row, so its values stand in the data row.</summary>
        public virtual bool UpdateCurrentRow()
        {
            CloseEditor();
            DataRow r = GetDataRow(FocusedRowHandle);
            if (r != null && r.HasVersion(DataRowVersion.Proposed)) r.EndEdit();
            if (newRow != null) CommitNewRow();
            // Returns true in every case in this stub, whereas DevExpress returns false when the
            // row fails validation and is not saved.
            return true;
        }

        /// <summary>Adds a row to the data source, raises InitNewRow for it (handle NewItemRowHandle), focuses it and raises FocusedRowChanged.</summary>
        public virtual void AddNewRow()
        {
            if (source == null) return;
            CloseEditor();
            if (newRow != null) CommitNewRow();
            DataRow prevRow = focusedRow;
            newRow = source.AddNew();
            focusedHandle = GridControl.NewItemRowHandle;
            selectedCache = null;
            focusedRow = newRow.Row;
            if (InitNewRow != null) InitNewRow(this, new DevExpress.XtraGrid.Views.Grid.InitNewRowEventArgs(GridControl.NewItemRowHandle));
            // In this stub the new row is ended and re-sorted into the rows right after
            // InitNewRow, so it never stays open at NewItemRowHandle for the user to fill in.
            // DevExpress keeps a new row pending until focus leaves it or UpdateCurrentRow is
            // called.
            CommitNewRow();
            if (focusedRow != prevRow) { OnFocusedRowMoved(); RaiseFocusedRowChanged(); }
        }

        void CommitNewRow()
        {
            DataRowView v = newRow;
            newRow = null;
            try { v.EndEdit(); }
            catch (Exception ex) { v.CancelEdit(); MessageBox.Show(ex.Message, "Neue Zeile"); }
            MarkDirty(false);
            EnsureRows();
            int h = GetRowHandle(v.Row);
            SetFocusedRow(h >= 0 ? h : 0, true);
        }
        #endregion
    }
}
