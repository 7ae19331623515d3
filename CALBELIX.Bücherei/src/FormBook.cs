/*
 * This partial of a Windows Forms window holds the controls and state of a book screen built on
 * DevExpress grid, card and editor components. The constructor wraps the engine core's Books table
 * in a DataView and binds that view to the main grid, so sorting and filtering in the grid work on
 * the view while edits land in the shared table. The picturePath setter ties the cover picture box
 * to the grid's focused row: it loads the file named in textPicturePath and writes the same text
 * into that row's "bild" column. Old cover images are disposed only when they are not held in the
 * images Hashtable. Dispose releases the designer's component container before the base form
 * cleans up.
 */
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Data;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPrinting;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid;

using CALBELIX.Bücherei.Engine;

namespace CALBELIX.Bücherei
{
    public partial class FormBook : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelBottom;
        private DevExpress.XtraEditors.SimpleButton buttonDelete;
        private System.Windows.Forms.Panel panelBottomRight;
        private DevExpress.XtraEditors.SimpleButton buttonEnd;
        private DevExpress.Utils.ToolTipController toolTipController1;
        /// <summary>
        /// Container for the designer's non-visual components; Dispose releases everything it holds
        /// in one call.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Engine object handed in through the constructor; its Books table supplies every row the
        /// main grid shows.
        /// </summary>
        private CALBELIX.Bücherei.Engine.Core core;
        private DevExpress.XtraGrid.Views.Grid.GridView myGridView;
        private DevExpress.XtraEditors.SimpleButton buttonLendTable;
        private System.Windows.Forms.Panel panel2;
        private DevExpress.XtraEditors.SimpleButton buttonBooksStudents;

        private System.Windows.Forms.Panel panel3;
        private DevExpress.XtraGrid.Columns.GridColumn columnCategory;
        private Panel panel4;
        private SimpleButton buttonSelectAll;
        private PrintingSystem printingSystem1;
        private PrintableComponentLink printableComponentLink1;
        private TextEdit textSearch;
        private SimpleButton buttonImport;
        private SimpleButton buttonDetails;
        private Panel panel8;
        private Panel panel7;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboColumnCategory;
        private DevExpress.XtraGrid.Columns.GridColumn columnTitle;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
        private DevExpress.XtraGrid.Columns.GridColumn columnPublisher;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit3;
        private DevExpress.XtraGrid.Columns.GridColumn columnAuthor;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit4;
        private DevExpress.XtraGrid.Columns.GridColumn columnISBN;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit5;
        private DevExpress.XtraGrid.Columns.GridColumn columnPrice;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit columnSpinPrice;
        private DevExpress.XtraGrid.Columns.GridColumn columnLendPrice;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit columnSpinLendPrice;
        private DevExpress.XtraGrid.Columns.GridColumn columnStock;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit columnSpinCount;
        private DevExpress.XtraGrid.Columns.GridColumn columnDate;
        private DevExpress.XtraGrid.Columns.GridColumn columnSignatur;
        private DevExpress.XtraGrid.Columns.GridColumn columnCount;
        private DevExpress.XtraGrid.Columns.GridColumn columnFlag;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboColumnFlag;
        private DevExpress.XtraGrid.Columns.GridColumn columnPlace;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboColumnPlace;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn7;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboColumnTitle;
        private Panel panel6;
        private SimpleButton buttonChangeLendStatus;
        private SpinEdit spinValue;
        private SimpleButton buttonClearSearch;
        private System.Windows.Forms.Control currentControl;
        private System.Windows.Forms.ContextMenu popup;
        private SimpleButton buttonCopySelected;
        private SimpleButton buttonPreview;
        private SimpleButton buttonPrintSelection;
        private SimpleButton buttonPrintLabels;
        private OpenFileDialog openFileDialog;
        /// <summary>
        /// Plain text box whose Text, not the setter's value, is the path the picturePath setter
        /// loads and stores.
        /// </summary>
        private System.Windows.Forms.TextBox textPicturePath;
        /// <summary>
        /// DataView over core.Books and the main grid's data source. Sorting or filtering it
        /// changes only what the grid shows, while edits made through it reach the underlying table
        /// rows.
        /// </summary>
        private DataView view;
        private PanelControl panelControl1;
        private PanelControl panelControl2;
        private PanelControl panelControl3;
        private PanelControl panelControl4;
        private Label label4;
        private Label label1;
        private Label label2;
        private Label label11;
        private Label label24;
        private TextEdit textKeywords;
        private TextEdit textTitle;
        private Label label7;
        private Label label5;
        private Label label6;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label12;
        private Label label20;
        private SimpleButton buttonHistory;
        private ImageList imageList2;
        private SimpleButton buttonSaveTable;
        private SimpleButton buttonDeletedBooks;
        private SimpleButton buttonChangeView;
        private SimpleButton simpleButton9;
        private PanelControl panelControl5;
        private LinkLabel linkLabel4;
        private SimpleButton buttonScanner;
        private Label linkLabel2;
        private Label linkLabel1;
        private Label label3;
        private TextEdit textISBN;
        private Label label14;
        private TextEdit textRelease;
        private Label label21;
        private Label label16;
        private DevExpress.XtraEditors.ComboBoxEdit comboCategory;
        private string upc;
        private bool scanned;
        private bool amazonUpdate;
        private bool amazonCancel;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn9;
        private SimpleButton buttonBrowsePicture;
        private int selectedRow;
        private SimpleButton simpleButton13;
        private Panel panelSearch;
        private TextEdit textKeyword;
        private SimpleButton simpleButton14;
        private SimpleButton simpleButton15;
        private PanelControl panelControl7;
        private DevExpress.XtraEditors.ComboBoxEdit comboType;
        private DevExpress.XtraEditors.TextEdit textSignature;
        private TextEdit textPages;
        private TextEdit textAuthor;
        private DevExpress.XtraEditors.ComboBoxEdit comboPlace;
        /// <summary>
        /// Shows the cover of the focused book; the picturePath setter replaces and, when it may,
        /// disposes its Image.
        /// </summary>
        private PictureEdit pictureBox;
        private Label label19;
        private TextEdit textEdition;
        private LinkLabel linkAmazon;
        private LinkLabel linkLabel5;
        private LinkLabel linkLabel3;
        private Label label18;
        private Label label17;
        private Label label23;
        private Label label25;
        private Label label22;
        private Label label15;
        private Label label27;
        private Label label26;
        private DevExpress.XtraEditors.ComboBoxEdit comboPublisher;
        private DevExpress.XtraEditors.ComboBoxEdit comboMedia;
        private DevExpress.XtraEditors.MemoEdit memoNote;
        private DevExpress.XtraEditors.DateEdit dateDate;
        private SpinEdit spinLend;
        private ComboBoxEdit textFlag;
        private SpinEdit spinCount;
        private SpinEdit spinRendPrice;
        private SpinEdit spinPrice;
        private Label label13;
        private SpinEdit spinPercent;
        private GridControl gridControl2;
        private GridView gridView2;
        private SimpleButton buttonNext;
        private SimpleButton simpleButton10;
        private SpinEdit numericUpDown1;
        private SimpleButton simpleButton16;
        private PanelControl panelControl6;
        private DevExpress.XtraGrid.Views.Card.CardView cardView;
        /// <summary>
        /// Main grid, bound to view in the constructor.
        /// </summary>
        private GridControl gridControl;
        /// <summary>
        /// Grid view whose focused row receives the picture path written by the picturePath setter.
        /// </summary>
        private GridView gridView;
        private ArrayList selection;
        private int page;
        private int pages;
        private Panel panel5;
        private DataTable table;
        private System.Windows.Forms.Timer timer1;
        private DevExpress.XtraEditors.LabelControl labelControl1;

