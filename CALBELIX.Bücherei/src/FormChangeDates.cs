/*
 * Lists the loans of core.Rented in a grid that a class combo and a packet combo narrow through a
 * DataView row filter. The Load handler fills both combos and only then creates the view, which
 * the combo handler needs before it filters anything. Both date buttons go through SetDate, which
 * writes one date into every marked row, then calls core.RentTable.Update and refreshes the grid.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// Shows the loans of core.RentTable (the view "ausgeliehen"), narrowed by class or package,
    /// and sets a new lend or return date for the marked ones. The table's Update writes the dates
    /// back to leihstatus.
    /// </summary>
    public class FormChangeDates : Form
    {
        /// <summary>
        /// Index 0 of each combo holds this entry, and the filter treats index 0 as no restriction.
        /// </summary>
        private const string AllClasses = "Alle Klassen";
        private const string AllPackets = "Alle Pakete";

        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private ComboBoxEdit comboClass;
        private ComboBoxEdit comboPacket;
        private GridControl gridControl;
        private GridView gridView;
        private GridColumn columnPacket;
        private GridColumn columnClass;
        private GridColumn columnLastName;
        private GridColumn columnFirstName;
        private GridColumn columnTitle;
        private GridColumn columnLendDate;
        private GridColumn columnReturnDate;
        private DateEdit dateLend;
        private DateEdit dateReturn;
        private SimpleButton buttonLendDate;
        private SimpleButton buttonReturnDate;
        private SimpleButton buttonSelectAll;
        private SimpleButton buttonEnd;
        private PanelControl panelControl1;
        private Container components;
        private Core core;
        private DataView view;

        public FormChangeDates(Core core)
        {
            // The date editors are set to today after InitializeComponent, which replaces the
            // fixed dates it assigns.
            this.InitializeComponent();
            this.core = core;
            this.dateLend.DateTime = DateTime.Today;
            this.dateReturn.DateTime = DateTime.Today;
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
            this.comboClass = new ComboBoxEdit();
            this.comboPacket = new ComboBoxEdit();
            this.gridControl = new GridControl();
            this.gridView = new GridView();
            this.columnPacket = new GridColumn();
            this.columnClass = new GridColumn();
            this.columnLastName = new GridColumn();
            this.columnFirstName = new GridColumn();
            this.columnTitle = new GridColumn();
            this.columnLendDate = new GridColumn();
            this.columnReturnDate = new GridColumn();
            this.dateLend = new DateEdit();
            this.dateReturn = new DateEdit();
            this.buttonLendDate = new SimpleButton();
            this.buttonReturnDate = new SimpleButton();
            this.buttonSelectAll = new SimpleButton();
            this.buttonEnd = new SimpleButton();
            this.panelControl1 = new PanelControl();
            this.comboClass.Properties.BeginInit();
            this.comboPacket.Properties.BeginInit();
            ((ISupportInitialize)(this.gridControl)).BeginInit();
            ((ISupportInitialize)(this.gridView)).BeginInit();
            this.dateLend.Properties.BeginInit();
            this.dateReturn.Properties.BeginInit();
            this.panelControl1.BeginInit();
            base.SuspendLayout();
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0xc8, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Klasse:";
            this.comboClass.Location = new Point(8, 0x18);
            this.comboClass.Name = "comboClass";
            this.comboClass.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.comboClass.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.comboClass.Size = new Size(0xc8, 20);
            this.comboClass.TabIndex = 1;
            this.comboClass.SelectedIndexChanged += new EventHandler(this.combo_SelectedIndexChanged);
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(0xd8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0xc8, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "Paket:";
            this.comboPacket.Location = new Point(0xd8, 0x18);
            this.comboPacket.Name = "comboPacket";
            this.comboPacket.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.comboPacket.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.comboPacket.Size = new Size(0xc8, 20);
            this.comboPacket.TabIndex = 3;
            this.comboPacket.SelectedIndexChanged += new EventHandler(this.combo_SelectedIndexChanged);
            this.gridControl.Location = new Point(8, 0x38);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new Size(0x260, 0x108);
            this.gridControl.TabIndex = 4;
            this.gridControl.ViewCollection.AddRange(new BaseView[] { this.gridView });
            this.gridView.Columns.AddRange(new GridColumn[] {
                this.columnPacket, this.columnClass, this.columnLastName, this.columnFirstName,
                this.columnTitle, this.columnLendDate, this.columnReturnDate });
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.columnPacket.Caption = "Paket";
            this.columnPacket.FieldName = "paket";
            this.columnPacket.Name = "columnPacket";
            this.columnPacket.Visible = true;
            this.columnPacket.VisibleIndex = 0;
            this.columnPacket.Width = 80;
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
            this.columnLastName.Width = 80;
            this.columnFirstName.Caption = "Vorname";
            this.columnFirstName.FieldName = "vorname";
            this.columnFirstName.Name = "columnFirstName";
            this.columnFirstName.Visible = true;
            this.columnFirstName.VisibleIndex = 3;
            this.columnFirstName.Width = 80;
            this.columnTitle.Caption = "Titel";
            this.columnTitle.FieldName = "titel";
            this.columnTitle.Name = "columnTitle";
            this.columnTitle.Visible = true;
            this.columnTitle.VisibleIndex = 4;
            this.columnTitle.Width = 150;
            this.columnLendDate.Caption = "Ausleihdatum";
            this.columnLendDate.DisplayFormat.FormatString = "d";
            this.columnLendDate.DisplayFormat.FormatType = FormatType.DateTime;
            this.columnLendDate.FieldName = "ausleihdatum";
            this.columnLendDate.Name = "columnLendDate";
            this.columnLendDate.Visible = true;
            this.columnLendDate.VisibleIndex = 5;
            this.columnLendDate.Width = 80;
            this.columnReturnDate.Caption = "Rückgabedatum";
            this.columnReturnDate.DisplayFormat.FormatString = "d";
            this.columnReturnDate.DisplayFormat.FormatType = FormatType.DateTime;
            this.columnReturnDate.FieldName = "rückgabedatum";
            this.columnReturnDate.Name = "columnReturnDate";
            this.columnReturnDate.Visible = true;
            this.columnReturnDate.VisibleIndex = 6;
            this.columnReturnDate.Width = 80;
            this.label3.BackColor = Color.Transparent;
            this.label3.Location = new Point(8, 0x148);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x80, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "Neues Ausleihdatum:";
            this.dateLend.EditValue = new DateTime(0x7d4, 7, 0x1c, 0, 0, 0, 0);
            this.dateLend.Location = new Point(0x90, 0x146);
            this.dateLend.Name = "dateLend";
            this.dateLend.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.dateLend.Size = new Size(0x70, 20);
            this.dateLend.TabIndex = 6;
            this.buttonLendDate.Location = new Point(0x108, 0x144);
            this.buttonLendDate.Name = "buttonLendDate";
            this.buttonLendDate.Size = new Size(0x80, 0x18);
            this.buttonLendDate.TabIndex = 7;
            this.buttonLendDate.Text = "Ausleihdatum setzen";
            this.buttonLendDate.Click += new EventHandler(this.buttonLendDate_Click);
            this.label4.BackColor = Color.Transparent;
            this.label4.Location = new Point(8, 0x168);
            this.label4.Name = "label4";
            this.label4.Size = new Size(0x80, 16);
            this.label4.TabIndex = 8;
            this.label4.Text = "Neues Rückgabedatum:";
            this.dateReturn.EditValue = new DateTime(0x7d4, 7, 0x1c, 0, 0, 0, 0);
            this.dateReturn.Location = new Point(0x90, 0x166);
            this.dateReturn.Name = "dateReturn";
            this.dateReturn.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.dateReturn.Size = new Size(0x70, 20);
            this.dateReturn.TabIndex = 9;
            this.buttonReturnDate.Location = new Point(0x108, 0x164);
            this.buttonReturnDate.Name = "buttonReturnDate";
            this.buttonReturnDate.Size = new Size(0x80, 0x18);
            this.buttonReturnDate.TabIndex = 10;
            this.buttonReturnDate.Text = "Rückgabedatum setzen";
            this.buttonReturnDate.Click += new EventHandler(this.buttonReturnDate_Click);
            this.buttonSelectAll.Location = new Point(0x1e8, 0x144);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new Size(0x80, 0x18);
            this.buttonSelectAll.TabIndex = 11;
            this.buttonSelectAll.Text = "Alle markieren";
            this.buttonSelectAll.Click += new EventHandler(this.buttonSelectAll_Click);
            this.buttonEnd.DialogResult = DialogResult.Cancel;
            this.buttonEnd.Location = new Point(0x1e8, 0x164);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new Size(0x80, 0x18);
            this.buttonEnd.TabIndex = 12;
            this.buttonEnd.Text = "Ende";
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x270, 0x184);
            this.panelControl1.TabIndex = 13;
            base.CancelButton = this.buttonEnd;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(0x270, 0x184);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.comboClass);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.comboPacket);
            base.Controls.Add(this.gridControl);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.dateLend);
            base.Controls.Add(this.buttonLendDate);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.dateReturn);
            base.Controls.Add(this.buttonReturnDate);
            base.Controls.Add(this.buttonSelectAll);
            base.Controls.Add(this.buttonEnd);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormChangeDates";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei - Ausleih- und Rückgabedaten ändern";
            base.Load += new EventHandler(this.FormChangeDates_Load);
            this.comboClass.Properties.EndInit();
            this.comboPacket.Properties.EndInit();
            ((ISupportInitialize)(this.gridControl)).EndInit();
            ((ISupportInitialize)(this.gridView)).EndInit();
            this.dateLend.Properties.EndInit();
            this.dateReturn.Properties.EndInit();
            this.panelControl1.EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The caller reloads the rent table after the constructor, so the lists are filled here.
        /// </summary>
        private void FormChangeDates_Load(object sender, EventArgs e)
        {
            // Collects the distinct class and packet texts of rows that are not deleted, then
            // sorts them for the combos.
            ArrayList classes = new ArrayList();
            ArrayList packets = new ArrayList();
            foreach (DataRow row in this.core.Rented.Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                {
                    if (!classes.Contains(row["klasse"].ToString()))
                    {
                        classes.Add(row["klasse"].ToString());
                    }
                    if (!packets.Contains(row["paket"].ToString()))
                    {
                        packets.Add(row["paket"].ToString());
                    }
                }
            }
            classes.Sort();
            packets.Sort();
            this.comboClass.Properties.Items.Add(AllClasses);
            this.comboClass.Properties.Items.AddRange(classes.ToArray());
            this.comboPacket.Properties.Items.Add(AllPackets);
            this.comboPacket.Properties.Items.AddRange(packets.ToArray());

            // The view is created before SelectedIndex is set, because setting it calls
            // combo_SelectedIndexChanged, which does nothing while view is null. Index 0 then
            // applies an empty filter.
            this.view = new DataView(this.core.Rented);
            this.gridControl.DataSource = this.view;
            this.comboClass.SelectedIndex = 0;
            this.comboPacket.SelectedIndex = 0;
        }

        private void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns early while the combos are being filled during Load.
            if (this.view == null)
            {
                return;
            }
            string filter = "";
            if (this.comboClass.SelectedIndex > 0)
            {
                // Single quotes are doubled for the filter syntax. Example: class "5a" and packet
                // "P'1" give "[klasse] = '5a' AND [paket] = 'P''1'".
                filter = "[klasse] = '" + this.comboClass.Text.Replace("'", "''") + "'";
            }
            if (this.comboPacket.SelectedIndex > 0)
            {
                if (filter.Length > 0)
                {
                    filter += " AND ";
                }
                filter += "[paket] = '" + this.comboPacket.Text.Replace("'", "''") + "'";
            }
            this.view.RowFilter = filter;
        }

        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            this.gridView.SelectAll();
        }

        private void buttonLendDate_Click(object sender, EventArgs e)
        {
            // Date drops the time part, so only the day is stored.
            this.SetDate("ausleihdatum", this.dateLend.DateTime.Date);
        }

        private void buttonReturnDate_Click(object sender, EventArgs e)
        {
            this.SetDate("rückgabedatum", this.dateReturn.DateTime.Date);
        }

        private void SetDate(string fieldName, DateTime date)
        {
            int[] indexes = this.gridView.GetSelectedRows();
            if (indexes == null || indexes.Length == 0)
            {
                this.core.Info("Bitte markieren Sie zuerst die Ausleihen, deren Datum geändert werden soll.");
                return;
            }
            // The rows are collected first, since a changed row can move in the sorted grid.
            DataRow[] rows = new DataRow[indexes.Length];
            for (int i = 0; i < indexes.Length; i++)
            {
                rows[i] = this.gridView.GetDataRow(indexes[i]);
            }
            foreach (DataRow row in rows)
            {
                // GetDataRow returns null for handles that are not data rows, such as group rows;
                // those are skipped.
                if (row != null)
                {
                    row[fieldName] = date;
                }
            }
            // All marked rows are changed first and then written in a single Update.
            this.core.RentTable.Update();
            this.gridControl.Refresh();
        }
    }
}
