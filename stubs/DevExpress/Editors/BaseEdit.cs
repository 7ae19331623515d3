// Stand-in for the DevExpress WinForms suite: the editors (DevExpress.XtraEditors), each a WinForms control hosting the plain control that does its work.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>An editor: holds EditValue, shows it in its inner control and takes the user's changes back.</summary>
    [DefaultEvent("EditValueChanged")]
    public abstract class BaseEdit : Control
    {
        readonly RepositoryItem properties;
        readonly EventHandler propertiesChanged;
        Control inner;
        object editValue;
        bool showing;
        string toolTip = "";
        ToolTipController toolTipController;

        public event EventHandler EditValueChanged;

        internal BaseEdit(RepositoryItem properties)
        {
            this.properties = properties;
            propertiesChanged = delegate { OnPropertiesChanged(); };
            properties.PropertiesChanged += propertiesChanged;
            // The editor itself is no tab stop here, unlike DevExpress editors, which are; Tab
            // reaches the inner control instead.
            TabStop = false;
        }

        public RepositoryItem Properties { get { return properties; } }

        /// <summary>The plain control that shows and edits the value.</summary>
        protected Control InnerControl { get { return inner; } }

        /// <summary>
        /// This stub raises no EditValueChanging before a change, unlike DevExpress, where a
        /// handler of that event can cancel the change.
        /// </summary>
        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                value = CheckValue(value);
                if (Equals(editValue, value)) return;
                editValue = value;
                ShowValue();
                OnEditValueChanged();
            }
        }

        /// <summary>While true, changes of the inner control come from showing the value, not from the user.</summary>
        protected bool Showing { get { return showing; } }

        public override string Text
        {
            get { return inner != null ? inner.Text : base.Text; }
            set { if (inner != null) EditValue = value; else base.Text = value; }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value ?? ""; ToolTipController.Attach(this, toolTipController, toolTipController, toolTip); }
        }

        public ToolTipController ToolTipController
        {
            get { return toolTipController; }
            set { ToolTipController.Attach(this, toolTipController, value, toolTip); toolTipController = value; }
        }

        protected void SetInnerControl(Control control)
        {
            inner = control;
            control.Dock = DockStyle.Fill;
            control.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); };
            control.KeyUp += delegate (object s, KeyEventArgs e) { OnKeyUp(e); };
            control.KeyPress += delegate (object s, KeyPressEventArgs e) { OnKeyPress(e); };
            control.Click += delegate { OnClick(EventArgs.Empty); };
            control.DoubleClick += delegate { OnDoubleClick(EventArgs.Empty); };
            control.MouseDown += delegate (object s, MouseEventArgs e) { OnMouseDown(Translate(control, e)); };
            control.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(Translate(control, e)); };
            control.MouseMove += delegate (object s, MouseEventArgs e) { OnMouseMove(Translate(control, e)); };
            control.MouseLeave += delegate { OnMouseLeave(EventArgs.Empty); };
            control.TextChanged += delegate { OnTextChanged(EventArgs.Empty); };
            Controls.Add(control);
            ApplyProperties();
        }

        static MouseEventArgs Translate(Control c, MouseEventArgs e)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.X + c.Left, e.Y + c.Top, e.Delta);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            PerformLayout(); // Mono shrinks a docked multi-line TextBox when the handles are made
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (inner != null && inner.CanFocus) inner.Focus();
        }

        /// <summary>Turns a value given to EditValue into the one kept.</summary>
        protected virtual object CheckValue(object value) { return value; }

        /// <summary>Puts the settings of Properties into the inner control.</summary>
        protected virtual void ApplyProperties() { }

        /// <summary>A setting of Properties changed: apply the settings and show the value anew.</summary>
        protected virtual void OnPropertiesChanged()
        {
            ApplyProperties();
            ShowValue();
        }

        /// <summary>Puts EditValue into the inner control.</summary>
        protected abstract void ShowEditValue(object value);

        void ShowValue()
        {
            if (inner == null) return;
            showing = true;
            try { ShowEditValue(editValue); }
            finally { showing = false; }
        }

        /// <summary>The user changed the value in the inner control.</summary>
        protected void InnerValueChanged(object value)
        {
            if (showing) return;
            value = CheckValue(value);
            if (Equals(editValue, value)) return;
            editValue = value;
            OnEditValueChanged();
        }

        protected virtual void OnEditValueChanged()
        {
            if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                properties.PropertiesChanged -= propertiesChanged;
                ToolTipController.Attach(this, toolTipController, null, "");
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A one-line text editor over a TextBox.</summary>
    public class TextEdit : BaseEdit
    {
        public TextEdit() : this(new RepositoryItemTextEdit()) { }

        internal TextEdit(RepositoryItemTextEdit properties) : base(properties)
        {
            Control c = CreateTextControl();
            SetInnerControl(c);
            HookInnerControl(c);
        }

        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }

        protected override Size DefaultSize { get { return new Size(100, 20); } }

        protected virtual Control CreateTextControl() { return new TextBox(); }

        protected virtual void HookInnerControl(Control c)
        {
            c.TextChanged += delegate { InnerValueChanged(c.Text); };
        }

        protected override void ApplyProperties()
        {
            TextBox box = InnerControl as TextBox;
            if (box == null) return;
            box.ReadOnly = Properties.ReadOnly;
            // DevExpress treats MaxLength 0 as no limit; here it becomes the TextBox default of
            // 32767 characters.
            box.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
        }

        protected override void ShowEditValue(object value)
        {
            InnerControl.Text = value == null || value is DBNull ? "" : value.ToString();
        }

        public void SelectAll() { TextBox box = InnerControl as TextBox; if (box != null) box.SelectAll(); }
    }

    /// <summary>A multi-line text editor.</summary>
    public class MemoEdit : TextEdit
    {
        public MemoEdit() : this(new RepositoryItemMemoEdit()) { }
        internal MemoEdit(RepositoryItemMemoEdit properties) : base(properties) { }

        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }

        protected override Control CreateTextControl()
        {
            TextBox box = new TextBox();
            box.Multiline = true;
            box.AcceptsReturn = true;
            box.ScrollBars = ScrollBars.Vertical;
            box.WordWrap = true;
            return box;
        }
    }

    /// <summary>A text editor with buttons at its right side; pressing one raises ButtonPressed and ButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly System.Collections.Generic.List<Button> buttonControls = new System.Collections.Generic.List<Button>();

        public event ButtonPressedEventHandler ButtonPressed;

        public ButtonEdit() : this(new RepositoryItemButtonEdit()) { }
        internal ButtonEdit(RepositoryItemButtonEdit properties) : base(properties) { }

        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }

        /// <summary>False for editors whose inner control has its own button (drop-down, spin).</summary>
        protected virtual bool ShowsEditorButtons { get { return true; } }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            TextBox box = InnerControl as TextBox;
            if (box != null) box.ReadOnly = Properties.ReadOnly || Properties.TextEditStyle == TextEditStyles.DisableTextEditor;
            if (!ShowsEditorButtons) return;
            foreach (Button b in buttonControls) { Controls.Remove(b); b.Dispose(); }
            buttonControls.Clear();
            foreach (EditorButton eb in Properties.Buttons)
            {
                EditorButton button = eb;
                Button b = new Button();
                b.Text = button.DisplayText;
                b.Width = 18;
                b.Dock = DockStyle.Right;
                b.TabStop = false;
                b.Padding = Padding.Empty;
                b.Font = new Font(FontFamily.GenericSansSerif, 6.5f);
                b.Click += delegate { PerformClick(button); };
                buttonControls.Add(b);
                Controls.Add(b);
            }
        }

        /// <summary>Presses the button as a click on it does.</summary>
        public void PerformClick(EditorButton button)
        {
            // Only ButtonPressed is raised, and not while ReadOnly; this stub has no ButtonClick
            // event, which DevExpress raises too.
            if (!Properties.ReadOnly && ButtonPressed != null) ButtonPressed(this, new ButtonPressedEventArgs(button));
        }
    }

    public class PopupBaseEdit : ButtonEdit
    {
        internal PopupBaseEdit(RepositoryItemPopupBase properties) : base(properties) { }

        public new RepositoryItemPopupBase Properties { get { return (RepositoryItemPopupBase)base.Properties; } }

        protected override bool ShowsEditorButtons { get { return false; } }
    }

    /// <summary>A drop-down list of Properties.Items over a ComboBox; free text too unless TextEditStyle is DisableTextEditor.</summary>
    [DefaultEvent("SelectedIndexChanged")]
    public class ComboBoxEdit : PopupBaseEdit
    {
        bool filling;

        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        public ComboBoxEdit() : this(new RepositoryItemComboBox()) { }
        internal ComboBoxEdit(RepositoryItemComboBox properties) : base(properties) { }

        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }

        ComboBox Combo { get { return (ComboBox)InnerControl; } }

        protected override Control CreateTextControl() { return new ComboBox(); }

        protected override void HookInnerControl(Control c)
        {
            ComboBox combo = (ComboBox)c;
            combo.SelectedIndexChanged += delegate
            {
                if (filling) return;
                if (combo.SelectedIndex >= 0 || combo.DropDownStyle == ComboBoxStyle.DropDownList) InnerValueChanged(combo.SelectedItem);
                if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
            };
            combo.TextChanged += delegate
            {
                if (!filling && combo.SelectedIndex < 0 && combo.DropDownStyle != ComboBoxStyle.DropDownList) InnerValueChanged(combo.Text);
            };
        }

        /// <summary>Refilling the list keeps EditValue and raises no SelectedIndexChanged.</summary>
        protected override void OnPropertiesChanged()
        {
            filling = true;
            try { base.OnPropertiesChanged(); }
            finally { filling = false; }
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            ComboBox combo = Combo;
            bool wasFilling = filling;
            filling = true;
            try
            {
                combo.DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard && !Properties.ReadOnly ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                // The list always shows up to 7 rows; DevExpress takes the count from
                // Properties.DropDownRows, whose default is 7.
                combo.MaxDropDownItems = 7;
                combo.BeginUpdate();
                combo.Items.Clear();
                foreach (object item in Properties.Items) combo.Items.Add(item);
                combo.EndUpdate();
            }
            finally { filling = wasFilling; }
        }

        protected override void ShowEditValue(object value)
        {
            ComboBox combo = Combo;
            int index = value == null ? -1 : Properties.Items.IndexOf(value);
            if (index < 0 && value != null)
                for (int i = 0; i < Properties.Items.Count && index < 0; i++)
                    if (Equals(Convert.ToString(Properties.Items[i]), Convert.ToString(value))) index = i;
            if (combo.SelectedIndex != index) combo.SelectedIndex = index;
            if (index < 0 && combo.DropDownStyle != ComboBoxStyle.DropDownList)
                combo.Text = value == null || value is DBNull ? "" : value.ToString();
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            if (SelectedValueChanged != null) SelectedValueChanged(this, EventArgs.Empty);
        }

        public int SelectedIndex
        {
            get { return Combo.SelectedIndex; }
            set
            {
                if (value < -1 || value >= Properties.Items.Count) throw new ArgumentOutOfRangeException("SelectedIndex");
                EditValue = value < 0 ? null : Properties.Items[value];
            }
        }

        public object SelectedItem
        {
            get { return Combo.SelectedIndex >= 0 ? Properties.Items[Combo.SelectedIndex] : null; }
            set { EditValue = value; }
        }
    }

    /// <summary>A date editor over a DateTimePicker; an empty EditValue shows no date.</summary>
    public class DateEdit : PopupBaseEdit
    {
        public DateEdit() : this(new RepositoryItemDateEdit()) { }
        internal DateEdit(RepositoryItemDateEdit properties) : base(properties) { }

        public new RepositoryItemDateEdit Properties { get { return (RepositoryItemDateEdit)base.Properties; } }

        DateTimePicker Picker { get { return (DateTimePicker)InnerControl; } }

        protected override Control CreateTextControl()
        {
            DateTimePicker picker = new DateTimePicker();
            picker.Format = DateTimePickerFormat.Short;
            return picker;
        }

        protected override void HookInnerControl(Control c)
        {
            DateTimePicker picker = (DateTimePicker)c;
            picker.ValueChanged += delegate
            {
                if (Showing) return;
                picker.Format = DateTimePickerFormat.Short;
                InnerValueChanged(picker.Value);
            };
        }

        protected override void ApplyProperties() { Picker.Enabled = !Properties.ReadOnly; }

        protected override object CheckValue(object value)
        {
            if (value is string) { DateTime d; return DateTime.TryParse((string)value, out d) ? (object)d : null; }
            return value is DBNull ? null : value;
        }

        protected override void ShowEditValue(object value)
        {
            DateTimePicker picker = Picker;
            if (value is DateTime && (DateTime)value >= DateTimePicker.MinimumDateTime && (DateTime)value <= DateTimePicker.MaximumDateTime)
            {
                picker.Format = DateTimePickerFormat.Short;
                picker.Value = (DateTime)value;
            }
            else
            {
                picker.Format = DateTimePickerFormat.Custom;
                picker.CustomFormat = " ";
            }
        }

        public DateTime DateTime
        {
            get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; }
            set { EditValue = value; }
        }
    }

    /// <summary>A number editor over a NumericUpDown.</summary>
    public class SpinEdit : ButtonEdit
    {
        public SpinEdit() : this(new RepositoryItemSpinEdit()) { }
        internal SpinEdit(RepositoryItemSpinEdit properties) : base(properties) { EditValue = 0m; }

        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }

        protected override bool ShowsEditorButtons { get { return false; } }

        NumericUpDown Spin { get { return (NumericUpDown)InnerControl; } }

        protected override Control CreateTextControl() { return new NumericUpDown(); }

        protected override void HookInnerControl(Control c)
        {
            NumericUpDown spin = (NumericUpDown)c;
            spin.ValueChanged += delegate { InnerValueChanged(spin.Value); };
        }

        protected override void ApplyProperties()
        {
            NumericUpDown spin = Spin;
            // Both bounds 0 mean no limit, as in DevExpress, but here the range is capped at
            // ±999999999 rather than the full decimal range.
            bool unlimited = Properties.MinValue == 0 && Properties.MaxValue == 0;
            spin.Minimum = unlimited ? -999999999m : Properties.MinValue;
            spin.Maximum = unlimited ? 999999999m : Math.Max(Properties.MinValue, Properties.MaxValue);
            spin.DecimalPlaces = Properties.IsFloatValue ? 2 : 0;
            spin.ReadOnly = Properties.ReadOnly;
            spin.InterceptArrowKeys = !Properties.ReadOnly;
        }

        protected override object CheckValue(object value)
        {
            decimal d;
            if (value == null || value is DBNull) d = 0;
            else if (value is string) { if (!decimal.TryParse((string)value, out d)) d = 0; }
            else d = Convert.ToDecimal(value);
            if (!Properties.IsFloatValue) d = Math.Round(d);
            return Properties.Clamp(d);
        }

        protected override void ShowEditValue(object value)
        {
            NumericUpDown spin = Spin;
            spin.Value = Math.Max(spin.Minimum, Math.Min(spin.Maximum, (decimal)value));
        }

        public decimal Value
        {
            get { return (decimal)EditValue; }
            set { EditValue = value; }
        }
    }

    /// <summary>A check box editor; EditValue is a bool.</summary>
    public class CheckEdit : BaseEdit
    {
        public event EventHandler CheckedChanged;

        public CheckEdit() : this(new RepositoryItemCheckEdit()) { }

        internal CheckEdit(RepositoryItemCheckEdit properties) : base(properties)
        {
            CheckBox box = new CheckBox();
            SetInnerControl(box);
            box.CheckedChanged += delegate { InnerValueChanged(box.Checked); };
            EditValue = false;
        }

        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }

        protected override Size DefaultSize { get { return new Size(75, 19); } }

        protected override void ApplyProperties()
        {
            CheckBox box = (CheckBox)InnerControl;
            box.Text = Properties.Caption;
            box.AutoCheck = !Properties.ReadOnly;
        }

        protected override object CheckValue(object value) { return RepositoryItemCheckEdit.IsChecked(value); }

        protected override void ShowEditValue(object value) { ((CheckBox)InnerControl).Checked = (bool)value; }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty);
        }

        public bool Checked
        {
            get { return (bool)EditValue; }
            set { EditValue = value; }
        }

        public override string Text
        {
            get { return Properties.Caption; }
            set { Properties.Caption = value; }
        }
    }

    /// <summary>A picture editor over a PictureBox; EditValue is an Image (or a picture file's bytes).</summary>
    public class PictureEdit : BaseEdit
    {
        public PictureEdit() : this(new RepositoryItemPictureEdit()) { }

        internal PictureEdit(RepositoryItemPictureEdit properties) : base(properties)
        {
            PictureBox box = new PictureBox();
            box.BackColor = SystemColors.Window;
            box.BorderStyle = BorderStyle.FixedSingle;
            SetInnerControl(box);
        }

        public new RepositoryItemPictureEdit Properties { get { return (RepositoryItemPictureEdit)base.Properties; } }

        protected override void ApplyProperties()
        {
            ((PictureBox)InnerControl).SizeMode = RepositoryItemPictureEdit.ToPictureBoxSizeMode(Properties.SizeMode);
        }

        protected override void ShowEditValue(object value) { ((PictureBox)InnerControl).Image = RepositoryItemPictureEdit.ToImage(value); }

        public Image Image
        {
            get { return ((PictureBox)InnerControl).Image; }
            set { EditValue = value; }
        }
    }

    /// <summary>A progress bar; Position is kept between Properties.Minimum and Maximum.</summary>
    public class ProgressBarControl : BaseEdit
    {
        public ProgressBarControl() : this(new RepositoryItemProgressBar()) { }

        internal ProgressBarControl(RepositoryItemProgressBar properties) : base(properties)
        {
            SetInnerControl(new ProgressBar());
            EditValue = 0;
        }

        public new RepositoryItemProgressBar Properties { get { return (RepositoryItemProgressBar)base.Properties; } }

        ProgressBar Bar { get { return (ProgressBar)InnerControl; } }

        protected override void ApplyProperties()
        {
            ProgressBar bar = Bar;
            bar.Minimum = 0;
            bar.Maximum = Math.Max(Properties.Minimum, Properties.Maximum);
            bar.Minimum = Properties.Minimum;
        }

        protected override object CheckValue(object value)
        {
            int p = value == null || value is DBNull ? 0 : Convert.ToInt32(value);
            return Math.Max(Properties.Minimum, Math.Min(Math.Max(Properties.Minimum, Properties.Maximum), p));
        }

        protected override void ShowEditValue(object value)
        {
            Bar.Value = Math.Max(Bar.Minimum, Math.Min(Bar.Maximum, (int)value));
            if (Bar.IsHandleCreated) Bar.Update(); // a busy loop that sets Position still sees it move
        }

        public int Position
        {
            get { return (int)EditValue; }
            set { EditValue = value; }
        }
    }
}
