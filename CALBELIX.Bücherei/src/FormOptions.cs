/*
 * Shows the program's settings in a dialog and saves them on "Speichern". The constructor fills
 * the controls from Configuration.Instance entries under Key and from the backup values under the
 * HKCU registry path. buttonSave_Click first checks every number field and the backup folder, then
 * writes the Configuration entries and passes three values to Core. It then writes the registry
 * values and starts, stops or re-times Core's backup timer. The colour panels and the folder
 * button only change what the controls show until the user saves.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraGrid;
    using Microsoft.Win32;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// The program's settings: the ones in the settings file are saved through Configuration, the
    /// automatic backup in the registry keys that FormMain_Load and Core's AutoBackup* read.
    /// "Speichern" refuses a value that is not a number and saves nothing then.
    /// </summary>
    public class FormOptions : Form
    {
        /// <summary>
        /// Prefix of every Configuration entry; the entry name is appended with no separator, as in
        /// Key + "Leihfrist".
        /// </summary>
        private const string Key = @"configuration\calbelix\";
        /// <summary>
        /// Path under HKEY_CURRENT_USER; CreateSubKey opens the key, or creates it when it is
        /// absent, both when loading and when saving.
        /// </summary>
        private const string SettingsKey = @"Software\Software für die Schule\CALBELIX-Bücherei\Einstellungen\";
        /// <summary>
        /// Paired by index with colorPanels (panelColor1 to panelColor7) in both loops, so the
        /// order here must match the panel order, and a new colour needs a new panel.
        /// </summary>
        private static readonly string[] colorKeys = { "Ausgeliehen", "Vergriffen", "Ausleihgrenze", "Überzogen", "Nichtteilnahme", "Leistungsberechtigt", "Gefördert" };

        private GroupControl groupLend;
        private Label labelDays;
        private TextEdit textDays;
        private Label labelReturnDate;
        private DateEdit dateReturn;
        private Label labelMaxBooks;
        private TextEdit textMaxBooks;
        private CheckEdit checkDirect;
        private GroupControl groupRabatt;
        private Label labelRabatt;
        private TextEdit textRabatt;
        private Label labelRabatt2;
        private TextEdit textRabatt2;
        private Label labelRabatt3;
        private TextEdit textRabatt3;
        private GroupControl groupInfo;
        private CheckEdit checkInfo;
        private CheckEdit checkWarning;
        private Label labelWarningMax;
        private TextEdit textWarningMax;
        private CheckEdit checkBookColors;
        private GroupControl groupColors;
        private Label labelColor1;
        private Label labelColor2;
        private Label labelColor3;
        private Label labelColor4;
        private Label labelColor5;
        private Label labelColor6;
        private Label labelColor7;
        private Panel panelColor1;
        private Panel panelColor2;
        private Panel panelColor3;
        private Panel panelColor4;
        private Panel panelColor5;
        private Panel panelColor6;
        private Panel panelColor7;
        private GroupControl groupBackup;
        private CheckEdit checkBackup;
        private Label labelInterval;
        private TextEdit textInterval;
        private Label labelBackupPath;
        private TextEdit textBackupPath;
        private SimpleButton buttonBackupPath;
        private GroupControl groupSchool;
        private Label labelSchool;
        private TextEdit textSchool;
        private SimpleButton buttonSave;
        private SimpleButton buttonCancel;
        private ColorDialog colorDialog;
        private FolderBrowserDialog folderBrowserDialog;
        private PanelControl panelControl1;
        private Container components;
        private Core core;
        /// <summary>
        /// Built only after InitializeComponent has created the panels; panelColor_Click changes
        /// these panels, and saving reads them.
        /// </summary>
        private Panel[] colorPanels;
        /// <summary>
        /// The interval text as loaded, or "15" if none is stored; saving compares against it to
        /// decide whether Core gets a new interval.
        /// </summary>
        private string interval;

        /// <summary>
        /// The caller refreshes its grid with the new colours after the dialog.
        /// </summary>
        public FormOptions(ref GridControl gridControl, Core core)
        {
            // Must run first: every control field is null until it has run.
            this.InitializeComponent();
            this.core = core;
            this.colorPanels = new Panel[] { this.panelColor1, this.panelColor2, this.panelColor3, this.panelColor4, this.panelColor5, this.panelColor6, this.panelColor7 };

            Configuration config = Configuration.Instance;
            // Read returns an object; the text box shows its string form, and saving parses it
            // back with ReadNumber.
            this.textDays.Text = config.Read(Key + "Leihfrist", DataType.Int).ToString();
            try
            {
                // Parsed with the current culture; saving writes the yyyy-MM-dd form.
                this.dateReturn.DateTime = Convert.ToDateTime((string)config.Read(Key + "Rückgabedatum", DataType.String));
            }
            catch (FormatException)
            {
                // As in the main window, a return date that cannot be read counts as 30 days from today.
                this.dateReturn.DateTime = DateTime.Today.AddDays(30);
            }
            this.textMaxBooks.Text = config.Read(Key + "MaxBücherAnzahl", DataType.Int).ToString();
            this.checkDirect.Checked = (bool)config.Read(Key + "Direktausleihe", DataType.Bool);
            this.textRabatt.Text = config.Read(Key + "Rabatt", DataType.Decimal).ToString();
            this.textRabatt2.Text = config.Read(Key + "Rabatt2", DataType.Decimal).ToString();
            this.textRabatt3.Text = config.Read(Key + "Rabatt3", DataType.Decimal).ToString();
            this.checkInfo.Checked = (bool)config.Read(Key + "Info", DataType.Bool);
            this.checkWarning.Checked = (bool)config.Read(Key + "Warning", DataType.Bool);
            this.textWarningMax.Text = config.Read(Key + "WarningMax", DataType.Int).ToString();
            this.checkBookColors.Checked = (bool)config.Read(Key + "Bücherfarben", DataType.Bool);
            this.textSchool.Text = (string)config.Read(Key + "Schule", DataType.String);
            for (int i = 0; i < colorKeys.Length; i++)
            {
                // Each colour is kept as an ARGB integer in text form; for example, "-16777216"
                // gives opaque black, and saving writes ToArgb back.
                this.colorPanels[i].BackColor = Color.FromArgb(Convert.ToInt32((string)config.Read(Key + colorKeys[i], DataType.String)));
            }

            // Without stored values the backup is off, every 15 minutes (as AutoBackupInit starts
            // it), into the program's backup folder.
            RegistryKey settings = Registry.CurrentUser.CreateSubKey(SettingsKey);
            object value = settings.GetValue("AutoBackup");
            // Convert.ToBoolean accepts "True" or "False" in any case, which is the form
            // bool.ToString writes when saving.
            this.checkBackup.Checked = value != null && Convert.ToBoolean((string)value);
            value = settings.GetValue("AutoBackupIntervall");
            this.interval = value != null ? (string)value : "15";
            this.textInterval.Text = this.interval;
            value = settings.GetValue("AutoBackupPfad");
            this.textBackupPath.Text = value != null ? (string)value : "";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: all seven colour panels share panelColor_Click. "Abbrechen" is the
        /// CancelButton with DialogResult.Cancel, so Esc closes without saving, and Enter triggers
        /// "Speichern".
        /// </summary>
        private void InitializeComponent()
        {
            this.groupLend = new GroupControl();
            this.labelDays = new Label();
            this.textDays = new TextEdit();
            this.labelReturnDate = new Label();
            this.dateReturn = new DateEdit();
            this.labelMaxBooks = new Label();
            this.textMaxBooks = new TextEdit();
            this.checkDirect = new CheckEdit();
            this.groupRabatt = new GroupControl();
            this.labelRabatt = new Label();
            this.textRabatt = new TextEdit();
            this.labelRabatt2 = new Label();
            this.textRabatt2 = new TextEdit();
            this.labelRabatt3 = new Label();
            this.textRabatt3 = new TextEdit();
            this.groupInfo = new GroupControl();
            this.checkInfo = new CheckEdit();
            this.checkWarning = new CheckEdit();
            this.labelWarningMax = new Label();
            this.textWarningMax = new TextEdit();
            this.checkBookColors = new CheckEdit();
            this.groupColors = new GroupControl();
            this.labelColor1 = new Label();
            this.labelColor2 = new Label();
            this.labelColor3 = new Label();
            this.labelColor4 = new Label();
            this.labelColor5 = new Label();
            this.labelColor6 = new Label();
            this.labelColor7 = new Label();
            this.panelColor1 = new Panel();
            this.panelColor2 = new Panel();
            this.panelColor3 = new Panel();
            this.panelColor4 = new Panel();
            this.panelColor5 = new Panel();
            this.panelColor6 = new Panel();
            this.panelColor7 = new Panel();
            this.groupBackup = new GroupControl();
            this.checkBackup = new CheckEdit();
            this.labelInterval = new Label();
            this.textInterval = new TextEdit();
            this.labelBackupPath = new Label();
            this.textBackupPath = new TextEdit();
            this.buttonBackupPath = new SimpleButton();
            this.groupSchool = new GroupControl();
            this.labelSchool = new Label();
            this.textSchool = new TextEdit();
            this.buttonSave = new SimpleButton();
            this.buttonCancel = new SimpleButton();
            this.colorDialog = new ColorDialog();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.panelControl1 = new PanelControl();
            this.groupLend.BeginInit();
            this.textDays.Properties.BeginInit();
            this.dateReturn.Properties.BeginInit();
            this.textMaxBooks.Properties.BeginInit();
            this.checkDirect.Properties.BeginInit();
            this.groupRabatt.BeginInit();
            this.textRabatt.Properties.BeginInit();
            this.textRabatt2.Properties.BeginInit();
            this.textRabatt3.Properties.BeginInit();
            this.groupInfo.BeginInit();
            this.checkInfo.Properties.BeginInit();
            this.checkWarning.Properties.BeginInit();
            this.textWarningMax.Properties.BeginInit();
            this.checkBookColors.Properties.BeginInit();
            this.groupColors.BeginInit();
            this.groupBackup.BeginInit();
            this.checkBackup.Properties.BeginInit();
            this.textInterval.Properties.BeginInit();
            this.textBackupPath.Properties.BeginInit();
            this.groupSchool.BeginInit();
            this.textSchool.Properties.BeginInit();
            this.panelControl1.BeginInit();
            this.groupLend.SuspendLayout();
            this.groupRabatt.SuspendLayout();
            this.groupInfo.SuspendLayout();
            this.groupColors.SuspendLayout();
            this.groupBackup.SuspendLayout();
            this.groupSchool.SuspendLayout();
            base.SuspendLayout();
            this.groupLend.Controls.Add(this.labelDays);
            this.groupLend.Controls.Add(this.textDays);
            this.groupLend.Controls.Add(this.labelReturnDate);
            this.groupLend.Controls.Add(this.dateReturn);
            this.groupLend.Controls.Add(this.labelMaxBooks);
            this.groupLend.Controls.Add(this.textMaxBooks);
            this.groupLend.Controls.Add(this.checkDirect);
            this.groupLend.Location = new Point(8, 8);
            this.groupLend.Name = "groupLend";
            this.groupLend.Size = new Size(316, 136);
            this.groupLend.TabIndex = 0;
            this.groupLend.Text = "Ausleihe";
            this.labelDays.BackColor = Color.Transparent;
            this.labelDays.Location = new Point(8, 28);
            this.labelDays.Name = "labelDays";
            this.labelDays.Size = new Size(200, 16);
            this.labelDays.Text = "Leihfrist in Tagen (0 = festes Datum):";
            this.textDays.Location = new Point(216, 26);
            this.textDays.Name = "textDays";
            this.textDays.Size = new Size(90, 20);
            this.textDays.TabIndex = 0;
            this.labelReturnDate.BackColor = Color.Transparent;
            this.labelReturnDate.Location = new Point(8, 54);
            this.labelReturnDate.Name = "labelReturnDate";
            this.labelReturnDate.Size = new Size(200, 16);
            this.labelReturnDate.Text = "Festes Rückgabedatum:";
            this.dateReturn.Location = new Point(216, 52);
            this.dateReturn.Name = "dateReturn";
            this.dateReturn.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.dateReturn.Size = new Size(90, 20);
            this.dateReturn.TabIndex = 1;
            this.labelMaxBooks.BackColor = Color.Transparent;
            this.labelMaxBooks.Location = new Point(8, 80);
            this.labelMaxBooks.Name = "labelMaxBooks";
            this.labelMaxBooks.Size = new Size(200, 16);
            this.labelMaxBooks.Text = "Höchstzahl Bücher (0 = keine):";
            this.textMaxBooks.Location = new Point(216, 78);
            this.textMaxBooks.Name = "textMaxBooks";
            this.textMaxBooks.Size = new Size(90, 20);
            this.textMaxBooks.TabIndex = 2;
            this.checkDirect.Location = new Point(6, 106);
            this.checkDirect.Name = "checkDirect";
            this.checkDirect.Properties.Caption = "Direktausleihe und -rückgabe mit dem Scanner";
            this.checkDirect.Size = new Size(300, 19);
            this.checkDirect.TabIndex = 3;
            this.groupRabatt.Controls.Add(this.labelRabatt);
            this.groupRabatt.Controls.Add(this.textRabatt);
            this.groupRabatt.Controls.Add(this.labelRabatt2);
            this.groupRabatt.Controls.Add(this.textRabatt2);
            this.groupRabatt.Controls.Add(this.labelRabatt3);
            this.groupRabatt.Controls.Add(this.textRabatt3);
            this.groupRabatt.Location = new Point(8, 152);
            this.groupRabatt.Name = "groupRabatt";
            this.groupRabatt.Size = new Size(316, 110);
            this.groupRabatt.TabIndex = 1;
            this.groupRabatt.Text = "Rabatte";
            this.labelRabatt.BackColor = Color.Transparent;
            this.labelRabatt.Location = new Point(8, 28);
            this.labelRabatt.Name = "labelRabatt";
            this.labelRabatt.Size = new Size(200, 16);
            this.labelRabatt.Text = "Rabatt (%):";
            this.textRabatt.Location = new Point(216, 26);
            this.textRabatt.Name = "textRabatt";
            this.textRabatt.Size = new Size(90, 20);
            this.textRabatt.TabIndex = 0;
            this.labelRabatt2.BackColor = Color.Transparent;
            this.labelRabatt2.Location = new Point(8, 54);
            this.labelRabatt2.Name = "labelRabatt2";
            this.labelRabatt2.Size = new Size(200, 16);
            this.labelRabatt2.Text = "Rabatt leistungsberechtigt (%):";
            this.textRabatt2.Location = new Point(216, 52);
            this.textRabatt2.Name = "textRabatt2";
            this.textRabatt2.Size = new Size(90, 20);
            this.textRabatt2.TabIndex = 1;
            this.labelRabatt3.BackColor = Color.Transparent;
            this.labelRabatt3.Location = new Point(8, 80);
            this.labelRabatt3.Name = "labelRabatt3";
            this.labelRabatt3.Size = new Size(200, 16);
            this.labelRabatt3.Text = "Rabatt gefördert (%):";
            this.textRabatt3.Location = new Point(216, 78);
            this.textRabatt3.Name = "textRabatt3";
            this.textRabatt3.Size = new Size(90, 20);
            this.textRabatt3.TabIndex = 2;
            this.groupInfo.Controls.Add(this.checkInfo);
            this.groupInfo.Controls.Add(this.checkWarning);
            this.groupInfo.Controls.Add(this.labelWarningMax);
            this.groupInfo.Controls.Add(this.textWarningMax);
            this.groupInfo.Controls.Add(this.checkBookColors);
            this.groupInfo.Location = new Point(8, 270);
            this.groupInfo.Name = "groupInfo";
            this.groupInfo.Size = new Size(316, 128);
            this.groupInfo.TabIndex = 2;
            this.groupInfo.Text = "Hinweise und Markierungen";
            this.checkInfo.Location = new Point(6, 26);
            this.checkInfo.Name = "checkInfo";
            this.checkInfo.Properties.Caption = "Hinweise anzeigen";
            this.checkInfo.Size = new Size(300, 19);
            this.checkInfo.TabIndex = 0;
            this.checkWarning.Location = new Point(6, 48);
            this.checkWarning.Name = "checkWarning";
            this.checkWarning.Properties.Caption = "Oft ausgeliehene Bücher markieren";
            this.checkWarning.Size = new Size(300, 19);
            this.checkWarning.TabIndex = 1;
            this.labelWarningMax.BackColor = Color.Transparent;
            this.labelWarningMax.Location = new Point(8, 74);
            this.labelWarningMax.Name = "labelWarningMax";
            this.labelWarningMax.Size = new Size(200, 16);
            this.labelWarningMax.Text = "Ausleihgrenze (Ausleihen):";
            this.textWarningMax.Location = new Point(216, 72);
            this.textWarningMax.Name = "textWarningMax";
            this.textWarningMax.Size = new Size(90, 20);
            this.textWarningMax.TabIndex = 2;
            this.checkBookColors.Location = new Point(6, 98);
            this.checkBookColors.Name = "checkBookColors";
            this.checkBookColors.Properties.Caption = "Bücher in der Auswahl farbig markieren";
            this.checkBookColors.Size = new Size(300, 19);
            this.checkBookColors.TabIndex = 3;
            this.groupColors.Controls.Add(this.labelColor1);
            this.groupColors.Controls.Add(this.panelColor1);
            this.groupColors.Controls.Add(this.labelColor2);
            this.groupColors.Controls.Add(this.panelColor2);
            this.groupColors.Controls.Add(this.labelColor3);
            this.groupColors.Controls.Add(this.panelColor3);
            this.groupColors.Controls.Add(this.labelColor4);
            this.groupColors.Controls.Add(this.panelColor4);
            this.groupColors.Controls.Add(this.labelColor5);
            this.groupColors.Controls.Add(this.panelColor5);
            this.groupColors.Controls.Add(this.labelColor6);
            this.groupColors.Controls.Add(this.panelColor6);
            this.groupColors.Controls.Add(this.labelColor7);
            this.groupColors.Controls.Add(this.panelColor7);
            this.groupColors.Location = new Point(332, 8);
            this.groupColors.Name = "groupColors";
            this.groupColors.Size = new Size(316, 200);
            this.groupColors.TabIndex = 3;
            this.groupColors.Text = "Farben (zum Ändern anklicken)";
            this.labelColor1.BackColor = Color.Transparent;
            this.labelColor1.Location = new Point(8, 28);
            this.labelColor1.Name = "labelColor1";
            this.labelColor1.Size = new Size(200, 16);
            this.labelColor1.Text = "Ausgeliehen";
            this.panelColor1.BorderStyle = BorderStyle.FixedSingle;
            this.panelColor1.Cursor = Cursors.Hand;
            this.panelColor1.Location = new Point(216, 26);
            this.panelColor1.Name = "panelColor1";
            this.panelColor1.Size = new Size(90, 18);
            this.panelColor1.Click += new EventHandler(this.panelColor_Click);
            this.labelColor2.BackColor = Color.Transparent;
            this.labelColor2.Location = new Point(8, 52);
            this.labelColor2.Name = "labelColor2";
            this.labelColor2.Size = new Size(200, 16);
            this.labelColor2.Text = "Vergriffen";
            this.panelColor2.BorderStyle = BorderStyle.FixedSingle;
            this.panelColor2.Cursor = Cursors.Hand;
            this.panelColor2.Location = new Point(216, 50);
            this.panelColor2.Name = "panelColor2";
            this.panelColor2.Size = new Size(90, 18);
            this.panelColor2.Click += new EventHandler(this.panelColor_Click);
            this.labelColor3.BackColor = Color.Transparent;
            this.labelColor3.Location = new Point(8, 76);
            this.labelColor3.Name = "labelColor3";
            this.labelColor3.Size = new Size(200, 16);
            this.labelColor3.Text = "Ausleihgrenze erreicht";
            this.panelColor3.BorderStyle = BorderStyle.FixedSingle;
            this.panelColor3.Cursor = Cursors.Hand;
            this.panelColor3.Location = new Point(216, 74);
            this.panelColor3.Name = "panelColor3";
            this.panelColor3.Size = new Size(90, 18);
            this.panelColor3.Click += new EventHandler(this.panelColor_Click);
            this.labelColor4.BackColor = Color.Transparent;
            this.labelColor4.Location = new Point(8, 100);
            this.labelColor4.Name = "labelColor4";
            this.labelColor4.Size = new Size(200, 16);
            this.labelColor4.Text = "Überzogen";
            this.panelColor4.BorderStyle = BorderStyle.FixedSingle;
            this.panelColor4.Cursor = Cursors.Hand;
            this.panelColor4.Location = new Point(216, 98);
            this.panelColor4.Name = "panelColor4";
            this.panelColor4.Size = new Size(90, 18);
            this.panelColor4.Click += new EventHandler(this.panelColor_Click);
            this.labelColor5.BackColor = Color.Transparent;
            this.labelColor5.Location = new Point(8, 124);
            this.labelColor5.Name = "labelColor5";
            this.labelColor5.Size = new Size(200, 16);
            this.labelColor5.Text = "Nimmt nicht teil";
            this.panelColor5.BorderStyle = BorderStyle.FixedSingle;
            this.panelColor5.Cursor = Cursors.Hand;
            this.panelColor5.Location = new Point(216, 122);
            this.panelColor5.Name = "panelColor5";
            this.panelColor5.Size = new Size(90, 18);
            this.panelColor5.Click += new EventHandler(this.panelColor_Click);
            this.labelColor6.BackColor = Color.Transparent;
            this.labelColor6.Location = new Point(8, 148);
            this.labelColor6.Name = "labelColor6";
            this.labelColor6.Size = new Size(200, 16);
            this.labelColor6.Text = "Leistungsberechtigt";
            this.panelColor6.BorderStyle = BorderStyle.FixedSingle;
            this.panelColor6.Cursor = Cursors.Hand;
            this.panelColor6.Location = new Point(216, 146);
            this.panelColor6.Name = "panelColor6";
            this.panelColor6.Size = new Size(90, 18);
            this.panelColor6.Click += new EventHandler(this.panelColor_Click);
            this.labelColor7.BackColor = Color.Transparent;
            this.labelColor7.Location = new Point(8, 172);
            this.labelColor7.Name = "labelColor7";
            this.labelColor7.Size = new Size(200, 16);
            this.labelColor7.Text = "Gefördert";
            this.panelColor7.BorderStyle = BorderStyle.FixedSingle;
            this.panelColor7.Cursor = Cursors.Hand;
            this.panelColor7.Location = new Point(216, 170);
            this.panelColor7.Name = "panelColor7";
            this.panelColor7.Size = new Size(90, 18);
            this.panelColor7.Click += new EventHandler(this.panelColor_Click);
            this.groupBackup.Controls.Add(this.checkBackup);
            this.groupBackup.Controls.Add(this.labelInterval);
            this.groupBackup.Controls.Add(this.textInterval);
            this.groupBackup.Controls.Add(this.labelBackupPath);
            this.groupBackup.Controls.Add(this.textBackupPath);
            this.groupBackup.Controls.Add(this.buttonBackupPath);
            this.groupBackup.Location = new Point(332, 216);
            this.groupBackup.Name = "groupBackup";
            this.groupBackup.Size = new Size(316, 128);
            this.groupBackup.TabIndex = 4;
            this.groupBackup.Text = "Automatische Datensicherung";
            this.checkBackup.Location = new Point(6, 26);
            this.checkBackup.Name = "checkBackup";
            this.checkBackup.Properties.Caption = "Datenbank regelmäßig sichern";
            this.checkBackup.Size = new Size(300, 19);
            this.checkBackup.TabIndex = 0;
            this.labelInterval.BackColor = Color.Transparent;
            this.labelInterval.Location = new Point(8, 52);
            this.labelInterval.Name = "labelInterval";
            this.labelInterval.Size = new Size(200, 16);
            this.labelInterval.Text = "Intervall in Minuten:";
            this.textInterval.Location = new Point(216, 50);
            this.textInterval.Name = "textInterval";
            this.textInterval.Size = new Size(90, 20);
            this.textInterval.TabIndex = 1;
            this.labelBackupPath.BackColor = Color.Transparent;
            this.labelBackupPath.Location = new Point(8, 78);
            this.labelBackupPath.Name = "labelBackupPath";
            this.labelBackupPath.Size = new Size(300, 16);
            this.labelBackupPath.Text = "Ordner (leer: Ordner \"backup\" des Programms):";
            this.textBackupPath.Location = new Point(8, 96);
            this.textBackupPath.Name = "textBackupPath";
            this.textBackupPath.Size = new Size(274, 20);
            this.textBackupPath.TabIndex = 2;
            this.buttonBackupPath.Location = new Point(286, 95);
            this.buttonBackupPath.Name = "buttonBackupPath";
            this.buttonBackupPath.Size = new Size(20, 22);
            this.buttonBackupPath.TabIndex = 3;
            this.buttonBackupPath.Text = "...";
            this.buttonBackupPath.Click += new EventHandler(this.buttonBackupPath_Click);
            this.groupSchool.Controls.Add(this.labelSchool);
            this.groupSchool.Controls.Add(this.textSchool);
            this.groupSchool.Location = new Point(332, 352);
            this.groupSchool.Name = "groupSchool";
            this.groupSchool.Size = new Size(316, 64);
            this.groupSchool.TabIndex = 5;
            this.groupSchool.Text = "Schule";
            this.labelSchool.BackColor = Color.Transparent;
            this.labelSchool.Location = new Point(8, 30);
            this.labelSchool.Name = "labelSchool";
            this.labelSchool.Size = new Size(60, 16);
            this.labelSchool.Text = "Name:";
            this.textSchool.Location = new Point(72, 28);
            this.textSchool.Name = "textSchool";
            this.textSchool.Size = new Size(234, 20);
            this.textSchool.TabIndex = 0;
            this.buttonSave.Location = new Point(408, 426);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(116, 24);
            this.buttonSave.TabIndex = 6;
            this.buttonSave.Text = "Speichern";
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(532, 426);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(116, 24);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Abbrechen";
            this.colorDialog.FullOpen = true;
            this.folderBrowserDialog.Description = "Ordner für die automatische Datensicherung";
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(656, 458);
            this.panelControl1.TabIndex = 8;
            base.AcceptButton = this.buttonSave;
            base.CancelButton = this.buttonCancel;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(656, 458);
            base.Controls.Add(this.groupLend);
            base.Controls.Add(this.groupRabatt);
            base.Controls.Add(this.groupInfo);
            base.Controls.Add(this.groupColors);
            base.Controls.Add(this.groupBackup);
            base.Controls.Add(this.groupSchool);
            base.Controls.Add(this.buttonSave);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormOptions";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei - Einstellungen";
            this.groupLend.EndInit();
            this.textDays.Properties.EndInit();
            this.dateReturn.Properties.EndInit();
            this.textMaxBooks.Properties.EndInit();
            this.checkDirect.Properties.EndInit();
            this.groupRabatt.EndInit();
            this.textRabatt.Properties.EndInit();
            this.textRabatt2.Properties.EndInit();
            this.textRabatt3.Properties.EndInit();
            this.groupInfo.EndInit();
            this.checkInfo.Properties.EndInit();
            this.checkWarning.Properties.EndInit();
            this.textWarningMax.Properties.EndInit();
            this.checkBookColors.Properties.EndInit();
            this.groupColors.EndInit();
            this.groupBackup.EndInit();
            this.checkBackup.Properties.EndInit();
            this.textInterval.Properties.EndInit();
            this.textBackupPath.Properties.EndInit();
            this.groupSchool.EndInit();
            this.textSchool.Properties.EndInit();
            this.panelControl1.EndInit();
            this.groupLend.ResumeLayout(false);
            this.groupRabatt.ResumeLayout(false);
            this.groupInfo.ResumeLayout(false);
            this.groupColors.ResumeLayout(false);
            this.groupBackup.ResumeLayout(false);
            this.groupSchool.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// A whole number without sign, else the user is told and false is returned.
        /// </summary>
        private bool ReadNumber(TextEdit edit, Label label, out int value)
        {
            // NumberStyles.None allows no whitespace, sign or group separator, so the text is
            // trimmed first: " 14 " gives 14, while "-3", "1.000" and values above int.MaxValue
            // are refused.
            if (int.TryParse(edit.Text.Trim(), NumberStyles.None, CultureInfo.CurrentCulture, out value))
            {
                return true;
            }
            this.Refuse(edit, label);
            return false;
        }

        /// <summary>
        /// A number without sign, with decimals as the culture writes them (12,5).
        /// </summary>
        private bool ReadNumber(TextEdit edit, Label label, out decimal value)
        {
            // Only a decimal separator is allowed, with no sign and no group separator; under a
            // German culture "12,5" gives 12.5, but "12.5" is refused.
            if (decimal.TryParse(edit.Text.Trim(), NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out value))
            {
                return true;
            }
            this.Refuse(edit, label);
            return false;
        }

        private void Refuse(TextEdit edit, Label label)
        {
            // The field is named by its label text without the colon, as in "Rabatt (%)".
            this.core.Info(String.Format("\"{0}\" ist für \"{1}\" keine gültige Zahl. Die Einstellungen wurden nicht gespeichert.", edit.Text, label.Text.TrimEnd(':')));
            // Focus goes to the refused field so the user can correct it at once.
            edit.Focus();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            int days, maxBooks, warningMax, minutes;
            decimal rabatt, rabatt2, rabatt3;
            // The || chain stops at the first bad field, so the user gets a single message, for
            // the first bad field in this order, and nothing has been written yet.
            if (!this.ReadNumber(this.textDays, this.labelDays, out days)
                || !this.ReadNumber(this.textMaxBooks, this.labelMaxBooks, out maxBooks)
                || !this.ReadNumber(this.textRabatt, this.labelRabatt, out rabatt)
                || !this.ReadNumber(this.textRabatt2, this.labelRabatt2, out rabatt2)
                || !this.ReadNumber(this.textRabatt3, this.labelRabatt3, out rabatt3)
                || !this.ReadNumber(this.textWarningMax, this.labelWarningMax, out warningMax)
                || !this.ReadNumber(this.textInterval, this.labelInterval, out minutes))
            {
                return;
            }
            string path = this.textBackupPath.Text.Trim();
            // An empty path is allowed; a folder that does not exist stops the save before any
            // Configuration or registry value is written.
            if (path.Length > 0 && !Directory.Exists(path))
            {
                this.core.Info(String.Format("Den Ordner \"{0}\" für die Datensicherung gibt es nicht. Die Einstellungen wurden nicht gespeichert.", path));
                this.textBackupPath.Focus();
                return;
            }

            Configuration config = Configuration.Instance;
            config.Write(Key + "Leihfrist", days);
            // Written in the same form for every culture; the constructor reads it back with
            // Convert.ToDateTime.
            config.Write(Key + "Rückgabedatum", this.dateReturn.DateTime.ToString("yyyy-MM-dd"));
            config.Write(Key + "MaxBücherAnzahl", maxBooks);
            config.Write(Key + "Direktausleihe", this.checkDirect.Checked);
            config.Write(Key + "Rabatt", rabatt);
            config.Write(Key + "Rabatt2", rabatt2);
            config.Write(Key + "Rabatt3", rabatt3);
            config.Write(Key + "Info", this.checkInfo.Checked);
            config.Write(Key + "Warning", this.checkWarning.Checked);
            config.Write(Key + "WarningMax", warningMax);
            config.Write(Key + "Bücherfarben", this.checkBookColors.Checked);
            config.Write(Key + "Schule", this.textSchool.Text.Trim());
            for (int i = 0; i < colorKeys.Length; i++)
            {
                // ToArgb includes the alpha channel, so Color.FromArgb in the constructor restores
                // the exact colour.
                config.Write(Key + colorKeys[i], this.colorPanels[i].BackColor.ToArgb());
            }
            // Core read these three at its start; they take effect at once.
            this.core.ShowInfos = this.checkInfo.Checked;
            this.core.ShowWarnings = this.checkWarning.Checked;
            this.core.WarningMax = warningMax;

            // AutoBackup joins the folder and the file name without a separator, so the folder
            // is stored with a closing backslash.
            RegistryKey settings = Registry.CurrentUser.CreateSubKey(SettingsKey);
            settings.SetValue("AutoBackup", this.checkBackup.Checked.ToString());
            if (path.Length > 0)
            {
                // For example, "D:\Sicherung" is stored as "D:\Sicherung\", and a path that
                // already ends in a backslash is stored unchanged.
                settings.SetValue("AutoBackupPfad", path.EndsWith("\\") ? path : path + "\\");
            }
            else
            {
                // The false argument means no exception is thrown when no folder was stored.
                settings.DeleteValue("AutoBackupPfad", false);
            }
            // Compares the parsed number's text with the loaded text: " 15 " against "15" changes
            // nothing, while 30 against "15" calls AutoBackupChange with 30 minutes, even when the
            // backup is switched off.
            if (minutes.ToString() != this.interval)
            {
                this.core.AutoBackupChange(TimeSpan.FromMinutes(minutes));
            }
            // A null Timer means no backup is running; after these branches a timer exists only
            // while the checkbox is ticked.
            if (this.checkBackup.Checked && this.core.Timer == null)
            {
                this.core.AutoBackupInit();
            }
            else if (!this.checkBackup.Checked && this.core.Timer != null)
            {
                this.core.Timer.Dispose();
                this.core.Timer = null;
            }

            // OK tells the caller that settings were saved; Cancel means nothing was written.
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        private void panelColor_Click(object sender, EventArgs e)
        {
            Panel panel = (Panel)sender;
            // The dialog opens on the panel's current colour; cancelling it leaves the panel as it
            // was.
            this.colorDialog.Color = panel.BackColor;
            if (this.colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                panel.BackColor = this.colorDialog.Color;
            }
        }

        private void buttonBackupPath_Click(object sender, EventArgs e)
        {
            // The folder dialog opens at the typed path; whatever is chosen is checked only when
            // the user saves.
            this.folderBrowserDialog.SelectedPath = this.textBackupPath.Text;
            if (this.folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.textBackupPath.Text = this.folderBrowserDialog.SelectedPath;
            }
        }
    }
}
