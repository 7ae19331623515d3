/*
 * Edits the pupils in core.Students through a DataView that the grid is bound to, so the search
 * box can hide rows by setting the view's RowFilter. A new pupil is added straight to the table
 * with defaults, a fresh ID and a generated number. Deleting marks the selected rows unless
 * core.LendStatus still lists their number, then calls UpdateDataStudents at once. Printing passes
 * the numbers of the selected rows to core.PrintStudentCards in preview mode. On closing, an open
 * cell edit is committed, the grid layout is saved under "Students", the table is updated and the
 * main window's class combo is refreshed.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using combit.ListLabel14;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Grid;
    using CALBELIX.DBEngine;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// The pupil table: add, edit in the grid, delete, search, import and print cards. Changes are
    /// saved when the window closes, and the caller's class list is filled again.
    /// </summary>
    public class FormStudent : Form
    {
        private GridControl gridControl;
        private GridView gridView;
        private GridColumn columnNumber;
        private GridColumn columnClass;
        private GridColumn columnLastName;
        private GridColumn columnFirstName;
        private GridColumn columnBirthday;
        private GridColumn columnTakesPart;
        private GridColumn columnEntitled;
        private GridColumn columnSupported;
        private GridColumn columnStreet;
        private GridColumn columnZip;
        private GridColumn columnCity;
        private GridColumn columnPhone;
        private GridColumn columnMail;
        private RepositoryItemDateEdit repositoryItemDateEdit1;
        private RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private PanelControl panelTop;
        private PanelControl panelBottom;
        private Label labelSearch;
        private TextEdit textSearch;
        private SimpleButton buttonNew;
        private SimpleButton buttonDelete;
        private SimpleButton buttonImport;
        private SimpleButton buttonPrint;
        private SimpleButton buttonPrintPicture;
        private SimpleButton buttonEnd;
        private Container components;
        private Core core;
        private ComboBoxEdit comboClass;
        /// <summary>
        /// A filtered view over core.Students. The grid shows this view, so the search hides rows
        /// without removing them from the table.
        /// </summary>
        private DataView view;

        /// <summary>
        /// comboClass belongs to the main window; its class list is filled again on closing.
        /// </summary>
        public FormStudent(Core core, ComboBoxEdit comboClass)
        {
            this.InitializeComponent();
            this.core = core;
            this.comboClass = comboClass;
            // The view wraps the same table, so edits, additions and deletions made in the grid
            // act on core.Students directly.
            this.view = new DataView(core.Students);
            this.gridControl.DataSource = this.view;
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
            this.gridControl = new GridControl();
            this.gridView = new GridView();
            this.columnNumber = new GridColumn();
            this.columnClass = new GridColumn();
            this.columnLastName = new GridColumn();
            this.columnFirstName = new GridColumn();
            this.columnBirthday = new GridColumn();
            this.columnTakesPart = new GridColumn();
            this.columnEntitled = new GridColumn();
            this.columnSupported = new GridColumn();
            this.columnStreet = new GridColumn();
            this.columnZip = new GridColumn();
            this.columnCity = new GridColumn();
            this.columnPhone = new GridColumn();
            this.columnMail = new GridColumn();
            this.repositoryItemDateEdit1 = new RepositoryItemDateEdit();
            this.repositoryItemCheckEdit1 = new RepositoryItemCheckEdit();
            this.panelTop = new PanelControl();
            this.panelBottom = new PanelControl();
            this.labelSearch = new Label();
            this.textSearch = new TextEdit();
            this.buttonNew = new SimpleButton();
            this.buttonDelete = new SimpleButton();
            this.buttonImport = new SimpleButton();
            this.buttonPrint = new SimpleButton();
            this.buttonPrintPicture = new SimpleButton();
            this.buttonEnd = new SimpleButton();
            ((ISupportInitialize)(this.gridControl)).BeginInit();
            ((ISupportInitialize)(this.gridView)).BeginInit();
            ((ISupportInitialize)(this.repositoryItemDateEdit1)).BeginInit();
            ((ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((ISupportInitialize)(this.textSearch.Properties)).BeginInit();
            this.panelTop.BeginInit();
            this.panelBottom.BeginInit();
            this.panelTop.SuspendLayout();
            this.panelBottom.SuspendLayout();
            base.SuspendLayout();
            this.gridControl.Dock = DockStyle.Fill;
            this.gridControl.Location = new Point(0, 40);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.RepositoryItems.AddRange(new RepositoryItem[] { this.repositoryItemDateEdit1, this.repositoryItemCheckEdit1 });
            this.gridControl.Size = new Size(900, 420);
            this.gridControl.TabIndex = 1;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.gridView });
            this.gridView.Columns.AddRange(new GridColumn[] {
                this.columnNumber, this.columnClass, this.columnLastName, this.columnFirstName, this.columnBirthday,
                this.columnTakesPart, this.columnEntitled, this.columnSupported, this.columnStreet, this.columnZip,
                this.columnCity, this.columnPhone, this.columnMail });
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.columnNumber.Caption = "Nummer";
            this.columnNumber.FieldName = "nummer";
            this.columnNumber.Name = "columnNumber";
            this.columnNumber.OptionsColumn.AllowEdit = false;
            this.columnNumber.Visible = true;
            this.columnNumber.VisibleIndex = 0;
            this.columnNumber.Width = 80;
            this.columnClass.Caption = "Klasse";
            this.columnClass.FieldName = "klasse";
            this.columnClass.Name = "columnClass";
            this.columnClass.Visible = true;
            this.columnClass.VisibleIndex = 1;
            this.columnClass.Width = 50;
            this.columnLastName.Caption = "Nachname";
            this.columnLastName.FieldName = "nachname";
            this.columnLastName.Name = "columnLastName";
            this.columnLastName.Visible = true;
            this.columnLastName.VisibleIndex = 2;
            this.columnLastName.Width = 100;
            this.columnFirstName.Caption = "Vorname";
            this.columnFirstName.FieldName = "vorname";
            this.columnFirstName.Name = "columnFirstName";
            this.columnFirstName.Visible = true;
            this.columnFirstName.VisibleIndex = 3;
            this.columnFirstName.Width = 100;
            this.columnBirthday.Caption = "Geburtsdatum";
            this.columnBirthday.ColumnEdit = this.repositoryItemDateEdit1;
            this.columnBirthday.DisplayFormat.FormatString = "d";
            this.columnBirthday.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.columnBirthday.FieldName = "geburtsdatum";
            this.columnBirthday.Name = "columnBirthday";
            this.columnBirthday.Visible = true;
            this.columnBirthday.VisibleIndex = 4;
            this.columnBirthday.Width = 80;
            this.columnTakesPart.Caption = "Teilnahme";
            this.columnTakesPart.ColumnEdit = this.repositoryItemCheckEdit1;
            this.columnTakesPart.FieldName = "teilnahme";
            this.columnTakesPart.Name = "columnTakesPart";
            this.columnTakesPart.Visible = true;
            this.columnTakesPart.VisibleIndex = 5;
            this.columnTakesPart.Width = 60;
            this.columnEntitled.Caption = "Leistungsber.";
            this.columnEntitled.ColumnEdit = this.repositoryItemCheckEdit1;
            this.columnEntitled.FieldName = "leistungsberechtigt";
            this.columnEntitled.Name = "columnEntitled";
            this.columnEntitled.Visible = true;
            this.columnEntitled.VisibleIndex = 6;
            this.columnEntitled.Width = 70;
            this.columnSupported.Caption = "Gefördert";
            this.columnSupported.ColumnEdit = this.repositoryItemCheckEdit1;
            this.columnSupported.FieldName = "gefördert";
            this.columnSupported.Name = "columnSupported";
            this.columnSupported.Visible = true;
            this.columnSupported.VisibleIndex = 7;
            this.columnSupported.Width = 60;
            this.columnStreet.Caption = "Straße";
            this.columnStreet.FieldName = "strasse";
            this.columnStreet.Name = "columnStreet";
            this.columnStreet.Visible = true;
            this.columnStreet.VisibleIndex = 8;
            this.columnStreet.Width = 100;
            this.columnZip.Caption = "PLZ";
            this.columnZip.FieldName = "plz";
            this.columnZip.Name = "columnZip";
            this.columnZip.Visible = true;
            this.columnZip.VisibleIndex = 9;
            this.columnZip.Width = 50;
            this.columnCity.Caption = "Ort";
            this.columnCity.FieldName = "ort";
            this.columnCity.Name = "columnCity";
            this.columnCity.Visible = true;
            this.columnCity.VisibleIndex = 10;
            this.columnCity.Width = 80;
            this.columnPhone.Caption = "Telefon";
            this.columnPhone.FieldName = "telefon";
            this.columnPhone.Name = "columnPhone";
            this.columnPhone.Visible = true;
            this.columnPhone.VisibleIndex = 11;
            this.columnPhone.Width = 80;
            this.columnMail.Caption = "E-Mail";
            this.columnMail.FieldName = "email";
            this.columnMail.Name = "columnMail";
            this.columnMail.Visible = true;
            this.columnMail.VisibleIndex = 12;
            this.columnMail.Width = 100;
            this.repositoryItemDateEdit1.AutoHeight = false;
            this.repositoryItemDateEdit1.Name = "repositoryItemDateEdit1";
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.panelTop.Controls.Add(this.labelSearch);
            this.panelTop.Controls.Add(this.textSearch);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Location = new Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new Size(900, 40);
            this.panelTop.TabIndex = 0;
            this.labelSearch.BackColor = Color.Transparent;
            this.labelSearch.Location = new Point(8, 12);
            this.labelSearch.Name = "labelSearch";
            this.labelSearch.Size = new Size(60, 16);
            this.labelSearch.TabIndex = 0;
            this.labelSearch.Text = "Suche:";
            this.textSearch.Location = new Point(72, 10);
            this.textSearch.Name = "textSearch";
            this.textSearch.Size = new Size(240, 20);
            this.textSearch.TabIndex = 1;
            this.textSearch.EditValueChanged += new EventHandler(this.textSearch_EditValueChanged);
            this.panelBottom.Controls.Add(this.buttonNew);
            this.panelBottom.Controls.Add(this.buttonDelete);
            this.panelBottom.Controls.Add(this.buttonImport);
            this.panelBottom.Controls.Add(this.buttonPrint);
            this.panelBottom.Controls.Add(this.buttonPrintPicture);
            this.panelBottom.Controls.Add(this.buttonEnd);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new Point(0, 460);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(900, 40);
            this.panelBottom.TabIndex = 2;
            this.buttonNew.Location = new Point(8, 8);
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.Size = new Size(110, 24);
            this.buttonNew.TabIndex = 0;
            this.buttonNew.Text = "Neuer Schüler";
            this.buttonNew.Click += new EventHandler(this.buttonNew_Click);
            this.buttonDelete.Location = new Point(124, 8);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new Size(110, 24);
            this.buttonDelete.TabIndex = 1;
            this.buttonDelete.Text = "Löschen";
            this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
            this.buttonImport.Location = new Point(240, 8);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new Size(110, 24);
            this.buttonImport.TabIndex = 2;
            this.buttonImport.Text = "Importieren";
            this.buttonImport.Click += new EventHandler(this.buttonImport_Click);
            this.buttonPrint.Location = new Point(356, 8);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new Size(130, 24);
            this.buttonPrint.TabIndex = 3;
            this.buttonPrint.Text = "Ausweise drucken";
            this.buttonPrint.Click += new EventHandler(this.buttonPrint_Click);
            this.buttonPrintPicture.Location = new Point(492, 8);
            this.buttonPrintPicture.Name = "buttonPrintPicture";
            this.buttonPrintPicture.Size = new Size(130, 24);
            this.buttonPrintPicture.TabIndex = 4;
            this.buttonPrintPicture.Text = "Bildausweise drucken";
            this.buttonPrintPicture.Click += new EventHandler(this.buttonPrintPicture_Click);
            this.buttonEnd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonEnd.DialogResult = DialogResult.Cancel;
            this.buttonEnd.Location = new Point(782, 8);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new Size(110, 24);
            this.buttonEnd.TabIndex = 5;
            this.buttonEnd.Text = "Ende";
            base.CancelButton = this.buttonEnd;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(900, 500);
            base.Controls.Add(this.gridControl);
            base.Controls.Add(this.panelTop);
            base.Controls.Add(this.panelBottom);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.MinimizeBox = false;
            base.Name = "FormStudent";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei - Schüler bearbeiten";
            base.Load += new EventHandler(this.FormStudent_Load);
            base.Closed += new EventHandler(this.FormStudent_Closed);
            ((ISupportInitialize)(this.gridControl)).EndInit();
            ((ISupportInitialize)(this.gridView)).EndInit();
            ((ISupportInitialize)(this.repositoryItemDateEdit1)).EndInit();
            ((ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((ISupportInitialize)(this.textSearch.Properties)).EndInit();
            this.panelTop.EndInit();
            this.panelBottom.EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        private void FormStudent_Load(object sender, EventArgs e)
        {
            // The layout key "Students" must match the one used by SaveLayout in
            // FormStudent_Closed.
            this.core.LoadScheme(this.gridView);
            this.core.LoadLayout(this.gridView, "Students");
        }

        private void FormStudent_Closed(object sender, EventArgs e)
        {
            // An edit still open in a cell is committed before the table is saved.
            this.gridView.CloseEditor();
            this.gridView.UpdateCurrentRow();
            this.core.SaveLayout(this.gridView, "Students");
            // The class list is refreshed only after the table update, so classes typed into the
            // grid are already in the data it reads.
            this.core.UpdateDataStudents();
            this.core.UpdateItems(this.comboClass, false);
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            // The new pupil gets the fields' defaults, as an imported one does, the next ID and
            // the next "SN" number, and the class chosen in the main window.
            DataRow row = this.core.Students.NewRow();
            // Primary-key and unique fields are skipped, because a shared default would collide
            // across rows; ID and number are set separately below.
            for (int i = 0; i < this.core.StudentTable.Count; i++)
            {
                DBField field = this.core.StudentTable[i];
                if (!field.PrimaryKey && !field.Unique)
                {
                    row[field.Name] = field.DefaultValue;
                }
            }
            row["ID"] = this.core.NextStudentID();
            // number is passed by reference to GenerateNumber; its value afterwards is not used
            // here.
            int number = -1;
            row["nummer"] = this.core.StudentTable.GenerateNumber("nummer", ref number);
            // If no class is chosen in the main window, the text is empty and the pupil starts
            // without a class.
            row["klasse"] = this.comboClass.Text;
            this.core.Students.Rows.Add(row);

            // The search is cleared so the new row is shown, then it is focused for editing.
            this.textSearch.Text = "";
            // Grid row handles follow the current sort order, so the new row is found by reference
            // rather than by its table position. If it is not found, the focus stays where it was.
            for (int handle = 0; handle < this.gridView.RowCount; handle++)
            {
                if (this.gridView.GetDataRow(handle) == row)
                {
                    this.gridView.FocusedRowHandle = handle;
                    this.gridView.SelectRow(handle);
                    break;
                }
            }
            this.gridControl.Focus();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (this.gridView.SelectedRowsCount == 0)
            {
                this.core.Info("Bitte markieren Sie mindestens einen Schüler.");
                return;
            }
            using (FormConfirmation form = new FormConfirmation("Schüler löschen", "Die markierten Schüler werden endgültig aus der Datenbank gelöscht. Schüler, die noch Bücher ausgeliehen haben, bleiben erhalten."))
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
            }

            // The rows are collected first, since deleting changes the grid's row handles.
            int[] handles = this.gridView.GetSelectedRows();
            DataRow[] rows = new DataRow[handles.Length];
            for (int i = 0; i < handles.Length; i++)
            {
                rows[i] = this.gridView.GetDataRow(handles[i]);
            }
            int kept = 0;
            foreach (DataRow row in rows)
            {
                // A handle without a data row yields null. A row already marked deleted is skipped
                // so that its fields are not read.
                if (row == null || row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                if (this.HasLoans(row["nummer"].ToString()))
                {
                    kept++;
                }
                else
                {
                    // Delete only marks the row as deleted; the UpdateDataStudents call below
                    // follows right away instead of waiting for the window to close.
                    row.Delete();
                }
            }
            this.core.UpdateDataStudents();
            if (kept > 0)
            {
                // For example, if 5 pupils are marked and 2 still have loans, 3 are deleted and
                // the message reports 2.
                this.core.Info(String.Format("{0} der markierten Schüler haben noch Bücher ausgeliehen und wurden nicht gelöscht.", kept));
            }
        }

        /// <summary>
        /// Scans every row of core.LendStatus and compares the pupil number case-insensitively, so
        /// "sn12" matches "SN12". Rows marked deleted are skipped, since their fields cannot be
        /// read. The cost is linear in the number of loans for each pupil checked.
        /// </summary>
        private bool HasLoans(string number)
        {
            foreach (DataRow row in this.core.LendStatus.Rows)
            {
                if (row.RowState != DataRowState.Deleted && String.Compare(row["schülernummer"].ToString(), number, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            // The grid is handed over so the import can work with it; the rows themselves go into
            // core.Students.
            this.core.ImportStudents(this.gridControl);
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            this.PrintCards(false);
        }

        private void buttonPrintPicture_Click(object sender, EventArgs e)
        {
            this.PrintCards(true);
        }

        private void PrintCards(bool picture)
        {
            if (this.gridView.SelectedRowsCount == 0)
            {
                this.core.Info("Bitte markieren Sie mindestens einen Schüler.");
                return;
            }
            // The open edit is committed first, so a number just changed in a cell is the one that
            // is printed.
            this.gridView.CloseEditor();
            this.gridView.UpdateCurrentRow();
            ArrayList numbers = new ArrayList();
            foreach (int handle in this.gridView.GetSelectedRows())
            {
                DataRow row = this.gridView.GetDataRow(handle);
                if (row != null)
                {
                    numbers.Add(row["nummer"].ToString());
                }
            }
            // Cards are shown as a preview with this window as parent. Only rows that had a data
            // row are included.
            this.core.PrintStudentCards(this.Handle, LlPrintMode.Preview, picture, numbers);
        }

        private void textSearch_EditValueChanged(object sender, EventArgs e)
        {
            // Every word must appear in the number, class, first or last name. Quotes are doubled
            // and the LIKE wildcards are bracketed, so any text the user types is searched for
            // as it is.
            string filter = "";
            // The text is split on single spaces, so repeated spaces give empty words, which are
            // skipped. An empty box leaves the filter empty and shows all rows.
            foreach (string word in this.textSearch.Text.Split(' '))
            {
                if (word.Length == 0)
                {
                    continue;
                }
                StringBuilder text = new StringBuilder();
                foreach (char c in word)
                {
                    if (c == '\'')
                    {
                        text.Append("''");
                    }
                    else if (c == '[' || c == ']' || c == '*' || c == '%')
                    {
                        // A wildcard is put in brackets so it matches itself: "50%" becomes
                        // "50[%]". A quote is doubled, so "O'Brien" becomes "O''Brien".
                        text.Append('[').Append(c).Append(']');
                    }
                    else
                    {
                        text.Append(c);
                    }
                }
                if (filter.Length > 0)
                {
                    filter += " AND ";
                }
                // The stars on both sides make each term a contains-match. For "5a mül", the two
                // bracketed clauses are joined with AND, so a row must contain both words.
                filter += String.Format("(nummer LIKE '*{0}*' OR klasse LIKE '*{0}*' OR vorname LIKE '*{0}*' OR nachname LIKE '*{0}*')", text);
            }
            this.view.RowFilter = filter;
        }
    }
}
