/*
 * Offers three tabs for moving the library database: Datensicherung copies the live database file
 * into a fixed backup folder under the application path and reads it back, Export hands a
 * user-chosen folder to the core's backup routine, and Import loads a database from a chosen
 * folder. Both import paths go through FormMain.ImportDatabase and then rebind the caller's grid
 * and refresh the class combo box, so the form works on state owned by the caller. The grid is
 * only known after the public ShowDialog overload has stored it, so the form must be opened
 * through that overload before Import or Restore run.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using DevExpress.Data;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Registrator;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Views.Base;
    using Microsoft.Win32;
    using CALBELIX.Bücherei.Engine;

    public class FormSaveMdb : Form
    {
        private TabControl tabControl1;
        private TabPage tabExport;
        private TabPage tabImport;
        private SimpleButton buttonExport;
        private SimpleButton buttonExportEnd;
        private SimpleButton buttonImport;
        private SimpleButton buttonEnd;
        private FolderBrowserDialog folderBrowserDialog;
        private Container components;
        /// <summary>
        /// Shared application core; it supplies paths, the book list and message helpers, and
        /// performs the export and import work.
        /// </summary>
        private Core core;
        /// <summary>
        /// Combo box owned by the calling form; it is refreshed here after each import so its items
        /// match the newly loaded data.
        /// </summary>
        private ComboBoxEdit comboClass;
        private PanelControl panelControl1;
        private PanelControl panelControl2;
        private Label labelMessage;
        private Label label2;
        private Label label1;
        private Label labelMessage2;
        private Label label3;
        private TabPage tabBackup;
        private SimpleButton buttonBackupEnd;
        private SimpleButton buttonRestore;
        private SimpleButton buttonBackup;
        private Label label4;
        /// <summary>
        /// Caller's grid, assigned only in ShowDialog(GridControl); it is rebound after an import
        /// so it shows the reloaded book list.
        /// </summary>
        private GridControl gridControl;

        public FormSaveMdb(Core core, ComboBoxEdit comboClass)
        {
            this.InitializeComponent();
            this.core = core;
            this.comboClass = comboClass;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CALBELIX.Bücherei.FormSaveMdb));
            this.tabControl1 = new TabControl();
            this.tabBackup = new TabPage();
            this.label4 = new Label();
            this.buttonBackupEnd = new SimpleButton();
            this.buttonRestore = new SimpleButton();
            this.buttonBackup = new SimpleButton();
            this.tabExport = new TabPage();
            this.buttonExportEnd = new SimpleButton();
            this.buttonExport = new SimpleButton();
            this.panelControl1 = new PanelControl();
            this.labelMessage = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.tabImport = new TabPage();
            this.buttonEnd = new SimpleButton();
            this.buttonImport = new SimpleButton();
            this.panelControl2 = new PanelControl();
            this.labelMessage2 = new Label();
            this.label3 = new Label();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.tabControl1.SuspendLayout();
            this.tabBackup.SuspendLayout();
            this.tabExport.SuspendLayout();
            this.panelControl1.BeginInit();
            this.panelControl1.SuspendLayout();
            this.tabImport.SuspendLayout();
            this.panelControl2.BeginInit();
            this.panelControl2.SuspendLayout();
            base.SuspendLayout();
            this.tabControl1.Controls.Add(this.tabBackup);
            this.tabControl1.Controls.Add(this.tabExport);
            this.tabControl1.Controls.Add(this.tabImport);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(0x150, 0xbd);
            this.tabControl1.TabIndex = 2;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabBackup.Controls.Add(this.label4);
            this.tabBackup.Controls.Add(this.buttonBackupEnd);
            this.tabBackup.Controls.Add(this.buttonRestore);
            this.tabBackup.Controls.Add(this.buttonBackup);
            this.tabBackup.Location = new Point(4, 0x16);
            this.tabBackup.Name = "tabBackup";
            this.tabBackup.Padding = new Padding(3);
            this.tabBackup.Size = new Size(0x148, 0xa3);
            this.tabBackup.TabIndex = 2;
            this.tabBackup.Text = "Datensicherung";
            this.tabBackup.UseVisualStyleBackColor = true;
            this.label4.Location = new Point(8, 0x38);
            this.label4.Name = "label4";
            this.label4.Size = new Size(0x138, 0x30);
            this.label4.TabIndex = 4;
            this.label4.Text = "Bitte warten...";
            this.label4.TextAlign = ContentAlignment.MiddleCenter;
            this.label4.Visible = false;
            this.buttonBackupEnd.Location = new Point(0xc0, 0x80);
            this.buttonBackupEnd.Name = "buttonBackupEnd";
            this.buttonBackupEnd.Size = new Size(0x80, 0x18);
            this.buttonBackupEnd.TabIndex = 3;
            this.buttonBackupEnd.Text = "Ende";
            this.buttonBackupEnd.Click += new EventHandler(this.buttonBackupEnd_Click);
            this.buttonRestore.Location = new Point(0xc0, 0x10);
            this.buttonRestore.Name = "buttonRestore";
            this.buttonRestore.Size = new Size(0x80, 0x18);
            this.buttonRestore.TabIndex = 2;
            this.buttonRestore.Text = "Datensicherung einlesen";
            this.buttonRestore.Click += new EventHandler(this.buttonRestore_Click);
            this.buttonBackup.Location = new Point(8, 0x10);
            this.buttonBackup.Name = "buttonBackup";
            this.buttonBackup.Size = new Size(0x80, 0x18);
            this.buttonBackup.TabIndex = 1;
            this.buttonBackup.Text = "Datensicherung erstellen";
            this.buttonBackup.Click += new EventHandler(this.buttonBackup_Click);
            this.tabExport.Controls.Add(this.buttonExportEnd);
            this.tabExport.Controls.Add(this.buttonExport);
            this.tabExport.Controls.Add(this.panelControl1);
            this.tabExport.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tabExport.Location = new Point(4, 0x16);
            this.tabExport.Name = "tabExport";
            this.tabExport.Size = new Size(0x148, 0xa3);
            this.tabExport.TabIndex = 0;
            this.tabExport.Text = "     Export     ";
            this.tabExport.UseVisualStyleBackColor = true;
            this.buttonExportEnd.Location = new Point(0xc0, 0x80);
            this.buttonExportEnd.Name = "buttonExportEnd";
            this.buttonExportEnd.Size = new Size(0x80, 0x18);
            this.buttonExportEnd.TabIndex = 4;
            this.buttonExportEnd.Text = "Ende";
            this.buttonExportEnd.Click += new EventHandler(this.buttonExportEnd_Click);
            this.buttonExport.Location = new Point(8, 0x80);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new Size(0x80, 0x18);
            this.buttonExport.TabIndex = 3;
            this.buttonExport.Text = "Exportieren";
            this.buttonExport.Click += new EventHandler(this.buttonExport_Click);
            this.panelControl1.Controls.Add(this.labelMessage);
            this.panelControl1.Controls.Add(this.label2);
            this.panelControl1.Controls.Add(this.label1);
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x148, 0xa3);
            this.panelControl1.TabIndex = 6;
            this.labelMessage.BackColor = Color.Transparent;
            this.labelMessage.ForeColor = Color.Red;
            this.labelMessage.Location = new Point(8, 0x68);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(0x138, 0x10);
            this.labelMessage.TabIndex = 8;
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(8, 0x38);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x138, 40);
            this.label2.TabIndex = 7;
            this.label2.Text = "Damit erzeugen Sie eine Kopie der Datei \"bücherei.mdb\", die Sie auf einem anderen Rechner wieder importieren können.";
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x138, 40);
            this.label1.TabIndex = 6;
            this.label1.Text = "Wenn Sie die Daten aus dem Programm auf einem anderen Rechner weiterverarbeiten möchten, klicken Sie auf den Button \"Exportieren\".";
            this.tabImport.Controls.Add(this.buttonEnd);
            this.tabImport.Controls.Add(this.buttonImport);
            this.tabImport.Controls.Add(this.panelControl2);
            this.tabImport.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tabImport.Location = new Point(4, 0x16);
            this.tabImport.Name = "tabImport";
            this.tabImport.Size = new Size(0x148, 0xa3);
            this.tabImport.TabIndex = 1;
            this.tabImport.Text = "     Import     ";
            this.tabImport.UseVisualStyleBackColor = true;
            this.buttonEnd.Location = new Point(0xc0, 0x80);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new Size(0x80, 0x18);
            this.buttonEnd.TabIndex = 1;
            this.buttonEnd.Text = "Ende";
            this.buttonEnd.Click += new EventHandler(this.buttonEnd_Click);
            this.buttonImport.Location = new Point(8, 0x80);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new Size(0x80, 0x18);
            this.buttonImport.TabIndex = 0;
            this.buttonImport.Text = "Importieren";
            this.buttonImport.Click += new EventHandler(this.buttonImport_Click);
            this.panelControl2.Controls.Add(this.labelMessage2);
            this.panelControl2.Controls.Add(this.label3);
            this.panelControl2.Dock = DockStyle.Fill;
            this.panelControl2.Location = new Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new Size(0x148, 0xa3);
            this.panelControl2.TabIndex = 4;
            this.labelMessage2.BackColor = Color.Transparent;
            this.labelMessage2.ForeColor = Color.Red;
            this.labelMessage2.Location = new Point(8, 0x68);
            this.labelMessage2.Name = "labelMessage2";
            this.labelMessage2.Size = new Size(0x138, 0x10);
            this.labelMessage2.TabIndex = 5;
            this.label3.BackColor = Color.Transparent;
            this.label3.Location = new Point(8, 8);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x138, 40);
            this.label3.TabIndex = 4;
            this.label3.Text = "Klicken Sie auf den Button \"Importieren\", um die Datei \"bücherei.mdb\" zu importieren.";
            this.folderBrowserDialog.Description = "Verzeichnis auswählen";
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(0x150, 0xbd);
            base.Controls.Add(this.tabControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormSaveMdb";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei";
            base.Load += new EventHandler(this.FormSaveMdb_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabBackup.ResumeLayout(false);
            this.tabExport.ResumeLayout(false);
            this.panelControl1.EndInit();
            this.panelControl1.ResumeLayout(false);
            this.tabImport.ResumeLayout(false);
            this.panelControl2.EndInit();
            this.panelControl2.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        private void buttonEnd_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void buttonExportEnd_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            // Cancelling the folder dialog leaves everything unchanged, including the status
            // label.
            if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // Stays true when no bücherei.mdb exists yet, so a fresh folder is written without
                // asking.
                bool flag = true;
                if (File.Exists(Path.Combine(this.folderBrowserDialog.SelectedPath, "bücherei.mdb")))
                {
                    flag = MessageBox.Show("Soll die vorhandene Datei überschrieben werden?", "CALBELIX-Bücherei", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                }
                if (flag)
                {
                    this.core.Backup(BackupType.Write, this.folderBrowserDialog.SelectedPath);
                }
                // Declining the overwrite clears the status text instead of reporting success.
                this.labelMessage.Text = flag ? "Die Datenbank wurde exportiert." : "";
            }
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // Only the existence of a file named by core.Database is tested here; if it is
                // missing, the user is told and nothing is imported.
                if (File.Exists(Path.Combine(this.folderBrowserDialog.SelectedPath, this.core.Database)))
                {
                    FormMain.ImportDatabase(this.core, Path.Combine(this.folderBrowserDialog.SelectedPath, "bücherei.mdb"));
                    // Setting the source to null first forces the grid to rebind even if
                    // core.Books is the same object as before.
                    this.gridControl.DataSource = null;
                    this.gridControl.DataSource = this.core.Books;
                    this.core.UpdateItems(this.comboClass, false);
                    this.labelMessage2.Text = "Die Datenbank wurde importiert.";
                }
                else
                {
                    this.core.Info("In diesem Verzeichnis konnte die Büchereidatenbank nicht gefunden werden. Bitte wählen Sie ein anderes Verzeichnis aus.");
                }
            }
        }

        /// <summary>
        /// Clears both status labels so a result from one tab is not shown after switching to
        /// another.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.labelMessage.Text = "";
            this.labelMessage2.Text = "";
        }

        public void ShowDialog(GridControl gridControl)
        {
            this.gridControl = gridControl;
            base.ShowDialog();
        }

        private void FormSaveMdb_Load(object sender, EventArgs e)
        {
        }

        private void buttonBackupEnd_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void buttonBackup_Click(object sender, EventArgs e)
        {
            // CreateSubKey opens the key or creates it if it is missing, so key is normally
            // non-null; the stored database folder is read from the Datenbankpfad value.
            Microsoft.Win32.RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\");
            string fileName = "";
            string databaseDir = "";
            if (key != null)
            {
                fileName = (string) key.GetValue("Datenbankpfad");
                key.Close();
                // A missing value leaves fileName null, so the copy below is skipped without any
                // message.
                if (fileName != null)
                {
                    fileName = Path.Combine(fileName, this.core.databaseName);
                }
            }
            if ((fileName != null) && (fileName.Length > 0))
            {
                databaseDir = Path.Combine(this.core.AppPath, @"Datensicherung\bücherei.mdb");
                // CreateDirectory does nothing if the folder already exists, so repeated backups
                // reuse it.
                Directory.CreateDirectory(Path.Combine(this.core.AppPath, "Datensicherung"));
                // The third argument makes the copy overwrite the previous backup, so only the
                // latest one is kept.
                File.Copy(fileName, databaseDir, true);
                MessageBox.Show("Die Datensicherung wurde erstellt.", "CALBELIX-Bücherei", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void buttonRestore_Click(object sender, EventArgs e)
        {
            string path = Path.Combine(this.core.AppPath, @"Datensicherung\bücherei.mdb");
            if (File.Exists(path))
            {
                this.label4.Visible = true;
                // Refresh repaints the wait label at once, because the import that follows blocks
                // the UI thread before the next normal paint.
                this.label4.Refresh();
                FormMain.ImportDatabase(this.core, path);
                this.gridControl.DataSource = null;
                this.gridControl.DataSource = this.core.Books;
                this.core.UpdateItems(this.comboClass, false);
                this.label4.Visible = false;
                MessageBox.Show("Die Datensicherung wurde eingelesen.", "CALBELIX-Bücherei", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                this.core.Info("Es ist keine Datensicherung vorhanden.");
            }
        }
    }
}
