/*
 * Lists loans from core.Rented in a grid that cannot be edited, sorted by class, last name and
 * first name, with a count below it. Callers use ShowDialog(bool). It reloads core.RentTable,
 * builds the DataView, optionally filters to overdue loans and then opens the modal form. The
 * print and preview buttons pass the window handle, an LlPrintMode and the barcode check box state
 * to core.PrintNotifications.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using combit.ListLabel14;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// The loans with pupil, class, book and dates (the view "ausgeliehen"), only the overdue ones
    /// when ShowDialog is called with overdue = true; prints the notifications from there.
    /// </summary>
    public class FormLendTable : Form
    {
        private GridControl gridControl;
        private GridView gridView;
        private GridColumn columnClass;
        private GridColumn columnLastName;
        private GridColumn columnFirstName;
        private GridColumn columnTitle;
        private GridColumn columnPacket;
        private GridColumn columnLendDate;
        private GridColumn columnReturnDate;
        private Label labelCount;
        private CheckEdit checkBarCode;
        private SimpleButton buttonPrint;
        private SimpleButton buttonPreview;
        private SimpleButton buttonEnd;
        private PanelControl panelControl1;
        private Container components;
        private Core core;

        public FormLendTable(Core core)
        {
            this.InitializeComponent();
            this.core = core;
        }

        /// <summary>
        /// overdue = true shows only the loans whose return date is before today.
        /// </summary>
        public void ShowDialog(bool overdue)
        {
            // Read again, so the loans of this session are shown.
            this.core.RentTable.Reload();
            // A new DataView on each call, so no filter or sort is left over from an earlier call.
            DataView view = new DataView(this.core.Rented);
            if (overdue)
            {
                // DataView filter expressions take #MM/dd/yyyy# date literals, so the invariant
                // culture keeps this independent of the user's culture. The comparison is strict,
                // so a loan due yesterday is shown and one due today is not.
                view.RowFilter = string.Format(CultureInfo.InvariantCulture, "[rückgabedatum] < #{0:MM/dd/yyyy}#", DateTime.Today);
                this.Text = "CALBELIX-Bücherei - Überzogene Bücher";
            }
            view.Sort = "klasse ASC, nachname ASC, vorname ASC";
            this.gridControl.DataSource = view;
            // The count is taken after the filter, so in overdue mode only the overdue loans are
            // counted.
            this.labelCount.Text = (overdue ? "Überzogene Bücher: " : "Ausgeliehene Bücher: ") + view.Count.ToString();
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
            this.gridControl = new GridControl();
            this.gridView = new GridView();
            this.columnClass = new GridColumn();
            this.columnLastName = new GridColumn();
            this.columnFirstName = new GridColumn();
            this.columnTitle = new GridColumn();
            this.columnPacket = new GridColumn();
            this.columnLendDate = new GridColumn();
            this.columnReturnDate = new GridColumn();
            this.labelCount = new Label();
            this.checkBarCode = new CheckEdit();
            this.buttonPrint = new SimpleButton();
            this.buttonPreview = new SimpleButton();
            this.buttonEnd = new SimpleButton();
            this.panelControl1 = new PanelControl();
            ((ISupportInitialize)(this.gridControl)).BeginInit();
            ((ISupportInitialize)(this.gridView)).BeginInit();
            this.checkBarCode.Properties.BeginInit();
            this.panelControl1.BeginInit();
            base.SuspendLayout();
            this.gridControl.Location = new Point(8, 8);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new Size(0x260, 0x120);
            this.gridControl.TabIndex = 0;
            this.gridControl.ViewCollection.AddRange(new BaseView[] { this.gridView });
            this.gridView.Columns.AddRange(new GridColumn[] {
                this.columnClass, this.columnLastName, this.columnFirstName, this.columnTitle,
                this.columnPacket, this.columnLendDate, this.columnReturnDate });
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.columnClass.Caption = "Klasse";
            this.columnClass.FieldName = "klasse";
            this.columnClass.Name = "columnClass";
            this.columnClass.Visible = true;
            this.columnClass.VisibleIndex = 0;
            this.columnClass.Width = 50;
            this.columnLastName.Caption = "Nachname";
            this.columnLastName.FieldName = "nachname";
            this.columnLastName.Name = "columnLastName";
            this.columnLastName.Visible = true;
            this.columnLastName.VisibleIndex = 1;
            this.columnLastName.Width = 80;
            this.columnFirstName.Caption = "Vorname";
            this.columnFirstName.FieldName = "vorname";
            this.columnFirstName.Name = "columnFirstName";
            this.columnFirstName.Visible = true;
            this.columnFirstName.VisibleIndex = 2;
            this.columnFirstName.Width = 80;
            this.columnTitle.Caption = "Titel";
            this.columnTitle.FieldName = "titel";
            this.columnTitle.Name = "columnTitle";
            this.columnTitle.Visible = true;
            this.columnTitle.VisibleIndex = 3;
            this.columnTitle.Width = 150;
            this.columnPacket.Caption = "Paket";
            this.columnPacket.FieldName = "paket";
            this.columnPacket.Name = "columnPacket";
            this.columnPacket.Visible = true;
            this.columnPacket.VisibleIndex = 4;
            this.columnPacket.Width = 80;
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
            this.labelCount.BackColor = Color.Transparent;
            this.labelCount.Location = new Point(8, 0x130);
            this.labelCount.Name = "labelCount";
            this.labelCount.Size = new Size(0xc8, 16);
            this.labelCount.TabIndex = 1;
            this.checkBarCode.Location = new Point(0xd8, 0x12e);
            this.checkBarCode.Name = "checkBarCode";
            this.checkBarCode.Properties.Caption = "Erinnerungen mit Barcode";
            this.checkBarCode.Size = new Size(0xc8, 0x13);
            this.checkBarCode.TabIndex = 2;
            this.buttonPrint.Location = new Point(8, 0x148);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new Size(0x80, 0x18);
            this.buttonPrint.TabIndex = 3;
            this.buttonPrint.Text = "Erinnerungen drucken";
            this.buttonPrint.Click += new EventHandler(this.buttonPrint_Click);
            this.buttonPreview.Location = new Point(0x90, 0x148);
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.Size = new Size(0x80, 0x18);
            this.buttonPreview.TabIndex = 4;
            this.buttonPreview.Text = "Vorschau";
            this.buttonPreview.Click += new EventHandler(this.buttonPreview_Click);
            this.buttonEnd.DialogResult = DialogResult.Cancel;
            this.buttonEnd.Location = new Point(0x1e8, 0x148);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new Size(0x80, 0x18);
            this.buttonEnd.TabIndex = 5;
            this.buttonEnd.Text = "Ende";
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x270, 0x168);
            this.panelControl1.TabIndex = 6;
            base.CancelButton = this.buttonEnd;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(0x270, 0x168);
            base.Controls.Add(this.gridControl);
            base.Controls.Add(this.labelCount);
            base.Controls.Add(this.checkBarCode);
            base.Controls.Add(this.buttonPrint);
            base.Controls.Add(this.buttonPreview);
            base.Controls.Add(this.buttonEnd);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormLendTable";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei - Ausgeliehene Bücher";
            ((ISupportInitialize)(this.gridControl)).EndInit();
            ((ISupportInitialize)(this.gridView)).EndInit();
            this.checkBarCode.Properties.EndInit();
            this.panelControl1.EndInit();
            base.ResumeLayout(false);
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            // Normal mode sends the notifications to the printer; preview differs only in the
            // LlPrintMode it passes.
            this.core.PrintNotifications(this.Handle, LlPrintMode.Normal, this.checkBarCode.Checked);
        }

        private void buttonPreview_Click(object sender, EventArgs e)
        {
            this.core.PrintNotifications(this.Handle, LlPrintMode.Preview, this.checkBarCode.Checked);
        }
    }
}
