namespace CALBELIX.Bücherei {
    public partial class FormMain {
        private System.Windows.Forms.LinkLabel linkSelfCheck;

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.panelTop = new System.Windows.Forms.Panel();
            this.pictureAppIcon = new System.Windows.Forms.PictureBox();
            this.appTitle = new System.Windows.Forms.Label();
            this.labelSchoolName = new System.Windows.Forms.Label();
            this.panelService = new System.Windows.Forms.Panel();
            this.labelService = new System.Windows.Forms.Label();
            this.linkEmail = new System.Windows.Forms.LinkLabel();
            this.linkHomepage = new System.Windows.Forms.LinkLabel();
            this.linkOptions = new System.Windows.Forms.LinkLabel();
            this.linkRefresh = new System.Windows.Forms.LinkLabel();
            this.linkUpdate = new System.Windows.Forms.LinkLabel();
            this.linkInfo = new System.Windows.Forms.LinkLabel();
            this.linkSelfCheck = new System.Windows.Forms.LinkLabel();
            this.linkEnd = new System.Windows.Forms.LinkLabel();
            this.panelBlackLine1 = new System.Windows.Forms.Panel();
            this.panelBlackLine2 = new System.Windows.Forms.Panel();
            this.panelDateTime = new System.Windows.Forms.Panel();
            this.labelDate = new System.Windows.Forms.Label();
            this.labelTime = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.panelGrayLine = new System.Windows.Forms.Panel();
            this.panelWhiteLine = new System.Windows.Forms.Panel();
            this.panelTopSpace = new System.Windows.Forms.Panel();
            this.panelSelection = new System.Windows.Forms.Panel();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.labelClass = new System.Windows.Forms.Label();
            this.comboClass = new DevExpress.XtraEditors.ComboBoxEdit();
            this.listStudents = new DevExpress.XtraEditors.ListBoxControl();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.labelStudent = new System.Windows.Forms.Label();
            this.labelFlag = new System.Windows.Forms.Label();
            this.gaugeBelowLimit = new DevExpress.XtraGauges.Win.GaugeControl();
            this.stateIndicatorGauge1 = new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorGauge();
            this.stateIndicatorComponent1 = new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent();
            this.gaugeNearLimit = new DevExpress.XtraGauges.Win.GaugeControl();
            this.stateIndicatorGauge2 = new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorGauge();
            this.stateIndicatorComponent2 = new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent();
            this.gaugeAtLimit = new DevExpress.XtraGauges.Win.GaugeControl();
            this.stateIndicatorGauge3 = new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorGauge();
            this.stateIndicatorComponent3 = new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent();
            this.panelColorLent = new System.Windows.Forms.Panel();
            this.labelLent = new System.Windows.Forms.Label();
            this.panelColorOutOfStock = new System.Windows.Forms.Panel();
            this.labelOutOfStock = new System.Windows.Forms.Label();
            this.panelColorLimit = new System.Windows.Forms.Panel();
            this.labelLimit = new System.Windows.Forms.Label();
            this.panelLeftSpace = new System.Windows.Forms.Panel();
            this.panelTopMain = new System.Windows.Forms.Panel();
            this.panelLend = new System.Windows.Forms.Panel();
            this.gridStudent = new DevExpress.XtraGrid.GridControl();
            this.viewStudent = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.columnBookNumber = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookTitle = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookAuthor = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookPublisher = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookISBN = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookCategory = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnPlace = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookSignature = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookFlag = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookPrice = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookRentPrice = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnLendDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnReturnDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonScanner = new DevExpress.XtraEditors.SimpleButton();
            this.buttonLendBook = new DevExpress.XtraEditors.SimpleButton();
            this.buttonReturnBook = new DevExpress.XtraEditors.SimpleButton();
            this.buttonReturnDate = new DevExpress.XtraEditors.SimpleButton();
            this.buttonPrintReceipt = new DevExpress.XtraEditors.SimpleButton();
            this.buttonLentDetails = new DevExpress.XtraEditors.SimpleButton();
            this.splitter = new System.Windows.Forms.Splitter();
            this.panelGrid = new System.Windows.Forms.Panel();
            this.gridControl = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnTitle = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnAuthor = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnPublisher = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnCategory = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnISBN = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnPrice = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemSpinEdit4 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.columnRendPrice = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemSpinEdit5 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.columnCount = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnCount2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnSignature = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnBookPlace = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemMemoEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemDateEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn7 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn8 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.gridColumn9 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColumn10 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn11 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.panelSearch = new System.Windows.Forms.Panel();
            this.textSearch = new DevExpress.XtraEditors.TextEdit();
            this.buttonClearSearch = new DevExpress.XtraEditors.SimpleButton();
            this.buttonBookDetails = new DevExpress.XtraEditors.SimpleButton();
            this.linkBooks = new System.Windows.Forms.LinkLabel();
            this.panelBottomSpace = new System.Windows.Forms.Panel();
            this.panelToolbar = new System.Windows.Forms.Panel();
            this.buttonEditStudents = new DevExpress.XtraEditors.SimpleButton();
            this.buttonEditBooks = new DevExpress.XtraEditors.SimpleButton();
            this.buttonPrint = new DevExpress.XtraEditors.SimpleButton();
            this.buttonDesigner = new DevExpress.XtraEditors.SimpleButton();
            this.buttonPrintDate = new DevExpress.XtraEditors.SimpleButton();
            this.buttonChangeDates = new DevExpress.XtraEditors.SimpleButton();
            this.buttonLendPacket = new DevExpress.XtraEditors.SimpleButton();
            this.buttonPrintPacket = new DevExpress.XtraEditors.SimpleButton();
            this.buttonReturnPackage = new DevExpress.XtraEditors.SimpleButton();
            this.simpleSaveMdb = new DevExpress.XtraEditors.SimpleButton();
            this.buttonAppearance = new DevExpress.XtraEditors.SimpleButton();
            this.LL = new combit.ListLabel14.ListLabel(this.components);
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.imageListFixed = new System.Windows.Forms.ImageList(this.components);
            this.popup = new System.Windows.Forms.ContextMenu();
            this.timeTimer = new System.Timers.Timer();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureAppIcon)).BeginInit();
            this.panelService.SuspendLayout();
            this.panelDateTime.SuspendLayout();
            this.panelSelection.SuspendLayout();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboClass.Properties)).BeginInit();
            this.panelControl3.SuspendLayout();
            this.panelTopMain.SuspendLayout();
            this.panelLend.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridStudent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewStudent)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.panelGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.panelSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textSearch.Properties)).BeginInit();
            this.panelToolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeTimer)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(102)))));
            this.panelTop.Controls.Add(this.pictureAppIcon);
            this.panelTop.Controls.Add(this.appTitle);
            this.panelTop.Controls.Add(this.labelSchoolName);
            this.panelTop.Controls.Add(this.panelBlackLine2);
            this.panelTop.Controls.Add(this.panelService);
            this.panelTop.Controls.Add(this.panelBlackLine1);
            this.panelTop.Controls.Add(this.panelDateTime);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(996, 64);
            this.panelTop.TabIndex = 3;
            // 
            // pictureAppIcon
            // 
            this.pictureAppIcon.BackColor = System.Drawing.Color.Transparent;
            this.pictureAppIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureAppIcon.Image")));
            this.pictureAppIcon.Location = new System.Drawing.Point(8, 8);
            this.pictureAppIcon.Name = "pictureAppIcon";
            this.pictureAppIcon.Size = new System.Drawing.Size(48, 48);
            this.pictureAppIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureAppIcon.TabIndex = 0;
            this.pictureAppIcon.TabStop = false;
            // 
            // appTitle
            // 
            this.appTitle.BackColor = System.Drawing.Color.Transparent;
            this.appTitle.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appTitle.ForeColor = System.Drawing.Color.White;
            this.appTitle.Location = new System.Drawing.Point(64, 6);
            this.appTitle.Name = "appTitle";
            this.appTitle.Size = new System.Drawing.Size(300, 28);
            this.appTitle.TabIndex = 1;
            this.appTitle.Text = "CALBELIX-Bücherei";
            // 
            // labelSchoolName
            // 
            this.labelSchoolName.BackColor = System.Drawing.Color.Transparent;
            this.labelSchoolName.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSchoolName.ForeColor = System.Drawing.Color.White;
            this.labelSchoolName.Location = new System.Drawing.Point(66, 38);
            this.labelSchoolName.Name = "labelSchoolName";
            this.labelSchoolName.Size = new System.Drawing.Size(300, 18);
            this.labelSchoolName.TabIndex = 2;
            this.labelSchoolName.Text = "Schule";
            // 
            // panelService
            // 
            this.panelService.Controls.Add(this.labelService);
            this.panelService.Controls.Add(this.linkEmail);
            this.panelService.Controls.Add(this.linkHomepage);
            this.panelService.Controls.Add(this.linkOptions);
            this.panelService.Controls.Add(this.linkRefresh);
            this.panelService.Controls.Add(this.linkUpdate);
            this.panelService.Controls.Add(this.linkInfo);
            this.panelService.Controls.Add(this.linkSelfCheck);
            this.panelService.Controls.Add(this.linkEnd);
            this.panelService.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelService.Name = "panelService";
            this.panelService.Size = new System.Drawing.Size(330, 64);
            this.panelService.TabIndex = 3;
            // 
            // labelService
            // 
            this.labelService.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelService.ForeColor = System.Drawing.Color.White;
            this.labelService.Location = new System.Drawing.Point(8, 6);
            this.labelService.Name = "labelService";
            this.labelService.Size = new System.Drawing.Size(96, 16);
            this.labelService.TabIndex = 0;
            this.labelService.Text = "Service:";
            // 
            // linkEmail
            // 
            this.linkEmail.LinkColor = System.Drawing.Color.White;
            this.linkEmail.Location = new System.Drawing.Point(112, 6);
            this.linkEmail.Name = "linkEmail";
            this.linkEmail.Size = new System.Drawing.Size(104, 16);
            this.linkEmail.TabIndex = 1;
            this.linkEmail.TabStop = true;
            this.linkEmail.Text = "E-Mail";
            this.linkEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkEmail_LinkClicked);
            // 
            // linkHomepage
            // 
            this.linkHomepage.LinkColor = System.Drawing.Color.White;
            this.linkHomepage.Location = new System.Drawing.Point(224, 6);
            this.linkHomepage.Name = "linkHomepage";
            this.linkHomepage.Size = new System.Drawing.Size(100, 16);
            this.linkHomepage.TabIndex = 2;
            this.linkHomepage.TabStop = true;
            this.linkHomepage.Text = "Homepage";
            this.linkHomepage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHomepage_LinkClicked);
            // 
            // linkOptions
            // 
            this.linkOptions.LinkColor = System.Drawing.Color.White;
            this.linkOptions.Location = new System.Drawing.Point(8, 24);
            this.linkOptions.Name = "linkOptions";
            this.linkOptions.Size = new System.Drawing.Size(96, 16);
            this.linkOptions.TabIndex = 3;
            this.linkOptions.TabStop = true;
            this.linkOptions.Text = "Einstellungen";
            this.linkOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkOptions_LinkClicked);
            // 
            // linkRefresh
            // 
            this.linkRefresh.LinkColor = System.Drawing.Color.White;
            this.linkRefresh.Location = new System.Drawing.Point(112, 24);
            this.linkRefresh.Name = "linkRefresh";
            this.linkRefresh.Size = new System.Drawing.Size(104, 16);
            this.linkRefresh.TabIndex = 4;
            this.linkRefresh.TabStop = true;
            this.linkRefresh.Text = "Aktualisieren";
            this.linkRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRefresh_LinkClicked);
            // 
            // linkUpdate
            // 
            this.linkUpdate.LinkColor = System.Drawing.Color.White;
            this.linkUpdate.Location = new System.Drawing.Point(224, 24);
            this.linkUpdate.Name = "linkUpdate";
            this.linkUpdate.Size = new System.Drawing.Size(100, 16);
            this.linkUpdate.TabIndex = 5;
            this.linkUpdate.TabStop = true;
            this.linkUpdate.Text = "Programm-Update";
            this.linkUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUpdate_LinkClicked);
            // 
            // linkInfo
            // 
            this.linkInfo.LinkColor = System.Drawing.Color.White;
            this.linkInfo.Location = new System.Drawing.Point(8, 42);
            this.linkInfo.Name = "linkInfo";
            this.linkInfo.Size = new System.Drawing.Size(96, 16);
            this.linkInfo.TabIndex = 6;
            this.linkInfo.TabStop = true;
            this.linkInfo.Text = "Info";
            this.linkInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkInfo_LinkClicked);
            // 
            // linkSelfCheck
            // 
            this.linkSelfCheck.LinkColor = System.Drawing.Color.White;
            this.linkSelfCheck.Location = new System.Drawing.Point(112, 42);
            this.linkSelfCheck.Name = "linkSelfCheck";
            this.linkSelfCheck.Size = new System.Drawing.Size(104, 16);
            this.linkSelfCheck.TabIndex = 7;
            this.linkSelfCheck.TabStop = true;
            this.linkSelfCheck.Text = "Datenbank prüfen";
            this.linkSelfCheck.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSelfCheck_LinkClicked);
            // 
            // linkEnd
            // 
            this.linkEnd.LinkColor = System.Drawing.Color.White;
            this.linkEnd.Location = new System.Drawing.Point(224, 42);
            this.linkEnd.Name = "linkEnd";
            this.linkEnd.Size = new System.Drawing.Size(100, 16);
            this.linkEnd.TabIndex = 8;
            this.linkEnd.TabStop = true;
            this.linkEnd.Text = "Beenden";
            this.linkEnd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkEnd_LinkClicked);
            // 
            // panelBlackLine1
            // 
            this.panelBlackLine1.BackColor = System.Drawing.Color.Black;
            this.panelBlackLine1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelBlackLine1.Name = "panelBlackLine1";
            this.panelBlackLine1.Size = new System.Drawing.Size(1, 64);
            this.panelBlackLine1.TabIndex = 4;
            // 
            // panelBlackLine2
            // 
            this.panelBlackLine2.BackColor = System.Drawing.Color.Black;
            this.panelBlackLine2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelBlackLine2.Name = "panelBlackLine2";
            this.panelBlackLine2.Size = new System.Drawing.Size(1, 64);
            this.panelBlackLine2.TabIndex = 5;
            // 
            // panelDateTime
            // 
            this.panelDateTime.Controls.Add(this.labelDate);
            this.panelDateTime.Controls.Add(this.labelTime);
            this.panelDateTime.Controls.Add(this.labelVersion);
            this.panelDateTime.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelDateTime.Name = "panelDateTime";
            this.panelDateTime.Size = new System.Drawing.Size(180, 64);
            this.panelDateTime.TabIndex = 6;
            // 
            // labelDate
            // 
            this.labelDate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDate.ForeColor = System.Drawing.Color.White;
            this.labelDate.Location = new System.Drawing.Point(8, 6);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(168, 16);
            this.labelDate.TabIndex = 0;
            this.labelDate.Text = "Datum";
            // 
            // labelTime
            // 
            this.labelTime.ForeColor = System.Drawing.Color.White;
            this.labelTime.Location = new System.Drawing.Point(8, 24);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(168, 16);
            this.labelTime.TabIndex = 1;
            this.labelTime.Text = "Uhrzeit";
            // 
            // labelVersion
            // 
            this.labelVersion.ForeColor = System.Drawing.Color.Silver;
            this.labelVersion.Location = new System.Drawing.Point(8, 42);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(168, 16);
            this.labelVersion.TabIndex = 2;
            this.labelVersion.Text = "Version";
            // 
            // panelGrayLine
            // 
            this.panelGrayLine.BackColor = System.Drawing.Color.Gray;
            this.panelGrayLine.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelGrayLine.Name = "panelGrayLine";
            this.panelGrayLine.Size = new System.Drawing.Size(996, 1);
            this.panelGrayLine.TabIndex = 4;
            // 
            // panelWhiteLine
            // 
            this.panelWhiteLine.BackColor = System.Drawing.Color.White;
            this.panelWhiteLine.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelWhiteLine.Name = "panelWhiteLine";
            this.panelWhiteLine.Size = new System.Drawing.Size(996, 1);
            this.panelWhiteLine.TabIndex = 5;
            // 
            // panelTopSpace
            // 
            this.panelTopSpace.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTopSpace.Name = "panelTopSpace";
            this.panelTopSpace.Size = new System.Drawing.Size(996, 6);
            this.panelTopSpace.TabIndex = 6;
            // 
            // panelSelection
            // 
            this.panelSelection.Controls.Add(this.listStudents);
            this.panelSelection.Controls.Add(this.panelControl3);
            this.panelSelection.Controls.Add(this.panelControl1);
            this.panelSelection.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSelection.Name = "panelSelection";
            this.panelSelection.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.panelSelection.Size = new System.Drawing.Size(226, 580);
            this.panelSelection.TabIndex = 1;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.labelClass);
            this.panelControl1.Controls.Add(this.comboClass);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(220, 52);
            this.panelControl1.TabIndex = 0;
            // 
            // labelClass
            // 
            this.labelClass.BackColor = System.Drawing.Color.Transparent;
            this.labelClass.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelClass.Location = new System.Drawing.Point(8, 6);
            this.labelClass.Name = "labelClass";
            this.labelClass.Size = new System.Drawing.Size(200, 16);
            this.labelClass.TabIndex = 0;
            this.labelClass.Text = "Klasse:";
            // 
            // comboClass
            // 
            this.comboClass.Location = new System.Drawing.Point(8, 24);
            this.comboClass.Name = "comboClass";
            this.comboClass.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboClass.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboClass.Size = new System.Drawing.Size(204, 20);
            this.comboClass.TabIndex = 1;
            this.comboClass.SelectedIndexChanged += new System.EventHandler(this.comboClass_SelectedIndexChanged);
            // 
            // listStudents
            // 
            this.listStudents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listStudents.ItemHeight = 16;
            this.listStudents.Name = "listStudents";
            this.listStudents.Size = new System.Drawing.Size(220, 344);
            this.listStudents.TabIndex = 1;
            this.listStudents.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(this.listStudents_DrawItem);
            this.listStudents.SelectedIndexChanged += new System.EventHandler(this.listStudents_SelectedIndexChanged);
            this.listStudents.Click += new System.EventHandler(this.listStudents_Click);
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.labelStudent);
            this.panelControl3.Controls.Add(this.labelFlag);
            this.panelControl3.Controls.Add(this.gaugeBelowLimit);
            this.panelControl3.Controls.Add(this.gaugeNearLimit);
            this.panelControl3.Controls.Add(this.gaugeAtLimit);
            this.panelControl3.Controls.Add(this.panelColorLent);
            this.panelControl3.Controls.Add(this.labelLent);
            this.panelControl3.Controls.Add(this.panelColorOutOfStock);
            this.panelControl3.Controls.Add(this.labelOutOfStock);
            this.panelControl3.Controls.Add(this.panelColorLimit);
            this.panelControl3.Controls.Add(this.labelLimit);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(220, 184);
            this.panelControl3.TabIndex = 2;
            // 
            // labelStudent
            // 
            this.labelStudent.BackColor = System.Drawing.Color.Transparent;
            this.labelStudent.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelStudent.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStudent.Location = new System.Drawing.Point(8, 8);
            this.labelStudent.Name = "labelStudent";
            this.labelStudent.Size = new System.Drawing.Size(204, 20);
            this.labelStudent.TabIndex = 0;
            this.labelStudent.DoubleClick += new System.EventHandler(this.labelStudent_DoubleClick);
            // 
            // labelFlag
            // 
            this.labelFlag.BackColor = System.Drawing.Color.Transparent;
            this.labelFlag.ForeColor = System.Drawing.Color.Blue;
            this.labelFlag.Location = new System.Drawing.Point(8, 30);
            this.labelFlag.Name = "labelFlag";
            this.labelFlag.Size = new System.Drawing.Size(204, 30);
            this.labelFlag.TabIndex = 1;
            // 
            // gaugeBelowLimit
            // 
            this.gaugeBelowLimit.Gauges.AddRange(new DevExpress.XtraGauges.Base.IGauge[] {
            this.stateIndicatorGauge1});
            this.gaugeBelowLimit.Location = new System.Drawing.Point(8, 64);
            this.gaugeBelowLimit.Name = "gaugeBelowLimit";
            this.gaugeBelowLimit.Size = new System.Drawing.Size(48, 48);
            this.gaugeBelowLimit.TabIndex = 2;
            this.gaugeBelowLimit.Visible = false;
            // 
            // stateIndicatorGauge1
            // 
            this.stateIndicatorGauge1.Bounds = new System.Drawing.Rectangle(0, 0, 48, 48);
            this.stateIndicatorGauge1.Indicators.AddRange(new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent[] {
            this.stateIndicatorComponent1});
            this.stateIndicatorGauge1.Name = "stateIndicatorGauge1";
            // 
            // stateIndicatorComponent1
            // 
            this.stateIndicatorComponent1.Name = "stateIndicatorComponent1";
            this.stateIndicatorComponent1.StateIndex = 3;
            // 
            // gaugeNearLimit
            // 
            this.gaugeNearLimit.Gauges.AddRange(new DevExpress.XtraGauges.Base.IGauge[] {
            this.stateIndicatorGauge2});
            this.gaugeNearLimit.Location = new System.Drawing.Point(60, 64);
            this.gaugeNearLimit.Name = "gaugeNearLimit";
            this.gaugeNearLimit.Size = new System.Drawing.Size(48, 48);
            this.gaugeNearLimit.TabIndex = 3;
            this.gaugeNearLimit.Visible = false;
            // 
            // stateIndicatorGauge2
            // 
            this.stateIndicatorGauge2.Bounds = new System.Drawing.Rectangle(0, 0, 48, 48);
            this.stateIndicatorGauge2.Indicators.AddRange(new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent[] {
            this.stateIndicatorComponent2});
            this.stateIndicatorGauge2.Name = "stateIndicatorGauge2";
            // 
            // stateIndicatorComponent2
            // 
            this.stateIndicatorComponent2.Name = "stateIndicatorComponent2";
            this.stateIndicatorComponent2.StateIndex = 2;
            // 
            // gaugeAtLimit
            // 
            this.gaugeAtLimit.Gauges.AddRange(new DevExpress.XtraGauges.Base.IGauge[] {
            this.stateIndicatorGauge3});
            this.gaugeAtLimit.Location = new System.Drawing.Point(112, 64);
            this.gaugeAtLimit.Name = "gaugeAtLimit";
            this.gaugeAtLimit.Size = new System.Drawing.Size(48, 48);
            this.gaugeAtLimit.TabIndex = 4;
            this.gaugeAtLimit.Visible = false;
            // 
            // stateIndicatorGauge3
            // 
            this.stateIndicatorGauge3.Bounds = new System.Drawing.Rectangle(0, 0, 48, 48);
            this.stateIndicatorGauge3.Indicators.AddRange(new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent[] {
            this.stateIndicatorComponent3});
            this.stateIndicatorGauge3.Name = "stateIndicatorGauge3";
            // 
            // stateIndicatorComponent3
            // 
            this.stateIndicatorComponent3.Name = "stateIndicatorComponent3";
            this.stateIndicatorComponent3.StateIndex = 1;
            // 
            // panelColorLent
            // 
            this.panelColorLent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelColorLent.Location = new System.Drawing.Point(8, 122);
            this.panelColorLent.Name = "panelColorLent";
            this.panelColorLent.Size = new System.Drawing.Size(14, 14);
            this.panelColorLent.TabIndex = 5;
            // 
            // labelLent
            // 
            this.labelLent.BackColor = System.Drawing.Color.Transparent;
            this.labelLent.Location = new System.Drawing.Point(28, 122);
            this.labelLent.Name = "labelLent";
            this.labelLent.Size = new System.Drawing.Size(184, 14);
            this.labelLent.TabIndex = 6;
            this.labelLent.Text = "Ausgeliehen";
            // 
            // panelColorOutOfStock
            // 
            this.panelColorOutOfStock.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelColorOutOfStock.Location = new System.Drawing.Point(8, 140);
            this.panelColorOutOfStock.Name = "panelColorOutOfStock";
            this.panelColorOutOfStock.Size = new System.Drawing.Size(14, 14);
            this.panelColorOutOfStock.TabIndex = 7;
            // 
            // labelOutOfStock
            // 
            this.labelOutOfStock.BackColor = System.Drawing.Color.Transparent;
            this.labelOutOfStock.Location = new System.Drawing.Point(28, 140);
            this.labelOutOfStock.Name = "labelOutOfStock";
            this.labelOutOfStock.Size = new System.Drawing.Size(184, 14);
            this.labelOutOfStock.TabIndex = 8;
            this.labelOutOfStock.Text = "Vergriffen";
            // 
            // panelColorLimit
            // 
            this.panelColorLimit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelColorLimit.Location = new System.Drawing.Point(8, 158);
            this.panelColorLimit.Name = "panelColorLimit";
            this.panelColorLimit.Size = new System.Drawing.Size(14, 14);
            this.panelColorLimit.TabIndex = 9;
            // 
            // labelLimit
            // 
            this.labelLimit.BackColor = System.Drawing.Color.Transparent;
            this.labelLimit.Location = new System.Drawing.Point(28, 158);
            this.labelLimit.Name = "labelLimit";
            this.labelLimit.Size = new System.Drawing.Size(184, 14);
            this.labelLimit.TabIndex = 10;
            this.labelLimit.Text = "Ausleihgrenze erreicht";
            // 
            // panelLeftSpace
            // 
            this.panelLeftSpace.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeftSpace.Name = "panelLeftSpace";
            this.panelLeftSpace.Size = new System.Drawing.Size(6, 580);
            this.panelLeftSpace.TabIndex = 7;
            // 
            // panelTopMain
            // 
            this.panelTopMain.Controls.Add(this.panelGrid);
            this.panelTopMain.Controls.Add(this.splitter);
            this.panelTopMain.Controls.Add(this.panelLend);
            this.panelTopMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTopMain.Name = "panelTopMain";
            this.panelTopMain.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.panelTopMain.Size = new System.Drawing.Size(784, 580);
            this.panelTopMain.TabIndex = 0;
            // 
            // panelLend
            // 
            this.panelLend.Controls.Add(this.gridStudent);
            this.panelLend.Controls.Add(this.panelButtons);
            this.panelLend.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelLend.Name = "panelLend";
            this.panelLend.Size = new System.Drawing.Size(778, 250);
            this.panelLend.TabIndex = 0;
            // 
            // gridStudent
            // 
            this.gridStudent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridStudent.MainView = this.viewStudent;
            this.gridStudent.Name = "gridStudent";
            this.gridStudent.Size = new System.Drawing.Size(642, 250);
            this.gridStudent.TabIndex = 1;
            this.gridStudent.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.viewStudent});
            this.gridStudent.DoubleClick += new System.EventHandler(this.gridStudent_DoubleClick);
            this.gridStudent.Enter += new System.EventHandler(this.gridStudent_Enter);
            this.gridStudent.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridStudent_KeyUp);
            // 
            // viewStudent
            // 
            this.viewStudent.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.columnBookNumber,
            this.columnBookTitle,
            this.columnBookAuthor,
            this.columnBookPublisher,
            this.columnBookISBN,
            this.columnBookCategory,
            this.columnPlace,
            this.columnBookSignature,
            this.columnBookFlag,
            this.columnBookDate,
            this.columnBookPrice,
            this.columnBookRentPrice,
            this.columnLendDate,
            this.columnReturnDate});
            this.viewStudent.GridControl = this.gridStudent;
            this.viewStudent.IndicatorWidth = 40;
            this.viewStudent.Name = "viewStudent";
            this.viewStudent.OptionsBehavior.Editable = false;
            this.viewStudent.OptionsSelection.MultiSelect = true;
            this.viewStudent.OptionsView.ShowGroupPanel = false;
            this.viewStudent.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.viewStudent_RowCellStyle);
            this.viewStudent.CustomDrawEmptyForeground += new DevExpress.XtraGrid.Views.Base.CustomDrawEventHandler(this.viewStudent_CustomDrawEmptyForeground);
            this.viewStudent.CustomDrawRowIndicator += new DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventHandler(this.viewStudent_CustomDrawRowIndicator);
            this.viewStudent.ShowGridMenu += new DevExpress.XtraGrid.Views.Grid.GridMenuEventHandler(this.viewStudent_ShowGridMenu);
            // 
            // columnBookNumber
            // 
            this.columnBookNumber.Caption = "Buchnummer";
            this.columnBookNumber.FieldName = "nummer";
            this.columnBookNumber.Name = "columnBookNumber";
            this.columnBookNumber.Visible = true;
            this.columnBookNumber.VisibleIndex = 6;
            this.columnBookNumber.Width = 90;
            // 
            // columnBookTitle
            // 
            this.columnBookTitle.Caption = "Titel";
            this.columnBookTitle.FieldName = "titel";
            this.columnBookTitle.Name = "columnBookTitle";
            this.columnBookTitle.Visible = true;
            this.columnBookTitle.VisibleIndex = 0;
            this.columnBookTitle.Width = 200;
            // 
            // columnBookAuthor
            // 
            this.columnBookAuthor.Caption = "Autor";
            this.columnBookAuthor.FieldName = "autor";
            this.columnBookAuthor.Name = "columnBookAuthor";
            this.columnBookAuthor.Visible = true;
            this.columnBookAuthor.VisibleIndex = 1;
            this.columnBookAuthor.Width = 120;
            // 
            // columnBookPublisher
            // 
            this.columnBookPublisher.Caption = "Verlag";
            this.columnBookPublisher.FieldName = "verlag";
            this.columnBookPublisher.Name = "columnBookPublisher";
            // 
            // columnBookISBN
            // 
            this.columnBookISBN.Caption = "ISBN";
            this.columnBookISBN.FieldName = "isbn";
            this.columnBookISBN.Name = "columnBookISBN";
            // 
            // columnBookCategory
            // 
            this.columnBookCategory.Caption = "Kategorie";
            this.columnBookCategory.FieldName = "kategorie";
            this.columnBookCategory.Name = "columnBookCategory";
            this.columnBookCategory.Visible = true;
            this.columnBookCategory.VisibleIndex = 7;
            this.columnBookCategory.Width = 90;
            // 
            // columnPlace
            // 
            this.columnPlace.Caption = "Standort";
            this.columnPlace.FieldName = "standort";
            this.columnPlace.Name = "columnPlace";
            // 
            // columnBookSignature
            // 
            this.columnBookSignature.Caption = "Signatur";
            this.columnBookSignature.FieldName = "signatur";
            this.columnBookSignature.Name = "columnBookSignature";
            // 
            // columnBookFlag
            // 
            this.columnBookFlag.Caption = "Zustand";
            this.columnBookFlag.FieldName = "zustand";
            this.columnBookFlag.Name = "columnBookFlag";
            // 
            // columnBookDate
            // 
            this.columnBookDate.Caption = "Anschaffungsdatum";
            this.columnBookDate.DisplayFormat.FormatString = "d";
            this.columnBookDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.columnBookDate.FieldName = "anschaffungsdatum";
            this.columnBookDate.Name = "columnBookDate";
            // 
            // columnBookPrice
            // 
            this.columnBookPrice.Caption = "Neupreis";
            this.columnBookPrice.DisplayFormat.FormatString = "c2";
            this.columnBookPrice.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.columnBookPrice.FieldName = "neupreis";
            this.columnBookPrice.Name = "columnBookPrice";
            this.columnBookPrice.Visible = true;
            this.columnBookPrice.VisibleIndex = 2;
            this.columnBookPrice.Width = 70;
            // 
            // columnBookRentPrice
            // 
            this.columnBookRentPrice.Caption = "Leihpreis";
            this.columnBookRentPrice.DisplayFormat.FormatString = "c2";
            this.columnBookRentPrice.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.columnBookRentPrice.FieldName = "leihpreis";
            this.columnBookRentPrice.Name = "columnBookRentPrice";
            this.columnBookRentPrice.Visible = true;
            this.columnBookRentPrice.VisibleIndex = 3;
            this.columnBookRentPrice.Width = 70;
            // 
            // columnLendDate
            // 
            this.columnLendDate.Caption = "Ausleihdatum";
            this.columnLendDate.DisplayFormat.FormatString = "d";
            this.columnLendDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.columnLendDate.FieldName = "ausleihdatum";
            this.columnLendDate.Name = "columnLendDate";
            this.columnLendDate.Visible = true;
            this.columnLendDate.VisibleIndex = 4;
            this.columnLendDate.Width = 85;
            // 
            // columnReturnDate
            // 
            this.columnReturnDate.Caption = "Rückgabedatum";
            this.columnReturnDate.DisplayFormat.FormatString = "d";
            this.columnReturnDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.columnReturnDate.FieldName = "rückgabedatum";
            this.columnReturnDate.Name = "columnReturnDate";
            this.columnReturnDate.Visible = true;
            this.columnReturnDate.VisibleIndex = 5;
            this.columnReturnDate.Width = 85;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonScanner);
            this.panelButtons.Controls.Add(this.buttonLendBook);
            this.panelButtons.Controls.Add(this.buttonReturnBook);
            this.panelButtons.Controls.Add(this.buttonReturnDate);
            this.panelButtons.Controls.Add(this.buttonPrintReceipt);
            this.panelButtons.Controls.Add(this.buttonLentDetails);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(136, 250);
            this.panelButtons.TabIndex = 0;
            // 
            // buttonScanner
            // 
            this.buttonScanner.Appearance.BackColor = System.Drawing.Color.Red;
            this.buttonScanner.Appearance.ForeColor = System.Drawing.Color.White;
            this.buttonScanner.Location = new System.Drawing.Point(8, 0);
            this.buttonScanner.Name = "buttonScanner";
            this.buttonScanner.Size = new System.Drawing.Size(124, 64);
            this.buttonScanner.TabIndex = 0;
            this.buttonScanner.Text = "Hier klicken,\num den Scanner\nvorzubereiten";
            this.buttonScanner.ToolTip = "Ausweisnummer oder Buchnummer scannen und mit der Eingabetaste abschließen";
            this.buttonScanner.ToolTipController = this.toolTipController;
            this.buttonScanner.Click += new System.EventHandler(this.buttonScanner_Click);
            this.buttonScanner.Enter += new System.EventHandler(this.buttonScanner_Enter);
            this.buttonScanner.KeyUp += new System.Windows.Forms.KeyEventHandler(this.buttonScanner_KeyUp);
            this.buttonScanner.Leave += new System.EventHandler(this.buttonScanner_Leave);
            // 
            // buttonLendBook
            // 
            this.buttonLendBook.Location = new System.Drawing.Point(8, 70);
            this.buttonLendBook.Name = "buttonLendBook";
            this.buttonLendBook.Size = new System.Drawing.Size(124, 26);
            this.buttonLendBook.TabIndex = 1;
            this.buttonLendBook.Text = "Ausleihen";
            this.buttonLendBook.ToolTip = "Die in der unteren Tabelle markierten Bücher ausleihen";
            this.buttonLendBook.ToolTipController = this.toolTipController;
            this.buttonLendBook.Click += new System.EventHandler(this.buttonLendBook_Click);
            // 
            // buttonReturnBook
            // 
            this.buttonReturnBook.Location = new System.Drawing.Point(8, 100);
            this.buttonReturnBook.Name = "buttonReturnBook";
            this.buttonReturnBook.Size = new System.Drawing.Size(124, 26);
            this.buttonReturnBook.TabIndex = 2;
            this.buttonReturnBook.Text = "Zurückgeben";
            this.buttonReturnBook.ToolTip = "Die in der oberen Tabelle markierten Bücher zurückgeben";
            this.buttonReturnBook.ToolTipController = this.toolTipController;
            this.buttonReturnBook.Click += new System.EventHandler(this.buttonReturnBook_Click);
            // 
            // buttonReturnDate
            // 
            this.buttonReturnDate.Location = new System.Drawing.Point(8, 130);
            this.buttonReturnDate.Name = "buttonReturnDate";
            this.buttonReturnDate.Size = new System.Drawing.Size(124, 26);
            this.buttonReturnDate.TabIndex = 3;
            this.buttonReturnDate.Text = "Verlängern";
            this.buttonReturnDate.ToolTip = "Die Leihfrist der markierten Bücher verlängern";
            this.buttonReturnDate.ToolTipController = this.toolTipController;
            this.buttonReturnDate.Click += new System.EventHandler(this.buttonReturnDate_Click);
            // 
            // buttonPrintReceipt
            // 
            this.buttonPrintReceipt.Location = new System.Drawing.Point(8, 160);
            this.buttonPrintReceipt.Name = "buttonPrintReceipt";
            this.buttonPrintReceipt.Size = new System.Drawing.Size(124, 26);
            this.buttonPrintReceipt.TabIndex = 4;
            this.buttonPrintReceipt.Text = "Quittung drucken";
            this.buttonPrintReceipt.ToolTip = "Quittung drucken (rechte Maustaste: Vorschau)";
            this.buttonPrintReceipt.ToolTipController = this.toolTipController;
            this.buttonPrintReceipt.Click += new System.EventHandler(this.buttonPrintReceipt_Click);
            this.buttonPrintReceipt.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonPrintReceipt_MouseUp);
            // 
            // buttonLentDetails
            // 
            this.buttonLentDetails.Location = new System.Drawing.Point(8, 190);
            this.buttonLentDetails.Name = "buttonLentDetails";
            this.buttonLentDetails.Size = new System.Drawing.Size(124, 26);
            this.buttonLentDetails.TabIndex = 5;
            this.buttonLentDetails.Text = "Details...";
            this.buttonLentDetails.Click += new System.EventHandler(this.buttonLentDetails_Click);
            // 
            // splitter
            // 
            this.splitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter.MinExtra = 120;
            this.splitter.MinSize = 80;
            this.splitter.Name = "splitter";
            this.splitter.Size = new System.Drawing.Size(778, 6);
            this.splitter.TabIndex = 1;
            this.splitter.TabStop = false;
            // 
            // panelGrid
            // 
            this.panelGrid.Controls.Add(this.gridControl);
            this.panelGrid.Controls.Add(this.panelSearch);
            this.panelGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new System.Drawing.Size(778, 324);
            this.panelGrid.TabIndex = 2;
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSpinEdit4,
            this.repositoryItemSpinEdit5,
            this.repositoryItemMemoEdit1,
            this.repositoryItemDateEdit1,
            this.repositoryItemPictureEdit1,
            this.repositoryItemCheckEdit1});
            this.gridControl.Size = new System.Drawing.Size(778, 294);
            this.gridControl.TabIndex = 1;
            this.gridControl.ToolTipController = this.toolTipController;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            this.gridControl.DoubleClick += new System.EventHandler(this.gridControl_DoubleClick);
            this.gridControl.Enter += new System.EventHandler(this.gridControl_Enter);
            this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseUp);
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.columnTitle,
            this.columnAuthor,
            this.columnPublisher,
            this.columnCategory,
            this.columnISBN,
            this.columnPrice,
            this.columnRendPrice,
            this.columnCount,
            this.columnCount2,
            this.columnStatus,
            this.columnSignature,
            this.columnBookPlace,
            this.gridColumn2,
            this.gridColumn3,
            this.gridColumn4,
            this.gridColumn5,
            this.gridColumn6,
            this.gridColumn7,
            this.gridColumn8,
            this.gridColumn9,
            this.gridColumn10,
            this.gridColumn11});
            this.gridView.GridControl = this.gridControl;
            this.gridView.IndicatorWidth = 40;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ShowPreview = false;
            this.gridView.PreviewFieldName = "notiz";
            this.gridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView_RowCellStyle);
            this.gridView.CustomDrawEmptyForeground += new DevExpress.XtraGrid.Views.Base.CustomDrawEventHandler(this.gridView_CustomDrawEmptyForeground);
            this.gridView.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.gridView_CustomUnboundColumnData);
            this.gridView.CustomDrawRowIndicator += new DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventHandler(this.gridView_CustomDrawRowIndicator);
            this.gridView.ShowGridMenu += new DevExpress.XtraGrid.Views.Grid.GridMenuEventHandler(this.gridView_ShowGridMenu);
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = "Buchnummer";
            this.gridColumn1.FieldName = "nummer";
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.Visible = true;
            this.gridColumn1.VisibleIndex = 10;
            this.gridColumn1.Width = 90;
            // 
            // columnTitle
            // 
            this.columnTitle.Caption = "Titel";
            this.columnTitle.FieldName = "titel";
            this.columnTitle.Name = "columnTitle";
            this.columnTitle.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            this.columnTitle.Visible = true;
            this.columnTitle.VisibleIndex = 0;
            this.columnTitle.Width = 200;
            // 
            // columnAuthor
            // 
            this.columnAuthor.Caption = "Autor";
            this.columnAuthor.FieldName = "autor";
            this.columnAuthor.Name = "columnAuthor";
            this.columnAuthor.Visible = true;
            this.columnAuthor.VisibleIndex = 1;
            this.columnAuthor.Width = 120;
            // 
            // columnPublisher
            // 
            this.columnPublisher.Caption = "Verlag";
            this.columnPublisher.FieldName = "verlag";
            this.columnPublisher.Name = "columnPublisher";
            this.columnPublisher.Visible = true;
            this.columnPublisher.VisibleIndex = 2;
            this.columnPublisher.Width = 100;
            // 
            // columnCategory
            // 
            this.columnCategory.Caption = "Kategorie";
            this.columnCategory.FieldName = "kategorie";
            this.columnCategory.Name = "columnCategory";
            this.columnCategory.Visible = true;
            this.columnCategory.VisibleIndex = 3;
            this.columnCategory.Width = 90;
            // 
            // columnISBN
            // 
            this.columnISBN.Caption = "ISBN";
            this.columnISBN.FieldName = "isbn";
            this.columnISBN.Name = "columnISBN";
            this.columnISBN.Visible = true;
            this.columnISBN.VisibleIndex = 4;
            this.columnISBN.Width = 100;
            // 
            // columnPrice
            // 
            this.columnPrice.Caption = "Neupreis";
            this.columnPrice.ColumnEdit = this.repositoryItemSpinEdit4;
            this.columnPrice.DisplayFormat.FormatString = "c2";
            this.columnPrice.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.columnPrice.FieldName = "neupreis";
            this.columnPrice.Name = "columnPrice";
            this.columnPrice.Visible = true;
            this.columnPrice.VisibleIndex = 5;
            this.columnPrice.Width = 70;
            // 
            // repositoryItemSpinEdit4
            // 
            this.repositoryItemSpinEdit4.AutoHeight = false;
            this.repositoryItemSpinEdit4.IsFloatValue = true;
            this.repositoryItemSpinEdit4.Name = "repositoryItemSpinEdit4";
            // 
            // columnRendPrice
            // 
            this.columnRendPrice.Caption = "Leihpreis";
            this.columnRendPrice.ColumnEdit = this.repositoryItemSpinEdit5;
            this.columnRendPrice.DisplayFormat.FormatString = "c2";
            this.columnRendPrice.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.columnRendPrice.FieldName = "leihpreis";
            this.columnRendPrice.Name = "columnRendPrice";
            this.columnRendPrice.Visible = true;
            this.columnRendPrice.VisibleIndex = 6;
            this.columnRendPrice.Width = 70;
            // 
            // repositoryItemSpinEdit5
            // 
            this.repositoryItemSpinEdit5.AutoHeight = false;
            this.repositoryItemSpinEdit5.IsFloatValue = true;
            this.repositoryItemSpinEdit5.Name = "repositoryItemSpinEdit5";
            // 
            // columnCount
            // 
            this.columnCount.Caption = "Bestand";
            this.columnCount.FieldName = "bestand";
            this.columnCount.Name = "columnCount";
            this.columnCount.Visible = true;
            this.columnCount.VisibleIndex = 7;
            this.columnCount.Width = 60;
            // 
            // columnCount2
            // 
            this.columnCount2.Caption = "Ausgeliehen";
            this.columnCount2.FieldName = "anzahl_ausgeliehen";
            this.columnCount2.Name = "columnCount2";
            this.columnCount2.Visible = true;
            this.columnCount2.VisibleIndex = 8;
            this.columnCount2.Width = 70;
            // 
            // columnStatus
            // 
            this.columnStatus.Caption = "Ausleihzähler";
            this.columnStatus.FieldName = "ausleihstatus";
            this.columnStatus.Name = "columnStatus";
            // 
            // columnSignature
            // 
            this.columnSignature.Caption = "Signatur";
            this.columnSignature.FieldName = "signatur";
            this.columnSignature.Name = "columnSignature";
            this.columnSignature.Visible = true;
            this.columnSignature.VisibleIndex = 9;
            this.columnSignature.Width = 70;
            // 
            // columnBookPlace
            // 
            this.columnBookPlace.Caption = "Standort";
            this.columnBookPlace.FieldName = "standort";
            this.columnBookPlace.Name = "columnBookPlace";
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = "Schlagwort";
            this.gridColumn2.FieldName = "schlagwort";
            this.gridColumn2.Name = "gridColumn2";
            // 
            // gridColumn3
            // 
            this.gridColumn3.Caption = "Notiz";
            this.gridColumn3.ColumnEdit = this.repositoryItemMemoEdit1;
            this.gridColumn3.FieldName = "notiz";
            this.gridColumn3.Name = "gridColumn3";
            // 
            // repositoryItemMemoEdit1
            // 
            this.repositoryItemMemoEdit1.Name = "repositoryItemMemoEdit1";
            // 
            // gridColumn4
            // 
            this.gridColumn4.Caption = "Medienart";
            this.gridColumn4.FieldName = "medienart";
            this.gridColumn4.Name = "gridColumn4";
            // 
            // gridColumn5
            // 
            this.gridColumn5.Caption = "Anschaffungsdatum";
            this.gridColumn5.ColumnEdit = this.repositoryItemDateEdit1;
            this.gridColumn5.DisplayFormat.FormatString = "d";
            this.gridColumn5.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.gridColumn5.FieldName = "anschaffungsdatum";
            this.gridColumn5.Name = "gridColumn5";
            // 
            // repositoryItemDateEdit1
            // 
            this.repositoryItemDateEdit1.AutoHeight = false;
            this.repositoryItemDateEdit1.Name = "repositoryItemDateEdit1";
            // 
            // gridColumn6
            // 
            this.gridColumn6.Caption = "Erschienen";
            this.gridColumn6.FieldName = "erschienen";
            this.gridColumn6.Name = "gridColumn6";
            // 
            // gridColumn7
            // 
            this.gridColumn7.Caption = "Einband";
            this.gridColumn7.FieldName = "einband";
            this.gridColumn7.Name = "gridColumn7";
            // 
            // gridColumn8
            // 
            this.gridColumn8.Caption = "Bild";
            this.gridColumn8.ColumnEdit = this.repositoryItemPictureEdit1;
            this.gridColumn8.FieldName = "Bilddaten";
            this.gridColumn8.Name = "gridColumn8";
            this.gridColumn8.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            // 
            // repositoryItemPictureEdit1
            // 
            this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            this.repositoryItemPictureEdit1.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            // 
            // gridColumn9
            // 
            this.gridColumn9.Caption = "Auswahl";
            this.gridColumn9.ColumnEdit = this.repositoryItemCheckEdit1;
            this.gridColumn9.FieldName = "auswahl";
            this.gridColumn9.Name = "gridColumn9";
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // gridColumn10
            // 
            this.gridColumn10.Caption = "Bildpfad";
            this.gridColumn10.FieldName = "bild";
            this.gridColumn10.Name = "gridColumn10";
            // 
            // gridColumn11
            // 
            this.gridColumn11.Caption = "Zustand";
            this.gridColumn11.FieldName = "zustand";
            this.gridColumn11.Name = "gridColumn11";
            // 
            // panelSearch
            // 
            this.panelSearch.Controls.Add(this.textSearch);
            this.panelSearch.Controls.Add(this.buttonClearSearch);
            this.panelSearch.Controls.Add(this.buttonBookDetails);
            this.panelSearch.Controls.Add(this.linkBooks);
            this.panelSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSearch.Name = "panelSearch";
            this.panelSearch.Size = new System.Drawing.Size(778, 30);
            this.panelSearch.TabIndex = 0;
            // 
            // textSearch
            // 
            this.textSearch.EditValue = "Hier Suchbegriff eingeben";
            this.textSearch.Location = new System.Drawing.Point(0, 5);
            this.textSearch.Name = "textSearch";
            this.textSearch.Size = new System.Drawing.Size(300, 20);
            this.textSearch.TabIndex = 0;
            this.textSearch.TextChanged += new System.EventHandler(this.textSearch_TextChanged);
            this.textSearch.Enter += new System.EventHandler(this.textSearch_Enter);
            this.textSearch.Leave += new System.EventHandler(this.textSearch_Leave);
            this.textSearch.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textSearch_KeyUp);
            // 
            // buttonClearSearch
            // 
            this.buttonClearSearch.Location = new System.Drawing.Point(304, 5);
            this.buttonClearSearch.Name = "buttonClearSearch";
            this.buttonClearSearch.Size = new System.Drawing.Size(24, 20);
            this.buttonClearSearch.TabIndex = 1;
            this.buttonClearSearch.Text = "X";
            this.buttonClearSearch.ToolTip = "Suche löschen";
            this.buttonClearSearch.ToolTipController = this.toolTipController;
            this.buttonClearSearch.Visible = false;
            this.buttonClearSearch.Click += new System.EventHandler(this.buttonClearSearch_Click);
            // 
            // buttonBookDetails
            // 
            this.buttonBookDetails.Location = new System.Drawing.Point(336, 5);
            this.buttonBookDetails.Name = "buttonBookDetails";
            this.buttonBookDetails.Size = new System.Drawing.Size(90, 20);
            this.buttonBookDetails.TabIndex = 2;
            this.buttonBookDetails.Text = "Details...";
            this.buttonBookDetails.Click += new System.EventHandler(this.buttonBookDetails_Click);
            // 
            // linkBooks
            // 
            this.linkBooks.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkBooks.LinkColor = System.Drawing.Color.Red;
            this.linkBooks.Location = new System.Drawing.Point(440, 8);
            this.linkBooks.Name = "linkBooks";
            this.linkBooks.Size = new System.Drawing.Size(200, 16);
            this.linkBooks.TabIndex = 3;
            this.linkBooks.TabStop = true;
            this.linkBooks.Text = "Überzogene Bücher: 0";
            this.linkBooks.Visible = false;
            this.linkBooks.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkBooks_LinkClicked);
            // 
            // panelBottomSpace
            // 
            this.panelBottomSpace.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottomSpace.Name = "panelBottomSpace";
            this.panelBottomSpace.Size = new System.Drawing.Size(996, 6);
            this.panelBottomSpace.TabIndex = 8;
            // 
            // panelToolbar
            // 
            this.panelToolbar.Controls.Add(this.buttonEditStudents);
            this.panelToolbar.Controls.Add(this.buttonEditBooks);
            this.panelToolbar.Controls.Add(this.buttonPrint);
            this.panelToolbar.Controls.Add(this.buttonDesigner);
            this.panelToolbar.Controls.Add(this.buttonPrintDate);
            this.panelToolbar.Controls.Add(this.buttonChangeDates);
            this.panelToolbar.Controls.Add(this.buttonLendPacket);
            this.panelToolbar.Controls.Add(this.buttonPrintPacket);
            this.panelToolbar.Controls.Add(this.buttonReturnPackage);
            this.panelToolbar.Controls.Add(this.simpleSaveMdb);
            this.panelToolbar.Controls.Add(this.buttonAppearance);
            this.panelToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelToolbar.Name = "panelToolbar";
            this.panelToolbar.Size = new System.Drawing.Size(996, 48);
            this.panelToolbar.TabIndex = 2;
            // 
            // buttonEditStudents
            // 
            this.buttonEditStudents.Location = new System.Drawing.Point(4, 2);
            this.buttonEditStudents.Name = "buttonEditStudents";
            this.buttonEditStudents.Size = new System.Drawing.Size(86, 42);
            this.buttonEditStudents.TabIndex = 0;
            this.buttonEditStudents.Text = "Schüler";
            this.buttonEditStudents.ToolTip = "Schüler bearbeiten";
            this.buttonEditStudents.ToolTipController = this.toolTipController;
            this.buttonEditStudents.Click += new System.EventHandler(this.buttonEditStudents_Click);
            // 
            // buttonEditBooks
            // 
            this.buttonEditBooks.Location = new System.Drawing.Point(94, 2);
            this.buttonEditBooks.Name = "buttonEditBooks";
            this.buttonEditBooks.Size = new System.Drawing.Size(86, 42);
            this.buttonEditBooks.TabIndex = 1;
            this.buttonEditBooks.Text = "Bücher";
            this.buttonEditBooks.ToolTip = "Bücher bearbeiten";
            this.buttonEditBooks.ToolTipController = this.toolTipController;
            this.buttonEditBooks.Click += new System.EventHandler(this.buttonEditBooks_Click);
            // 
            // buttonPrint
            // 
            this.buttonPrint.Location = new System.Drawing.Point(184, 2);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new System.Drawing.Size(86, 42);
            this.buttonPrint.TabIndex = 2;
            this.buttonPrint.Text = "Drucken";
            this.buttonPrint.ToolTip = "Ausweise, Etiketten, Quittungen und Erinnerungen drucken";
            this.buttonPrint.ToolTipController = this.toolTipController;
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // buttonDesigner
            // 
            this.buttonDesigner.Location = new System.Drawing.Point(274, 2);
            this.buttonDesigner.Name = "buttonDesigner";
            this.buttonDesigner.Size = new System.Drawing.Size(86, 42);
            this.buttonDesigner.TabIndex = 3;
            this.buttonDesigner.Text = "Formulare\ngestalten";
            this.buttonDesigner.ToolTip = "Druckvorlagen bearbeiten";
            this.buttonDesigner.ToolTipController = this.toolTipController;
            this.buttonDesigner.Click += new System.EventHandler(this.buttonDesigner_Click);
            // 
            // buttonPrintDate
            // 
            this.buttonPrintDate.Location = new System.Drawing.Point(364, 2);
            this.buttonPrintDate.Name = "buttonPrintDate";
            this.buttonPrintDate.Size = new System.Drawing.Size(86, 42);
            this.buttonPrintDate.TabIndex = 4;
            this.buttonPrintDate.Text = "Druckdatum";
            this.buttonPrintDate.ToolTip = "Druckdatum für sämtliche Formulare auswählen";
            this.buttonPrintDate.ToolTipController = this.toolTipController;
            this.buttonPrintDate.Click += new System.EventHandler(this.buttonPrintDate_Click);
            // 
            // buttonChangeDates
            // 
            this.buttonChangeDates.Location = new System.Drawing.Point(454, 2);
            this.buttonChangeDates.Name = "buttonChangeDates";
            this.buttonChangeDates.Size = new System.Drawing.Size(86, 42);
            this.buttonChangeDates.TabIndex = 5;
            this.buttonChangeDates.Text = "Rückgabedaten\nändern";
            this.buttonChangeDates.ToolTip = "Ausleih- und Rückgabedaten ändern";
            this.buttonChangeDates.ToolTipController = this.toolTipController;
            this.buttonChangeDates.Click += new System.EventHandler(this.buttonChangeDates_Click);
            // 
            // buttonLendPacket
            // 
            this.buttonLendPacket.Location = new System.Drawing.Point(544, 2);
            this.buttonLendPacket.Name = "buttonLendPacket";
            this.buttonLendPacket.Size = new System.Drawing.Size(86, 42);
            this.buttonLendPacket.TabIndex = 6;
            this.buttonLendPacket.Text = "Paket\nausleihen";
            this.buttonLendPacket.ToolTip = "Die markierten Bücher als Paket ausleihen";
            this.buttonLendPacket.ToolTipController = this.toolTipController;
            this.buttonLendPacket.Click += new System.EventHandler(this.buttonLendPacket_Click);
            // 
            // buttonPrintPacket
            // 
            this.buttonPrintPacket.Location = new System.Drawing.Point(634, 2);
            this.buttonPrintPacket.Name = "buttonPrintPacket";
            this.buttonPrintPacket.Size = new System.Drawing.Size(86, 42);
            this.buttonPrintPacket.TabIndex = 7;
            this.buttonPrintPacket.Text = "Paket-\nquittungen";
            this.buttonPrintPacket.ToolTip = "Pakete verwalten und Paketquittungen drucken";
            this.buttonPrintPacket.ToolTipController = this.toolTipController;
            this.buttonPrintPacket.Click += new System.EventHandler(this.buttonPrintPacket_Click);
            // 
            // buttonReturnPackage
            // 
            this.buttonReturnPackage.Location = new System.Drawing.Point(724, 2);
            this.buttonReturnPackage.Name = "buttonReturnPackage";
            this.buttonReturnPackage.Size = new System.Drawing.Size(86, 42);
            this.buttonReturnPackage.TabIndex = 8;
            this.buttonReturnPackage.Text = "Alle Bücher\nzurück";
            this.buttonReturnPackage.ToolTip = "Alle ausgeliehenen Bücher sämtlicher Schüler zurücknehmen";
            this.buttonReturnPackage.ToolTipController = this.toolTipController;
            this.buttonReturnPackage.Click += new System.EventHandler(this.buttonReturnPackage_Click);
            // 
            // simpleSaveMdb
            // 
            this.simpleSaveMdb.Location = new System.Drawing.Point(814, 2);
            this.simpleSaveMdb.Name = "simpleSaveMdb";
            this.simpleSaveMdb.Size = new System.Drawing.Size(86, 42);
            this.simpleSaveMdb.TabIndex = 9;
            this.simpleSaveMdb.Text = "Daten-\nsicherung";
            this.simpleSaveMdb.ToolTip = "Datensicherung, Export und Import der Datenbank";
            this.simpleSaveMdb.ToolTipController = this.toolTipController;
            this.simpleSaveMdb.Click += new System.EventHandler(this.simpleSaveMdb_Click);
            // 
            // buttonAppearance
            // 
            this.buttonAppearance.Location = new System.Drawing.Point(904, 2);
            this.buttonAppearance.Name = "buttonAppearance";
            this.buttonAppearance.Size = new System.Drawing.Size(86, 42);
            this.buttonAppearance.TabIndex = 10;
            this.buttonAppearance.Text = "Aussehen";
            this.buttonAppearance.ToolTip = "Farbschema und Aussehen auswählen";
            this.buttonAppearance.ToolTipController = this.toolTipController;
            this.buttonAppearance.Click += new System.EventHandler(this.buttonAppearance_Click);
            // 
            // LL
            // 
            this.LL.DefineFields += new combit.ListLabel14.DefineElementsHandler(this.LL_DefineFields);
            this.LL.DefineVariables += new combit.ListLabel14.DefineElementsHandler(this.LL_DefineVariables);
            this.LL.DefinePrintOptions += new System.EventHandler(this.LL_DefinePrintOptions);
            // 
            // toolTipController
            // 
            this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
            // 
            // imageListFixed
            // 
            this.imageListFixed.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListFixed.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListFixed.Images.AddRange(new System.Drawing.Image[] {
            new System.Drawing.Bitmap(16, 16),
            new System.Drawing.Bitmap(16, 16),
            new System.Drawing.Bitmap(16, 16)});
            // 
            // timeTimer
            // 
            this.timeTimer.Enabled = true;
            this.timeTimer.Interval = 1000;
            this.timeTimer.SynchronizingObject = this;
            this.timeTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.timeTimer_Elapsed);
            // 
            // FormMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(996, 720);
            this.Controls.Add(this.panelTopMain);
            this.Controls.Add(this.panelLeftSpace);
            this.Controls.Add(this.panelSelection);
            this.Controls.Add(this.panelTopSpace);
            this.Controls.Add(this.panelWhiteLine);
            this.Controls.Add(this.panelGrayLine);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelBottomSpace);
            this.Controls.Add(this.panelToolbar);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei";
            this.Closed += new System.EventHandler(this.FormMain_Closed);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyUp);
            this.panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureAppIcon)).EndInit();
            this.panelService.ResumeLayout(false);
            this.panelDateTime.ResumeLayout(false);
            this.panelSelection.ResumeLayout(false);
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboClass.Properties)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.panelTopMain.ResumeLayout(false);
            this.panelLend.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridStudent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewStudent)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.panelGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.panelSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textSearch.Properties)).EndInit();
            this.panelToolbar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.timeTimer)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
