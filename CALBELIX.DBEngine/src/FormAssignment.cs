using System;
using System.Windows.Forms;

namespace CALBELIX.DBEngine
{
	/// <summary>
	/// Dialog zum Speichern einer Zuordnung des Import-Assistenten
	/// </summary>
	public class FormAssignment : Form
	{
		#region Fields

		/// <summary>
		/// Verzeichnis mit den gespeicherten Zuordnungen
		/// </summary>
		private string assignmentPath = "";

		/// <summary>
		/// Die zu speichernden Zuordnungen
		/// </summary>
		private DBAssignmentTable assignments;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox editName;
		private DevExpress.XtraEditors.SimpleButton buttonSave;
		private DevExpress.XtraEditors.SimpleButton buttonCancel;
		#endregion

		private System.ComponentModel.IContainer components = null;

		#region Constructor

		/// <summary>
		/// Standard-Konstruktor
		/// </summary>
		public FormAssignment()
		{
			InitializeComponent();
		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.editName = new System.Windows.Forms.TextBox();
			this.buttonSave = new DevExpress.XtraEditors.SimpleButton();
			this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(8, 8);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(272, 16);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Name der Zuordnung";
			// 
			// editName
			// 
			this.editName.Location = new System.Drawing.Point(8, 24);
			this.editName.Name = "editName";
			this.editName.Size = new System.Drawing.Size(272, 21);
			this.editName.TabIndex = 1;
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(32, 56);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(120, 24);
			this.buttonSave.TabIndex = 2;
			this.buttonSave.Text = "Speichern";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(160, 56);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(120, 24);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Abbrechen";
			// 
			// FormAssignment
			// 
			this.AcceptButton = this.buttonSave;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(290, 88);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.editName);
			this.Controls.Add(this.labelName);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAssignment";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Zuordnung speichern";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Zuordnung unter dem eingegebenen Namen speichern, je Zeile "Quellfeld -> Zielfeld"
		/// </summary>
		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			// Trimmed first, so a name of only blanks counts as empty; it is refused and the
			// dialog stays open.
			string name = editName.Text.Trim();
			if(name.Length == 0)
			{
				MessageBox.Show("Bitte geben Sie einen Namen für die Zuordnung ein.", "Import-Assistent", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// The file is named after the entered name plus ".af" and an existing one is
			// overwritten without asking; each assignment is written as one line via its ToString.
			using(System.IO.StreamWriter writer = new System.IO.StreamWriter(System.IO.Path.Combine(assignmentPath, name + ".af")))
			{
				for(int i=0; i<assignments.Count; i++)
					writer.WriteLine(assignments[i].ToString());
			}
			// OK tells the caller that a file was written; the cancel button gives
			// DialogResult.Cancel through CancelButton.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		#endregion

		/// <summary>
		/// Zeigt den Dialog für die Zuordnungen an
		/// </summary>
		/// <param name="assignmentPath">Verzeichnis der gespeicherten Zuordnungen</param>
		public void ShowDialog(string assignmentPath, DBAssignmentTable assignments)
		{
			// Save reads both fields, so they are set before the dialog runs modally; opened
			// through the inherited ShowDialog(), assignments stays null.
			this.assignmentPath = assignmentPath;
			this.assignments = assignments;
			this.ShowDialog();
		}
	}
}
