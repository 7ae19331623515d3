/*
 * Lends the books marked in a grid, as a named package at one price, to each pupil of the class
 * chosen in the combo box. ShowDialog(gridView, indexes) must be used to open the dialog: it fills
 * rows and listBooks before the form appears. The constructor fills the class combo through
 * core.UpdateItems, and picking a class shows its pupil count from core.CreateStudentList. Lending
 * crosses every pupil with every stored row, skips books the pupil already holds, raises the lend
 * counters and calls core.AddBook for each copy. UpdateDataBooks and UpdateDataLendStatus are then
 * called once, and the counts are reported.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraGrid.Views.Grid;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// Lends the books marked in the main window's grid as one package (name and price) to every
    /// participating pupil of the chosen class, through Core.AddBook with paket and price.
    /// </summary>
    public class FormPackets : Form
    {
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label labelStudents;
        private TextEdit textName;
        private SpinEdit spinPrice;
        private ComboBoxEdit comboClass;
        private ListBoxControl listBooks;
        private SimpleButton buttonLend;
        private SimpleButton buttonCancel;
        private PanelControl panelControl1;
        private Container components;
        private Core core;
        /// <summary>
        /// Starts empty, so lending after the plain ShowDialog() overload lends nothing and reports
        /// 0.
        /// </summary>
        private DataRow[] rows = new DataRow[0];

        public FormPackets(Core core)
        {
            this.InitializeComponent();
            this.core = core;
            core.UpdateItems(this.comboClass, false);
        }

        /// <summary>
        /// indexes are the row handles of the marked books in gridView.
        /// </summary>
        public void ShowDialog(GridView gridView, int[] indexes)
        {
            this.rows = new DataRow[indexes.Length];
            for (int i = 0; i < indexes.Length; i++)
            {
                // The lending loop skips null entries in rows.
                this.rows[i] = gridView.GetDataRow(indexes[i]);
                this.listBooks.Items.Add(this.rows[i]["nummer"].ToString() + " - " + this.rows[i]["titel"].ToString());
            }
            base.ShowDialog();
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
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.labelStudents = new Label();
            this.textName = new TextEdit();
            this.spinPrice = new SpinEdit();
            this.comboClass = new ComboBoxEdit();
            this.listBooks = new ListBoxControl();
            this.buttonLend = new SimpleButton();
            this.buttonCancel = new SimpleButton();
            this.panelControl1 = new PanelControl();
            this.textName.Properties.BeginInit();
            this.spinPrice.Properties.BeginInit();
            this.comboClass.Properties.BeginInit();
            this.panelControl1.BeginInit();
            base.SuspendLayout();
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0xc8, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name des Pakets:";
            this.textName.Location = new Point(8, 0x18);
            this.textName.Name = "textName";
            this.textName.Properties.MaxLength = 50;
            this.textName.Size = new Size(0xc8, 20);
            this.textName.TabIndex = 1;
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(0xd8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0xc0, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "Paketpreis:";
            this.spinPrice.EditValue = new decimal(0);
            this.spinPrice.Location = new Point(0xd8, 0x18);
            this.spinPrice.Name = "spinPrice";
            this.spinPrice.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            this.spinPrice.Properties.IsFloatValue = true;
            this.spinPrice.Properties.MaxValue = new decimal(9999);
            this.spinPrice.Properties.MinValue = new decimal(0);
            this.spinPrice.Size = new Size(0x70, 20);
            this.spinPrice.TabIndex = 3;
            this.label3.BackColor = Color.Transparent;
            this.label3.Location = new Point(8, 0x38);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0xc8, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "Klasse:";
            this.comboClass.Location = new Point(8, 0x48);
            this.comboClass.Name = "comboClass";
            this.comboClass.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.comboClass.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.comboClass.Size = new Size(0xc8, 20);
            this.comboClass.TabIndex = 5;
            this.comboClass.SelectedIndexChanged += new EventHandler(this.comboClass_SelectedIndexChanged);
            this.labelStudents.BackColor = Color.Transparent;
            this.labelStudents.Location = new Point(0xd8, 0x4a);
            this.labelStudents.Name = "labelStudents";
            this.labelStudents.Size = new Size(0xc0, 16);
            this.labelStudents.TabIndex = 6;
            this.label4.BackColor = Color.Transparent;
            this.label4.Location = new Point(8, 0x68);
            this.label4.Name = "label4";
            this.label4.Size = new Size(0x190, 16);
            this.label4.TabIndex = 7;
            this.label4.Text = "Bücher des Pakets:";
            this.listBooks.ItemHeight = 16;
            this.listBooks.Location = new Point(8, 0x78);
            this.listBooks.Name = "listBooks";
            this.listBooks.Size = new Size(0x190, 0x88);
            this.listBooks.TabIndex = 8;
            this.buttonLend.Location = new Point(8, 0x110);
            this.buttonLend.Name = "buttonLend";
            this.buttonLend.Size = new Size(0x80, 0x18);
            this.buttonLend.TabIndex = 9;
            this.buttonLend.Text = "Ausleihen";
            this.buttonLend.Click += new EventHandler(this.buttonLend_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(0x118, 0x110);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(0x80, 0x18);
            this.buttonCancel.TabIndex = 10;
            this.buttonCancel.Text = "Abbrechen";
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x1a0, 0x130);
            this.panelControl1.TabIndex = 11;
            base.CancelButton = this.buttonCancel;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(0x1a0, 0x130);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.textName);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.spinPrice);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.comboClass);
            base.Controls.Add(this.labelStudents);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.listBooks);
            base.Controls.Add(this.buttonLend);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormPackets";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei - Paket ausleihen";
            this.textName.Properties.EndInit();
            this.spinPrice.Properties.EndInit();
            this.comboClass.Properties.EndInit();
            this.panelControl1.EndInit();
            base.ResumeLayout(false);
        }

        private void comboClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            ArrayList students;
            // Only the number of pupils is used here. The list is built again when lending.
            this.core.CreateStudentList(this.comboClass.Text, out students);
            this.labelStudents.Text = students.Count.ToString() + " teilnehmende Schüler";
        }

        private void buttonLend_Click(object sender, EventArgs e)
        {
            string name = this.textName.Text.Trim();
            if (name.Length == 0)
            {
                this.core.Info("Bitte geben Sie einen Namen für das Paket ein.");
                return;
            }
            ArrayList students = new ArrayList();
            // With no class selected, students stays empty, which leads to the message below.
            if (this.comboClass.SelectedIndex >= 0)
            {
                this.core.CreateStudentList(this.comboClass.Text, out students);
            }
            if (students.Count == 0)
            {
                this.core.Info("Bitte wählen Sie eine Klasse aus, deren Schüler an der Ausleihe teilnehmen.");
                return;
            }

            // One price is read once and given to every copy.
            decimal price = this.spinPrice.Value;
            int count = 0;
            int skipped = 0;
            // With 20 pupils and 3 books there are 60 attempts. If 2 of them are already lent,
            // count ends at 58 and skipped at 2.
            foreach (StudentInfo student in students)
            {
                foreach (DataRow row in this.rows)
                {
                    if (row == null || row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    string number = row["nummer"].ToString();
                    // A book the pupil already has is not lent a second time, as in single lending.
                    if (this.IsLent(student.number, number))
                    {
                        skipped++;
                        continue;
                    }

                    // Each copy is counted as single lending counts it.
                    row["ausleihstatus"] = Convert.ToInt32(row["ausleihstatus"]) + 1;
                    // Only the first non-deleted Books row with the same nummer is raised. If none
                    // matches, AddBook is still called.
                    foreach (DataRow datarow in this.core.Books.Rows)
                    {
                        if (datarow.RowState != DataRowState.Deleted && datarow["nummer"].ToString() == number)
                        {
                            datarow["anzahl_ausgeliehen"] = Convert.ToInt32(datarow["anzahl_ausgeliehen"]) + 1;
                            break;
                        }
                    }
                    this.core.AddBook(student.number, number, false, name, price);
                    count++;
                }
            }
            // Called once after all copies rather than once per copy.
            this.core.UpdateDataBooks();
            this.core.UpdateDataLendStatus();

            string text = string.Format("Es wurden {0} Bücher als Paket \"{1}\" an die Klasse {2} ausgeliehen.", count, name, this.comboClass.Text);
            if (skipped > 0)
            {
                text += string.Format("\n{0} Bücher hatten die Schüler bereits ausgeliehen.", skipped);
            }
            this.core.Info(text);
            // Setting DialogResult closes the modal dialog with OK.
            base.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Returns true if any non-deleted loan row pairs this pupil number with this book number.
        /// Both are compared as exact strings.
        /// </summary>
        private bool IsLent(string studentNumber, string bookNumber)
        {
            foreach (DataRow row in this.core.LendStatus.Rows)
            {
                if (row.RowState != DataRowState.Deleted
                    && row["schülernummer"].ToString() == studentNumber
                    && row["buchnummer"].ToString() == bookNumber)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
