/*
 * Shows an about box with the program name, the product version and the registration state. The
 * version is read from the file version info of the running assembly. A registered copy shows the
 * school from core.School and a full-version note. An unregistered copy shows a demo note limiting
 * each loan to two books and two packets. All text is set in the constructor, and the end button
 * returns DialogResult.OK and is the AcceptButton.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// About the program: name, version, the school it is registered for, or that it runs as
    /// the demo version.
    /// </summary>
    public class FormInfo : Form
    {
        private SimpleButton buttonEnd;
        private Label labelTitle;
        private Label labelVersion;
        private Label labelSchool;
        private Label labelState;
        private PanelControl panelControl1;
        private Container components;

        public FormInfo(Core core)
        {
            this.InitializeComponent();
            // ProductVersion is read from the file that holds the executing assembly, so it shows
            // that file's version resource.
            FileVersionInfo fileVersions = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            this.labelVersion.Text = "Version " + fileVersions.ProductVersion;
            if (core.Registred)
            {
                this.labelSchool.Text = "Registriert für: " + core.School;
                this.labelState.Text = "Vollversion";
            }
            else
            {
                this.labelSchool.Text = "Nicht registriert";
                this.labelState.Text = "Demoversion: höchstens zwei Bücher und zwei Pakete je Ausleihe.";
            }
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
            this.buttonEnd = new SimpleButton();
            this.labelTitle = new Label();
            this.labelVersion = new Label();
            this.labelSchool = new Label();
            this.labelState = new Label();
            this.panelControl1 = new PanelControl();
            this.panelControl1.BeginInit();
            base.SuspendLayout();
            this.labelTitle.BackColor = Color.Transparent;
            this.labelTitle.Font = new Font("Tahoma", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.labelTitle.Location = new Point(8, 8);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(0x120, 0x18);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "CALBELIX-Bücherei";
            this.labelVersion.BackColor = Color.Transparent;
            this.labelVersion.Location = new Point(8, 0x28);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(0x120, 0x10);
            this.labelVersion.TabIndex = 1;
            this.labelSchool.BackColor = Color.Transparent;
            this.labelSchool.Location = new Point(8, 0x40);
            this.labelSchool.Name = "labelSchool";
            this.labelSchool.Size = new Size(0x120, 0x10);
            this.labelSchool.TabIndex = 2;
            this.labelState.BackColor = Color.Transparent;
            this.labelState.Location = new Point(8, 0x58);
            this.labelState.Name = "labelState";
            this.labelState.Size = new Size(0x120, 0x20);
            this.labelState.TabIndex = 3;
            this.buttonEnd.DialogResult = DialogResult.OK;
            this.buttonEnd.Location = new Point(160, 0x80);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new Size(0x80, 0x18);
            this.buttonEnd.TabIndex = 4;
            this.buttonEnd.Text = "Ende";
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x128, 0xa0);
            this.panelControl1.TabIndex = 5;
            base.AcceptButton = this.buttonEnd;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(0x128, 0xa0);
            base.Controls.Add(this.labelTitle);
            base.Controls.Add(this.labelVersion);
            base.Controls.Add(this.labelSchool);
            base.Controls.Add(this.labelState);
            base.Controls.Add(this.buttonEnd);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormInfo";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei - Info";
            this.panelControl1.EndInit();
            base.ResumeLayout(false);
        }
    }
}
