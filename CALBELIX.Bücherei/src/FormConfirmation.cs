/*
 * Builds a fixed-size modal dialog that asks the user to confirm an action. The caption is the
 * program name followed by the given title. The label shows the given text and then a question
 * asking whether to continue. The confirm button carries DialogResult.OK and is the AcceptButton,
 * so Enter confirms. The cancel button carries DialogResult.Cancel and is the CancelButton, so
 * Escape cancels. Neither button needs a click handler.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;

    /// <summary>
    /// Asks the user to confirm an action. ShowDialog returns DialogResult.OK only when the
    /// confirm button was pressed.
    /// </summary>
    public class FormConfirmation : Form
    {
        private SimpleButton buttonConfirm;
        private SimpleButton buttonCancel;
        private Label labelText;
        private PanelControl panelControl1;
        private Container components;

        public FormConfirmation(string title, string text)
        {
            this.InitializeComponent();
            this.Text = "CALBELIX-Bücherei - " + title;
            // Two line breaks leave an empty line between the caller's text and the fixed
            // question.
            this.labelText.Text = text + Environment.NewLine + Environment.NewLine + "Möchten Sie fortfahren?";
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
            this.buttonConfirm = new SimpleButton();
            this.buttonCancel = new SimpleButton();
            this.labelText = new Label();
            this.panelControl1 = new PanelControl();
            this.panelControl1.BeginInit();
            base.SuspendLayout();
            this.labelText.BackColor = Color.Transparent;
            this.labelText.Location = new Point(8, 8);
            this.labelText.Name = "labelText";
            this.labelText.Size = new Size(0x120, 0x48);
            this.labelText.TabIndex = 0;
            this.buttonConfirm.DialogResult = DialogResult.OK;
            this.buttonConfirm.Location = new Point(8, 0x58);
            this.buttonConfirm.Name = "buttonConfirm";
            this.buttonConfirm.Size = new Size(0x80, 0x18);
            this.buttonConfirm.TabIndex = 1;
            this.buttonConfirm.Text = "Bestätigen";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(160, 0x58);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(0x80, 0x18);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Abbrechen";
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x128, 0x7a);
            this.panelControl1.TabIndex = 3;
            base.AcceptButton = this.buttonConfirm;
            base.CancelButton = this.buttonCancel;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(0x128, 0x7a);
            base.Controls.Add(this.labelText);
            base.Controls.Add(this.buttonConfirm);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormConfirmation";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.panelControl1.EndInit();
            base.ResumeLayout(false);
        }
    }
}
