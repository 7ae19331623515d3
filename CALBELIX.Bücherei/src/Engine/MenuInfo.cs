/*
 * Pairs a grid column with a FixedStyle value, both set by the constructor.
 */
using DevExpress.XtraGrid.Columns;

namespace CALBELIX.Bücherei.Engine {
    public class MenuInfo {
        public FixedStyle Style;
        public GridColumn Column;
        public MenuInfo(GridColumn column, FixedStyle style) {
            this.Column = column;
            this.Style = style;
        }
    }
}
