// Stand-in for the DevExpress WinForms suite: data enumerations of the grid (DevExpress.Data).
namespace DevExpress.Data
{
    /// <summary>Type of an unbound column; Bound means the column shows a field of the data source.</summary>
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }

    public enum ColumnSortOrder { None, Ascending, Descending }

    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}
