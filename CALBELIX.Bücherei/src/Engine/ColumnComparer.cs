/*
 * Orders grid columns by their visible position, for sorting through the non-generic IComparer
 * interface.
 */
using System;
using System.Collections;
using DevExpress.XtraGrid.Columns;

namespace CALBELIX.Bücherei.Engine {
    public class ColumnComparer : IComparer {
        public int Compare(Object col1, Object col2) {
            int result = 0;
            int res1 = (col1 as GridColumn).VisibleIndex;
            int res2 = (col2 as GridColumn).VisibleIndex;
            // Hidden ungrouped columns become int.MaxValue and sort last, while hidden grouped
            // ones keep -1 and sort first, so indices 2, -1, 0 order as 0, 2, hidden.
            if ((res1 == -1) && ((col1 as GridColumn).GroupIndex < 0))
                res1 = int.MaxValue;
            if ((res2 == -1) && ((col2 as GridColumn).GroupIndex < 0))
                res2 = int.MaxValue;
            if (res1 < res2)
                result = -1;
            else if (res1 > res2)
                result = 1;
            return result;
        }
    }
}
