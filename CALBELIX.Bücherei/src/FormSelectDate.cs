/*
 * Small dialog that lets the user change the core's print date; every change is written straight
 * to core.PrintDate, and there is no separate confirm step.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using CALBELIX.Bücherei.Engine;

    public class FormSelectDate : Form
    {
        private SimpleButton buttonEnd;
        private Label label1;
        private Container components;
        private DateEdit dateEdit;
        private Core core;
        private Form form;
        private PanelControl panelControl1;
        /// <summary>
        /// False while the constructor loads the current print date into the editor, so that change
        /// is not written back to the core.
        /// </summary>
        private bool initialized;

        public FormSelectDate(Core core)
        {
            this.InitializeComponent();
            this.core = core;
            this.dateEdit.DateTime = core.PrintDate;
            this.initialized = true;
        }

        public void ShowDialog(Form form)
        {
            this.form = form;
            base.ShowDialog();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CALBELIX.Bücherei.FormSelectDate));
            this.buttonEnd = new SimpleButton();
            this.label1 = new Label();
            this.dateEdit = new DateEdit();
            this.panelControl1 = new PanelControl();
            this.dateEdit.Properties.VistaTimeProperties.BeginInit();
            this.dateEdit.Properties.BeginInit();
            this.panelControl1.BeginInit();
            base.SuspendLayout();
            this.buttonEnd.Location = new Point(160, 0x70);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new Size(0x80, 0x18);
            this.buttonEnd.TabIndex = 1;
            this.buttonEnd.Text = "Ende";
            this.buttonEnd.Click += new EventHandler(this.buttonEnd_Click);
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x120, 0x38);
            this.label1.TabIndex = 3;
            this.label1.Text = "Wählen Sie hier das Druckdatum für sämtliche Formulare aus. Dieses Datum wird nach Programmneustart automatisch wieder auf das aktuelle Datum gesetzt.";
            this.dateEdit.EditValue = new DateTime(0x7d4, 7, 0x1c, 0, 0, 0, 0);
            this.dateEdit.Location = new Point(8, 0x48);
            this.dateEdit.Name = "dateEdit";
            this.dateEdit.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.dateEdit.Properties.VistaTimeProperties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            this.dateEdit.Size = new Size(0x70, 20);
            this.dateEdit.TabIndex = 4;
            this.dateEdit.EditValueChanged += new EventHandler(this.dateEdit_EditValueChanged);
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x128, 0x8e);
            this.panelControl1.TabIndex = 5;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(0x128, 0x8e);
            base.Controls.Add(this.dateEdit);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.buttonEnd);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormSelectDate";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei - Druckdatum auswählen";
            this.dateEdit.Properties.VistaTimeProperties.EndInit();
            this.dateEdit.Properties.EndInit();
            this.panelControl1.EndInit();
            base.ResumeLayout(false);
        }

        private void buttonEnd_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void dateEdit_EditValueChanged(object sender, EventArgs e)
        {
            // The guard blocks the EditValueChanged events raised during InitializeComponent and
            // by the constructor's own DateTime assignment.
            if (this.initialized)
            {
                this.core.PrintDate = this.dateEdit.DateTime;
            }
        }
    }
}
