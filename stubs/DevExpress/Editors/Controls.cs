// Stand-in for the DevExpress WinForms suite: editor buttons, item collections, enums and event arguments of the editors (DevExpress.XtraEditors.Controls).
using System;
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// Only three button kinds here; DevExpress's ButtonPredefines has many more, such as Close,
    /// Plus, Minus and Glyph.
    /// </summary>
    public enum ButtonPredefines { Ellipsis, Combo, DropDown }

    public enum TextEditStyles { Standard, DisableTextEditor }

    /// <summary>
    /// Only Clip and Zoom here; DevExpress's PictureSizeMode also has Stretch, Squeeze and
    /// stretching in one direction.
    /// </summary>
    public enum PictureSizeMode { Clip, Zoom }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        public ButtonPredefines Kind { get; set; }

        /// <summary>The text shown on the button: a sign for its kind.</summary>
        public string DisplayText { get { return Kind == ButtonPredefines.Ellipsis ? "..." : "▼"; } }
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
