/*
 * Central service object of a school library application. It opens an Access database through the
 * DBCore layer, declares the fields of the student, book, loan, history and rented tables, and
 * hands them to the forms as DataTables. Lending and returning (AddBook, DeleteBook) change the
 * loan table and append a line to the book's history text. List & Label reports (cards, overdue
 * notices, receipts) are filled row by row from the same in-memory tables, once Initialize has
 * loaded the database and stored the ListLabel instance. Per-user settings such as print headers,
 * grid layouts, the database path and the backup interval live under the application's key in
 * HKEY_CURRENT_USER, and a thread-pool timer copies the database file to a backup folder.
 */
namespace CALBELIX.Bücherei.Engine
{
	using System;
	using CALBELIX.DBEngine;
	using System.Data;
	using System.Data.OleDb;
	using combit.ListLabel14;
	using System.Threading;
	using System.Windows.Forms;
	using DevExpress.XtraGrid.Views.Grid;
	using DevExpress.XtraPrinting;
	using System.Collections;
	using System.Text;
	using DevExpress.XtraExport;
	using DevExpress.XtraGrid.Export;
	using Microsoft.Win32;
	using DevExpress.XtraEditors;
	using System.Diagnostics;
	using DevExpress.XtraGrid;
	using DevExpress.XtraGrid.Design;

	/// <summary>
	/// Holds one set of loaded tables and one ListLabel object that every print method shares. The
	/// constructor compacts the database file. Initialize must run before any table accessor or
	/// print call, because the table fields stay null until LoadDatabase has found a ready
	/// database.
	/// </summary>
	public class Core
	{
		/// <summary>
		/// Value returned by LlPrintFields and LlPrintFieldsEnd that the print loops treat as "page
		/// full". When they see it, they call LlPrint to start a new page and then pass the same
		/// record again.
		/// </summary>
		private const int RepeatData = -998;

		/// <summary>
		/// Printed as the "Schulname" variable on every report; the constructor replaces it with
		/// its school argument.
		/// </summary>
		private string school = "demoversion";
		public DBCore database = null;
		public readonly double TimeLimit = 60;
		public readonly Hashtable Styles = new Hashtable();
		public long TickCount = 0;

		private DBTable students = null;
		private DBTable books = null;
		private DBTable lendStatus = null;
		private DBTable rentTable = null;
		private DBTable history = null;
		private System.Threading.Timer timer = null;

		private bool showWarnings;

		private XAppearances appearances;

		/// <summary>
		/// Date printed as "Druckdatum". It starts as the day this object was created and can be
		/// changed through PrintDate.
		/// </summary>
		private DateTime printDate = DateTime.Today;
		/// <summary>
		/// File name of the database. LoadDatabase, CompactDatabase and Backup combine it with the
		/// data folder or the registry path, and AutoBackup appends it to the backup folder.
		/// </summary>
		public string databaseName = "bücherei.mdb";
		/// <summary>
		/// Relative folder name. DataPath joins it to appPath, so the report project files (.lbl,
		/// .lst) and the default database both sit below the program folder.
		/// </summary>
		private string dataPath = "data";
		private string appPath = Application.StartupPath;
		public StudentInfo student;
		public FormularType formularType;
		public combit.ListLabel14.ListLabel LL;
		/// <summary>
		/// Overwritten from the configuration in the constructor.
		/// </summary>
		private int warningMax = 3;

		#region Accessors

		public string School
		{
			get
			{
				return school;
			}
		}

		public DateTime PrintDate
		{
			get
			{
				return printDate;
			}
			set
			{
				printDate = value;
			}
		}

		public System.Threading.Timer Timer
		{
			get
			{
				return timer;
			}
			set
			{
				timer = value;
			}
		}

		public string Database
		{
			get
			{
				return databaseName;
			}
		}

		public string AppPath
		{
			get
			{
				return appPath;
			}
		}

		/// <summary>
		/// Yields &lt;program folder&gt;\data, where every label and list project file used by the
		/// print methods is looked up.
		/// </summary>
		public string DataPath
		{
			get
			{
				return System.IO.Path.Combine(appPath, dataPath);
			}
		}

		/// <summary>
		/// Each DataTable accessor reads the Table of its DBTable field, so it throws a
		/// NullReferenceException until LoadDatabase has succeeded.
		/// </summary>
		public DataTable Students
		{
			get
			{
				return students.Table;
			}
		}

		public DataTable Books
		{
			get
			{
				return books.Table;
			}
		}

		public DataTable LendStatus
		{
			get
			{
				return lendStatus.Table;
			}
		}

		public DataTable Rented
		{
			get
			{
				return rentTable.Table;
			}
		}
		
		/// <summary>
		/// Assigning replaces the DBTable that every later read, print and update in this class
		/// works on.
		/// </summary>
		public DBTable StudentTable
		{
			get
			{
				return students;
			}
			set
			{
				students = value;
			}
		}
		
		public DBTable BookTable
		{
			get
			{
				return books;
			}
			set
			{
				books = value;
			}
		}

		public DBTable LendTable
		{
			get
			{
				return lendStatus;
			}
			set
			{
				lendStatus = value;
			}
		}

		public DBTable RentTable
		{
			get
			{
				return rentTable;
			}
		}

		public DBTable HistoryTable
		{
			get
			{
				return history;
			}
			set
			{
				history = value;
			}
		}

		public DataTable History
		{
			get
			{
				return history.Table;
			}
		}

		/// <summary>
		/// Holds the constructor's registered flag. When it is true, print methods show real names
		/// and titles instead of demo placeholders, and Initialize leaves the designer actions
		/// allowed.
		/// </summary>
		public bool Registred
		{
			get
			{
				return registred;
			}
		}

		public bool ShowInfos
		{
			get
			{
				return showInfos;
			}
			set
			{
				showInfos = value;
			}
		}

		public bool ShowWarnings
		{
			get
			{
				return showWarnings;
			}
			set
			{
				showWarnings = value;
			}
		}

		public int WarningMax
		{
			get
			{
				return warningMax;
			}
			set
			{
				warningMax = value;
			}
		}

		public XAppearances Appearances
		{
			get
			{
				return appearances;
			}
		}
		#endregion

		/// <summary>
		/// Opens the application's subkey of HKEY_CURRENT_USER read-only and returns the named
		/// value as a string. It returns null when the key or the value does not exist, and a
		/// stored value that is not a string makes the cast throw.
		/// </summary>
		public string GetRegistryValue(string key)
		{
			string value = null;
			RegistryKey registryKey = Registry.CurrentUser;
			registryKey = registryKey.OpenSubKey(String.Format("Software\\{0}\\{1}\\", "Software für die Schule", "Calbelix-Bücherei"));
			if (registryKey != null)
			{
				value = (string)registryKey.GetValue(key);
				registryKey.Close();
			}
			return value;
		}

		/// <summary>
		/// Creates the subkey if needed and writes the value as a string, so every setting read
		/// back by GetRegistryValue is text that callers parse themselves.
		/// </summary>
		public void SetRegistryValue(string key, string value)
		{
			RegistryKey registryKey = Registry.CurrentUser;
			registryKey = registryKey.CreateSubKey(String.Format("Software\\{0}\\{1}\\", "Software für die Schule", "Calbelix-Bücherei"));
			registryKey.SetValue(key, value);
			registryKey.Close();
		}

		/// <summary>
		/// Application.Exit only asks the message loops to close, so the new process, started with
		/// the argument "restart", can be launched while this one is still shutting down.
		/// </summary>
		public void RestartApplication()
		{
			Application.Exit();
			Process.Start(System.IO.Path.Combine(Application.StartupPath, "CALBELIXLib.exe"), "restart");
		}

		public void LoadHeaderFooter(string name, PrintableComponentLink link)
		{
			// The as-cast yields null for any other header type, so the code below expects link to
			// carry a PageHeaderFooter.
			PageHeaderFooter header = link.PageHeaderFooter as PageHeaderFooter;

			// Header
			header.Header.Content.Clear();
			string s = GetRegistryValue(name + ".Header.1");
			if (s != null)
			{
				header.Header.Content.Add(s);
			}
			s = GetRegistryValue(name + ".Header.2");
			if (s != null)
			{
				header.Header.Content.Add(s);
			}
			s = GetRegistryValue(name + ".Header.3");
			if (s != null)
			{
				header.Header.Content.Add(s);
			}

			// Footer
			header.Footer.Content.Clear();
			s = GetRegistryValue(name + ".Footer.1");
			if (s != null)
			{
				header.Footer.Content.Add(s);
			}
			s = GetRegistryValue(name + ".Footer.2");
			if (s != null)
			{
				header.Footer.Content.Add(s);
			}
			s = GetRegistryValue(name + ".Footer.3");
			if (s != null)
			{
				header.Footer.Content.Add(s);
			}

			// Header-Font
			string font = GetRegistryValue(name + ".Header.FontName");
			string size = GetRegistryValue(name + ".Header.FontSize");
			string style = GetRegistryValue(name + ".Header.FontStyle");
			// A font is built only when name, size and style were all saved. The size is in whole
			// points, and the style is the integer value of the FontStyle flags, for example 3 for
			// Bold plus Italic.
			if (font != null && size != null && style != null)
			{
				System.Drawing.Font themeFont = new System.Drawing.Font(
					font,
					int.Parse(size),
					(System.Drawing.FontStyle)(int.Parse(style)));
				header.Header.Font = themeFont;
			}
			font = GetRegistryValue(name + ".Footer.FontName");
			size = GetRegistryValue(name + ".Footer.FontSize");
			style = GetRegistryValue(name + ".Footer.FontStyle");
			if (font != null && size != null && style != null)
			{
				System.Drawing.Font themeFont = new System.Drawing.Font(
					font,
					int.Parse(size),
					(System.Drawing.FontStyle)(int.Parse(style)));
				header.Footer.Font = themeFont;
			}

			// Alignment
			string alignment = GetRegistryValue(name + ".Header.Alignment");
			if (alignment != null)
			{
				// The alignment is stored as the integer of the enum. Convert.ToByte throws
				// OverflowException for values outside 0 to 255, before the cast to BrickAlignment
				// happens.
				header.Header.LineAlignment = (BrickAlignment)Convert.ToByte(int.Parse(alignment));
			}
			alignment = GetRegistryValue(name + ".Footer.Alignment");
			if (alignment != null)
			{
				header.Footer.LineAlignment = (BrickAlignment)Convert.ToByte(int.Parse(alignment));
			}

			// Orientation
			string landscape = GetRegistryValue(name + ".Landscape");
			if (landscape != null)
			{
				// Expects "True" or "False", the text that SaveHeaderFooter writes with
				// bool.ToString.
				link.Landscape = bool.Parse(landscape);
			}

			// Papersize
			string paperKind = GetRegistryValue(name + ".PaperKind");
			if (paperKind != null)
			{
				link.PaperKind = (System.Drawing.Printing.PaperKind)int.Parse(paperKind);
			}

			// Pagemargins
			string left = GetRegistryValue(name + ".Margins.Left");
			string top = GetRegistryValue(name + ".Margins.Top");
			string right = GetRegistryValue(name + ".Margins.Right");
			string bottom = GetRegistryValue(name + ".Margins.Bottom");
			// The four margins are applied together only when all four are stored, so a partial
			// set leaves the link's margins unchanged.
			if (left != null && top != null && right != null && bottom != null)
			{
				link.Margins.Left = int.Parse(left);
				link.Margins.Top = int.Parse(top);
				link.Margins.Right = int.Parse(right);
				link.Margins.Bottom = int.Parse(bottom);
			}
		}

