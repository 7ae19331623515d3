// Stand-in for the DevExpress WinForms suite: the tool tip controller, showing a hint for the object under the mouse in the controls it serves.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>What a tool tip shows: Object tells one hint from another (a new object shows the hint anew), Text is shown.</summary>
    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }

        public object Object { get; set; }
        public string Text { get; set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, ToolTipControlInfo info, Point controlMousePosition)
        {
            SelectedControl = control;
            Info = info;
            ControlMousePosition = controlMousePosition;
        }

        public Control SelectedControl { get; private set; }
        public Point ControlMousePosition { get; private set; }
        public ToolTipControlInfo Info { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>Serves client controls: as the mouse moves over one it raises GetActiveObjectInfo (Info preset with the
    /// control's own ToolTip text, if any) and, after half a second, shows the Info's text next to the mouse.</summary>
    public class ToolTipController : Component
    {
        static ToolTipController defaultController;
        readonly Dictionary<Control, string> clients = new Dictionary<Control, string>();
        readonly ToolTip tip = new ToolTip();
        readonly Timer timer = new Timer();
        Control activeControl, pendingControl;
        object activeObject;
        ToolTipControlInfo pendingInfo;
        Point pendingPosition;

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        public ToolTipController()
        {
            // Here the wait before a hint is fixed at half a second, and ShowPending fixes its
            // time on screen at five seconds; the library's controller makes both settable through
            // InitialDelay and AutoPopDelay.
            timer.Interval = 500;
            timer.Tick += delegate { timer.Stop(); ShowPending(); };
        }

        public ToolTipController(IContainer container) : this() { container.Add(this); }

        /// <summary>Serves controls whose ToolTip is set without a controller of their own.</summary>
        public static ToolTipController DefaultController
        {
            get { return defaultController ?? (defaultController = new ToolTipController()); }
        }

        public void AddClientControl(Control control)
        {
            if (clients.ContainsKey(control)) return;
            clients[control] = "";
            control.MouseMove += OnClientMouseMove;
            control.MouseLeave += OnClientMouseLeave;
            control.MouseDown += OnClientMouseLeave;
        }

        public void RemoveClientControl(Control control)
        {
            if (!clients.Remove(control)) return;
            control.MouseMove -= OnClientMouseMove;
            control.MouseLeave -= OnClientMouseLeave;
            control.MouseDown -= OnClientMouseLeave;
            if (activeControl == control) HideHint();
        }

        public void SetToolTip(Control control, string text)
        {
            AddClientControl(control);
            clients[control] = text ?? "";
        }

        public string GetToolTip(Control control)
        {
            string text;
            return clients.TryGetValue(control, out text) ? text : "";
        }

        /// <summary>Moves a control's ToolTip text from one controller to another (null: the default one, only if there is a text).</summary>
        internal static void Attach(Control control, ToolTipController oldController, ToolTipController newController, string text)
        {
            if (oldController != null) oldController.RemoveClientControl(control);
            else if (defaultController != null) defaultController.RemoveClientControl(control);
            if (newController != null) newController.SetToolTip(control, text);
            else if (!string.IsNullOrEmpty(text)) DefaultController.SetToolTip(control, text);
        }

        void OnClientMouseMove(object sender, MouseEventArgs e)
        {
            Control control = (Control)sender;
            string text = GetToolTip(control);
            ToolTipControllerGetActiveObjectInfoEventArgs args = new ToolTipControllerGetActiveObjectInfoEventArgs(control,
                text.Length > 0 ? new ToolTipControlInfo(control, text) : null, e.Location);
            if (GetActiveObjectInfo != null) GetActiveObjectInfo(this, args);
            ToolTipControlInfo info = args.Info;
            if (info == null || string.IsNullOrEmpty(info.Text)) { HideHint(); return; }
            if (control == activeControl && Equals(info.Object, activeObject)) return;
            if (control == pendingControl && pendingInfo != null && Equals(info.Object, pendingInfo.Object)) return;
            HideHint();
            pendingControl = control;
            pendingInfo = info;
            pendingPosition = e.Location;
            timer.Start();
        }

        void OnClientMouseLeave(object sender, EventArgs e) { HideHint(); }

        void ShowPending()
        {
            if (pendingControl == null || pendingControl.IsDisposed || !pendingControl.Visible) { HideHint(); return; }
            activeControl = pendingControl;
            activeObject = pendingInfo.Object;
            tip.Show(pendingInfo.Text, activeControl, pendingPosition.X + 12, pendingPosition.Y + 20, 5000);
            pendingControl = null;
            pendingInfo = null;
        }

        public void HideHint()
        {
            timer.Stop();
            pendingControl = null;
            pendingInfo = null;
            if (activeControl != null && !activeControl.IsDisposed) tip.Hide(activeControl);
            activeControl = null;
            activeObject = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Control c in new List<Control>(clients.Keys)) RemoveClientControl(c);
                timer.Dispose();
                tip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
