// Stand-in for the DevExpress WinForms suite: the types of namespaces the program names in its using directives.
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    /// <summary>The Graphics a custom draw handler paints on.</summary>
    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; private set; }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>What an editor shows in a cell: its bounds, value and text.</summary>
    public class BaseEditViewInfo
    {
        public BaseEditViewInfo(DevExpress.XtraEditors.Repository.RepositoryItem item) { Item = item; }
        public DevExpress.XtraEditors.Repository.RepositoryItem Item { get; private set; }
        public Rectangle Bounds { get; set; }
        public object EditValue { get; set; }
        public string DisplayText { get { return Item.GetDisplayText(EditValue); } }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>Paints a cell as its repository item does.</summary>
    public class BaseEditPainter
    {
        public void Draw(Graphics g, DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo info, Font font, Color foreColor)
        {
            info.Item.DrawCell(g, info.Bounds, info.EditValue, font, foreColor, DevExpress.Utils.HorzAlignment.Default);
        }
    }
}

namespace DevExpress.XtraEditors.Registrator
{
    /// <summary>An editor kind by name, with the repository item that makes it.</summary>
    public class EditorClassInfo
    {
        public EditorClassInfo(string name, System.Type repositoryItemType) { Name = name; RepositoryItemType = repositoryItemType; }
        public string Name { get; private set; }
        public System.Type RepositoryItemType { get; private set; }
    }
}
