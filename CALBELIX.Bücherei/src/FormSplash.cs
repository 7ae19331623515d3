/*
 * Shows a modal registration dialog with the stored school, number and code already in its three
 * text fields. When demo is set, it replaces the hint text and the caption of the closing button
 * with the demo notice. The Registrieren button trims the three entries, writes them to the
 * configuration under configuration\calbelix and ends the dialog with OK. The other button closes
 * without writing anything. Only the four-argument ShowDialog fills the fields; the inherited
 * overload shows the dialog with empty fields and the designer texts.
 */
namespace CALBELIX.Bücherei {
    using System;
    using System.Windows.Forms;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// Registrierungsdialog, den Main öffnet, wenn die Lizenzprüfung die gespeicherten Daten
    /// ablehnt. Die eingegebenen Daten werden in den Einstellungen (Schule, Nummer, Code)
    /// gespeichert; Main prüft sie danach erneut. Wer den Dialog schließt, arbeitet mit der
    /// Demoversion weiter.
    /// </summary>
    public class FormSplash : Form {
        private Label labelInfo;
        private Label label1;
        private Label label2;
        private Label label3;
        private DevExpress.XtraEditors.TextEdit textSchool;
        private DevExpress.XtraEditors.TextEdit textNumber;
        private DevExpress.XtraEditors.TextEdit textCode;
        private DevExpress.XtraEditors.SimpleButton buttonSave;
        private DevExpress.XtraEditors.SimpleButton buttonEnd;
        private System.ComponentModel.Container components = null;

        public FormSplash() {
            InitializeComponent();
        }

        /// <summary>
        /// Zeigt die gespeicherten Registrierungsdaten. demo: die Lizenzprüfung hat abgelehnt,
        /// ohne Registrierung geht es als Demoversion weiter.
        /// </summary>
        public DialogResult ShowDialog(string school, string number, string code, bool demo) {
            this.textSchool.Text = school;
            this.textNumber.Text = number;
            this.textCode.Text = code;

            // Without demo, the designer texts stay: the shorter hint and the caption Schließen.
            if (demo) {
                this.labelInfo.Text = "Dieses Programm ist nicht registriert. Geben Sie den Namen der Schule, die Kundennummer und den Freischaltcode ein, die Sie mit Ihrer Lizenz erhalten haben.\n\nOhne Registrierung läuft das Programm als Demoversion.";
                this.buttonEnd.Text = "Demoversion";
            }

            // The inherited parameterless ShowDialog runs the modal loop. The result is OK only
            // when buttonSave_Click has set it.
            return base.ShowDialog();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSplash));
            this.labelInfo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textSchool = new DevExpress.XtraEditors.TextEdit();
            this.textNumber = new DevExpress.XtraEditors.TextEdit();
            this.textCode = new DevExpress.XtraEditors.TextEdit();
            this.buttonSave = new DevExpress.XtraEditors.SimpleButton();
            this.buttonEnd = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.textSchool.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textCode.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(8, 8);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(360, 72);
            this.labelInfo.TabIndex = 0;
            this.labelInfo.Text = "Geben Sie den Namen der Schule, die Kundennummer und den Freischaltcode ein, die Sie mit Ihrer Lizenz erhalten haben.";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 91);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Schule:";
            // 
            // textSchool
            // 
            this.textSchool.Location = new System.Drawing.Point(96, 88);
            this.textSchool.Name = "textSchool";
            this.textSchool.Size = new System.Drawing.Size(272, 20);
            this.textSchool.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 119);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 16);
            this.label2.TabIndex = 3;
            this.label2.Text = "Nummer:";
            // 
            // textNumber
            // 
            this.textNumber.Location = new System.Drawing.Point(96, 116);
            this.textNumber.Name = "textNumber";
            this.textNumber.Size = new System.Drawing.Size(272, 20);
            this.textNumber.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 147);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "Code:";
            // 
            // textCode
            // 
            this.textCode.Location = new System.Drawing.Point(96, 144);
            this.textCode.Name = "textCode";
            this.textCode.Size = new System.Drawing.Size(272, 20);
            this.textCode.TabIndex = 6;
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(96, 180);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(128, 24);
            this.buttonSave.TabIndex = 7;
            this.buttonSave.Text = "Registrieren";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonEnd
            // 
            this.buttonEnd.Location = new System.Drawing.Point(240, 180);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new System.Drawing.Size(128, 24);
            this.buttonEnd.TabIndex = 8;
            this.buttonEnd.Text = "Schließen";
            this.buttonEnd.Click += new System.EventHandler(this.buttonEnd_Click);
            // 
            // FormSplash
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(376, 214);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textSchool);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textNumber);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textCode);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonEnd);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSplash";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei - Registrierung";
            ((System.ComponentModel.ISupportInitialize)(this.textSchool.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textCode.Properties)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private void buttonSave_Click(object sender, EventArgs e) {
            // Each entry is trimmed before it is written, so spaces around a pasted code are not
            // stored.
            Configuration.Instance.Write(@"configuration\calbelix\Schule", this.textSchool.Text.Trim());
            Configuration.Instance.Write(@"configuration\calbelix\Nummer", this.textNumber.Text.Trim());
            Configuration.Instance.Write(@"configuration\calbelix\Code", this.textCode.Text.Trim());
            // Setting OK before Close is what tells saving apart from closing. Without it the
            // caller would see Cancel, as it does for buttonEnd.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonEnd_Click(object sender, EventArgs e) {
            // Nothing is written and DialogResult stays unset, so the modal dialog closes with
            // Cancel.
            this.Close();
        }
    }
}
