/*
 * Lists the focused row of a grid's main view as field/value pairs in a two-column list. The list
 * is read once, in the constructor, and is not refreshed afterwards. Image cells are skipped, and
 * a column with no caption is listed under its field name. When there is no row to show, the list
 * holds a single placeholder line instead. The end button closes the form and is also the
 * CancelButton, so Escape closes it too.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace CALBELIX.Bücherei
{
    /// <summary>
    /// Zeigt den fokussierten Datensatz einer Tabelle Feld für Feld.
    /// </summary>
    public class FormDetails : Form
    {
        private Container components = null;
        private ListView listDetails;
        private ColumnHeader columnField;
        private ColumnHeader columnValue;
        private Panel panelBottom;
        private SimpleButton buttonEnd;

        public FormDetails(GridControl gridControl)
        {
            InitializeComponent();

            ColumnView view = gridControl.MainView as ColumnView;
            // -1 is used as the handle when the main view is not a ColumnView; the check below
            // returns before that handle is read.
            int handle = view == null ? -1 : view.FocusedRowHandle;

            // A null view or a handle with no DataRow adds one item with an empty field cell and a
            // message, then returns without reading any column.
            if (view == null || view.GetDataRow(handle) == null)
            {
                this.listDetails.Items.Add(new ListViewItem(new string[] { "", "Kein Datensatz ausgewählt." }));
                return;
            }

            foreach (GridColumn column in view.Columns)
            {
                // Picture columns have no text to show.
                if (view.GetRowCellValue(handle, column.FieldName) is Image)
                {
                    continue;
                }

                // A column with FieldName "titel" and an empty caption is listed as "titel". Its
                // value comes from GetRowCellDisplayText, so the column's display format applies.
                string caption = column.Caption.Length > 0 ? column.Caption : column.FieldName;
                this.listDetails.Items.Add(new ListViewItem(new string[] { caption, view.GetRowCellDisplayText(handle, column) }));
            }
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        private void InitializeComponent()
        {
            this.listDetails = new ListView();
            this.columnField = new ColumnHeader();
            this.columnValue = new ColumnHeader();
            this.panelBottom = new Panel();
            this.buttonEnd = new SimpleButton();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            this.listDetails.Columns.AddRange(new ColumnHeader[] {
            this.columnField,
            this.columnValue});
            this.listDetails.Dock = DockStyle.Fill;
            this.listDetails.FullRowSelect = true;
            this.listDetails.GridLines = true;
            this.listDetails.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listDetails.Location = new Point(0, 0);
            this.listDetails.MultiSelect = false;
            this.listDetails.Name = "listDetails";
            this.listDetails.Size = new Size(440, 400);
            this.listDetails.TabIndex = 0;
            this.listDetails.UseCompatibleStateImageBehavior = false;
            this.listDetails.View = View.Details;
            this.columnField.Text = "Feld";
            this.columnField.Width = 140;
            this.columnValue.Text = "Wert";
            this.columnValue.Width = 280;
            this.panelBottom.Controls.Add(this.buttonEnd);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new Point(0, 400);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(440, 40);
            this.panelBottom.TabIndex = 1;
            this.buttonEnd.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonEnd.Location = new Point(320, 8);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new Size(110, 24);
            this.buttonEnd.TabIndex = 0;
            this.buttonEnd.Text = "Schließen";
            this.buttonEnd.Click += new EventHandler(this.buttonEnd_Click);
            this.CancelButton = this.buttonEnd;
            this.ClientSize = new Size(440, 440);
            this.Controls.Add(this.listDetails);
            this.Controls.Add(this.panelBottom);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDetails";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "teacher's little helper - Bücherei [Details]";
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private void buttonEnd_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
