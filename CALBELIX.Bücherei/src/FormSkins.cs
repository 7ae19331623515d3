/*
 * Lists Kein plus every skin name known to the DevExpress SkinManager beside the table scheme
 * names from core.Appearances, and preselects the names stored under the registry values Skin and
 * Scheme. On confirmation both selections are copied into SkinName and SchemeName and the chosen
 * skin is applied through the form's DefaultLookAndFeel; on Abbrechen both properties stay null.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.LookAndFeel;
    using DevExpress.Skins;
    using DevExpress.XtraEditors;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// Chooses the skin of the program and the colour scheme of its tables from the schemes of the
    /// shipped scheme file. "Übernehmen" sets the skin and returns DialogResult.OK; the caller
    /// applies the scheme and stores both.
    /// </summary>
    public class FormSkins : Form
    {
        private Label labelSkins;
        private Label labelSchemes;
        private ListBoxControl listSkins;
        private ListBoxControl listSchemes;
        private SimpleButton buttonOK;
        private SimpleButton buttonCancel;
        private PanelControl panelControl1;
        private DefaultLookAndFeel defaultLookAndFeel;
        private IContainer components;
        private Core core;
        /// <summary>
        /// Both stay null unless buttonOK_Click gets past its check, so they are meaningful only
        /// after DialogResult.OK.
        /// </summary>
        private string skinName;
        private string schemeName;

        public FormSkins(Core core)
        {
            this.InitializeComponent();
            this.core = core;

            // "Kein" is the plain Windows look, as FormMain_Load reads it.
            this.listSkins.Items.Add("Kein");
            foreach (string name in SkinManager.Default.SkinNames)
            {
                this.listSkins.Items.Add(name);
            }
            this.listSchemes.Items.AddRange(core.Appearances.FormatNames);
            this.SelectName(this.listSkins, core.GetRegistryValue("Skin"));
            this.SelectName(this.listSchemes, core.GetRegistryValue("Scheme"));
        }

        public string SkinName
        {
            get
            {
                return this.skinName;
            }
        }

        public string SchemeName
        {
            get
            {
                return this.schemeName;
            }
        }

        /// <summary>
        /// Selects the stored name, or the first entry when none is stored or it is not listed.
        /// </summary>
        private void SelectName(ListBoxControl list, string name)
        {
            // A null name or one not in the list falls back to index 0; an empty list stays at -1,
            // which buttonOK_Click then rejects.
            int index = name != null ? list.Items.IndexOf(name) : -1;
            if (index < 0 && list.Items.Count > 0)
            {
                index = 0;
            }
            list.SelectedIndex = index;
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
            this.components = new Container();
            this.labelSkins = new Label();
            this.labelSchemes = new Label();
            this.listSkins = new ListBoxControl();
            this.listSchemes = new ListBoxControl();
            this.buttonOK = new SimpleButton();
            this.buttonCancel = new SimpleButton();
            this.panelControl1 = new PanelControl();
            this.defaultLookAndFeel = new DefaultLookAndFeel(this.components);
            this.listSkins.BeginInit();
            this.listSchemes.BeginInit();
            this.panelControl1.BeginInit();
            base.SuspendLayout();
            this.labelSkins.BackColor = Color.Transparent;
            this.labelSkins.Location = new Point(8, 8);
            this.labelSkins.Name = "labelSkins";
            this.labelSkins.Size = new Size(180, 16);
            this.labelSkins.TabIndex = 0;
            this.labelSkins.Text = "Oberfläche:";
            this.listSkins.Location = new Point(8, 28);
            this.listSkins.Name = "listSkins";
            this.listSkins.Size = new Size(180, 200);
            this.listSkins.TabIndex = 1;
            this.labelSchemes.BackColor = Color.Transparent;
            this.labelSchemes.Location = new Point(200, 8);
            this.labelSchemes.Name = "labelSchemes";
            this.labelSchemes.Size = new Size(180, 16);
            this.labelSchemes.TabIndex = 2;
            this.labelSchemes.Text = "Farbschema der Tabellen:";
            this.listSchemes.Location = new Point(200, 28);
            this.listSchemes.Name = "listSchemes";
            this.listSchemes.Size = new Size(180, 200);
            this.listSchemes.TabIndex = 3;
            this.buttonOK.Location = new Point(124, 240);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(124, 24);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "Übernehmen";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(256, 240);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(124, 24);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Abbrechen";
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(388, 272);
            this.panelControl1.TabIndex = 6;
            base.AcceptButton = this.buttonOK;
            base.CancelButton = this.buttonCancel;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(388, 272);
            base.Controls.Add(this.labelSkins);
            base.Controls.Add(this.listSkins);
            base.Controls.Add(this.labelSchemes);
            base.Controls.Add(this.listSchemes);
            base.Controls.Add(this.buttonOK);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormSkins";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei - Aussehen";
            this.listSkins.EndInit();
            this.listSchemes.EndInit();
            this.panelControl1.EndInit();
            base.ResumeLayout(false);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Catches empty lists, where SelectName leaves the index at -1 and SelectedItem would
            // be null.
            if (this.listSkins.SelectedIndex < 0 || this.listSchemes.SelectedIndex < 0)
            {
                this.core.Info("Bitte wählen Sie eine Oberfläche und ein Farbschema aus.");
                return;
            }
            this.skinName = this.listSkins.SelectedItem.ToString();
            this.schemeName = this.listSchemes.SelectedItem.ToString();

            // The skin is set as FormMain_Load sets it at the next start.
            if (this.skinName.Equals("Kein"))
            {
                // The look is set on the DefaultLookAndFeel component, which changes the default
                // look of the application's DevExpress controls, not only this dialog's.
                this.defaultLookAndFeel.LookAndFeel.SetWindowsXPStyle();
            }
            else
            {
                this.defaultLookAndFeel.LookAndFeel.SetSkinStyle(this.skinName);
            }
            base.DialogResult = DialogResult.OK;
            base.Close();
        }
    }
}
