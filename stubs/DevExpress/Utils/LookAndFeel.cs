// Stand-in for the DevExpress WinForms suite: the application's look and feel. The stand-in keeps the chosen skin name; it does not re-skin the controls.
using System.ComponentModel;

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();
        /// <summary>The look and feel of the whole application.</summary>
        public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }

        public string SkinName { get; private set; } = "";
        public bool UseWindowsXPTheme { get; private set; }

        public void SetSkinStyle(string skinName)
        {
            SkinName = skinName;
            UseWindowsXPTheme = false;
        }

        public void SetWindowsXPStyle() { UseWindowsXPTheme = true; }
    }

    /// <summary>Placed on a form, it sets the application's look and feel (UserLookAndFeel.Default).</summary>
    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) : this() { container.Add(this); }

        public UserLookAndFeel LookAndFeel { get { return UserLookAndFeel.Default; } }
    }
}

namespace DevExpress.Skins
{
    /// <summary>The skins by name. The stand-in only keeps the chosen name; it draws no skin.</summary>
    public class SkinManager
    {
        static readonly SkinManager defaultManager = new SkinManager();
        readonly System.Collections.Generic.List<string> skinNames = new System.Collections.Generic.List<string>(new string[] {
            "Caramel", "Money Twins", "Lilian", "The Asphalt World", "iMaginary", "Black", "Blue" });

        public static SkinManager Default { get { return defaultManager; } }

        public System.Collections.Generic.List<string> SkinNames { get { return skinNames; } }
    }
}
