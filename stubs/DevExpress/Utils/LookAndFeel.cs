// Stand-in for the DevExpress WinForms suite: the application's look and feel. The stand-in keeps the chosen skin name and style; it does not re-skin the controls.
using System;
using System.ComponentModel;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    public class UserLookAndFeel
    {
        static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();
        string skinName = "";
        LookAndFeelStyle style = LookAndFeelStyle.Skin;
        bool useWindowsXPTheme;

        /// <summary>The look and feel of the whole application.</summary>
        public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }

        public event EventHandler StyleChanged;

        public string SkinName { get { return skinName; } set { skinName = value; OnStyleChanged(); } }
        public LookAndFeelStyle Style { get { return style; } set { style = value; OnStyleChanged(); } }
        public bool UseWindowsXPTheme { get { return useWindowsXPTheme; } set { useWindowsXPTheme = value; OnStyleChanged(); } }

        public void SetSkinStyle(string skinName)
        {
            this.skinName = skinName;
            style = LookAndFeelStyle.Skin;
            useWindowsXPTheme = false;
            OnStyleChanged();
        }

        public void SetWindowsXPStyle()
        {
            style = LookAndFeelStyle.Flat;
            useWindowsXPTheme = true;
            OnStyleChanged();
        }

        void OnStyleChanged() { if (StyleChanged != null) StyleChanged(this, EventArgs.Empty); }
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
