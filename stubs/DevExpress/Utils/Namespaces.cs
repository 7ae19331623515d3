// Stand-in for the DevExpress WinForms suite: the types of namespaces the program names in its using directives.
// The program uses no member of them; each type is there so that its namespace exists.

namespace DevExpress.Utils.Drawing
{
    public class GraphicsCache { }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo { }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class BaseEditPainter { }
}

namespace DevExpress.XtraEditors.Registrator
{
    public class EditorClassInfo { }
}