		public void SaveHeaderFooter(string name, PrintableComponentLink link)
		{
			PageHeaderFooter header = link.PageHeaderFooter as PageHeaderFooter;

			// Header
			int count = 0;
			foreach (string s in header.Header.Content)
			{
				count++;
				SetRegistryValue(name + ".Header." + count.ToString(), s);
			}

			// Footer
			count = 0;
			foreach (string s in header.Footer.Content)
			{
				count++;
				SetRegistryValue(name + ".Footer." + count.ToString(), s);
			}

			// Schriften
			int size = Convert.ToInt32(Math.Round(header.Header.Font.SizeInPoints));
			SetRegistryValue(name + ".Header.FontName", header.Header.Font.FontFamily.Name);
			SetRegistryValue(name + ".Header.FontSize", size.ToString());
			SetRegistryValue(name + ".Header.FontStyle", ((int)header.Header.Font.Style).ToString());
			size = Convert.ToInt32(Math.Round(header.Footer.Font.SizeInPoints));
			SetRegistryValue(name + ".Footer.FontName", header.Footer.Font.FontFamily.Name);
			SetRegistryValue(name + ".Footer.FontSize", size.ToString());
			SetRegistryValue(name + ".Footer.FontStyle", ((int)header.Footer.Font.Style).ToString());

			// Ausrichtung
			SetRegistryValue(name + ".Header.Alignment", Convert.ToInt32(header.Header.LineAlignment).ToString());
			SetRegistryValue(name + ".Footer.Alignment", Convert.ToInt32(header.Footer.LineAlignment).ToString());

			// Orientierung
			SetRegistryValue(name + ".Landscape", link.Landscape.ToString());

			// Papiergroesse
			SetRegistryValue(name + ".PaperKind", ((int)(link.PaperKind)).ToString());

			// Seitenraender
			SetRegistryValue(name + ".Margins.Left", link.Margins.Left.ToString());
			SetRegistryValue(name + ".Margins.Top", link.Margins.Top.ToString());
			SetRegistryValue(name + ".Margins.Right", link.Margins.Right.ToString());
			SetRegistryValue(name + ".Margins.Bottom", link.Margins.Bottom.ToString());
		}

		/// <summary>
		/// Applies to view the appearance scheme whose name is stored in the "Scheme" registry
		/// value. Without a stored name the view keeps its current look.
		/// </summary>
		public void LoadScheme(GridView view)
		{
			string scheme = GetRegistryValue("Scheme");
			if (scheme != null)
			{
				appearances.LoadScheme(scheme, view);
			}
		}

		private bool registred;
		private bool showInfos;

		/// <summary>
		/// Runs CompactDatabase first, before any DBCore opens the file. It then reads the info and
		/// warning switches and the warning limit from the Configuration singleton, and the casts
		/// require those entries to come back as bool and int.
		/// </summary>
		public Core(bool registred, string school)
		{
			appPath = Application.StartupPath;
			// The grid appearance schemes used by LoadScheme come from an XML file next to the
			// executable.
			appearances = new XAppearances(System.IO.Path.Combine(appPath, "DevExpress.XtraGrid.Appearances.xml"));
			CompactDatabase();

			showInfos = (bool)Configuration.Instance.Read(
				@"configuration\calbelix\Info", DataType.Bool);
			showWarnings = (bool)Configuration.Instance.Read(
				@"configuration\calbelix\Warning", DataType.Bool);

			warningMax = (int)Configuration.Instance.Read(
				@"configuration\calbelix\WarningMax", DataType.Int);

			this.registred = registred;
			this.school = school;
		}

		public override string ToString()
		{
			return "CALBELIX-Bücherei";
		}

		/// <summary>
		/// Loads the tables, then keeps LL for the print methods. For an unregistered copy, two
		/// List &amp; Label designer actions, identified by the codes passed, are prohibited on
		/// LL.Core.
		/// </summary>
		public void Initialize(ListLabel LL)
		{
			LoadDatabase();
			this.LL = LL;
			if (!registred)
			{
				LL.Core.LlDesignerProhibitAction(507);
				LL.Core.LlDesignerProhibitAction(503);
			}
		}

		/// <summary>
		/// Walks the child controls of control, going deeper only into Panel and PanelControl
		/// children. Each GridControl found there gets group footers that are always shown, and a
		/// count summary on the "id" field is added to its main GridView. Grids inside other kinds
		/// of container are not reached.
		/// </summary>
		public void ChangeColumnOptions(Control control)
		{
			foreach (Control c in control.Controls)
			{
				if (c is Panel || c is PanelControl)
				{
					ChangeColumnOptions(c);
				}
				if (c is global::DevExpress.XtraGrid.GridControl)
				{
					DevExpress.XtraGrid.Views.Grid.GridView gridView = (c as GridControl).MainView as DevExpress.XtraGrid.Views.Grid.GridView;
					gridView.GroupFooterShowMode = GroupFooterShowMode.VisibleAlways;
					gridView.GroupSummary.Add(DevExpress.Data.SummaryItemType.Count, "id");
				}
			}
		}

