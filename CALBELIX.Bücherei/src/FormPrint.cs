/*
 * Builds a dialog from three parallel static arrays indexed by entry number, listing either all
 * ten forms or, when printing, all but the two package receipt forms. The entries list maps each
 * visible list position back to its entry number. The Entry property turns the current selection
 * into that number for ByClass, Print and buttonDesigner_Click. The class list is filled once from
 * the distinct class values of the pupil table, and the checked classes decide what receipts and
 * pupil cards are printed for.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using combit.ListLabel14;
    using DevExpress.XtraEditors;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// With print = true: prints receipts, notifications, pupil cards, book cards or labels through
    /// Core's Print* methods, to the printer or as a preview. With print = false: opens the List &amp;
    /// Label designer on the project file of the chosen form; core.formularType tells the main
    /// window's LL_DefineFields/LL_DefineVariables which sample data to give it.
    /// </summary>
    public class FormPrint : Form
    {
        // One entry a form: text, form type, project file, project kind, printable here.
        // Package receipts are printed from the package dialog and only designed here.
        private static readonly string[] texts = new string[] {
            "Quittungen", "Quittungen mit Barcode", "Paketquittungen", "Paketquittungen mit Barcode",
            "Erinnerungen", "Erinnerungen mit Barcode", "Schülerausweise", "Schülerausweise mit Bild",
            "Buchausweise", "Buchetiketten" };
        /// <summary>
        /// Index-aligned with texts and files; Print switches on this value to pick the Core
        /// method.
        /// </summary>
        private static readonly FormularType[] types = new FormularType[] {
            FormularType.Receipt, FormularType.Receipt2, FormularType.PacketReceipt, FormularType.PacketReceipt2,
            FormularType.Notification, FormularType.Notification2, FormularType.StudentCard, FormularType.StudentPictureCard,
            FormularType.BookCard, FormularType.BookCard };
        /// <summary>
        /// The extension decides the project kind in buttonDesigner_Click (.lst list, .lbl label),
        /// and Print tells the two BookCard entries apart by whether this is buchetikett.lbl.
        /// </summary>
        private static readonly string[] files = new string[] {
            "quittung.lst", "quittung2.lst", "paketquittung.lst", "paketquittung2.lst",
            "erinnerung.lst", "erinnerung2.lst", "ausweis.lbl", "bildausweis.lbl",
            "buchausweis.lbl", "buchetikett.lbl" };

        private Label label1;
        private Label labelClasses;
        private ListBoxControl listForms;
        private CheckedListBox listClasses;
        private CheckEdit checkAll;
        private SimpleButton buttonPrint;
        private SimpleButton buttonPreview;
        private SimpleButton buttonDesigner;
        private SimpleButton buttonEnd;
        private PanelControl panelControl1;
        private Container components;
        private Core core;
        /// <summary>
        /// True for the printing dialog, false for the designer; set once in the constructor and
        /// read again on double-click.
        /// </summary>
        private bool print;
        // Entry index of each item of listForms.
        private ArrayList entries = new ArrayList();

        /// <summary>
        /// The dialog is centred over the caller's rectangle (left, top, width, height).
        /// </summary>
        public FormPrint(Core core, bool print, int left, int top, int width, int height)
        {
            this.InitializeComponent();
            this.core = core;
            this.print = print;
            // Centring uses the dialog's outer size: with left 100, width 800 and a dialog width
            // of 440, the left edge lands at 100 + 180 = 280.
            base.Location = new Point(left + ((width - base.Width) / 2), top + ((height - base.Height) / 2));

            // In print mode entries 2 and 3 are skipped, so entries becomes 0,1,4,5,6,7,8,9 and
            // list position 2 shows Erinnerungen, which is entry 4.
            for (int i = 0; i < texts.Length; i++)
            {
                if (!print || (types[i] != FormularType.PacketReceipt && types[i] != FormularType.PacketReceipt2))
                {
                    this.entries.Add(i);
                    this.listForms.Items.Add(texts[i]);
                }
            }

            ArrayList classes = new ArrayList();
            // Deleted rows are skipped because reading a field of a deleted DataRow throws; each
            // class name is added once, sorted and shown checked, matching checkAll's initial
            // true.
            foreach (DataRow row in core.Students.Rows)
            {
                if (row.RowState != DataRowState.Deleted && !classes.Contains(row["klasse"].ToString()))
                {
                    classes.Add(row["klasse"].ToString());
                }
            }
            classes.Sort();
            foreach (string name in classes)
            {
                this.listClasses.Items.Add(name, true);
            }

            this.Text = print ? "CALBELIX-Bücherei - Drucken" : "CALBELIX-Bücherei - Formulare gestalten";
            this.labelClasses.Visible = print;
            this.listClasses.Visible = print;
            this.checkAll.Visible = print;
            this.buttonPrint.Visible = print;
            this.buttonPreview.Visible = print;
            this.buttonDesigner.Visible = !print;
            if (!print)
            {
                // With the class column hidden, the form list is widened to 416 pixels to take its
                // space.
                this.listForms.Width = 0x1a0;
            }
            // Selecting the first item lets listForms_SelectedIndexChanged set the class controls'
            // enabled state for it.
            this.listForms.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.labelClasses = new Label();
            this.listForms = new ListBoxControl();
            this.listClasses = new CheckedListBox();
            this.checkAll = new CheckEdit();
            this.buttonPrint = new SimpleButton();
            this.buttonPreview = new SimpleButton();
            this.buttonDesigner = new SimpleButton();
            this.buttonEnd = new SimpleButton();
            this.panelControl1 = new PanelControl();
            this.checkAll.Properties.BeginInit();
            this.panelControl1.BeginInit();
            base.SuspendLayout();
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(200, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Formular:";
            this.listForms.ItemHeight = 16;
            this.listForms.Location = new Point(8, 0x18);
            this.listForms.Name = "listForms";
            this.listForms.Size = new Size(200, 0xc0);
            this.listForms.TabIndex = 1;
            this.listForms.SelectedIndexChanged += new EventHandler(this.listForms_SelectedIndexChanged);
            this.listForms.DoubleClick += new EventHandler(this.listForms_DoubleClick);
            this.labelClasses.BackColor = Color.Transparent;
            this.labelClasses.Location = new Point(0xd8, 8);
            this.labelClasses.Name = "labelClasses";
            this.labelClasses.Size = new Size(200, 16);
            this.labelClasses.TabIndex = 2;
            this.labelClasses.Text = "Klassen:";
            this.listClasses.CheckOnClick = true;
            this.listClasses.IntegralHeight = false;
            this.listClasses.Location = new Point(0xd8, 0x18);
            this.listClasses.Name = "listClasses";
            this.listClasses.Size = new Size(0xd0, 0xa8);
            this.listClasses.TabIndex = 3;
            this.checkAll.EditValue = true;
            this.checkAll.Location = new Point(0xd8, 0xc4);
            this.checkAll.Name = "checkAll";
            this.checkAll.Properties.Caption = "Alle Klassen";
            this.checkAll.Size = new Size(0xd0, 0x13);
            this.checkAll.TabIndex = 4;
            this.checkAll.CheckedChanged += new EventHandler(this.checkAll_CheckedChanged);
            this.buttonPrint.Location = new Point(8, 0xe8);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new Size(0x80, 0x18);
            this.buttonPrint.TabIndex = 5;
            this.buttonPrint.Text = "Drucken";
            this.buttonPrint.Click += new EventHandler(this.buttonPrint_Click);
            this.buttonPreview.Location = new Point(0x90, 0xe8);
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.Size = new Size(0x80, 0x18);
            this.buttonPreview.TabIndex = 6;
            this.buttonPreview.Text = "Vorschau";
            this.buttonPreview.Click += new EventHandler(this.buttonPreview_Click);
            this.buttonDesigner.Location = new Point(8, 0xe8);
            this.buttonDesigner.Name = "buttonDesigner";
            this.buttonDesigner.Size = new Size(0x80, 0x18);
            this.buttonDesigner.TabIndex = 7;
            this.buttonDesigner.Text = "Gestalten";
            this.buttonDesigner.Click += new EventHandler(this.buttonDesigner_Click);
            this.buttonEnd.DialogResult = DialogResult.Cancel;
            this.buttonEnd.Location = new Point(0x128, 0xe8);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new Size(0x80, 0x18);
            this.buttonEnd.TabIndex = 8;
            this.buttonEnd.Text = "Ende";
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x1b0, 0x108);
            this.panelControl1.TabIndex = 9;
            base.CancelButton = this.buttonEnd;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(0x1b0, 0x108);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.listForms);
            base.Controls.Add(this.labelClasses);
            base.Controls.Add(this.listClasses);
            base.Controls.Add(this.checkAll);
            base.Controls.Add(this.buttonPrint);
            base.Controls.Add(this.buttonPreview);
            base.Controls.Add(this.buttonDesigner);
            base.Controls.Add(this.buttonEnd);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormPrint";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.Manual;
            this.Text = "CALBELIX-Bücherei - Drucken";
            this.checkAll.Properties.EndInit();
            this.panelControl1.EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Entry index of the chosen form, or -1.
        /// </summary>
        private int Entry
        {
            get
            {
                // SelectedIndex is a position in listForms, not an entry number; the cast reads
                // back the boxed int stored by the constructor.
                return this.listForms.SelectedIndex < 0 ? -1 : (int) this.entries[this.listForms.SelectedIndex];
            }
        }

        /// <summary>
        /// Receipts and pupil cards are printed for the checked classes; the other forms for all.
        /// </summary>
        private bool ByClass(int entry)
        {
            // The entry >= 0 check lets Entry's -1 through without indexing types, giving false.
            return entry >= 0 && (types[entry] == FormularType.Receipt || types[entry] == FormularType.Receipt2
                || types[entry] == FormularType.StudentCard || types[entry] == FormularType.StudentPictureCard);
        }

        private void listForms_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For notifications and book forms the class controls stay visible but disabled, as
            // Print does not pass classes to those methods.
            bool byClass = this.ByClass(this.Entry);
            this.listClasses.Enabled = byClass;
            this.checkAll.Enabled = byClass;
        }

        /// <summary>
        /// A double-click is a shortcut for Gestalten only; in print mode it does nothing.
        /// </summary>
        private void listForms_DoubleClick(object sender, EventArgs e)
        {
            if (!this.print)
            {
                this.buttonDesigner_Click(sender, e);
            }
        }

        private void checkAll_CheckedChanged(object sender, EventArgs e)
        {
            // Checking or unchecking one class by hand does not update checkAll, so every class is
            // set to checkAll's state only when checkAll itself changes.
            for (int i = 0; i < this.listClasses.Items.Count; i++)
            {
                this.listClasses.SetItemChecked(i, this.checkAll.Checked);
            }
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            this.Print(LlPrintMode.Normal);
        }

        private void buttonPreview_Click(object sender, EventArgs e)
        {
            this.Print(LlPrintMode.Preview);
        }

        /// <summary>
        /// Shared by Drucken and Vorschau, which differ only in printMode; each Core print method
        /// receives this window's handle.
        /// </summary>
        private void Print(LlPrintMode printMode)
        {
            int entry = this.Entry;
            if (entry < 0)
            {
                this.core.Info("Bitte wählen Sie zuerst ein Formular aus.");
                return;
            }
            // Checked classes are collected for every form, but only receipts and pupil cards use
            // them; for those, an empty selection stops here.
            ArrayList classes = new ArrayList();
            foreach (object item in this.listClasses.CheckedItems)
            {
                classes.Add(item.ToString());
            }
            if (this.ByClass(entry) && classes.Count == 0)
            {
                this.core.Info("Bitte wählen Sie mindestens eine Klasse aus.");
                return;
            }

            // The package receipt types have no case: they are not listed when print is true, so
            // no entry reaching here has them.
            switch (types[entry])
            {
                case FormularType.Receipt:
                case FormularType.Receipt2:
                    this.core.PrintReceipts(this.Handle, printMode, classes, types[entry] == FormularType.Receipt2);
                    break;
                case FormularType.Notification:
                case FormularType.Notification2:
                    this.core.PrintNotifications(this.Handle, printMode, types[entry] == FormularType.Notification2);
                    break;
                case FormularType.StudentCard:
                case FormularType.StudentPictureCard:
                    // Pupil cards get the nummer values of non-deleted pupils in the checked
                    // classes, in table order; receipts get the class names themselves.
                    ArrayList students = new ArrayList();
                    foreach (DataRow row in this.core.Students.Rows)
                    {
                        if (row.RowState != DataRowState.Deleted && classes.Contains(row["klasse"].ToString()))
                        {
                            students.Add(row["nummer"].ToString());
                        }
                    }
                    this.core.PrintStudentCards(this.Handle, printMode, types[entry] == FormularType.StudentPictureCard, students);
                    break;
                case FormularType.BookCard:
                    // Both BookCard entries share one type; the last flag is true only for
                    // Buchetiketten.
                    this.core.PrintBookCards(this.Handle, printMode, files[entry] == "buchetikett.lbl");
                    break;
            }
        }

        private void buttonDesigner_Click(object sender, EventArgs e)
        {
            int entry = this.Entry;
            if (entry < 0)
            {
                this.core.Info("Bitte wählen Sie zuerst ein Formular aus.");
                return;
            }
            // The main window's DefineFields/DefineVariables handlers read the form type.
            this.core.formularType = types[entry];
            // The project file is opened from core.DataPath, its kind following the extension,
            // e.g. quittung.lst as a list and ausweis.lbl as a label.
            this.core.LL.Design(
                "CALBELIX-Bücherei - " + texts[entry],
                files[entry].EndsWith(".lst") ? LlProject.List : LlProject.Label,
                Path.Combine(this.core.DataPath, files[entry]),
                false);
        }
    }
}
