// Stand-in for the DevExpress WinForms suite: editor buttons, item collections, enums and event arguments of the editors (DevExpress.XtraEditors.Controls).
using System;
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, OK, Plus, Minus, Redo, Undo, Delete, Ellipsis, Combo, DropDown, SpinUp, SpinDown, SpinRight, SpinLeft, Search, Clear }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze, StretchHorizontal, StretchVertical }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public EditorButton(ButtonPredefines kind, string caption) : this(kind) { Caption = caption; }

        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; } = "";
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool IsLeft { get; set; }
        public int Width { get; set; } = -1;

        /// <summary>The text shown on the button: its caption, else a sign for its kind.</summary>
        public string DisplayText
        {
            get
            {
                if (!string.IsNullOrEmpty(Caption)) return Caption;
                switch (Kind)
                {
                    case ButtonPredefines.Combo: case ButtonPredefines.DropDown: case ButtonPredefines.Down: case ButtonPredefines.SpinDown: return "▼";
                    case ButtonPredefines.Up: case ButtonPredefines.SpinUp: return "▲";
                    case ButtonPredefines.Left: case ButtonPredefines.SpinLeft: return "◄";
                    case ButtonPredefines.Right: case ButtonPredefines.SpinRight: return "►";
                    case ButtonPredefines.Close: case ButtonPredefines.Delete: case ButtonPredefines.Clear: return "×";
                    case ButtonPredefines.OK: return "OK";
                    case ButtonPredefines.Plus: return "+";
                    case ButtonPredefines.Minus: return "-";
                    default: return "...";
                }
            }
        }
    }

    /// <summary>A collection that tells its owner when it changes.</summary>
    public class NotifyingCollection<T> : Collection<T>
    {
        public event EventHandler CollectionChanged;

        public void AddRange(T[] items)
        {
            foreach (T item in items) Items.Add(item);
            OnCollectionChanged();
        }

        protected void OnCollectionChanged() { if (CollectionChanged != null) CollectionChanged(this, EventArgs.Empty); }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); OnCollectionChanged(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); OnCollectionChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnCollectionChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnCollectionChanged(); }
    }

    public class EditorButtonCollection : NotifyingCollection<EditorButton>
    {
    }

    public class ComboBoxItemCollection : NotifyingCollection<object>
    {
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
}