		/// <summary>
		/// Exports the rows of gridView to path: format 0 is HTML, 1 XML, 2 XLS and 3 plain text.
		/// Any exception while the file is created or written is shown in a message box and makes
		/// the result false, so callers only get a bool back.
		/// </summary>
		public bool SaveTable(GridView gridView, string path, int format)
		{
			bool result = true;
			IExportProvider provider = null;
			try
			{
				switch (format)
				{
					case 0:
						provider = new ExportHtmlProvider(path);
						break;
					case 1:
						provider = new ExportXmlProvider(path);
						break;
					case 2:
						provider = new ExportXlsProvider(path);
						break;
					case 3:
						provider = new ExportTxtProvider(path);
						break;
				}
				DevExpress.XtraGrid.Export.BaseExportLink link = gridView.CreateExportLink(provider);
				link.ExportTo(true);
			}
			catch (Exception)
			{
				MessageBox.Show(String.Format("Die Datei '{0}' konnte nicht erstellt werden.", path));
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Builds a DataView RowFilter expression from free text. Each space-separated word must
		/// occur in at least one of seven book columns (OR inside a group, AND between groups).
		/// Example: "red house" gives two bracketed OR groups joined by " AND ", while an empty or
		/// all-space text gives "". Single quotes are doubled, so o'neil becomes o''neil inside the
		/// LIKE patterns.
		/// </summary>
		public string GetFilter(string text)
		{
			string filter = "";
			string template = "(Titel LIKE '*{0}*' OR Autor LIKE '*{0}*' OR Verlag LIKE '*{0}*' OR Kategorie LIKE '*{0}*' OR ISBN LIKE '*{0}*' OR schlagwort LIKE '*{0}*' OR Signatur LIKE '*{0}*')";
			// Splitting on single spaces gives empty strings for repeated spaces; the length check
			// below drops them.
			string[] array = text.Split(' ');
			foreach (string s in array)
			{
				if (s != null && s.Length > 0)
				{
					if (filter.Length > 0)
					{
						filter += " AND ";
					}
					filter += String.Format(template, s.Replace("'", "''"));
				}
			}
			return filter;
		}

		public void AutoBackupInit()
		{
			TimeSpan interval = TimeSpan.FromMinutes(15);

			RegistryKey registry = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\Einstellungen\");
			if (registry.GetValue("AutoBackupIntervall") != null)
			{
				string val = (string)registry.GetValue("AutoBackupIntervall");
				interval = TimeSpan.FromMinutes(Convert.ToDouble(val));
			}
			else
			{
				registry.SetValue("AutoBackupIntervall", interval.TotalMinutes.ToString());
			}

			TimerCallback callback = new TimerCallback(AutoBackup);
			// The first backup fires one interval after start and then every interval. The
			// callback runs on a thread-pool thread, not on the UI thread. The timer is kept in
			// the field so that AutoBackupChange can reschedule it.
			timer = new System.Threading.Timer(callback, null, interval, interval);
		}

		/// <summary>
		/// Stores the new interval as minutes text. If AutoBackupInit has already created the
		/// timer, it reschedules it so the next copy runs one full interval from now. Before
		/// AutoBackupInit, only the registry changes.
		/// </summary>
		public void AutoBackupChange(TimeSpan interval)
		{
			RegistryKey registry = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\Einstellungen\");
			registry.SetValue("AutoBackupIntervall", interval.TotalMinutes.ToString());
			if (timer != null)
			{
				timer.Change(interval, interval);
			}
		}

		/// <summary>
		/// Timer callback that copies the database file named by the Datenbankpfad value into the
		/// backup folder, replacing an older copy. It does nothing when no Datenbankpfad is stored,
		/// even though LoadDatabase then falls back to the data folder.
		/// </summary>
		public void AutoBackup(object stateInfo)
		{
			RegistryKey registry = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\");
			if (registry != null)
			{
				string databasePath = (string)registry.GetValue("Datenbankpfad");
				if (databasePath != null)
				{
					// Plain concatenation rather than Path.Combine, so the result points into the
					// folder only when the stored path ends with a separator. The same holds for
					// AutoBackupPfad below.
					databasePath += databaseName;
					registry = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\Einstellungen");
					if (registry != null)
					{
						string backupPath = (string)registry.GetValue("AutoBackupPfad");
						if (backupPath != null)
						{
							backupPath += databaseName;
						}
						else
						{
							// Without an AutoBackupPfad value, the copy goes to the backup
							// subfolder of the program directory, and File.Copy throws if that
							// folder does not exist.
							backupPath = System.IO.Path.Combine(System.IO.Path.Combine(appPath, "backup\\"), databaseName);
						}
						if (System.IO.File.Exists(backupPath))
						{
							// Clearing the attributes first lets File.Delete remove a copy marked
							// read-only, which it would otherwise refuse to delete.
							System.IO.File.SetAttributes(backupPath, System.IO.FileAttributes.Normal);
							System.IO.File.Delete(backupPath);
						}
						System.IO.File.Copy(databasePath, backupPath);
					}
				}
			}
		}

		/// <summary>
		/// Returns the selected rows as display text: cells separated by tabs, rows by CRLF, with
		/// no line break at the end. Rows are walked from the last entry of GetSelectedRows back to
		/// the first, so rows A then B come out as B's line, CRLF, A's line. Only visible columns
		/// are included, in their visible order.
		/// </summary>
		public string GetSelectedValues(GridView view)
		{
			if (view.SelectedRowsCount == 0)
			{
				return "";
			}
			string result = "";
			int[] rows = view.GetSelectedRows();
			for (int i = view.SelectedRowsCount - 1; i >= 0; i--)
			{
				int row = rows[i];
				for (int c = 0; c < view.VisibleColumns.Count; c++)
				{
					result += view.GetRowCellDisplayText(row, view.VisibleColumns[c]);
					if (c != view.VisibleColumns.Count - 1)
					{
						result += "\t";
					}
				}
				if (i != 0)
				{
					result += "\r\n";
				}
			}
			return result;
		}

		#region LL Engine
		/// <summary>
		/// Datenbank Laden
		/// </summary>
		public void LoadDatabase()
		{
			// The file is <program folder>\data\bücherei.mdb unless the Datenbankpfad registry
			// value names another folder, which is then combined with the file name.
			string path = System.IO.Path.Combine(System.IO.Path.Combine(appPath, dataPath), databaseName);
			RegistryKey registry = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\");
			if (registry != null)
			{
				string pathValue = (string)registry.GetValue("Datenbankpfad");
				if (pathValue != null)
				{
					path = System.IO.Path.Combine(pathValue, databaseName);
				}
			}
			database = new DBCore(path, "DATABASE_PASSWORD", new string[] { "nummer", "", "", "klasse, nachname, vorname" });

			// When the database is not ready, every table field stays null and only a message box
			// is shown, so the table accessors have nothing to return afterwards.
			if (database.Ready)
			{
				students = database["schüler"];
				students.Add(new DBField("ID", OleDbType.BigInt, 8, true));
				students.Add(new DBField("nummer", OleDbType.VarChar, 10, "SN", true));
				students.Add(new DBField("klasse", OleDbType.VarChar, 50, false, ""));
				students.Add(new DBField("vorname", OleDbType.VarChar, 30, true, ""));
				students.Add(new DBField("nachname", OleDbType.VarChar, 30, true, ""));
				students.Add(new DBField("geburtsdatum", OleDbType.DBDate, 8, true, "11.11.1111"));
				students.Add(new DBField("teilnahme", OleDbType.Boolean, 1, false, true.ToString()));
				students.Add(new DBField("gefördert", OleDbType.Boolean, 1, false, false.ToString()));
				students.Add(new DBField("leistungsberechtigt", OleDbType.Boolean, 1, false, false.ToString()));
				students.Add(new DBField("strasse", OleDbType.VarChar, 50, false, ""));
				students.Add(new DBField("ort", OleDbType.VarChar, 30, false, ""));
				students.Add(new DBField("plz", OleDbType.VarChar, 7, false, ""));
				students.Add(new DBField("telefon", OleDbType.VarChar, 255, false, ""));
				students.Add(new DBField("email", OleDbType.VarChar, 255, false, ""));
				students.Add(new DBField("bild", OleDbType.VarChar, 255, false, ""));
				students.Add(new DBField("anrede_eltern", OleDbType.VarChar, 50, false, ""));
				students.Add(new DBField("vorname_ezb", OleDbType.VarChar, 30, false, ""));
				students.Add(new DBField("nachname_ezb", OleDbType.VarChar, 30, false, ""));
				students.Add(new DBField("strasse_ezb", OleDbType.VarChar, 50, false, ""));
				students.Add(new DBField("plz_ezb", OleDbType.VarChar, 7, false, ""));
				students.Add(new DBField("ort_ezb", OleDbType.VarChar, 30, false, ""));
				students.Add(new DBField("telefon_ezb", OleDbType.VarChar, 255, false, ""));
				students.Add(new DBField("email_ezb", OleDbType.VarChar, 255, false, ""));
				students.Add(new DBField("auswahl", OleDbType.Boolean, 1, false, false.ToString()));
				// InitCommands runs only after the table's full field list has been added, and the
				// same order is kept for each of the five tables.
				students.InitCommands();

				books = database["bücher"];
				books.Add(new DBField("ID", OleDbType.BigInt, 8, true));
				books.Add(new DBField("nummer", OleDbType.VarChar, 10, "BN", true));
				books.Add(new DBField("kategorie", OleDbType.VarChar, 100, false, ""));
				books.Add(new DBField("standort", OleDbType.VarChar, 100, false, ""));
				books.Add(new DBField("titel", OleDbType.VarChar, 255, false, ""));
				books.Add(new DBField("autor", OleDbType.VarChar, 255, false, ""));
				books.Add(new DBField("verlag", OleDbType.VarChar, 255, false, ""));
				books.Add(new DBField("isbn", OleDbType.VarChar, 25, false, ""));
				books.Add(new DBField("neupreis", OleDbType.Currency, 8, false, "0,00"));
				books.Add(new DBField("leihpreis", OleDbType.Currency, 8, false, "0,00"));
				books.Add(new DBField("signatur", OleDbType.VarChar, 50, false, ""));
				books.Add(new DBField("zustand", OleDbType.VarChar, 50, false, "neu"));
				books.Add(new DBField("anschaffungsdatum", OleDbType.Date, 8, false, DateTime.Today.ToShortDateString()));
				books.Add(new DBField("bestand", OleDbType.BigInt, 8, false, "1"));
				books.Add(new DBField("anzahl_ausgeliehen", OleDbType.BigInt, 8, false, "0"));
				books.Add(new DBField("medienart", OleDbType.VarChar, 50, false, ""));
				books.Add(new DBField("einband", OleDbType.VarChar, 50, false, ""));
				books.Add(new DBField("erschienen", OleDbType.VarChar, 50, false, ""));
				books.Add(new DBField("bild", OleDbType.VarChar, 255, false, ""));
				books.Add(new DBField("notiz", OleDbType.LongVarWChar, 0, false, ""));
				books.Add(new DBField("seiten", OleDbType.VarChar, 25, false, "0"));
				books.Add(new DBField("auflage", OleDbType.VarChar, 25, false, ""));
				books.Add(new DBField("ausleihstatus", OleDbType.BigInt, 8, false, "0"));
				books.Add(new DBField("schlagwort", OleDbType.VarChar, 255, false, ""));
				books.Add(new DBField("historie", OleDbType.LongVarWChar, 0, false, ""));
				books.Add(new DBField("auswahl", OleDbType.Boolean, 1, false, false.ToString()));
				books.InitCommands();

				lendStatus = database["leihstatus"];
				lendStatus.Add(new DBField("ID", OleDbType.BigInt, 8, true));
				lendStatus.Add(new DBField("schülernummer", OleDbType.VarChar, 10, false, ""));
				lendStatus.Add(new DBField("buchnummer", OleDbType.VarChar, 10, false, ""));
				lendStatus.Add(new DBField("ausleihdatum", OleDbType.Date, 8, false, "11.11.1111"));
				lendStatus.Add(new DBField("rückgabedatum", OleDbType.Date, 8, false, "11.11.1111"));
				lendStatus.Add(new DBField("paket", OleDbType.VarChar, 50, false, ""));
				lendStatus.Add(new DBField("paketpreis", OleDbType.Currency, 8, false, "0,00"));
				lendStatus.InitCommands();

				history = database["historie"];
				history.Add(new DBField("ID", OleDbType.BigInt, 8, true));
				history.Add(new DBField("nummer", OleDbType.VarChar, 10, "BN", true));
				history.Add(new DBField("kategorie", OleDbType.VarChar, 100, false, ""));
				history.Add(new DBField("standort", OleDbType.VarChar, 100, false, ""));
				history.Add(new DBField("titel", OleDbType.VarChar, 255, false, ""));
				history.Add(new DBField("autor", OleDbType.VarChar, 255, false, ""));
				history.Add(new DBField("verlag", OleDbType.VarChar, 255, false, ""));
				history.Add(new DBField("isbn", OleDbType.VarChar, 25, false, ""));
				history.Add(new DBField("neupreis", OleDbType.Currency, 8, false, "0,00"));
				history.Add(new DBField("leihpreis", OleDbType.Currency, 8, false, "0,00"));
				history.Add(new DBField("signatur", OleDbType.VarChar, 50, false, ""));
				history.Add(new DBField("zustand", OleDbType.VarChar, 50, false, ""));
				history.Add(new DBField("anschaffungsdatum", OleDbType.Date, 8, false, DateTime.Today.ToShortDateString()));
				history.Add(new DBField("bestand", OleDbType.BigInt, 8, false, "1"));
				history.Add(new DBField("anzahl_ausgeliehen", OleDbType.BigInt, 8, false, "0"));
				history.Add(new DBField("medienart", OleDbType.VarChar, 50, false, ""));
				history.Add(new DBField("einband", OleDbType.VarChar, 50, false, ""));
				history.Add(new DBField("erschienen", OleDbType.VarChar, 50, false, ""));
				history.Add(new DBField("bild", OleDbType.VarChar, 255, false, ""));
				history.Add(new DBField("notiz", OleDbType.LongVarWChar, 0, false, ""));
				history.Add(new DBField("seiten", OleDbType.VarChar, 25, false, "0"));
				history.Add(new DBField("auflage", OleDbType.VarChar, 25, false, "0"));
				history.Add(new DBField("ausleihstatus", OleDbType.BigInt, 8, false, "0"));
				history.Add(new DBField("schlagwort", OleDbType.VarChar, 255, false, "0"));
				history.Add(new DBField("historie", OleDbType.LongVarWChar, 0, false, ""));
				history.Add(new DBField("auswahl", OleDbType.Boolean, 1, false, false.ToString()));
				history.Add(new DBField("löschdatum", OleDbType.Date, 8, false, DateTime.Today.ToShortDateString()));
				history.InitCommands();

				// The "ausgeliehen" table is created here and registered with AddTable, then
				// fetched back through the indexer so the field refers to the instance held by the
				// DBCore.
				rentTable = new DBTable("ausgeliehen", database, null, "");
				database.AddTable(rentTable);
				rentTable = database["ausgeliehen"];
				rentTable.Add(new DBField("ID", OleDbType.BigInt, 8, true));
				rentTable.Add(new DBField("paket", OleDbType.VarChar, 50, false, ""));
				rentTable.Add(new DBField("klasse", OleDbType.VarChar, 50, false, ""));
				rentTable.Add(new DBField("vorname", OleDbType.VarChar, 30, false, ""));
				rentTable.Add(new DBField("nachname", OleDbType.VarChar, 30, false, ""));
				rentTable.Add(new DBField("titel", OleDbType.VarChar, 255, false, ""));
				rentTable.Add(new DBField("ausleihdatum", OleDbType.DBDate, 8, false, "11.11.1111"));
				rentTable.Add(new DBField("rückgabedatum", OleDbType.DBDate, 8, false, "11.11.1111"));
				rentTable.InitCommands();
			}
			else
			{
				MessageBox.Show("Die Tabellen der Datenbank konnten nicht ausgelesen werden.", ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Liste der Schueler Exemplare aus DB entnehmen
		/// </summary>
		public void CreateStudentList(string name, out ArrayList list)
		{
			// Fills list with a StudentInfo for each non-deleted student whose class text equals
			// name and whose "teilnahme" flag is set. If any of the three flag columns is missing
			// or not a bool, the catch treats the student as taking part, with no entitlement and
			// no support.
			list = new ArrayList();
			// StudentInfo must be a value type, since its fields are assigned on an unassigned
			// local. ArrayList.Add boxes a copy, so reusing info for the next row leaves entries
			// already added unchanged.
			StudentInfo info;
			DataTable dataSt = students.Table;
			foreach (DataRow row in dataSt.Rows)
			{
				if (row.RowState != DataRowState.Deleted && name.ToString() == row["klasse"].ToString())
				{
					info.number = row["nummer"].ToString();
					info.lastName = row["nachname"].ToString();
					info.firstName = row["vorname"].ToString();
					try
					{
						info.takesPart = (bool)row["teilnahme"];
						info.entitled = (bool)row["leistungsberechtigt"];
						info.supported = (bool)row["gefördert"];
					}
					catch
					{
						// Spaltennamen nicht gefunden, oder Fehler bei der Konvertierung
						info.takesPart = true;
						info.entitled = false;
						info.supported = false;
					}
					// Teilnehmer überprüfen
					if (info.takesPart)
					{
						list.Add(info);
					}
				}

			}
		}

		/// <summary>
		/// Aufsteigende Sortierung der Schueler aus DB nach Namen.
		/// </summary>
		public void SortStudentList(ref ArrayList list)
		{
			// Bubble Sort
			int nSort = 0;
			// Sorts by the text "lastName, firstName" with the culture-aware String.CompareTo.
			// Each outer pass moves the largest remaining entry to the end, so the last nSort
			// entries are final and the inner loop stops before them. A pass with no swap ends the
			// method. Example: B, A, C becomes A, B, C in pass one, and pass two makes no swap and
			// returns.
			for (int nNum = 0; nNum < list.Count; nNum++)
			{
				bool bSortier = false;
				for (int n = 1; n < list.Count - nSort; n++)
				{
					StudentInfo m = (StudentInfo)list[n];
					// Joining with ", " keeps students with equal last names ordered by first
					// name.
					string strN = m.lastName + ", " + m.firstName;
					m = (StudentInfo)list[n - 1];
					string strM = m.lastName + ", " + m.firstName;

					if (strN.CompareTo(strM) < 0)
					{
						m = (StudentInfo)list[n];
						list[n] = list[n - 1];
						list[n - 1] = m;
						bSortier = true;
					}
				}
				if (bSortier == false)
				{
					return;
				}
				nSort++;
			}
		}

		/// <summary>
		/// MessageBox-Methode für Informationen
		/// </summary>
		public void Info(string text)
		{
			MessageBox.Show(text, "CALBELIX-Bücherei", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Buchetiketten drucken
		/// </summary>
		public void PrintBookCards(IntPtr handle, LlPrintMode printMode, bool smallCard)
		{
			// Prints cards for all books by passing no selection to the overload below.
			PrintBookCards(handle, printMode, smallCard, null);
		}

		/// <summary>
		/// Buchausweise drucken
		/// </summary>
		public void PrintBookCards(IntPtr handle, LlPrintMode printMode, bool smallCard, ArrayList books)
		{
			// smallCard picks buchetikett.lbl, otherwise buchausweis.lbl is used, both from the
			// data folder. When books is not null, only books whose number string it contains are
			// printed; otherwise every non-deleted book is printed. Unregistered copies keep the
			// title "Demo Buch" on every card.
			string path = DataPath;
			if (smallCard)
			{
				path = System.IO.Path.Combine(path, "buchetikett.lbl");
			}
			else
			{
				path = System.IO.Path.Combine(path, "buchausweis.lbl");
			}

			bool started = false;
			bool print = false;
			try
			{

				// Every variable a label can use is added before LlPrintWithBoxStart opens the
				// project. The placeholder values stay in place until the first record overwrites
				// them.
				LL.Variables.Add("Schulname", school);
				LL.Variables.Add("Druckdatum", printDate.ToShortDateString());

				LL.Variables.Add("Titel", "Demo Buch");
				LL.Variables.Add("Signatur", "");
				LL.Variables.Add("Anschaffungsdatum", "");
				LL.Variables.Add("Buchnummer", "");

				if (smallCard)
				{
					LL.Core.LlPrintWithBoxStart(
						LlProject.Label, path, printMode, LlBoxType.NormalWait, handle,
						@"teacher's little helper - Bücherei [Buchetikett]");
				}
				else
				{
					LL.Core.LlPrintWithBoxStart(
						LlProject.Label, path, printMode, LlBoxType.NormalWait, handle,
						@"teacher's little helper - Bücherei [Buchausweis]");
				}
				// From here on, a failure must close the job with LlPrintEnd, and the general
				// catch checks this flag to decide.
				started = true;

				if (printMode != LlPrintMode.Normal)
				{
					// For any mode other than Normal, the user picks the printer or export target
					// in the options dialog before any card is printed.
					LL.Core.LlPrintOptionsDialog(handle, "Druckeinstellungen");
				}

				// The chosen export target. "PRV" means preview, which is displayed and then
				// deleted after LlPrintEnd.
				string prnDestination = LL.Core.LlPrintGetOptionString(LlPrintOptionString.Export);

				if (smallCard)
				{
					LL.Core.LlPrintSetBoxText(
						"teacher's little helper - Bücherei [Buchetikett]\n\n" +
						"Die Buchetiketten werden erstellt.\n" +
						"Bitte warten...", 0);
				}
				else
				{
					LL.Core.LlPrintSetBoxText(
						"teacher's little helper - Bücherei [Buchausweis]\n\n" +
						"Die Buchausweise werden erstellt.\n" +
						"Bitte warten...", 0);
				}

				for (int row = 0; row < Books.Rows.Count; row++)
				{
					DataRow dr = Books.Rows[row];
					if (dr.RowState != DataRowState.Deleted)
					{
						if (books == null || books.Contains(dr["nummer"].ToString()))
						{
							if (registred)
							{
								LL.Variables.Add("Titel", dr["titel"].ToString());
							}
							LL.Variables.Add("Signatur", dr["signatur"].ToString());

							// A DBNull purchase date throws InvalidCastException here, which ends
							// the started job in the general catch and is rethrown.
							DateTime date = (DateTime)dr["anschaffungsdatum"];

							LL.Variables.Add("Anschaffungsdatum", date.ToShortDateString());
							LL.Variables.Add("Buchnummer", dr["nummer"].ToString());

							LL.Core.LlPrint();

							if (smallCard)
							{
								// Progress uses the row index over all book rows, including
								// skipped and deleted ones. With 4 rows, row index 2 shows
								// (2+1)*100/4 = 75.
								LL.Core.LlPrintSetBoxText(
									"teacher's little helper - Bücherei [Buchetikett]\n\n" +
									"Die Buchetiketten werden erstellt.\n" +
									"Bitte warten...", ((row + 1) * 100 / Books.Rows.Count));
							}
							else
							{
								LL.Core.LlPrintSetBoxText(
									"teacher's little helper - Bücherei [Buchausweis]\n\n" +
									"Die Buchausweise werden erstellt.\n" +
									"Bitte warten...", ((row + 1) * 100 / Books.Rows.Count));
							}
							if (!print)
							{
								print = true;
							}
						}
					}
				}

				// print is true once at least one card went out. Otherwise the job is still ended,
				// and a notice says there are no books.
				if (print)
				{
					LL.Core.LlPrintEnd(0);

					if (prnDestination == "PRV")
					{
						LL.Core.LlPreviewDisplay(path, "", handle);
						LL.Core.LlPreviewDeleteFiles(path, "");
					}
				}
				else
				{
					LL.Core.LlPrintEnd(0);
					Info("Es sind im Moment keine Bücher in der Datenbank vorhanden.");
				}
				started = false;
			}
			catch (LL_User_Aborted_Exception)
			{
				// User pressed cancel - no operation
			}
			catch (Exception)
			{
				// Any other exception closes a started job before it is rethrown, so List & Label
				// is not left inside an open print job.
				if (started)
				{
					LL.Core.LlPrintEnd(0);
				}
				throw;
			}
		}

		/// <summary>
		/// Schuelerausweise drucken
		/// </summary>
		public void PrintStudentCards(IntPtr handle, LlPrintMode printMode, bool picture)
		{
			// Prints cards for all students by passing no selection to the overload below.
			PrintStudentCards(handle, printMode, picture, null);
		}

		/// <summary>
		/// Schuelerausweise drucken.
		/// </summary>
		public void PrintStudentCards(IntPtr handle, LlPrintMode printMode, bool picture, ArrayList students)
		{
			// Follows the same flow as PrintBookCards, but over students. picture picks
			// bildausweis.lbl and adds the "Bild" variable, filled from the "bild" column.
			// students filters by student number. Unregistered copies keep the demo names, while
			// class, birth date and number are real.
			string path = DataPath;
			if (picture)
			{
				path = System.IO.Path.Combine(path, "bildausweis.lbl");
			}
			else
			{
				path = System.IO.Path.Combine(path, "ausweis.lbl");
			}

			bool started = false;
			bool print = false;
			try
			{

				LL.Variables.Add("Schulname", school);
				LL.Variables.Add("Klasse", "");
				LL.Variables.Add("Druckdatum", printDate.ToShortDateString());

				LL.Variables.Add("Vorname", "Demo");
				LL.Variables.Add("Nachname", "Schüler");
				LL.Variables.Add("Geburtsdatum", "");
				LL.Variables.Add("Schülernummer", "");
				if (picture)
				{
					LL.Variables.Add("Bild", "");
				}

				LL.Core.LlPrintWithBoxStart(
					LlProject.Label, path, printMode, LlBoxType.NormalWait, handle,
					@"teacher's little helper - Bücherei [Schülerausweis]");
				started = true;

				if (printMode != LlPrintMode.Normal)
				{
					LL.Core.LlPrintOptionsDialog(handle, "Druckeinstellungen");
				}

				string prnDestination = LL.Core.LlPrintGetOptionString(LlPrintOptionString.Export);

				LL.Core.LlPrintSetBoxText(
					"teacher's little helper - Bücherei [Schülerausweis]\n\n" +
					"Die Schülerausweise werden erstellt.\n" +
					"Bitte warten...", 0);

				for (int row = 0; row < Students.Rows.Count; row++)
				{
					DataRow dr = Students.Rows[row];
					if (dr.RowState != DataRowState.Deleted)
					{
						if (students == null || students.Contains(dr["nummer"].ToString()))
						{
							if (registred)
							{
								LL.Variables.Add("Vorname", dr["vorname"].ToString());
								LL.Variables.Add("Nachname", dr["nachname"].ToString());
							}
							LL.Variables.Add("Klasse", dr["klasse"].ToString());

							// A DBNull birth date throws InvalidCastException here and is rethrown
							// after the job is ended.
							DateTime date = (DateTime)dr["geburtsdatum"];

							LL.Variables.Add("Geburtsdatum", date.ToShortDateString());
							LL.Variables.Add("Schülernummer", dr["nummer"].ToString());
							if (picture)
							{
								LL.Variables.Add("Bild", dr["bild"].ToString());
							}
							LL.Core.LlPrint();

							// Progress is computed over all student rows, so filtered-out rows
							// still move the bar forward in steps of 100 divided by the row count.
							LL.Core.LlPrintSetBoxText(
								"teacher's little helper - Bücherei [Schülerausweis]\n\n" +
								"Die Schülerausweise werden erstellt.\n" +
								"Bitte warten...", ((row + 1) * 100 / Students.Rows.Count));

							if (!print)
							{
								print = true;
							}
						}
					}
				}

				if (print)
				{
					LL.Core.LlPrintEnd(0);

					if (prnDestination == "PRV")
					{
						LL.Core.LlPreviewDisplay(path, "", handle);
						LL.Core.LlPreviewDeleteFiles(path, "");
					}
				}
				else
				{
					LL.Core.LlPrintEnd(0);
					Info("Es sind im Moment keine Schüler in der Datenbank vorhanden.");
				}
				started = false;
			}
			catch (LL_User_Aborted_Exception)
			{
				// User pressed cancel - no operation
			}
			catch (Exception)
			{
				if (started)
				{
					LL.Core.LlPrintEnd(0);
				}
				throw;
			}
		}

		/// <summary>
		/// Schuelerausweis drucken
		/// </summary>
		public void PrintStudentCard(IntPtr handle, LlPrintMode printMode, string number, bool picture)
		{
			// Prints one student's card. With picture, the project is ausweis.lbl in the "bild"
			// subfolder of the data folder, not the bildausweis.lbl that PrintStudentCards uses.
			// All variables hold this student's values before the job starts.
			string path = DataPath;
			if (picture)
			{
				path = System.IO.Path.Combine(path, "bild");
			}
			path = System.IO.Path.Combine(path, "ausweis.lbl");

			bool started = false;
			try
			{
				// The lookup and all variables come before LlPrintWithBoxStart, so an exception
				// here leaves started false and is rethrown without calling LlPrintEnd.
				DataRow dr = StudentTable.Reader.Find("nummer", number);

				LL.Variables.Add("Schulname", school);
				LL.Variables.Add("Druckdatum", printDate.ToShortDateString());

				if (registred)
				{
					LL.Variables.Add("Vorname", dr["vorname"].ToString());
					LL.Variables.Add("Nachname", dr["nachname"].ToString());
				}
				else
				{
					LL.Variables.Add("Vorname", "Demo");
					LL.Variables.Add("Nachname", "Schüler");
				}
				LL.Variables.Add("Klasse", dr["klasse"].ToString());

				DateTime date = (DateTime)dr["geburtsdatum"];

				LL.Variables.Add("Geburtsdatum", date.ToShortDateString());
				LL.Variables.Add("Schülernummer", number);
				if (picture)
				{
					LL.Variables.Add("Bild", dr["bild"].ToString());
				}
				LL.Core.LlPrintWithBoxStart(
					LlProject.Label, path, printMode, LlBoxType.NormalWait, handle,
					@"teacher's little helper - Bücherei [Schülerausweis]");
				started = true;

				if (printMode != LlPrintMode.Normal)
				{
					LL.Core.LlPrintOptionsDialog(handle, "Druckeinstellungen");
				}

				string prnDestination = LL.Core.LlPrintGetOptionString(LlPrintOptionString.Export);

				LL.Core.LlPrintSetBoxText(
					"teacher's little helper - Bücherei [Schülerausweis]\n\n" +
					"Die Schülerausweise werden erstellt.\n" +
					"Bitte warten...", 0);

				// A single LlPrint outputs the one card, so the progress bar jumps from 0 straight
				// to 100.
				LL.Core.LlPrint();

				LL.Core.LlPrintSetBoxText(
					"teacher's little helper - Bücherei [Schülerausweis]\n\n" +
					"Die Schülerausweise werden erstellt.\n" +
					"Bitte warten...", 100);

				LL.Core.LlPrintEnd(0);

				if (prnDestination == "PRV")
				{
					LL.Core.LlPreviewDisplay(path, "", handle);
					LL.Core.LlPreviewDeleteFiles(path, "");
				}
				started = false;
			}
			catch (LL_User_Aborted_Exception)
			{
				// User pressed cancel - no operation
			}
			catch (Exception)
			{
				if (started)
				{
					LL.Core.LlPrintEnd(0);
				}
				throw;
			}
		}

		/// <summary>
		/// Erinnerung drucken.
		/// </summary>
		public void PrintNotifications(IntPtr handle, LlPrintMode printMode, bool barCode = false)
		{
			// Prints overdue notices as a list project: one card per student with at least one
			// loan due before today, with those loans listed as rows. barCode selects
			// erinnerung2.lst instead of erinnerung.lst.
			string path = System.IO.Path.Combine(DataPath, barCode ? "erinnerung2.lst" : "erinnerung.lst");

			bool started = false;
			bool print = false;
			try
			{
				LL.Variables.Add("Schulname", school);
				
				LL.Variables.Add("Klasse", "Demoklasse");
				LL.Variables.Add("Nachname", "Schüler");
				LL.Variables.Add("Vorname", "Demo");

				// The list fields are declared with empty values so the project knows them before
				// the job starts. Variables describe the student, and fields describe the rows for
				// each loan.
				LL.Fields.Add("Titel", "");
				LL.Fields.Add("Buchnummer", "");
				LL.Fields.Add("Autor", "");
				LL.Fields.Add("Ausleihdatum", "");
				LL.Fields.Add("Rückgabedatum", "");

				LL.Core.LlPrintWithBoxStart(
					LlProject.List, path, printMode, LlBoxType.NormalWait, handle,
					@"teacher's little helper - Bücherei [Erinnerung]");
				started = true;

				if (printMode != LlPrintMode.Normal)
				{
					LL.Core.LlPrintOptionsDialog(handle, "Druckeinstellungen");
				}

				string prnDestination = LL.Core.LlPrintGetOptionString(LlPrintOptionString.Export);
				LL.Core.LlPrintSetBoxText("teacher's little helper - Bücherei [Erinnerung]\n\nDie Erinnerungen werden erstellt.\nBitte warten...", 0);
				LL.Core.LlPrintSetProjectParameter("SaveAs.Format", "LLDATA", LlProjectParameterFlag.Local);

				for (int row = 0; row < Students.Rows.Count; row++)
				{
					DataRow dr = Students.Rows[row];
					if (dr.RowState != DataRowState.Deleted)
					{
						// Reset moves the loan reader back to the first row, so HasNext and Next
						// scan all loans again for this student.
						LendTable.Reader.Reset();
						// Only loans whose return date is before today (overdue) pass this filter;
						// the same two filters must be used in HasNext and Next so that both calls
						// walk the same set of rows.
						if (LendTable.Reader.HasNext(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal),
							new DBFilter("rückgabedatum", DateTime.Today.ToShortDateString(), DBFilterType.Smaller)))
						{
							if (!print)
							{
								print = true;
							}

							DataRow drl = null;
							// When the copy is unregistered, the demo name and class set above
							// stay on every card.
							if (registred)
							{
								LL.Variables.Add("Nachname", dr["nachname"].ToString());
								LL.Variables.Add("Vorname", dr["vorname"].ToString());
								LL.Variables.Add("Klasse", dr["klasse"].ToString());
							}

							// new address card
							do
							{
							} while (!LL.Core.LlPrint());

							// Each Next returns the next matching loan and moves the reader past
							// it. The loop ends when HasNext finds no further overdue loan for
							// this student.
							while (LendTable.Reader.HasNext(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal),
								new DBFilter("rückgabedatum", DateTime.Today.ToShortDateString(), DBFilterType.Smaller)))
							{
								drl = LendTable.Reader.Next(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal),
									new DBFilter("rückgabedatum", DateTime.Today.ToShortDateString(), DBFilterType.Smaller));
								if (drl.RowState != DataRowState.Deleted)
								{
									// The book is looked up by number twice, once for the title
									// and once for the author.
									LL.Fields.Add("Titel", BookTable.Reader.Find("nummer", drl["buchnummer"].ToString())["titel"].ToString());
									LL.Fields.Add("Buchnummer", drl["buchnummer"].ToString());
									LL.Fields.Add("Autor", BookTable.Reader.Find("nummer", drl["buchnummer"].ToString())["autor"].ToString());

									DateTime date = (DateTime)drl["ausleihdatum"];
									LL.Fields.Add("Ausleihdatum", date.ToShortDateString());
									date = (DateTime)drl["rückgabedatum"];
									LL.Fields.Add("Rückgabedatum", date.ToShortDateString());

									// When the page is full, LlPrintFields returns RepeatData.
									// LlPrint, retried until it reports success, starts a new
									// page, and the same record is passed again until it fits.
									while (LL.Core.LlPrintFields() == RepeatData)
									{
										do
										{
										} while (!LL.Core.LlPrint());
									}
								}
							}
						}
						// Progress counts over every student row, so row index 9 of 20 rows shows
						// (9+1)*100/20 = 50.
						LL.Core.LlPrintSetBoxText("teacher's little helper - Bücherei [Erinnerung]\n\nDie Erinnerungen werden erstellt." + "\nBitte warten...", ((row + 1) * 100 / Students.Rows.Count));
					}
				}
				// LlPrintFieldsEnd is called once, after all students, and repeated while it
				// returns RepeatData so the last rows and the footer can go onto extra pages.
				do
				{
				} while (LL.Core.LlPrintFieldsEnd() == RepeatData);

				if (print)
				{
					LL.Core.LlPrintEnd(0);

					if (prnDestination == "PRV")
					{
						LL.Core.LlPreviewDisplay(path, "", handle);
						LL.Core.LlPreviewDeleteFiles(path, "");
					}
				}
				else
				{
					LL.Core.LlPrintEnd(0);
					Info("Es sind im Moment keine Bücher überzogen.");
				}
				started = false;
			}
			catch (LL_User_Aborted_Exception)
			{
				// User pressed cancel - no operation
			}
			catch (Exception)
			{
				if (started)
				{
					LL.Core.LlPrintEnd(0);
				}
				throw;
			}
		}

		/// <summary>
		/// Quittung drucken.
		/// </summary>
		public void PrintReceipt(IntPtr handle, LlPrintMode printMode, StudentInfo student)
		{
			// Prints one receipt that lists every loan of student with its new price, discounted
			// loan price and running totals. Nothing is printed, and only a notice is shown, when
			// the student row is missing, the student does not take part, or has no loans.
			string path = System.IO.Path.Combine(DataPath, "quittung.lst");

			bool started = false;
			bool print = false;

			// Discount percentages for entitled students (Rabatt2) and supported students
			// (Rabatt3), read once before the job starts.
			decimal ermaessigung2 = (decimal)Configuration.Instance.Read(@"configuration\calbelix\Rabatt2", DataType.Decimal);
			decimal ermaessigung3 = (decimal)Configuration.Instance.Read(@"configuration\calbelix\Rabatt3", DataType.Decimal);

			try
			{
				LL.Variables.Add("Schulname", school);
				
				LL.Variables.Add("Druckdatum", printDate.ToShortDateString());
				LL.Variables.Add("Klasse", "");
				if (registred)
				{
					LL.Variables.Add("Nachname", student.lastName);
					LL.Variables.Add("Vorname", student.firstName);
				}
				else
				{
					LL.Variables.Add("Nachname", "Schüler");
					LL.Variables.Add("Vorname", "Demo");
				}

				LL.Fields.Add("Titel", "");
				LL.Fields.Add("Buchnummer", "");
				LL.Fields.Add("Neupreis", 0);
				LL.Fields.Add("Leihpreis", 0);
				LL.Fields.Add("Summe.Neupreis", 0);
				LL.Fields.Add("Summe.Leihpreis", 0);
				LL.Fields.Add("Nummer", "0");
				LL.Fields.Add("Rückgabedatum", "");

				LL.Core.LlPrintWithBoxStart(
					LlProject.List, path, printMode, LlBoxType.NormalWait, handle,
					@"teacher's little helper - Bücherei [Quittung]");
				started = true;

				if (printMode != LlPrintMode.Normal)
				{
					LL.Core.LlPrintOptionsDialog(handle, "Druckeinstellungen");
				}

				string prnDestination = LL.Core.LlPrintGetOptionString(LlPrintOptionString.Export);
				LL.Core.LlPrintSetBoxText("teacher's little helper - Bücherei [Quittung]\n\nDie Quittung wird erstellt." + "\nBitte warten...", 0);

				// The row is looked up again, so the flags and the class come from the table. The
				// names of the passed StudentInfo are used only for the variables above.
				DataRow dr = StudentTable.Reader.Find("nummer", student.number);

				if (dr != null && (bool)dr["teilnahme"])
				{
					// Reset makes the loan reader start from the first row for this student's
					// HasNext, Count and Next calls.
					LendTable.Reader.Reset();
					if (LendTable.Reader.HasNext(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal)))
					{
						if (!print)
						{
							print = true;
						}
						DataRow drl = null;
						if (registred)
						{
							LL.Variables.Add("Nachname", dr["nachname"].ToString());
							LL.Variables.Add("Vorname", dr["vorname"].ToString());
						}
						LL.Variables.Add("Klasse", dr["klasse"].ToString());

						int row = 0;
						// Number of this student's loans, used only for the progress bar: after
						// the 3rd of 4 loans it shows 3*100/4 = 75.
						int count = LendTable.Reader.Count(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal));

						// new address card
						do
						{
						} while (!LL.Core.LlPrint());
						decimal neupreis = 0;
						decimal leihpreis = 0;
						while (LendTable.Reader.HasNext(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal)))
						{
							drl = LendTable.Reader.Next(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal));
							if (drl.RowState != DataRowState.Deleted)
							{
								decimal n = 0;
								decimal l = 0;

								DataRow drBook = BookTable.Reader.Find("nummer", drl["buchnummer"].ToString());

								n = (decimal)drBook["neupreis"];
								l = (decimal)drBook["leihpreis"];

								// The loan price is reduced by a percentage, and the entitled
								// discount takes precedence over the supported one. Example: a
								// loan price of 5.00 with Rabatt2 = 20 gives 5.00 − 0.05 × 20 =
								// 4.00. No rounding is applied here, unlike in CreateBookTable.
								if ((bool)dr["leistungsberechtigt"] && ermaessigung2 > 0)
								{
									l = l - ((l / 100) * ermaessigung2);
								}
								else if ((bool)dr["gefördert"] && ermaessigung3 > 0)
								{
									l = l - ((l / 100) * ermaessigung3);
								}

								// Each printed row carries the sums up to and including itself, so
								// the last row shows the totals.
								neupreis += n;
								leihpreis += l;

								LL.Fields.Add("Titel", drBook["titel"].ToString());
								LL.Fields.Add("Buchnummer", drBook["nummer"].ToString());
								LL.Fields.Add("Neupreis", n);
								LL.Fields.Add("Leihpreis", l);
								LL.Fields.Add("Summe.Neupreis", neupreis);
								LL.Fields.Add("Summe.Leihpreis", leihpreis);
								DateTime date = (DateTime)drl["rückgabedatum"];
								LL.Fields.Add("Rückgabedatum", date.ToShortDateString());

								// "Nummer" is the 1-based line number on the receipt.
								row++;
								LL.Fields.Add("Nummer", row.ToString());
								// Here LlPrint is called once for each RepeatData, not retried as
								// it is for the address card.
								while (LL.Core.LlPrintFields() == RepeatData)
								{
									LL.Core.LlPrint();
								}

								LL.Core.LlPrintSetBoxText("teacher's little helper - Bücherei [Quittung]\n\nDie Quittung wird erstellt." + "\nBitte warten...", (row * 100) / count);
							}
						}
						// The field list is closed right after this student's rows, which finishes
						// the receipt.
						do
						{
						} while (LL.Core.LlPrintFieldsEnd() == RepeatData);
					}
				}

				if (print)
				{
					LL.Core.LlPrintEnd(0);

					if (prnDestination == "PRV")
					{
						LL.Core.LlPreviewDisplay(path, "", handle);
						LL.Core.LlPreviewDeleteFiles(path, "");
					}
				}
				else
				{
					LL.Core.LlPrintEnd(0);
					Info("Es sind im Moment keine Bücher an diesen Schüler verliehen.");
				}
				started = false;
			}
			catch (LL_User_Aborted_Exception)
			{
				// User pressed cancel - no operation
			}
			catch (Exception)
			{
				if (started)
				{
					LL.Core.LlPrintEnd(0);
				}
				throw;
			}
		}

