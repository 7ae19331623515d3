/*
 * Sets up the main window of a school library program that lends books to students and prints
 * receipts and lists with List & Label. The constructor builds the designer controls first, then
 * decides which school name to use from the registration flag. It then creates the Engine.Core
 * with that flag and name, sets the licensing text on the ListLabel component, and hands that
 * component to the core. The fields below the constructor hold form state: hashtables, a DataSet
 * with row and view references, two decimals, a day count and a flag. Dispose releases the
 * designer container, and ToString returns a fixed label.
 */
using System;
using System.Threading;
using Jalbebex.BooksApi;
using CALBELIX.DBEngine;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using combit.ListLabel14;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Gauge = DevExpress.XtraGauges.Win.GaugeControl;
namespace CALBELIX.Bücherei {
    /// <summary>
    /// Zusammenfassung für FormMain.
    /// </summary>
    public partial class FormMain : Form {
        /// <summary>
        /// Readonly and created with the form, so this reference never changes for the form's
        /// lifetime; only its entries can change.
        /// </summary>
        readonly Hashtable states = new Hashtable();
        /// <summary>
        /// Starts as an empty string rather than null, so string operations on it need no null
        /// check before it is first assigned.
        /// </summary>
        string keys = "";
        readonly Hashtable images = new Hashtable();
        /// <summary>
        /// Assigned once in the constructor after the school name has been chosen, so it is
        /// non-null once construction finishes.
        /// </summary>
        private Engine.Core core;
        private ArrayList students;
        DataSet dataBooks;
        DataRow[] myRows;
        decimal rabatt2, rabatt3;
        int days;
        string school;
        bool direct;
        /// <summary>
        /// DateTime.Today gives midnight of the current day when the form is created; the field
        /// does not move forward if the program stays open past midnight.
        /// </summary>
        DateTime rdate = DateTime.Today;
        DataView view;
        Font boldFont;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private IContainer components;
        private Panel panelTop;
        private Panel panelDateTime;
        private Panel panelBlackLine1;
        private Panel panelBlackLine2;
        private Label labelTime;
        private Label labelDate;
        private LinkLabel linkEnd;
        private Panel panelService;
        private LinkLabel linkEmail;
        private LinkLabel linkHomepage;
        private Label labelService;
        private PictureBox pictureAppIcon;
        private Label appTitle;
        private Panel panelGrayLine;
        private Panel panelWhiteLine;
        private Label labelSchoolName;
        private Panel panelLend;
        private Panel panelGrid;
        private Panel panelSelection;
        private Panel panelLeftSpace;
        private Panel panelTopSpace;
        private Panel panelBottomSpace;
        private Panel panelTopMain;
        private ComboBoxEdit comboClass;
        private Panel panelTitle;
        private GridControl gridStudent;
        private GridView viewStudent;
        private SimpleButton buttonPrintReceipt;
        private SimpleButton buttonReturnBook;
        private SimpleButton buttonLendBook;
        private GridColumn columnBookTitle;
        private SimpleButton buttonScanner;
        private Label labelStudent;
        private ListLabel LL;
        private Panel panelToolbar;
        private SimpleButton buttonDesigner;
        private SimpleButton buttonPrint;
        private SimpleButton buttonEditBooks;
        private SimpleButton buttonEditStudents;
        private Panel panelSearch;
        private Panel panel3;
        private Panel panel6;
        private Panel panel5;
        private Panel panel7;
        private Panel panel4;
        private Panel panelButtons;
        private GridColumn columnBookPrice;
        private GridColumn columnBookRentPrice;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread unless its
        /// SynchronizingObject is set, so handlers that touch labels such as labelTime must reach
        /// the UI thread.
        /// </summary>
        private System.Timers.Timer timeTimer;
        private Panel panel8;
        private SimpleButton simpleSaveMdb;
        DevExpress.Utils.ToolTipController toolTipController;
        private LinkLabel linkOptions;
        private LinkLabel linkInfo;
        private RepositoryItemSpinEdit repositoryItemSpinEdit4;
        private RepositoryItemSpinEdit repositoryItemSpinEdit5;
        private SimpleButton buttonLendPacket;
        private GridColumn columnBookAuthor;
        private GridColumn columnBookPublisher;
        private GridColumn columnBookISBN;
        private GridColumn columnBookCategory;
        private GridColumn columnBookSignature;
        private GridColumn columnBookFlag;
        private GridColumn columnBookDate;
        private GridColumn columnLendDate;
        private GridColumn columnReturnDate;
        private Panel panel9;
        private Panel panel10;
        private Panel panel11;
        private Panel panel12;
        private Panel panel13;
        private Splitter splitter;
        private SimpleButton buttonReturnDate;
        private Panel panel14;
        private Label labelFlag;
        private GridColumn columnPlace;
        private SimpleButton buttonPrintDate;
        private SimpleButton buttonChangeDates;
        private Panel panel15;
        private SimpleButton buttonPrintPacket;
        private SimpleButton buttonReturnPackage;
        private GridControl gridControl;
        private GridView gridView;
        private GridColumn columnTitle;
        private GridColumn columnAuthor;
        private GridColumn columnPublisher;
        private GridColumn columnISBN;
        private GridColumn columnCategory;
        private GridColumn columnPrice;
        private GridColumn columnRendPrice;
        private GridColumn columnCount;
        private GridColumn columnStatus;
        private GridColumn columnCount2;
        private GridColumn columnBookPlace;
        private LinkLabel linkBooks;
        private GridColumn columnSignature;
        private LinkLabel linkUpdate;
        private GridColumn gridColumn1;
        private TextEdit textSearch;
        private GridColumn gridColumn2;
        private GridColumn gridColumn3;
        private RepositoryItemMemoEdit repositoryItemMemoEdit1;
        private SimpleButton buttonBookDetails;
        private SimpleButton buttonLentDetails;

