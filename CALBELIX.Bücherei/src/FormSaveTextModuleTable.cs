/*
 * Lets the user pick one of four table formats and a target file for a grid view, keeps the path's
 * extension, the format combo and the save dialog's filter in step, and passes the view, path and
 * format number to core.SaveTable. Only ShowDialog(name, gridView) sets the view and the default
 * path, so it is the overload to call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;

using CALBELIX.Bücherei.Engine;

namespace CALBELIX.Bücherei
{
    /// <summary>
    /// Speichert eine Tabelle in eine Datei: HTML, XML, Excel oder Text (Core.SaveTable).
    /// </summary>
    public class FormSaveTextModuleTable : Form
    {
        // Extensions in the order of Core.SaveTable's format numbers.
        private static readonly string[] extensions = new string[] { ".html", ".xml", ".xls", ".txt" };

        /// <summary>
        /// The extensions array follows the same order as comboFormat's items and saveFileDialog's
        /// filters, so combo index i is format number i and filter index i + 1.
        /// </summary>
        private Container components = null;
        private Core core;
        private GridView view;
        private LabelControl labelControl1;
        private ComboBoxEdit comboFormat;
        private LabelControl labelControl2;
        private TextEdit textFile;
        private SimpleButton buttonBrowse;
        private SimpleButton buttonSave;
        private SimpleButton buttonCancel;
        private SaveFileDialog saveFileDialog;

        public FormSaveTextModuleTable(Core core)
        {
            InitializeComponent();

            this.core = core;
        }

        /// <summary>
        /// Zeigt den Dialog für die Tabelle mit dem Namen name
        /// </summary>
        public DialogResult ShowDialog(string name, GridView gridView)
        {
            this.view = gridView;
            this.Text = String.Format("teacher's little helper - Bücherei [Tabelle \"{0}\" speichern]", name);

            // The format is reset before the path is set, so the default path and its .html
            // extension win over whatever the change handler writes, e.g. name Bücher gives
            // Bücher.html in the user's Personal folder.
            this.comboFormat.SelectedIndex = 0;
            this.textFile.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name + extensions[0]);

            return this.ShowDialog();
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
            this.labelControl1 = new LabelControl();
            this.comboFormat = new ComboBoxEdit();
            this.labelControl2 = new LabelControl();
            this.textFile = new TextEdit();
            this.buttonBrowse = new SimpleButton();
            this.buttonSave = new SimpleButton();
            this.buttonCancel = new SimpleButton();
            this.saveFileDialog = new SaveFileDialog();
            ((ISupportInitialize)(this.comboFormat.Properties)).BeginInit();
            ((ISupportInitialize)(this.textFile.Properties)).BeginInit();
            this.SuspendLayout();
            this.labelControl1.Location = new Point(12, 17);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(60, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Format:";
            this.comboFormat.Location = new Point(80, 14);
            this.comboFormat.Name = "comboFormat";
            this.comboFormat.Properties.Items.AddRange(new object[] {
            "HTML-Datei (*.html)",
            "XML-Datei (*.xml)",
            "Excel-Datei (*.xls)",
            "Textdatei (*.txt)"});
            this.comboFormat.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboFormat.Size = new Size(200, 20);
            this.comboFormat.TabIndex = 1;
            this.comboFormat.SelectedIndexChanged += new EventHandler(this.comboFormat_SelectedIndexChanged);
            this.labelControl2.Location = new Point(12, 47);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new Size(60, 14);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "Datei:";
            this.textFile.Location = new Point(80, 44);
            this.textFile.Name = "textFile";
            this.textFile.Size = new Size(330, 20);
            this.textFile.TabIndex = 3;
            this.buttonBrowse.Location = new Point(414, 43);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new Size(26, 22);
            this.buttonBrowse.TabIndex = 4;
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
            this.buttonSave.Location = new Point(214, 84);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(110, 24);
            this.buttonSave.TabIndex = 5;
            this.buttonSave.Text = "Speichern";
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(330, 84);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(110, 24);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Abbrechen";
            this.saveFileDialog.Filter = "HTML-Datei (*.html)|*.html|XML-Datei (*.xml)|*.xml|Excel-Datei (*.xls)|*.xls|Textdatei (*.txt)|*.txt";
            this.saveFileDialog.Title = "Tabelle speichern";
            this.AcceptButton = this.buttonSave;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(452, 120);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.comboFormat);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.textFile);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSaveTextModuleTable";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "teacher's little helper - Bücherei [Tabelle speichern]";
            ((ISupportInitialize)(this.comboFormat.Properties)).EndInit();
            ((ISupportInitialize)(this.textFile.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Dateiendung an das gewählte Format anpassen
        /// </summary>
        private void comboFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty path is left empty rather than given a bare extension; otherwise
            // Path.ChangeExtension swaps the extension, e.g. Bücher.html becomes Bücher.xml when
            // XML is chosen.
            if (this.comboFormat.SelectedIndex >= 0 && this.textFile.Text.Length > 0)
            {
                this.textFile.Text = Path.ChangeExtension(this.textFile.Text, extensions[this.comboFormat.SelectedIndex]);
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            this.saveFileDialog.FilterIndex = this.comboFormat.SelectedIndex + 1;
            // Only the file name part is passed to the dialog; the folder in the text box is not.
            this.saveFileDialog.FileName = Path.GetFileName(this.textFile.Text);

            if (this.saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.textFile.Text = this.saveFileDialog.FileName;
                // When the chosen filter differs from the current format, this fires
                // comboFormat_SelectedIndexChanged, which forces the new path's extension to that
                // filter's.
                this.comboFormat.SelectedIndex = this.saveFileDialog.FilterIndex - 1;
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            string path = this.textFile.Text.Trim();

            if (path.Length == 0)
            {
                this.core.Info("Bitte geben Sie einen Dateinamen ein.");
                return;
            }

            // Answering No keeps the dialog open with the path unchanged.
            if (File.Exists(path) && MessageBox.Show(
                String.Format("Die Datei '{0}' ist bereits vorhanden.\n\nMöchten Sie sie ersetzen?", path),
                "teacher's little helper - Bücherei",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // SaveTable tells the user itself when the file could not be written.
            if (this.core.SaveTable(this.view, path, this.comboFormat.SelectedIndex))
            {
                this.core.Info(String.Format("Die Tabelle wurde in der Datei '{0}' gespeichert.", path));
                // The dialog closes with OK only after a successful save; on failure it stays open
                // for another path or format.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
