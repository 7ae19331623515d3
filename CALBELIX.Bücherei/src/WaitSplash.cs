namespace CALBELIX.Bücherei {
    /// <summary>
    /// Wartebildschirm, den Main beim Programmstart zeigt, bis das Hauptformular geladen ist.
    /// Main ruft labelWait.Update() auf, weil noch keine Nachrichtenschleife läuft.
    /// </summary>
    public class WaitSplash : System.Windows.Forms.Form {
        public System.Windows.Forms.Label labelWait;
        private System.ComponentModel.Container components = null;

        public WaitSplash() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Docked to fill, the label covers the whole borderless 360×110 form and shows the form's
        /// BackColor behind its white text.
        /// </summary>
        private void InitializeComponent() {
            this.labelWait = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelWait
            // 
            this.labelWait.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelWait.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelWait.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWait.ForeColor = System.Drawing.Color.White;
            this.labelWait.Location = new System.Drawing.Point(0, 0);
            this.labelWait.Name = "labelWait";
            this.labelWait.Size = new System.Drawing.Size(360, 110);
            this.labelWait.TabIndex = 0;
            this.labelWait.Text = "CALBELIX-Bücherei\n\nDas Programm wird gestartet, bitte warten...";
            this.labelWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // WaitSplash
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(102)))));
            this.ClientSize = new System.Drawing.Size(360, 110);
            this.ControlBox = false;
            this.Controls.Add(this.labelWait);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WaitSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CALBELIX-Bücherei";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