        private GridColumn gridColumn4;
        private ContextMenu popup;
        private GridColumn gridColumn5;
        private RepositoryItemDateEdit repositoryItemDateEdit1;
        private SimpleButton buttonClearSearch;
        private GridColumn gridColumn6;
        private Panel panelColorLimit;
        private Panel panelColorOutOfStock;
        private Panel panelColorLent;
        private GridColumn gridColumn7;
        private GridColumn gridColumn8;
        private RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private DefaultLookAndFeel defaultLookAndFeel;
        private SimpleButton buttonAppearance;
        private ListBoxControl listStudents;
        private PanelControl panelControl1;
        private PanelControl panelControl2;
        private PanelControl panelControl3;
        private PanelControl panelControl4;
        private PanelControl panelControl5;
        private PanelControl panelControl6;
        private PanelControl panelControl7;
        private PanelControl panelControl8;
        private PanelControl panelControl9;
        private PanelControl panelControl10;
        private Label labelLimit;
        private Label labelOutOfStock;
        private Label labelLent;
        private PanelControl panelControl11;
        private ImageList imageListFixed;
        private GridColumn gridColumn9;
        private RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private GridColumn gridColumn10;
        private GridColumn gridColumn11;
        private LinkLabel linkRefresh;
        private Panel panel19;
        private Label labelClass;
        /// <summary>
        /// Gauge is an alias for the DevExpress GaugeControl, declared in the using list, which
        /// shortens these three state indicator fields.
        /// </summary>
        private Gauge gaugeAtLimit;
        private DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorGauge stateIndicatorGauge3;
        private DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent stateIndicatorComponent3;
        private Gauge gaugeNearLimit;
        private DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorGauge stateIndicatorGauge2;
        private DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent stateIndicatorComponent2;
        private Gauge gaugeBelowLimit;
        private DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorGauge stateIndicatorGauge1;
        private DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent stateIndicatorComponent1;
        private GridColumn columnBookNumber;
        private Label labelVersion;
       
        
        /// <summary>
        /// When registred is false, the school argument is ignored and the fixed name "demoversion"
        /// is used instead; the core then receives that name together with the false flag.
        /// </summary>
        public FormMain(string school, bool registred) {
            // This must run before the rest of the constructor because LL has no field
            // initializer. It is dereferenced two lines below, so it has to be assigned by this
            // point, or setting LicensingInfo throws.
            InitializeComponent();
            if (registred) {
                this.school = school;

            } else {
                this.school = "demoversion";
            }
            // The core receives the resolved name in this.school, not the raw constructor
            // argument. With registred false and school "X", the core gets (false, "demoversion").
            core = new CALBELIX.Bücherei.Engine.Core(registred, this.school);
            // The licensing text is assigned before core.Initialize receives the component, so it
            // is already set whenever the core uses LL.
            LL.LicensingInfo = "<LISTLABEL_LICENSE_KEY>";
            core.Initialize(LL);
        }

        /// <summary>
        /// Called with disposing true from an explicit Dispose and false from the finalizer. The
        /// components container is released only in the first case and only if it was created, and
        /// base.Dispose always runs last.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Der zurückgegebene Wert gibt immer "Hauptformular" zurück.
        /// </summary>
        public override string ToString() {
            // The result is constant for every instance and ignores the school and registration
            // state, so anything that lists the form by ToString shows this same German label.
            return "Hauptformular";
        }
    }
}
