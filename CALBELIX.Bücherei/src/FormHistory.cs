/*
 * Shows the rows of core.History, the deleted books with their deletion date, in a grid that
 * cannot be edited. The rows are sorted newest deletion first by the descending sort on the
 * "löschdatum" column. The constructor binds a new DataView over the table. On Load,
 * core.LoadScheme is applied to the grid view, after the designer has created the columns. The end
 * button and Escape close the form.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using CALBELIX.Bücherei.Engine;

namespace CALBELIX.Bücherei
{
    /// <summary>
    /// Historie: die gelöschten Bücher mit ihrem Löschdatum, nur zum Lesen.
    /// </summary>
    public class FormHistory : Form
    {
        private Container components = null;
        private Core core;
        private GridControl gridControl;
        private GridView gridView;
        private GridColumn columnNumber;
        private GridColumn columnCategory;
        private GridColumn columnTitle;
        private GridColumn columnAuthor;
        private GridColumn columnPublisher;
        private GridColumn columnISBN;
        private GridColumn columnSignatur;
        private GridColumn columnDate;
        private GridColumn columnDeleted;
        private Panel panelBottom;
        private LabelControl labelInfo;
        private SimpleButton buttonEnd;

        public FormHistory(Core core)
        {
            InitializeComponent();

            this.core = core;
            // core must be non-null here, and core.History is bound once through a new DataView.
            this.gridControl.DataSource = new DataView(core.History);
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
            this.gridControl = new GridControl();
            this.gridView = new GridView();
            this.columnNumber = new GridColumn();
            this.columnCategory = new GridColumn();
            this.columnTitle = new GridColumn();
            this.columnAuthor = new GridColumn();
            this.columnPublisher = new GridColumn();
            this.columnISBN = new GridColumn();
            this.columnSignatur = new GridColumn();
            this.columnDate = new GridColumn();
            this.columnDeleted = new GridColumn();
            this.panelBottom = new Panel();
            this.labelInfo = new LabelControl();
            this.buttonEnd = new SimpleButton();
            ((ISupportInitialize)(this.gridControl)).BeginInit();
            ((ISupportInitialize)(this.gridView)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            this.gridControl.Dock = DockStyle.Fill;
            this.gridControl.Location = new Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new Size(860, 460);
            this.gridControl.TabIndex = 0;
            this.gridControl.ViewCollection.AddRange(new BaseView[] {
            this.gridView});
            this.gridView.Columns.AddRange(new GridColumn[] {
            this.columnNumber,
            this.columnCategory,
            this.columnTitle,
            this.columnAuthor,
            this.columnPublisher,
            this.columnISBN,
            this.columnSignatur,
            this.columnDate,
            this.columnDeleted});
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.columnNumber.Caption = "Nummer";
            this.columnNumber.FieldName = "nummer";
            this.columnNumber.Name = "columnNumber";
            this.columnNumber.Visible = true;
            this.columnNumber.VisibleIndex = 0;
            this.columnNumber.Width = 85;
            this.columnCategory.Caption = "Kategorie";
            this.columnCategory.FieldName = "kategorie";
            this.columnCategory.Name = "columnCategory";
            this.columnCategory.Visible = true;
            this.columnCategory.VisibleIndex = 1;
            this.columnCategory.Width = 90;
            this.columnTitle.Caption = "Titel";
            this.columnTitle.FieldName = "titel";
            this.columnTitle.Name = "columnTitle";
            this.columnTitle.Visible = true;
            this.columnTitle.VisibleIndex = 2;
            this.columnTitle.Width = 200;
            this.columnAuthor.Caption = "Autor";
            this.columnAuthor.FieldName = "autor";
            this.columnAuthor.Name = "columnAuthor";
            this.columnAuthor.Visible = true;
            this.columnAuthor.VisibleIndex = 3;
            this.columnAuthor.Width = 120;
            this.columnPublisher.Caption = "Verlag";
            this.columnPublisher.FieldName = "verlag";
            this.columnPublisher.Name = "columnPublisher";
            this.columnPublisher.Visible = true;
            this.columnPublisher.VisibleIndex = 4;
            this.columnPublisher.Width = 100;
            this.columnISBN.Caption = "ISBN";
            this.columnISBN.FieldName = "isbn";
            this.columnISBN.Name = "columnISBN";
            this.columnISBN.Visible = true;
            this.columnISBN.VisibleIndex = 5;
            this.columnISBN.Width = 100;
            this.columnSignatur.Caption = "Signatur";
            this.columnSignatur.FieldName = "signatur";
            this.columnSignatur.Name = "columnSignatur";
            this.columnSignatur.Visible = true;
            this.columnSignatur.VisibleIndex = 6;
            this.columnSignatur.Width = 70;
            this.columnDate.Caption = "Anschaffung";
            this.columnDate.DisplayFormat.FormatString = "d";
            this.columnDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.columnDate.FieldName = "anschaffungsdatum";
            this.columnDate.Name = "columnDate";
            this.columnDate.Visible = true;
            this.columnDate.VisibleIndex = 7;
            this.columnDate.Width = 80;
            this.columnDeleted.Caption = "Gelöscht am";
            this.columnDeleted.DisplayFormat.FormatString = "d";
            this.columnDeleted.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.columnDeleted.FieldName = "löschdatum";
            this.columnDeleted.Name = "columnDeleted";
            this.columnDeleted.SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
            this.columnDeleted.Visible = true;
            this.columnDeleted.VisibleIndex = 8;
            this.columnDeleted.Width = 80;
            this.panelBottom.Controls.Add(this.labelInfo);
            this.panelBottom.Controls.Add(this.buttonEnd);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new Point(0, 460);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(860, 40);
            this.panelBottom.TabIndex = 1;
            this.labelInfo.Location = new Point(8, 13);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new Size(600, 14);
            this.labelInfo.TabIndex = 1;
            this.labelInfo.Text = "Gelöschte Bücher werden hier mit ihrem Löschdatum aufbewahrt.";
            this.buttonEnd.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonEnd.Location = new Point(740, 8);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new Size(110, 24);
            this.buttonEnd.TabIndex = 0;
            this.buttonEnd.Text = "Ende";
            this.buttonEnd.Click += new EventHandler(this.buttonEnd_Click);
            this.CancelButton = this.buttonEnd;
            this.ClientSize = new Size(860, 500);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.panelBottom);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.Name = "FormHistory";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "teacher's little helper - Bücherei [Historie der gelöschten Bücher]";
            this.Load += new EventHandler(this.FormHistory_Load);
            ((ISupportInitialize)(this.gridControl)).EndInit();
            ((ISupportInitialize)(this.gridView)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private void FormHistory_Load(object sender, EventArgs e)
        {
            // Runs on Load, after InitializeComponent has created and added all nine columns, so
            // whatever LoadScheme applies to the view finds them in place.
            this.core.LoadScheme(this.gridView);
        }

        private void buttonEnd_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