		/// <summary>
		/// Quittungen drucken.
		/// </summary>
		public void PrintReceipts(IntPtr handle, LlPrintMode printMode, bool barCode)
		{
			PrintReceipts(handle, printMode, null, barCode);
		}

		/// <summary>
		/// Quittungen drucken.
		/// </summary>
		public void PrintReceipts(IntPtr handle, LlPrintMode printMode, ArrayList classes, bool barCode)
		{
			// Prints one receipt for each participating student who has loans, in table order.
			// classes filters by exact class text. Prices, discounts and totals work as in
			// PrintReceipt, with the totals starting again at zero for each student. barCode picks
			// quittung2.lst.
			string path = System.IO.Path.Combine(DataPath, barCode ? "quittung2.lst" : "quittung.lst");

			bool started = false;
			bool print = false;

			decimal ermaessigung2 = (decimal)Configuration.Instance.Read(@"configuration\calbelix\Rabatt2", DataType.Decimal);
			decimal ermaessigung3 = (decimal)Configuration.Instance.Read(@"configuration\calbelix\Rabatt3", DataType.Decimal);

			try
			{
				LL.Variables.Add("Schulname", school);
				
				LL.Variables.Add("Druckdatum", printDate.ToShortDateString());
				LL.Variables.Add("Klasse", "");
				LL.Variables.Add("Nachname", "Schüler");
				LL.Variables.Add("Vorname", "Demo");

				// List Fields
				LL.Fields.Add("Titel", "");
				LL.Fields.Add("Buchnummer", "");
				LL.Fields.Add("Neupreis", 0);
				LL.Fields.Add("Leihpreis", 0);
				LL.Fields.Add("Summe.Neupreis", 0);
				LL.Fields.Add("Summe.Leihpreis", 0);
				LL.Fields.Add("Nummer", "0");
				LL.Fields.Add("Rückgabedatum", "");

				LL.Core.LlPrintWithBoxStart(
					LlProject.List, path, printMode, LlBoxType.NormalWait, handle,
					@"teacher's little helper - Bücherei [Quittung]");
				started = true;

				if (printMode != LlPrintMode.Normal)
				{
					LL.Core.LlPrintOptionsDialog(handle, "Druckeinstellungen");
				}

				string prnDestination = LL.Core.LlPrintGetOptionString(LlPrintOptionString.Export);

				LL.Core.LlPrintSetBoxText("teacher's little helper - Bücherei [Quittung]\n\nDie Quittungen werden erstellt." +
					"\nBitte warten...", 0);

				for (int row1 = 0; row1 < Students.Rows.Count; row1++)
				{
					DataRow dr = Students.Rows[row1];
					// The cast of "teilnahme" requires a bool in that column for every non-deleted
					// student.
					if (dr.RowState != DataRowState.Deleted && (bool)dr["teilnahme"])
					{
						if (classes == null || classes.Contains(dr["klasse"].ToString()))
						{
							// Reset gives each student a fresh scan over all loans.
							LendTable.Reader.Reset();
							if (LendTable.Reader.HasNext(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal)))
							{
								if (!print)
								{
									print = true;
								}
								DataRow drl = null;
								// The class is set for every student, but the names only when the
								// copy is registered; otherwise the demo names stay.
								LL.Variables.Add("Klasse", dr["klasse"].ToString());
								if (registred)
								{
									LL.Variables.Add("Nachname", dr["nachname"].ToString());
									LL.Variables.Add("Vorname", dr["vorname"].ToString());
								}
								int row = 0;

								// new address card
								do
								{
								} while (!LL.Core.LlPrint());                        
								decimal neupreis = 0;
								decimal leihpreis = 0;
								while (LendTable.Reader.HasNext(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal)))
								{
									drl = LendTable.Reader.Next(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal));
									if (drl.RowState != DataRowState.Deleted)
									{
										decimal n = 0;
										decimal l = 0;

										DataRow drBook = BookTable.Reader.Find("nummer", drl["buchnummer"].ToString());

										n = (decimal)drBook["neupreis"];
										l = (decimal)drBook["leihpreis"];

										if ((bool)dr["leistungsberechtigt"] && ermaessigung2 > 0)
										{
											l = l - ((l / 100) * ermaessigung2);
										}
										else if ((bool)dr["gefördert"] && ermaessigung3 > 0)
										{
											l = l - ((l / 100) * ermaessigung3);
										}

										neupreis += n;
										leihpreis += l;

										LL.Fields.Add("Titel", drBook["titel"].ToString());
										LL.Fields.Add("Buchnummer", drBook["nummer"].ToString());
										LL.Fields.Add("Neupreis", n);
										LL.Fields.Add("Leihpreis", l);
										LL.Fields.Add("Summe.Neupreis", neupreis);
										LL.Fields.Add("Summe.Leihpreis", leihpreis);
										DateTime date = (DateTime)drl["rückgabedatum"];
										LL.Fields.Add("Rückgabedatum", date.ToShortDateString());

										row++;
										LL.Fields.Add("Nummer", row.ToString());
										while (LL.Core.LlPrintFields() == RepeatData)
										{
											LL.Core.LlPrint();
										}
									}
								}
								// Closing the field list for each student ends that student's
								// receipt, so the next address card starts fresh.
								do
								{
								} while (LL.Core.LlPrintFieldsEnd() == RepeatData);
							}
							// Progress is updated only for students that pass the class filter,
							// but it is computed over all rows.
							LL.Core.LlPrintSetBoxText("teacher's little helper - Bücherei [Quittung]\n\nDie Quittungen werden erstellt." + 
								"\nBitte warten...", ((row1 + 1) * 100) / Students.Rows.Count);
						}
					}
				}

