/*
 * Collects the names of the packages that are currently lent and prints the receipts of the chosen
 * one. The constructor reads every loan row of core.LendStatus and keeps each distinct, non-empty
 * package name. Names equal to "Einzelbuch" in any letter case are dropped, and the rest are
 * sorted into the list. Both buttons go through Print, which checks the selection and hands the
 * package name, the bar code flag, the print mode and the window handle to
 * core.PrintPacketReceipts.
 */
namespace CALBELIX.Bücherei
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using combit.ListLabel14;
    using DevExpress.XtraEditors;
    using CALBELIX.Bücherei.Engine;

    /// <summary>
    /// Prints the receipts of one lent package through Core.PrintPacketReceipts, to the printer or
    /// as a preview. The packages are the paket names of the loans other than "Einzelbuch".
    /// </summary>
    public class FormPacket : Form
    {
        private Label label1;
        private ListBoxControl listPackets;
        private CheckEdit checkBarCode;
        private SimpleButton buttonPrint;
        private SimpleButton buttonPreview;
        private SimpleButton buttonEnd;
        private PanelControl panelControl1;
        private Container components;
        private Core core;

        /// <summary>
        /// The dialog is centred over the caller's rectangle (left, top, width, height); barCode
        /// presets the bar code choice.
        /// </summary>
        public FormPacket(Core core, int left, int top, int width, int height, bool barCode)
        {
            this.InitializeComponent();
            this.core = core;
            // StartPosition is Manual (set in InitializeComponent), so this location is kept. With
            // left 100, width 800 and a form 400 wide, x = 100 + 400 / 2 = 300. A form wider than
            // the rectangle gets a negative offset and starts left of it.
            base.Location = new Point(left + ((width - base.Width) / 2), top + ((height - base.Height) / 2));
            this.checkBarCode.Checked = barCode;

            ArrayList packets = new ArrayList();
            foreach (DataRow row in core.LendStatus.Rows)
            {
                // Reading a field of a deleted DataRow throws, so those rows are passed over.
                if (row.RowState != DataRowState.Deleted)
                {
                    string name = row["paket"].ToString();
                    // The "Einzelbuch" test ignores case, but Contains uses Equals, so names that
                    // differ only in case each get their own entry.
                    if (name.Length > 0 && string.Compare(name, "Einzelbuch", true) != 0 && !packets.Contains(name))
                    {
                        packets.Add(name);
                    }
                }
            }
            // Sorted with the default comparer before being shown.
            packets.Sort();
            this.listPackets.Items.AddRange(packets.ToArray());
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
            this.label1 = new Label();
            this.listPackets = new ListBoxControl();
            this.checkBarCode = new CheckEdit();
            this.buttonPrint = new SimpleButton();
            this.buttonPreview = new SimpleButton();
            this.buttonEnd = new SimpleButton();
            this.panelControl1 = new PanelControl();
            this.checkBarCode.Properties.BeginInit();
            this.panelControl1.BeginInit();
            base.SuspendLayout();
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x198, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Wählen Sie das Paket aus, dessen Quittungen gedruckt werden sollen:";
            this.listPackets.ItemHeight = 16;
            this.listPackets.Location = new Point(8, 0x18);
            this.listPackets.Name = "listPackets";
            this.listPackets.Size = new Size(0x198, 0x90);
            this.listPackets.TabIndex = 1;
            this.checkBarCode.Location = new Point(8, 0xb0);
            this.checkBarCode.Name = "checkBarCode";
            this.checkBarCode.Properties.Caption = "Quittungen mit Barcode";
            this.checkBarCode.Size = new Size(0x198, 0x13);
            this.checkBarCode.TabIndex = 2;
            this.buttonPrint.Location = new Point(8, 0xd0);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new Size(0x80, 0x18);
            this.buttonPrint.TabIndex = 3;
            this.buttonPrint.Text = "Drucken";
            this.buttonPrint.Click += new EventHandler(this.buttonPrint_Click);
            this.buttonPreview.Location = new Point(0x90, 0xd0);
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.Size = new Size(0x80, 0x18);
            this.buttonPreview.TabIndex = 4;
            this.buttonPreview.Text = "Vorschau";
            this.buttonPreview.Click += new EventHandler(this.buttonPreview_Click);
            this.buttonEnd.DialogResult = DialogResult.Cancel;
            this.buttonEnd.Location = new Point(0x118, 0xd0);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new Size(0x80, 0x18);
            this.buttonEnd.TabIndex = 5;
            this.buttonEnd.Text = "Ende";
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x1a0, 0xf0);
            this.panelControl1.TabIndex = 6;
            base.CancelButton = this.buttonEnd;
            base.AutoScaleBaseSize = new Size(5, 14);
            base.ClientSize = new Size(0x1a0, 0xf0);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.listPackets);
            base.Controls.Add(this.checkBarCode);
            base.Controls.Add(this.buttonPrint);
            base.Controls.Add(this.buttonPreview);
            base.Controls.Add(this.buttonEnd);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormPacket";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.Manual;
            this.Text = "CALBELIX-Bücherei - Paketquittungen";
            this.checkBarCode.Properties.EndInit();
            this.panelControl1.EndInit();
            base.ResumeLayout(false);
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            this.Print(LlPrintMode.Normal);
        }

        private void buttonPreview_Click(object sender, EventArgs e)
        {
            this.Print(LlPrintMode.Preview);
        }

        private void Print(LlPrintMode printMode)
        {
            // An empty list gets its own message before the selection test, since nothing could be
            // selected.
            if (this.listPackets.Items.Count == 0)
            {
                this.core.Info("Es sind im Moment keine Pakete ausgeliehen.");
                return;
            }
            if (this.listPackets.SelectedItem == null)
            {
                this.core.Info("Bitte wählen Sie zuerst ein Paket aus.");
                return;
            }
            // SelectedItem holds the package name string added in the constructor.
            this.core.PrintPacketReceipts(this.Handle, printMode, this.listPackets.SelectedItem.ToString(), this.checkBarCode.Checked);
        }
    }
}
