/*
 * Imports rows from an Access, Excel or dBASE file into a DBTable through a modal dialog. Picking
 * a file builds a DBCore, and choosing one of its tables fills the source list with lowercased
 * column names. The user then pairs source and destination fields by hand, by name matching, or by
 * loading a saved ".af" mapping file from assignmentPath. The handlers rely on table, grid and
 * assignments, which are set by ShowDialog(table, grid). On import, each non-deleted source row
 * becomes a new row filled with defaults and mapped values; it is either merged into an existing
 * row that matches on the CheckValue fields or appended, and then table.Update is called once.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;
using System.Data;
using System.Data.OleDb;

namespace CALBELIX.DBEngine
{
	/// <summary>
	/// Importassistent für die Bücherei
	/// </summary>
	public class FormImportAssistent : Form
	{
		#region Fields

		/// <summary>
		/// DBEngine-Datenbank
		/// </summary>
		private DBCore core;

		/// <summary>
		/// Aktuelle Tabelle
		/// </summary>
		private DBTable table;

		/// <summary>
		/// Liste mit den Zuordnungen
		/// </summary>
		private DBAssignmentTable assignments;

		/// <summary>
		/// Ziel-DataGrid
		/// </summary>
		private DevExpress.XtraGrid.GridControl grid;

		/// <summary>
		/// Name der zu importierenden Tabelle
		/// </summary>
		private string tableName = "";

		/// <summary>
		/// Verzeichnis mit den gespeicherten Zuordnungen
		/// </summary>
		private string assignmentPath = System.IO.Path.GetFullPath(Application.StartupPath);
		private System.Windows.Forms.Label labelDatabase;
		private System.Windows.Forms.Label labelTable;
		private System.Windows.Forms.Label labelPreview;
		private System.Windows.Forms.Label labelSource;
		private System.Windows.Forms.Label labelDest;
		private System.Windows.Forms.Label labelAssignment;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListBox listDest;
		private System.Windows.Forms.ListBox listSource;
		private System.Windows.Forms.ListBox listAssignment;
		private DevExpress.XtraEditors.ButtonEdit editDatabase;
		private System.Windows.Forms.OpenFileDialog openDatabase;
		private DevExpress.XtraEditors.SimpleButton buttonImport;
		private DevExpress.XtraEditors.SimpleButton buttonEnd;
		private System.Windows.Forms.ComboBox comboTables;
		private System.Windows.Forms.DataGrid dataGrid;
		private DevExpress.XtraEditors.ProgressBarControl progressBar;
		private DevExpress.XtraEditors.SimpleButton buttonAutoAssign;
		private DevExpress.XtraEditors.SimpleButton buttonSaveAssignment;
		private DevExpress.XtraEditors.ComboBoxEdit comboAssignments;
		private DevExpress.Utils.ToolTipController toolTipController1;
		private System.Windows.Forms.LinkLabel linkHelp;
		private System.Windows.Forms.Panel panelInfo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		#endregion

		private System.ComponentModel.IContainer components;

		#region Constructor

		/// <summary>
		/// Standard-Konstruktor
		/// </summary>
		public FormImportAssistent(string assignmentPath)
		{
			// InitializeComponent wires every event handler. The argument then replaces the
			// startup-path default, and it is the directory searched for and written with ".af"
			// mapping files.
			InitializeComponent();
			this.assignmentPath = assignmentPath;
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
			this.components = new System.ComponentModel.Container();
			this.labelDatabase = new System.Windows.Forms.Label();
			this.labelTable = new System.Windows.Forms.Label();
			this.labelPreview = new System.Windows.Forms.Label();
			this.labelSource = new System.Windows.Forms.Label();
			this.labelDest = new System.Windows.Forms.Label();
			this.labelAssignment = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.comboAssignments = new DevExpress.XtraEditors.ComboBoxEdit();
			this.listSource = new System.Windows.Forms.ListBox();
			this.listDest = new System.Windows.Forms.ListBox();
			this.listAssignment = new System.Windows.Forms.ListBox();
			this.buttonSaveAssignment = new DevExpress.XtraEditors.SimpleButton();
			this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
			this.comboTables = new System.Windows.Forms.ComboBox();
			this.buttonImport = new DevExpress.XtraEditors.SimpleButton();
			this.buttonEnd = new DevExpress.XtraEditors.SimpleButton();
			this.editDatabase = new DevExpress.XtraEditors.ButtonEdit();
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.openDatabase = new System.Windows.Forms.OpenFileDialog();
			this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
			this.buttonAutoAssign = new DevExpress.XtraEditors.SimpleButton();
			this.linkHelp = new System.Windows.Forms.LinkLabel();
			this.panelInfo = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboAssignments.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editDatabase.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
			this.panelInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelDatabase
			// 
			this.labelDatabase.Location = new System.Drawing.Point(8, 32);
			this.labelDatabase.Name = "labelDatabase";
			this.labelDatabase.Size = new System.Drawing.Size(64, 16);
			this.labelDatabase.TabIndex = 0;
			this.labelDatabase.Text = "Datenbank";
			// 
			// labelTable
			// 
			this.labelTable.Location = new System.Drawing.Point(384, 32);
			this.labelTable.Name = "labelTable";
			this.labelTable.Size = new System.Drawing.Size(40, 16);
			this.labelTable.TabIndex = 3;
			this.labelTable.Text = "Tabelle";
			// 
			// labelPreview
			// 
			this.labelPreview.Location = new System.Drawing.Point(8, 80);
			this.labelPreview.Name = "labelPreview";
			this.labelPreview.Size = new System.Drawing.Size(56, 16);
			this.labelPreview.TabIndex = 5;
			this.labelPreview.Text = "Vorschau";
			// 
			// labelSource
			// 
			this.labelSource.Location = new System.Drawing.Point(16, 24);
			this.labelSource.Name = "labelSource";
			this.labelSource.Size = new System.Drawing.Size(64, 16);
			this.labelSource.TabIndex = 6;
			this.labelSource.Text = "Quellfelder";
			// 
			// labelDest
			// 
			this.labelDest.Location = new System.Drawing.Point(180, 24);
			this.labelDest.Name = "labelDest";
			this.labelDest.Size = new System.Drawing.Size(56, 16);
			this.labelDest.TabIndex = 7;
			this.labelDest.Text = "Zielfelder";
			// 
			// labelAssignment
			// 
			this.labelAssignment.Location = new System.Drawing.Point(344, 24);
			this.labelAssignment.Name = "labelAssignment";
			this.labelAssignment.Size = new System.Drawing.Size(72, 16);
			this.labelAssignment.TabIndex = 8;
			this.labelAssignment.Text = "Zuordnungen";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.comboAssignments);
			this.groupBox1.Controls.Add(this.listSource);
			this.groupBox1.Controls.Add(this.listDest);
			this.groupBox1.Controls.Add(this.listAssignment);
			this.groupBox1.Controls.Add(this.labelAssignment);
			this.groupBox1.Controls.Add(this.labelDest);
			this.groupBox1.Controls.Add(this.labelSource);
			this.groupBox1.Controls.Add(this.buttonSaveAssignment);
			this.groupBox1.Location = new System.Drawing.Point(8, 192);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(512, 216);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = " Zuordnung ";
			// 
			// comboAssignments
			// 
			this.comboAssignments.EditValue = "";
			this.comboAssignments.Location = new System.Drawing.Point(376, 184);
			this.comboAssignments.Name = "comboAssignments";
			this.comboAssignments.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																													  new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
			this.comboAssignments.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboAssignments.Size = new System.Drawing.Size(120, 20);
			this.comboAssignments.TabIndex = 27;
			this.comboAssignments.SelectedIndexChanged += new System.EventHandler(this.comboAssignments_SelectedIndexChanged);
			this.comboAssignments.SelectedValueChanged += new System.EventHandler(this.comboAssignments_SelectedValueChanged);
			// 
			// listSource
			// 
			this.listSource.Location = new System.Drawing.Point(16, 40);
			this.listSource.Name = "listSource";
			this.listSource.Size = new System.Drawing.Size(152, 160);
			this.listSource.TabIndex = 12;
			this.listSource.DoubleClick += new System.EventHandler(this.listSource_DoubleClick);
			// 
			// listDest
			// 
			this.listDest.Location = new System.Drawing.Point(180, 40);
			this.listDest.Name = "listDest";
			this.listDest.Size = new System.Drawing.Size(152, 160);
			this.listDest.TabIndex = 11;
			this.listDest.DoubleClick += new System.EventHandler(this.listDest_DoubleClick);
			// 
			// listAssignment
			// 
			this.listAssignment.Location = new System.Drawing.Point(344, 40);
			this.listAssignment.Name = "listAssignment";
			this.listAssignment.Size = new System.Drawing.Size(152, 134);
			this.listAssignment.TabIndex = 13;
			this.listAssignment.DoubleClick += new System.EventHandler(this.listAssignment_DoubleClick);
			// 
			// buttonSaveAssignment
			// 
			this.buttonSaveAssignment.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonSaveAssignment.Appearance.Options.UseFont = true;
			this.buttonSaveAssignment.Location = new System.Drawing.Point(344, 184);
			this.buttonSaveAssignment.Name = "buttonSaveAssignment";
			this.buttonSaveAssignment.Size = new System.Drawing.Size(24, 19);
			this.buttonSaveAssignment.TabIndex = 26;
			this.buttonSaveAssignment.Text = "...";
			this.buttonSaveAssignment.ToolTip = "Dialog zum Speichern der Zuordnung aufrufen";
			this.buttonSaveAssignment.ToolTipController = this.toolTipController1;
			this.buttonSaveAssignment.Click += new System.EventHandler(this.buttonSaveAssignment_Click);
			// 
			// comboTables
			// 
			this.comboTables.Location = new System.Drawing.Point(384, 48);
			this.comboTables.Name = "comboTables";
			this.comboTables.Size = new System.Drawing.Size(136, 21);
			this.comboTables.TabIndex = 14;
			this.comboTables.SelectedIndexChanged += new System.EventHandler(this.comboTables_SelectedIndexChanged);
			// 
			// buttonImport
			// 
			this.buttonImport.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonImport.Appearance.Options.UseFont = true;
			this.buttonImport.Enabled = false;
			this.buttonImport.Location = new System.Drawing.Point(272, 440);
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.Size = new System.Drawing.Size(120, 24);
			this.buttonImport.TabIndex = 17;
			this.buttonImport.Text = "Importieren";
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// buttonEnd
			// 
			this.buttonEnd.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonEnd.Appearance.Options.UseFont = true;
			this.buttonEnd.Location = new System.Drawing.Point(400, 440);
			this.buttonEnd.Name = "buttonEnd";
			this.buttonEnd.Size = new System.Drawing.Size(120, 24);
			this.buttonEnd.TabIndex = 24;
			this.buttonEnd.Text = "Ende";
			this.buttonEnd.Click += new System.EventHandler(this.buttonEnd_Click);
			// 
			// editDatabase
			// 
			this.editDatabase.Location = new System.Drawing.Point(8, 48);
			this.editDatabase.Name = "editDatabase";
			this.editDatabase.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																												 new DevExpress.XtraEditors.Controls.EditorButton()});
			this.editDatabase.Size = new System.Drawing.Size(360, 20);
			this.editDatabase.TabIndex = 23;
			this.editDatabase.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.editDatabase_ButtonPressed);
			// 
			// dataGrid
			// 
			this.dataGrid.CaptionVisible = false;
			this.dataGrid.DataMember = "";
			this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.Location = new System.Drawing.Point(8, 96);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.ReadOnly = true;
			this.dataGrid.Size = new System.Drawing.Size(512, 80);
			this.dataGrid.TabIndex = 20;
			// 
			// openDatabase
			// 
			this.openDatabase.Filter = "Access (*.mdb)|*.mdb|Excel (*.xls)|*.xls|dBASE (*.dbf)|*.dbf";
			this.openDatabase.FilterIndex = 2;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 416);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(512, 14);
			this.progressBar.TabIndex = 21;
			this.progressBar.TabStop = false;
			// 
			// buttonAutoAssign
			// 
			this.buttonAutoAssign.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonAutoAssign.Appearance.Options.UseFont = true;
			this.buttonAutoAssign.Location = new System.Drawing.Point(8, 440);
			this.buttonAutoAssign.Name = "buttonAutoAssign";
			this.buttonAutoAssign.Size = new System.Drawing.Size(120, 24);
			this.buttonAutoAssign.TabIndex = 25;
			this.buttonAutoAssign.Text = "Autom. zuordnen";
			this.buttonAutoAssign.Click += new System.EventHandler(this.buttonAutoAssign_Click);
			// 
			// linkHelp
			// 
			this.linkHelp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkHelp.Location = new System.Drawing.Point(8, 8);
			this.linkHelp.Name = "linkHelp";
			this.linkHelp.Size = new System.Drawing.Size(192, 16);
			this.linkHelp.TabIndex = 26;
			this.linkHelp.TabStop = true;
			this.linkHelp.Text = "Hinweise zum Import anzeigen";
			this.linkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHelp_LinkClicked);
			// 
			// panelInfo
			// 
			this.panelInfo.BackColor = System.Drawing.SystemColors.Info;
			this.panelInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelInfo.Controls.Add(this.label4);
			this.panelInfo.Controls.Add(this.label3);
			this.panelInfo.Controls.Add(this.label2);
			this.panelInfo.Controls.Add(this.label1);
			this.panelInfo.Location = new System.Drawing.Point(8, 32);
			this.panelInfo.Name = "panelInfo";
			this.panelInfo.Size = new System.Drawing.Size(512, 400);
			this.panelInfo.TabIndex = 27;
			this.panelInfo.Visible = false;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 200);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(472, 112);
			this.label4.TabIndex = 3;
			this.label4.Text = "Wenn Sie häufiger die gleiche Zuordnung durchführen müssen, können Sie diese" +
				" speichern. Klicken Sie dazu nach der Zuordnung auf die Schaltfläche mit den d" +
				"rei Punkten und vergeben Sie einen Namen für diese Zuordnung. Klicken Sie auf S" +
				"peichern und dann auf Ende. Sie können die passende Zuordnung nun künftig" +
				" aus der Listbox auswählen. Die Zuordnung gilt immer nur für die ausgewäh" +
				"lte Tabelle der Datenbankdatei. Wenn Sie also aus verschiedenen Datenbanken imp" +
				"ortieren, können Sie für jede Tabelle eine eigene Zuordnung abspeichern. Verwen" +
				"den Sie einen \"sprechenden\" Namen (z.B. \"CALBELIX-Datenbank\", \"Buchliste\", \"Sibank" +
				"\"), damit Sie später die richtige Zuordnung leichter finden.";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(8, 184);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(152, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Zuordnungen speichern";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(488, 136);
			this.label2.TabIndex = 1;
			this.label2.Text = @"Wählen Sie ganz oben die Datenbank, aus der Sie die Daten übernehmen möchten. Dies kann eine Access-MDB oder eine dBASE-DBF Datei sein. Sollte es mehrere Tabellen in der ausgewählten Datenbank geben, wählen Sie rechts in der Auswahlliste die richtige Tabelle aus. Die Daten werden nun eingelesen und in der Vorschau dargestellt. Klicken Sie auf die Schaltfläche ""Autom. zuordnen"". Übereinstimmende Felder werden damit automatisch zugeordnet. Für die nicht übereinstimmenden Felder nehmen Sie die Zuordnung der Daten von Hand vor. Markieren Sie dazu unten in der linken Liste (Quellfelder) das Feld, welches Sie dem entsprechenden Zielfeld zuordnen möchten. Klicken Sie nun DOPPELT auf das Zielfeld. Verfahren Sie mit den restlichen Feldern ebenso. Klicken Sie abschließend auf ""Importieren"", damit die Daten in die Bücherei eingefügt werden.";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Daten importieren";
			// 
			// FormImportAssistent
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(530, 472);
			this.Controls.Add(this.panelInfo);
			this.Controls.Add(this.linkHelp);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.editDatabase);
			this.Controls.Add(this.buttonEnd);
			this.Controls.Add(this.buttonImport);
			this.Controls.Add(this.comboTables);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.labelPreview);
			this.Controls.Add(this.labelTable);
			this.Controls.Add(this.labelDatabase);
			this.Controls.Add(this.buttonAutoAssign);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormImportAssistent";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "teacher\'s little helper - Import-Assistent";
			this.Load += new System.EventHandler(this.FormImportAssistent_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.comboAssignments.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editDatabase.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
			this.panelInfo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Abschließen des Assistenten
		/// </summary>
		private void buttonEnd_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Daten importieren
		/// </summary>
		private void buttonImport_Click(object sender, System.EventArgs e)
		{
			// Redraw of the caller's grid is suspended while rows are added and resumed by
			// EndUpdate after table.Update.
			grid.BeginUpdate();
			DataTable importTable = core[tableName].Table;
			progressBar.Properties.Minimum = 0;
			// The maximum is Count-1 because Position is later set to the row index i; for
			// example, 50 rows give a range of 0 to 49, so the last row fills the bar.
			progressBar.Properties.Maximum = importTable.Rows.Count-1;
			// number is raised once per imported row before GenerateNumber receives it by
			// reference, so the first row's first call gets -1. It is lowered again when a row is
			// merged instead of appended.
			int number = -2;
			for(int i=0; i<importTable.Rows.Count; i++)
			{
				//nur importieren, wenn die Rows nicht gelöscht sind
				if(importTable.Rows[i].RowState != DataRowState.Deleted)
				{
					//neue Row hinzufügen
					DataRow newRow = table.Table.NewRow();
					number++;

					//Primär- und Schlüsselfelder ausfüllen
					table.FillPrimaryKey(ref newRow);

					DBField field = null;

					int j;
					//alle Felder mit den Default-Werten füllen
					for(j=0; j<table.Count; j++)
					{
						field = table[j];
						if(!field.PrimaryKey && !field.Unique)
						{
							// A field named "bestand" in any casing gets "1" instead of its
							// declared default. The catch blocks below apply the same rule when a
							// mapped value cannot be stored.
							if(field.Name.ToLower() == "bestand")
								newRow[field.Name] = "1";
							else
								newRow[field.Name] = field.DefaultValue;
						}
						else if(field.Unique)
							newRow[field.Name] = table.GenerateNumber(field.Name, ref number);
					}

					//jetzt die Zuordnungen durchgehen
					for(j=0; j<assignments.Count; j++)
					{
						// Every source value is handled as a string. For date destinations,
						// ConvertDate reshapes it before it is stored in the column.
						string value = importTable.Rows[i][assignments[j].SourceField].ToString();
						if(table[assignments[j].DestField].Type == OleDbType.DBDate)
							value = ConvertDate(value);
						// If the string cannot be stored in the destination column, the field
						// falls back to "1" or to its default, so one bad value does not stop the
						// import.
						try
						{
							newRow[assignments[j].DestField] = value;
						}
						catch(FormatException)
						{
							if(assignments[j].DestField.ToLower() == "bestand")
								newRow[assignments[j].DestField] = "1";
							else
								newRow[assignments[j].DestField] = table[assignments[j].DestField].DefaultValue;
						}
						catch(ArgumentException)
						{
							if(assignments[j].DestField.ToLower() == "bestand")
								newRow[assignments[j].DestField] = "1";
							else
								newRow[assignments[j].DestField] = table[assignments[j].DestField].DefaultValue;
						}
					}

					//prüfen ob es ein gleiches Buch gibt
					DataRow existingRow = null;

					//ist CheckValue=true für ein Feld gesetzt?
					int checkCount = 0;
					field = null;
					// Counts the fields marked CheckValue. A match against an existing row needs
					// every one of them to be equal.
					for(j=0; j<table.Count; j++)
					{
						field = table[j];
						if(field.CheckValue)
						{
							checkCount++;
						}
					}

					if(checkCount > 0)
					{
						//vorhandene Row mit gleichen Prüfwerten suchen
						foreach(DataRow dataRow in table.Table.Rows)
						{
							if(dataRow.RowState != DataRowState.Deleted)
							{
								int compareCount = 0;
								field = null;
								for(j=0; j<table.Count; j++)
								{
									field = table[j];
									// Check fields that are empty in the new row never count. With
									// two check fields and one of them empty, compareCount is at
									// most 1 and cannot reach 2, so such rows are always appended
									// rather than merged.
									if(field.CheckValue && newRow[field.Name].ToString().Length > 0)
									{
										if(dataRow[field.Name].ToString() == newRow[field.Name].ToString())
										{
											compareCount++;
										}
									}
								}
								// Values are compared as strings, and the first non-deleted row
								// that matches on all check fields is taken.
								if(compareCount == checkCount)
								{
									existingRow = dataRow;
									break;
								}
							}
						}
					}

					//neue Row einfügen
					if(existingRow != null)
					{
						field = null;
						for(j=0; j<table.Count; j++)
						{
							field = table[j];
							bool assigned = false;
							// A field counts as assigned when any mapping names it as its
							// destination.
							for(int k=0; k<assignments.Count; k++)
							{
								if(assignments[k].DestField == field.Name)
									assigned = true;
							}

							// Only mapped fields that are not check, key or unique fields are
							// copied, so an existing record keeps the values of its unmapped fields.
							if(assigned && !field.CheckValue && !field.PrimaryKey && !field.Unique)
							{
								existingRow[field.Name] = newRow[field.Name];
							}
						}

						//die neue Row in der DataTable löschen
						newRow.Delete();
						number--;
					}
					else
					{
						table.Table.Rows.Add(newRow);
					}
					// Position follows the source row index, in step with the maximum set above.
					progressBar.Position = i;
					progressBar.Update();
				}
			}
			// The import button stays disabled until a table is selected again, which guards
			// against importing the same rows twice by accident.
			buttonImport.Enabled = false;
			table.Update();
			grid.EndUpdate();
			MessageBox.Show("Der Import der Daten aus \""+System.IO.Path.GetFileName(editDatabase.Text)+"\" ist abgeschlossen.", 
				"Import-Assistent", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			progressBar.Position = 0;
		}

		/// <summary>
		/// Datei mit der Datenquelle auswählen
		/// </summary>
		private void editDatabase_ButtonPressed(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			if(openDatabase.ShowDialog() == DialogResult.OK)
			{
				dataGrid.DataSource = null;
				// FilterIndex follows the order of the filter string: 1 Access, 2 Excel, 3 dBASE.
				// The designer preselects 2.
				switch(openDatabase.FilterIndex)
				{
					case 1:
						core = new DBCore(openDatabase.FileName, DatabaseType.Access);
						break;
					case 2:
						core = new DBCore(openDatabase.FileName, DatabaseType.Excel);
						break;
					case 3:
						core = new DBCore(openDatabase.FileName, DatabaseType.dBASE);
						break;
				}
				// The table list, source list and shown mappings are reset. The assignments
				// collection itself is cleared once a table is selected.
				comboTables.Items.Clear();
				comboTables.Text = "";
				listSource.Items.Clear();
				listAssignment.Items.Clear();
				buttonImport.Enabled = false;

				// If the new core is not ready, the table list stays empty and the text box keeps
				// its previous file name.
				if(core.Ready)
				{
					for(int i=0; i<core.Count; i++)
						comboTables.Items.Add(core[i].Name);
					if(comboTables.Items.Count > 0)
					{
						// Setting the index raises comboTables_SelectedIndexChanged, which loads
						// the first table's columns and preview.
						comboTables.SelectedIndex = 0;
					}
					editDatabase.Text = openDatabase.FileName;
				}
			}
		}

		/// <summary>
		/// Tabellenauswahl geändert
		/// </summary>
		private void comboTables_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(comboTables.SelectedIndex >= 0)
			{
				buttonImport.Enabled = true;
				// tableName is stored for buttonImport_Click, which reads the source rows through
				// core[tableName].
				tableName = comboTables.Items[comboTables.SelectedIndex].ToString();
				listSource.Items.Clear();
				listAssignment.Items.Clear();
				assignments.Clear();
				// A saved mapping selection is cleared, because a mapping only applies to the
				// table it was made for.
				comboAssignments.SelectedIndex = -1;
				if(core[tableName].Ready)
				{
					DataTable importTable = core[tableName].Table;
					for(int i=0; i<importTable.Columns.Count; i++)
						listSource.Items.Add(importTable.Columns[i].ColumnName.ToLower());
					dataGrid.DataSource = importTable;
				}
			}
		}
		#endregion

		/// <summary>
		/// Zeigt den Assistenten für die angegebene Zieltabelle an
		/// </summary>
		/// <param name="grid">Bindung an das aufrufende CALBELIX-DataGrid</param>
		public void ShowDialog(DBTable table, DevExpress.XtraGrid.GridControl grid)
		{
			this.table = table;
			this.grid = grid;
			for(int i=0; i<table.Count; i++)
			{
				// Only fields that are neither primary key nor unique are offered as targets,
				// because the import fills those fields itself.
				if(!table[i].PrimaryKey && !table[i].Unique)
					listDest.Items.Add(table[i].Name);
			}
			assignments = new DBAssignmentTable();
			FillComboAssignments();

			// The base parameterless ShowDialog shows the form modally once the state above is
			// ready.
			this.ShowDialog();
		}

		/// <summary>
		/// Zuordnung aus markiertem Quell- und Zielfeld hinzufügen
		/// </summary>
		private void listDest_DoubleClick(object sender, System.EventArgs e)
		{
			// A pair is rejected when either its source or its destination already appears in a
			// mapping, so each field is used at most once.
			if(listSource.SelectedIndex >= 0 && listDest.SelectedIndex >= 0)
			{
				string source = listSource.Items[listSource.SelectedIndex].ToString();
				string dest = listDest.Items[listDest.SelectedIndex].ToString();

				bool found = false;
				DBAssignment assignment = null;
				for(int i=0; i<assignments.Count; i++)
				{
					assignment = assignments[i];
					if(assignment.SourceField == source || assignment.DestField == dest)
					{
						found = true;
						break;
					}
				}
				if(!found)
				{
					DBAssignment newAssignment = new DBAssignment(source, dest);
					assignments.Add(newAssignment);
					listAssignment.Items.Add(newAssignment.ToString());
				}
			}
		}

		/// <summary>
		/// Zuordnung aus markiertem Quell- und Zielfeld hinzufügen
		/// </summary>
		private void listSource_DoubleClick(object sender, System.EventArgs e)
		{
			// Same rule as listDest_DoubleClick, so a double click on either list adds the
			// selected pair.
			if(listSource.SelectedIndex >= 0 && listDest.SelectedIndex >= 0)
			{
				string source = listSource.Items[listSource.SelectedIndex].ToString();
				string dest = listDest.Items[listDest.SelectedIndex].ToString();

				bool found = false;
				DBAssignment assignment = null;
				for(int i=0; i<assignments.Count; i++)
				{
					assignment = assignments[i];
					if(assignment.SourceField == source || assignment.DestField == dest)
					{
						found = true;
						break;
					}
				}
				if(!found)
				{
					DBAssignment newAssignment = new DBAssignment(source, dest);
					assignments.Add(newAssignment);
					listAssignment.Items.Add(newAssignment.ToString());
				}
			}
		}

		/// <summary>
		/// Entfernen eines Eintrags aus der Zuordnungsliste mit Doppelklick auf den Eintrag
		/// </summary>
		private void listAssignment_DoubleClick(object sender, System.EventArgs e)
		{
			if(listAssignment.SelectedIndex >= 0)
			{
				// assignments and listAssignment are always filled in the same order, so one index
				// removes the matching entry from both.
				assignments.Remove(listAssignment.SelectedIndex);
				listAssignment.Items.RemoveAt(listAssignment.SelectedIndex);
			}
		}

		/// <summary>
		/// Datumsformat konvertieren von <para/>
		/// yyyymmdd in dd.mm.yyyy  und von <para/>
		/// dd.mm.yyyy hh:mm:ss in dd.mm.yyyy, jeweils unabhängig von der Datenquelle
		/// </summary>
		/// <param name="date">im Quelldatenformat</param>
		/// <returns>im Bibliotheks-Format</returns>
		private string ConvertDate(string date)
		{
			string newDate = date;
			try
			{
				// A value containing ":" loses 9 characters from its first space, which is a "
				// hh:mm:ss" suffix. With no space present, IndexOf gives -1 and Remove throws, so
				// the value is kept.
				if(date.IndexOf(":") >= 0)
				{//von Format dd.mm.yyyy hh:mm:ss in dd.mm.yyyy
				    newDate = date.Remove(date.IndexOf(" "), 9);
				}
				else if(date.IndexOf(".") < 0)
				{//von Format yyyymmdd in dd.mm.yyyy
					// An undotted value is rearranged by position: characters 6-7 become the day,
					// 4-5 the month and 0-3 the year. Shorter input, such as the empty string from
					// a null field, throws and is returned unchanged. Dotted values without ":"
					// pass through untouched.
					newDate = date.Substring(6, 2) + "." + date.Substring(4, 2) + "." + date.Substring(0, 4);
				}
			}
			catch(ArgumentOutOfRangeException)
			{
				newDate = date;
			}
			return newDate;
		}

		private void buttonAutoAssign_Click(object sender, System.EventArgs e)
		{
			// Each destination is compared in lower case with every source name. Pairs whose
			// source or destination is already mapped are skipped, so mappings made earlier by
			// hand are kept.
			for(int i=0; i<listDest.Items.Count; i++)
			{
				string dest = listDest.Items[i].ToString();
				for(int j=0; j<listSource.Items.Count; j++)
				{
					string source = listSource.Items[j].ToString();
					// Source names are lowercased, so the target name is compared in lower case.
					if(dest.ToLower() == source)
					{
						bool found = false;
						DBAssignment assignment = null;
						for(int k=0; k<assignments.Count; k++)
						{
							assignment = assignments[k];
							if(assignment.SourceField == source || assignment.DestField == dest)
							{
								found = true;
								break;
							}
						}
						if(!found)
						{
							assignment = new DBAssignment(source, dest);
							assignments.Add(assignment);
							listAssignment.Items.Add(assignment.ToString());
						}
					}
				}
			}
		}

		private void comboAssignments_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string fileName = "";
			if(comboAssignments.SelectedIndex > -1)
			{
				// Path.Combine inserts the separator that assignmentPath (Core's DataPath) lacks.
				fileName = System.IO.Path.Combine(assignmentPath, comboAssignments.Properties.Items[comboAssignments.SelectedIndex].ToString()+".af");
			}
			if(fileName.Length > 0 && System.IO.File.Exists(fileName))
			{
				// Loading a saved mapping replaces the current one entirely.
				assignments.Clear();
				listAssignment.Items.Clear();
				System.IO.FileInfo file = new System.IO.FileInfo(fileName);
				System.IO.StreamReader stream = file.OpenText();
				while(stream.Peek() > -1)
				{
					string record = stream.ReadLine();
					// Each line holds "source -> dest" and is split at the first " -> ".
					int index = record.IndexOf(" -> ", 0, record.Length);
					string source = record.Substring(0, index);
					index += 4;
					string dest = record.Substring(index, record.Length-index);
					// Lines naming fields absent from the current source or destination lists, or
					// lines already listed, are skipped. A mapping saved for another table
					// therefore loads only partly.
					if(listSource.Items.Contains(source) && listDest.Items.Contains(dest) &&
						!listAssignment.Items.Contains(record))
					{ 
						DBAssignment newAssignment = new DBAssignment(source, dest);
						assignments.Add(newAssignment);
						listAssignment.Items.Add(newAssignment.ToString());
					}
				}
				stream.Close();
			}
		}

		/// <summary>
		/// Füllt die Liste der gespeicherten Zuordnungen
		/// </summary>
		private void FillComboAssignments()
		{
			System.Collections.ArrayList aFiles = new System.Collections.ArrayList();
			System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(assignmentPath);
			// File names are sorted so the combo shows saved mappings alphabetically. The final
			// index of -1 leaves nothing selected.
			System.IO.FileInfo[] files = dir.GetFiles("*.af");
			foreach(System.IO.FileInfo file in files)
			{
				aFiles.Add(System.IO.Path.GetFileNameWithoutExtension(file.Name));
			}
			aFiles.Sort();
			comboAssignments.Properties.Items.Clear();
			comboAssignments.Properties.Items.AddRange(aFiles.ToArray());
			comboAssignments.SelectedIndex = -1;
		}

		private void buttonSaveAssignment_Click(object sender, System.EventArgs e)
		{
			// Saving is only offered when at least one mapping exists. The list is reloaded
			// afterwards so that a newly saved file appears.
			if(listAssignment.Items.Count > 0)
			{
				using(FormAssignment fAssign = new FormAssignment())
				{
					fAssign.ShowDialog(assignmentPath, assignments);
					FillComboAssignments();
				}
			}
		}

		private void comboAssignments_SelectedValueChanged(object sender, System.EventArgs e)
		{
		
		}

		private void linkHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The link text names the next action: it is set to "ausblenden" while the help panel,
			// which covers most of the form, is shown.
			if(panelInfo.Visible == true)
				linkHelp.Text = "Hinweise zum Import anzeigen";
			else
				linkHelp.Text = "Hinweise zum Import ausblenden";
			panelInfo.Visible = !panelInfo.Visible;
		}

		private void FormImportAssistent_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