				if (print)
				{
					LL.Core.LlPrintEnd(0);

					if (prnDestination == "PRV")
					{
						LL.Core.LlPreviewDisplay(path, "", handle);
						LL.Core.LlPreviewDeleteFiles(path, "");
					}
				}
				else
				{
					LL.Core.LlPrintEnd(0);
					Info("Es sind im Moment keine Bücher verliehen.");
				}
				started = false;
			}
			catch (LL_User_Aborted_Exception)
			{
				// User pressed cancel - no operation
			}
			catch (Exception)
			{
				if (started)
				{
					LL.Core.LlPrintEnd(0);
				}
				throw;
			}
		}

		/// <summary>
		/// Quittungen drucken.
		/// </summary>
		public void PrintPacketReceipts(IntPtr handle, LlPrintMode printMode, string packet, bool barCode)
		{
			// For each participating student, lists the loans that belong to the given package,
			// with the package price taken from each loan row. Unlike the other list reports, the
			// job is ended and the preview shown even when no student had such a loan, and no
			// notice appears.
			string path = System.IO.Path.Combine(DataPath, barCode ? "paketquittung2.lst" : "paketquittung.lst");

			bool started = false;
			try
			{
				LL.Variables.Add("Schulname", school);
				
				LL.Variables.Add("Druckdatum", printDate.ToShortDateString());
				LL.Variables.Add("Klasse", "");
				LL.Variables.Add("Nachname", "Schüler");
				LL.Variables.Add("Vorname", "Demo");

				// List Fields
				LL.Fields.Add("Titel", "");
				LL.Fields.Add("Buchnummer", "");
				LL.Fields.Add("Paketpreis", 0);
				LL.Fields.Add("Nummer", "0");
				LL.Fields.Add("Rückgabedatum", "");

				LL.Core.LlPrintWithBoxStart(
					LlProject.List, path, printMode, LlBoxType.NormalWait, handle,
					@"teacher's little helper - Bücherei [Paketquittung]");
				started = true;

				if (printMode != LlPrintMode.Normal)
				{
					LL.Core.LlPrintOptionsDialog(handle, "Druckeinstellungen");
				}

				string prnDestination = LL.Core.LlPrintGetOptionString(LlPrintOptionString.Export);

				LL.Core.LlPrintSetBoxText("teacher's little helper - Bücherei [Paketquittung]\n\nDie Quittungen werden erstellt." +
					"\nBitte warten...", 0);

				for (int row1 = 0; row1 < Students.Rows.Count; row1++)
				{
					DataRow dr = Students.Rows[row1];
					if (dr.RowState != DataRowState.Deleted && (bool)dr["teilnahme"])
					{
						LendTable.Reader.Reset();
						// Both filters must match: the student's number and the exact package
						// name.
						if (LendTable.Reader.HasNext(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal),
							new DBFilter("paket", packet, DBFilterType.Equal)))
						{
							DataRow drl = null;
							LL.Variables.Add("Klasse", dr["klasse"].ToString());
							if (registred)
							{
								LL.Variables.Add("Nachname", dr["nachname"].ToString());
								LL.Variables.Add("Vorname", dr["vorname"].ToString());
							}

							int row = 0;

							// new address card
							do
							{
							} while (!LL.Core.LlPrint());

							while (LendTable.Reader.HasNext(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal),
								new DBFilter("paket", packet, DBFilterType.Equal)))
							{
								drl = LendTable.Reader.Next(new DBFilter("schülernummer", dr["nummer"].ToString(), DBFilterType.Equal),
									new DBFilter("paket", packet, DBFilterType.Equal));
								if (drl.RowState != DataRowState.Deleted)
								{
									DataRow drBook = BookTable.Reader.Find("nummer", drl["buchnummer"].ToString());
									
									LL.Fields.Add("Titel", drBook["titel"].ToString());
									LL.Fields.Add("Buchnummer", drBook["nummer"].ToString());
									// The cast requires the paketpreis column to hold a decimal,
									// which is how Currency columns are read.
									LL.Fields.Add("Paketpreis", (decimal)drl["paketpreis"]);
									DateTime date = (DateTime)drl["rückgabedatum"];
									LL.Fields.Add("Rückgabedatum", date.ToShortDateString());

									row++;
									LL.Fields.Add("Nummer", row.ToString());
									while (LL.Core.LlPrintFields() == RepeatData)
									{
										LL.Core.LlPrint();
									}
								}
							}
							do
							{
							} while (LL.Core.LlPrintFieldsEnd() == RepeatData);
						}
						LL.Core.LlPrintSetBoxText("teacher's little helper - Bücherei [Paketquittung]\n\nDie Quittungen werden erstellt." +
							"\nBitte warten...", ((row1 + 1) * 100) / Students.Rows.Count);
					}
				}

				LL.Core.LlPrintEnd(0);
				if (prnDestination == "PRV")
				{
					LL.Core.LlPreviewDisplay(path, "", handle);
					LL.Core.LlPreviewDeleteFiles(path, "");
				}

				started = false;
			}
			catch (LL_User_Aborted_Exception)
			{
				// User pressed cancel - no operation
			}
			catch (Exception)
			{
				if (started)
				{
					LL.Core.LlPrintEnd(0);
				}
				throw;
			}
		}
		#endregion

		#region Erweiterte Methoden

		public void DrawEmptyTable(object gridView, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
		{
			GridView view = gridView as GridView;
			if (view.RowCount != 0)
			{
				return;
			}
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			format.Alignment = format.LineAlignment = System.Drawing.StringAlignment.Center;
		}

		/// <summary>
		/// Builds a DataSet with one table, "bücherliste", holding the student's loans joined with
		/// their books. Loans are collected first, then each is matched against the book rows by
		/// number. The first match adds one row and ends the search, and a loan with no matching
		/// book is left out. Discounts use the StudentInfo flags and are rounded to cents: 3.99
		/// with a 15 percent discount gives 3.3915, stored as 3.39.
		/// </summary>
		public void CreateBookTable(StudentInfo student, ref DataSet dataBooks, decimal rabatt2, decimal rabatt3)
		{
			// A new DataSet replaces whatever dataBooks referred to, and ref hands it back to the
			// caller.
			dataBooks = new DataSet();

			// DataTable für die Bücher des Schülers erstellen
			DataTable dataBooksple = new DataTable("bücherliste");
			DataColumn column = new DataColumn("nummer");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("titel");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("neupreis");
			column.DataType = System.Type.GetType("System.Decimal");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("leihpreis");
			column.DataType = System.Type.GetType("System.Decimal");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("ausleihdatum");
			column.DataType = System.Type.GetType("System.DateTime");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("rückgabedatum");
			column.DataType = System.Type.GetType("System.DateTime");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("autor");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("verlag");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("isbn");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("kategorie");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("standort");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("signatur");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("zustand");
			dataBooksple.Columns.Add(column);
			column = new DataColumn("anschaffungsdatum");
			column.DataType = System.Type.GetType("System.DateTime");
			dataBooksple.Columns.Add(column);

			ArrayList rentData = new ArrayList();
			Book bookInfo;

			foreach (DataRow drl in lendStatus.Table.Rows)
			{
				if (drl.RowState != DataRowState.Deleted
					&& drl["schülernummer"].ToString() == student.number)
				{
					bookInfo = new Book();
					bookInfo.number = drl["buchnummer"].ToString();
					// The dates are kept as text here and written into the DateTime columns below,
					// where the DataRow converts them back.
					bookInfo.rentDate = drl["ausleihdatum"].ToString();
					bookInfo.returnDate = drl["rückgabedatum"].ToString();
					rentData.Add(bookInfo);
				}
			}

			DataRow drbp = null;

			for (int n = 0; n < rentData.Count; n++)
			{
				foreach (DataRow drb in books.Table.Rows)
				{
					if (drb.RowState != DataRowState.Deleted)
					{
						bookInfo = (Book)rentData[n];
						if (drb["nummer"].ToString() == bookInfo.number)
						{
							drbp = dataBooksple.NewRow();

							drbp["nummer"] = drb["nummer"].ToString();
							drbp["titel"] = drb["titel"].ToString();
							drbp["neupreis"] = drb["neupreis"].ToString();
							drbp["autor"] = drb["autor"].ToString();
							drbp["verlag"] = drb["verlag"].ToString();
							drbp["isbn"] = drb["isbn"].ToString();
							drbp["kategorie"] = drb["kategorie"].ToString();
							drbp["standort"] = drb["standort"].ToString();
							drbp["signatur"] = drb["signatur"].ToString();
							drbp["zustand"] = drb["zustand"].ToString();
							drbp["anschaffungsdatum"] = drb["anschaffungsdatum"].ToString();

							// The entitled discount takes precedence; with neither flag set, or
							// with a zero rate, the stored loan price is copied unchanged.
							if (student.entitled && rabatt2 > 0)
							{
								drbp["leihpreis"] = decimal.Round(Convert.ToDecimal(drb["leihpreis"]) - ((Convert.ToDecimal(drb["leihpreis"]) / 100) * rabatt2), 2);
							}
							else if (student.supported && rabatt3 > 0)
							{
								drbp["leihpreis"] = decimal.Round(Convert.ToDecimal(drb["leihpreis"]) - ((Convert.ToDecimal(drb["leihpreis"]) / 100) * rabatt3), 2);
							}
							else
							{
								drbp["leihpreis"] = drb["leihpreis"];
							}

							drbp["ausleihdatum"] = bookInfo.rentDate;
							drbp["rückgabedatum"] = bookInfo.returnDate;

							dataBooksple.Rows.Add(drbp);
							break;
						}
					}
				}
			}
			dataBooks.Tables.Add(dataBooksple);
		}

		#endregion

		#region Datenbank
		/// <summary>
		/// Datenbank komprimieren
		/// </summary>
		private void CompactDatabase()
		{
			string path = System.IO.Path.Combine(System.IO.Path.Combine(appPath, dataPath), databaseName);
			RegistryKey registry = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\");
			if (registry != null)
			{
				string pathValue = (string)registry.GetValue("Datenbankpfad");
				if (pathValue != null)
				{
					path = System.IO.Path.Combine(pathValue, databaseName);
				}
			}

			JRO.JetEngine engine = new JRO.JetEngine();
			if (System.IO.File.Exists(path + ".BAK"))
			{
				System.IO.File.Delete(path + ".BAK");
			}
			engine.CompactDatabase(
				"Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + path + "; Jet OLEDB:Database Password=DATABASE_PASSWORD",
				"Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + path + ".BAK; Jet OLEDB:Database Password=DATABASE_PASSWORD; Jet OLEDB:Engine Type=5");
			// The original is deleted only when the compacted copy exists. Without the copy, the
			// Move below throws and the original stays in place.
			if (System.IO.File.Exists(path + ".BAK"))
			{
				System.IO.File.Delete(path);
			}
			System.IO.File.Move(path + ".BAK", path);
		}

		/// <summary>
		/// Each Update method writes the pending changes of its in-memory table back through the
		/// DBTable.
		/// </summary>
		public void UpdateDataStudents()
		{
			students.Update();
		}

		public void UpdateDataBooks()
		{
			books.Update();
		}

		public void UpdateDataHistory()
		{
			history.Update();
		}

		public void UpdateDataLendStatus()
		{
			lendStatus.Update();
		}

		/// <summary>
		/// Freie ID suchen.
		/// </summary>
		public long NextLendStatusID()
		{
			// Returns one more than the highest ID among non-deleted rows: IDs 3 and 7 give 8, and
			// an empty table gives 0 because the search starts at -1. IDs of deleted rows are not
			// counted, so they can be handed out again.
			long id = -1;
			long cid = 0;

			foreach (DataRow row in lendStatus.Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					cid = Convert.ToInt32(row["ID"].ToString());
					if (id < cid)
					{
						id = cid;
					}
				}
			}
			id++;
			return id;
		}

		/// <summary>
		/// Freie ID suchen.
		/// </summary>
		public long NextStudentID()
		{
			// Same rule as NextLendStatusID, applied to the student table.
			long id = -1;
			long cid = 0;

			foreach (DataRow row in students.Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					cid = Convert.ToInt32(row["ID"].ToString());
					if (id < cid)
					{
						id = cid;
					}
				}
			}
			id++;
			return id;
		}

		/// <summary>
		/// Freie ID suchen.
		/// </summary>
		public long NextBookID()
		{
			// Same rule as NextLendStatusID, applied to the book table.
			long id = -1;
			long cid = 0;

			foreach (DataRow row in books.Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					cid = Convert.ToInt32(row["ID"].ToString());
					if (id < cid)
					{
						id = cid;
					}
				}
			}
			id++;
			return id;
		}

		/// <summary>
		/// Freie ID suchen.
		/// </summary>
		public long NextHistoryID()
		{
			// Same rule as NextLendStatusID, applied to the history table.
			long id = -1;
			long cid = 0;

			foreach (DataRow row in history.Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					cid = Convert.ToInt32(row["ID"].ToString());
					if (id < cid)
					{
						id = cid;
					}
				}
			}
			id++;
			return id;
		}

		/// <summary>
		/// Buch ausleihen
		/// </summary>
		public void AddBook(string studentNumber, string bookNumber, bool update)
		{
			// Lends a single book with the package name "Einzelbuch" and a package price of 0.
			AddBook(studentNumber, bookNumber, update, "Einzelbuch", 0);
		}

		/// <summary>
		/// Buch ausleihen
		/// </summary>
		public void AddBook(string studentNumber, string bookNumber, bool update, string paket, decimal price)
		{
			// Creates a loan row for the student and the book, saves it only when update is true,
			// and appends an outgoing line to the book's history text. The history change is saved
			// with UpdateDataBooks whatever update is.
			int count = (int)Configuration.Instance.Read(@"configuration\calbelix\Leihfrist", DataType.Int);

			// Add "Ausgeliehen"
			long id = NextLendStatusID();
			DataRow drl = lendStatus.Table.NewRow();
			drl["ID"] = id;
			drl["schülernummer"] = studentNumber;
			drl["buchnummer"] = bookNumber;
			drl["paket"] = paket;
			drl["paketpreis"] = price;
			DateTime date = DateTime.Today;
			drl["ausleihdatum"] = date;
			// The return date is today plus the "Leihfrist" setting in days; for example, with a
			// Leihfrist of 14 and a loan on the 1st, the book is due on the 15th. A Leihfrist of 0
			// means the fixed "Rückgabedatum" setting, or 30 days from today if it can't be parsed.
			date = date.AddDays(count);
			if (count == 0)
			{
				try
				{
					date = Convert.ToDateTime((string)Configuration.Instance.Read(@"configuration\calbelix\Rückgabedatum", DataType.String));
				}
				catch (FormatException)
				{
					date = DateTime.Today.AddDays(30);
				}
			}
			drl["rückgabedatum"] = date;
			lendStatus.Table.Rows.Add(drl);
			if (update)
			{
				UpdateDataLendStatus();
			}

			// Add "Historie"
			DataRow drB = null;
			// Book and student are matched case-insensitively on their numbers, and the first
			// match wins.
			foreach (DataRow row in books.Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted
					&& String.Compare(row["nummer"].ToString(), bookNumber, true) == 0)
				{
					drB = row;
					break;
				}
			}
			DataRow drS = null;
			foreach (DataRow row in students.Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted
					&& String.Compare(row["nummer"].ToString(), studentNumber, true) == 0)
				{
					drS = row;
					break;
				}
			}
			// If either row is missing, the loan row stays but no history line is written.
			if (drB != null && drS != null)
			{
				// Each history entry starts on a new line: time stamp, tab, "--->", tab, then
				// "Lastname, Firstname - Class". DeleteBook writes the same format with "<---".
				StringBuilder history = new StringBuilder(drB["historie"].ToString());
				if (history.Length > 0)
				{
					history.Append("\n");
				}
				// DateTime.Now is appended in the format of the current culture.
				history.Append(DateTime.Now);
				history.Append("\t");
				history.Append("--->");
				history.Append("\t");
				history.Append(drS["nachname"].ToString());
				history.Append(", ");
				history.Append(drS["vorname"].ToString());
				history.Append(" - ");
				history.Append(drS["klasse"].ToString());
				drB["historie"] = history.ToString();
				UpdateDataBooks();
			}
		}

		/// <summary>
		/// Ausgeliehenes Buch löschen.
		/// </summary>
		public void DeleteBook(string studentNumber, string bookNumber, bool update)
		{
			// Deletes the first loan row with exactly this student number and book number
			// (case-sensitive), notes whether it was overdue, and logs a return line in the book's
			// history. With no matching loan nothing is deleted, but the history line is still
			// written when the book and the student exist.
			bool late = false;
			foreach (DataRow row in lendStatus.Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted
					&& row["schülernummer"].ToString() == studentNumber
					&& row["buchnummer"].ToString() == bookNumber)
				{
					// Overdue means the due date is before today, so a book returned on its due
					// date is not late.
					if ((DateTime)row["Rückgabedatum"] < DateTime.Today)
					{
						late = true;
					}
					// For a row loaded from the database, Delete only marks it as deleted. The
					// loops in this class skip such rows until the change is saved.
					row.Delete();
					break;
				}
			}
			if (update)
			{
				UpdateDataLendStatus();
			}

			DataRow drB = null;
			foreach (DataRow row in books.Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted
					&& String.Compare(row["nummer"].ToString(), bookNumber, true) == 0)
				{
					drB = row;
					break;
				}
			}
			DataRow drS = null;
			foreach (DataRow row in students.Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted
					&& String.Compare(row["nummer"].ToString(), studentNumber, true) == 0)
				{
					drS = row;
					break;
				}
			}
			if (drB != null && drS != null)
			{
				StringBuilder history = new StringBuilder(drB["historie"].ToString());
				if (history.Length > 0)
				{
					history.Append("\n");
				}
				history.Append(DateTime.Now);
				history.Append("\t");
				history.Append("<---");
				history.Append("\t");
				history.Append(drS["nachname"].ToString());
				history.Append(", ");
				history.Append(drS["vorname"].ToString());
				history.Append(" - ");
				history.Append(drS["klasse"].ToString());

				// An overdue return gets " (war überzogen)" appended to its history line.
				if (late)
				{
					history.Append(" (");
					history.Append("war überzogen)");
				}

				drB["historie"] = history.ToString();
				UpdateDataBooks();
			}
		}
		#endregion

		#region Datensicherung
		/// <summary>
		/// Copies the database file to or from the folder path. Write copies the live file into
		/// path, and Read copies the file from path over the live file; both overwrite. An empty
		/// path does nothing. The live file is found the same way as in LoadDatabase.
		/// </summary>
		public void Backup(BackupType backupType, string path)
		{
			if (path.Length > 0)
			{
				// A trailing backslash is added; Path.Combine below gives the same result either
				// way.
				if (!path.EndsWith("\\"))
				{
					path += "\\";
				}
			}
			else
			{
				return;
			}
			switch (backupType)
			{
				case BackupType.Write:
					string db = System.IO.Path.Combine(System.IO.Path.Combine(appPath, dataPath), databaseName);
					RegistryKey registry = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\");
					if (registry != null)
					{
						string pathValue = (string)registry.GetValue("Datenbankpfad");
						if (pathValue != null)
						{
							db = System.IO.Path.Combine(pathValue, databaseName);
						}
					}
					System.IO.File.Copy(db, System.IO.Path.Combine(path, databaseName), true);
					break;
				case BackupType.Read:
					db = System.IO.Path.Combine(System.IO.Path.Combine(appPath, dataPath), databaseName);
					registry = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\");
					if (registry != null)
					{
						string pathValue = (string)registry.GetValue("Datenbankpfad");
						if (pathValue != null)
						{
							db = System.IO.Path.Combine(pathValue, databaseName);
						}
					}
					System.IO.File.Copy(System.IO.Path.Combine(path, databaseName), db, true);
					break;
			}
		}

		/// <summary>
		/// Refills comboClass with each distinct class found among non-deleted students, sorted by
		/// ArrayList.Sort, which compares the strings character by character, so "10a" comes before
		/// "5b". The selection is cleared first. With at least one class, the first is selected
		/// after Tag is set to 1 or 0 from showNote, so any handler fired by the selection already
		/// sees the new Tag.
		/// </summary>
		public void UpdateItems(ComboBoxEdit comboClass, bool showNote)
		{
			// Klassen aufnehmen
			ArrayList myClasses = new ArrayList();

			comboClass.SelectedIndex = -1;
			foreach (DataRow row in students.Table.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					if (!myClasses.Contains(row["klasse"].ToString()))
					{
						myClasses.Add(row["klasse"].ToString());
					}
				}
			}
			myClasses.Sort();
			comboClass.Properties.Items.Clear();
			comboClass.Properties.Items.AddRange(myClasses.ToArray());
			if (myClasses.Count > 0)
			{
				if (showNote)
				{
					comboClass.Tag = 1;
				}
				else
				{
					comboClass.Tag = 0;
				}
				comboClass.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Normalizes date text. If it contains ':', the 9 characters starting at the first space
		/// are removed, so "DD.MM.YYYY HH:MM:SS" becomes "DD.MM.YYYY". Text without '.' is read as
		/// YYYYMMDD and rearranged to "DD.MM.YYYY". Text too short for these cuts, or with a colon
		/// but no space, comes back unchanged through the catch.
		/// </summary>
		private string ConvertDate(string date)
		{
			string converted = date;
			try
			{
				if (date.IndexOf(":") >= 0)
				{
					converted = date.Remove(date.IndexOf(" "), 9);
				}
				else if (date.IndexOf(".") < 0)
				{
					converted = date.Substring(6, 2) + "." + date.Substring(4, 2) + "." + date.Substring(0, 4);
				}
			}
			catch (ArgumentOutOfRangeException)
			{
				converted = date;
			}
			return converted;
		}
		#endregion

		#region Import
		/// <summary>
		/// Each import passes the grid and the data folder to the DBTable, which does the work.
		/// </summary>
		public void ImportStudents(GridControl gridControl)
		{
			students.ImportDatabase(gridControl, DataPath);
		}

		public void ImportBooks(GridControl gridControl)
		{
			books.ImportDatabase(gridControl, DataPath);
		}

		public void ImportHistory(GridControl gridControl)
		{
			history.ImportDatabase(gridControl, DataPath);
		}
		#endregion

		#region Layout
		/// <summary>
		/// The layout is stored under Konfiguration\&lt;key&gt; in the application's registry key,
		/// so SaveLayout and LoadLayout must be given the same key.
		/// </summary>
		public void LoadLayout(GridView gridView, string key)
		{
			gridView.RestoreLayoutFromRegistry(String.Format(
				@"Software\{0}\{1}\Konfiguration\{2}\",
				"Software für die Schule",
				"CALBELIX-Bücherei",
				key));
		}

		public void SaveLayout(GridView gridView, string key)
		{
			gridView.SaveLayoutToRegistry(String.Format(
				@"Software\{0}\{1}\Konfiguration\{2}\",
				"Software für die Schule",
				"CALBELIX-Bücherei",
				key));
		}
		#endregion
	}
}
