// Stand-in for the DevExpress WinForms suite: grid columns (DevExpress.XtraGrid.Columns).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>Where a column is pinned: not at all, at the left or at the right edge of the view.</summary>
    public enum FixedStyle { None, Left, Right }

    public class OptionsColumn
    {
        public bool AllowEdit = true;
    }

    /// <summary>One column of a view: a field of the data source (FieldName) or an unbound column.</summary>
    public class GridColumn : Component
    {
        internal ColumnView view;
        int visibleIndex = -1;
        ColumnSortOrder sortOrder;
        FixedStyle fix;
        int width = 75;
        int groupIndex = -1;
        readonly OptionsColumn optionsColumn = new OptionsColumn();
        readonly FormatInfo displayFormat = new FormatInfo();
        string caption;

        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public object Tag { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public OptionsColumn OptionsColumn { get { return optionsColumn; } }
        public FormatInfo DisplayFormat { get { return displayFormat; } }
        public ColumnView View { get { return view; } }

        /// <summary>The header text; the field name when none is set.</summary>
        public string Caption
        {
            get { return string.IsNullOrEmpty(caption) ? FieldName : caption; }
            set { caption = value; Changed(); }
        }

        public int Width
        {
            get { return width; }
            set { width = Math.Max(value, 8); Changed(); }
        }

        /// <summary>Position among the shown columns (-1: hidden). Setting it moves the column there and renumbers the others.</summary>
        public int VisibleIndex
        {
            get { return view != null ? view.visibleColumns.IndexOf(this) : visibleIndex; }
            set
            {
                visibleIndex = value < 0 ? -1 : value;
                if (view != null) view.PlaceColumn(this, visibleIndex);
            }
        }

        public bool Visible
        {
            get { return VisibleIndex >= 0; }
            set
            {
                if (value == Visible) return;
                VisibleIndex = value ? (view != null ? view.visibleColumns.Count : 0) : -1;
            }
        }

        public ColumnSortOrder SortOrder
        {
            get { return sortOrder; }
            set
            {
                if (sortOrder == value) return;
                sortOrder = value;
                if (view != null) view.OnSortChanged(this);
            }
        }

        /// <summary>Rank of this column among the sorted columns (-1: not sorted).</summary>
        public int SortIndex { get { return view != null ? view.sortedColumns.IndexOf(this) : -1; } }

        /// <summary>Rank among the grouping columns (-1: not grouped). Grouped columns sort first and are not shown as cells.</summary>
        public int GroupIndex
        {
            get { return groupIndex; }
            set { groupIndex = value < 0 ? -1 : value; if (view != null) view.OnSortChanged(this); }
        }

        public FixedStyle Fixed
        {
            get { return fix; }
            set { fix = value; Changed(); }
        }

        public override string ToString() { return Caption; }

        internal int VisibleIndexStored() { return visibleIndex; }

        void Changed() { if (view != null) view.LayoutChanged(); }
    }

    public class GridColumnCollection : CollectionBase, IEnumerable<GridColumn>
    {
        readonly ColumnView view;

        public GridColumnCollection(ColumnView view) { this.view = view; }

        public GridColumn this[int index] { get { return (GridColumn)List[index]; } }

        /// <summary>The column with this field name, or null.</summary>
        public GridColumn this[string fieldName] { get { return ColumnByFieldName(fieldName); } }

        public GridColumn Add(GridColumn column) { List.Add(column); return column; }

        public void AddRange(GridColumn[] columns) { foreach (GridColumn c in columns) Add(c); }

        /// <summary>The column bound to the field; an exact match first, then one differing only in case.</summary>
        public GridColumn ColumnByFieldName(string fieldName)
        {
            foreach (GridColumn c in this) if (c.FieldName == fieldName) return c;
            foreach (GridColumn c in this) if (string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }

        protected override void OnInsertComplete(int index, object value) { view.OnColumnAdded((GridColumn)value); }
        protected override void OnRemoveComplete(int index, object value) { view.OnColumnRemoved((GridColumn)value); }
        protected override void OnClearComplete() { view.OnColumnsCleared(); }

        IEnumerator<GridColumn> IEnumerable<GridColumn>.GetEnumerator()
        {
            foreach (GridColumn c in List) yield return c;
        }
    }

    /// <summary>A read-only list of columns, such as the shown columns in their order.</summary>
    public class GridColumnReadOnlyCollection : ReadOnlyCollectionBase, IEnumerable<GridColumn>
    {
        internal GridColumnReadOnlyCollection(IEnumerable<GridColumn> columns) { foreach (GridColumn c in columns) InnerList.Add(c); }

        public GridColumn this[int index] { get { return (GridColumn)InnerList[index]; } }

        IEnumerator<GridColumn> IEnumerable<GridColumn>.GetEnumerator()
        {
            foreach (GridColumn c in InnerList) yield return c;
        }
    }
}