        /// <summary>
        /// The setter works from textPicturePath.Text. It shows that file as the cover picture and records
        /// the same text on the focused book. There is no getter.
        /// </summary>
        private string picturePath
        {
            set
            {
                // File.Exists returns false rather than throwing for an empty, malformed or
                // inaccessible path, so such text simply clears the picture. Image.FromFile keeps
                // the file open for as long as the loaded image is in use, so the image shown before
                // is disposed unless the grid's image cache still holds it.
                Image old = pictureBox.Image;
                if (File.Exists(textPicturePath.Text))
                    pictureBox.Image = Image.FromFile(textPicturePath.Text);
                else pictureBox.Image = null;
                // ContainsValue scans every value in the Hashtable and compares by reference, so
                // only the very same Image instance stored there protects the old picture from
                // disposal.
                if (old != null && !images.ContainsValue(old))
                    old.Dispose();
                // A negative handle means no data row is focused, for instance when nothing is
                // selected or a group row has focus. In that case the picture box still changes,
                // but no row is written.
                if (gridView.FocusedRowHandle >= 0)
                {
                    // GetDataRow can return null when the handle is not backed by a DataRow, hence
                    // the check below.
                    DataRow row = gridView.GetDataRow(gridView.FocusedRowHandle);
                    // The write goes into the DataRow of core.Books itself, so every view over
                    // that table sees it. Example: with "cover.jpg" present, the box shows it and
                    // bild becomes "cover.jpg". With the file missing, the box is cleared, yet
                    // bild still becomes "cover.jpg".
                    if (row != null)
                        row["bild"] = textPicturePath.Text;
                }
            }
        }

        private string mainRow;

        /// <summary>
        /// Images kept here survive when the picture box moves on to another file. The picturePath
        /// setter only reads this table and never adds to it.
        /// </summary>
        private Hashtable images = new Hashtable();
        private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit repositoryItemDateEdit1;


        /// <summary>
        /// Receives the shared engine core; the form keeps it and shows its Books table.
        /// </summary>
        public FormBook(CALBELIX.Bücherei.Engine.Core core)
        {
            // Runs first so the designer-created controls exist before gridControl receives its
            // data source below.
            InitializeComponent();

            this.core = core;
            // A fresh DataView per form lets this window sort and filter independently of any
            // other view over core.Books.
            view = new DataView(core.Books);
            // Binding the view rather than the table directly keeps the grid's row order and
            // filter in the DataView.
            gridControl.DataSource = view;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is true only for an explicit Dispose call. From a finalizer it is false,
            // and the managed components must then be left alone because they may already be
            // finalized.
            if( disposing )
            {
                // The container stays null when the designer created no component that needs it,
                // so the check avoids a NullReferenceException.
                if(components != null)
                {
                    components.Dispose();
                }
            }
            // Called on both paths so the base form can release its window handle and child
            // controls.
            base.Dispose( disposing );
        }

        private int amazonErrorCount;
    }
}
