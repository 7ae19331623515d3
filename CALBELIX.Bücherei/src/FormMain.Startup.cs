/*
 * Runs the main form's startup and its student and lending views, plus the program entry point and
 * a database import. Main checks for another running instance, finds the database path from the
 * registry, checks the licence, optionally imports a backup database, and then runs FormMain.
 * FormMain_Load reads layout, colour and option settings, binds the book grid and counts overdue
 * loans. Choosing a class fills the student list, and choosing a student loads that student's book
 * table, flags and limit gauges. UpdateStates keeps a per-student count of open loans, and
 * ImportDatabase replaces all four data tables with the rows of another database file.
 */
namespace CALBELIX.Bücherei {
    using CALBELIX.Bücherei.Engine;

    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Reflection;
    using System.Diagnostics;
    using System.Collections;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using System.Media;

    using System.Data;

    using Microsoft.Win32;

    using CALBELIX.DBEngine;
    using Jalbebex.BooksApi;
    using DevExpress.XtraEditors.Controls;

    public partial class FormMain : Form {

        private void FormMain_Load(object sender, EventArgs e) {

            // The product version of the running executable file is shown in the version label.
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            FileVersionInfo fileVersions = FileVersionInfo.GetVersionInfo(thisExe.Location);
            this.labelVersion.Text = fileVersions.ProductVersion;

            // Datum in Label ausgeben
            labelDate.Text = System.DateTime.Today.Date.ToLongDateString();
            labelTime.Text = System.DateTime.Now.ToShortTimeString();

            this.labelSchoolName.Text = this.school;

            boldFont = new Font("Tahoma", 8.25f, FontStyle.Bold);

            // The lending panel height comes from the stored splitter setting, which must be an
            // int.
            panelLend.Height = (int) Configuration.Instance.Read(@"configuration\calbelix\Splitter", DataType.Int);

            // The book grid is bound through a DataView over core.Books, so it shows that table's
            // current rows.
            view = new DataView(core.Books);

            gridControl.DataSource = view;

            // Colour schemes are applied to both grids before their saved layouts are restored
            // under the names "BookSelection" and "StudentLendTable".
            core.LoadScheme(gridView);
            core.LoadScheme(viewStudent);

            core.LoadLayout(gridView, "BookSelection");
            core.LoadLayout(viewStudent, "StudentLendTable");

            // Color.FromArgb(int) reads all 32 bits, including alpha, so the stored integers are
            // full ARGB values. The first four colours are stored as ints; the last three are
            // stored as strings and parsed with Convert.ToInt32, which throws FormatException on
            // non-numeric text.
            core.Styles["Ausgeliehen"] = Color.FromArgb((int) Configuration.Instance.Read(@"configuration\calbelix\Ausgeliehen", DataType.Int));
            core.Styles["Vergriffen"] = Color.FromArgb((int) Configuration.Instance.Read(@"configuration\calbelix\Vergriffen", DataType.Int));
            core.Styles["Ausleihgrenze"] = Color.FromArgb((int) Configuration.Instance.Read(@"configuration\calbelix\Ausleihgrenze", DataType.Int));
            core.Styles["Überzogen"] = Color.FromArgb((int) Configuration.Instance.Read(@"configuration\calbelix\Überzogen", DataType.Int));
            core.Styles["Nichtteilnahme"] =Color.FromArgb(System.Convert.ToInt32((string) Configuration.Instance.Read(@"configuration\calbelix\Nichtteilnahme", DataType.String)));

            core.Styles["Leistungsberechtigt"] = Color.FromArgb(System.Convert.ToInt32((string) Configuration.Instance.Read(@"configuration\calbelix\Leistungsberechtigt", DataType.String)));
            core.Styles["Gefördert"] = Color.FromArgb(System.Convert.ToInt32((string) Configuration.Instance.Read(@"configuration\calbelix\Gefördert", DataType.String)));

            // Reads the Direktausleihe option into the direct field.
            direct = (bool) Configuration.Instance.Read(@"configuration\calbelix\Direktausleihe", DataType.Bool);

            core.UpdateItems(comboClass, false);

            // Vorhandene überzogene Ausleihen

            int over = 0;

            // A loan counts as overdue when its return date is before today, so a loan due today
            // is not counted. Rows marked Deleted are skipped because their fields can no longer
            // be read.
            foreach (DataRow r in this.core.LendStatus.Rows) {

                if (r.RowState == DataRowState.Deleted) {
                    continue;
                }

                if (((DateTime)r["rückgabedatum"]) < DateTime.Today) {

                    over++;
                }
            }

            // The overdue link stays hidden unless at least one loan is overdue.
            if (over > 0) {

                this.linkBooks.Text = "Überzogene Bücher: " + over.ToString();
                this.linkBooks.Visible = true;
            }

            // CreateSubKey opens the key and creates it if it is missing, so settings is not null
            // here.
            RegistryKey settings = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\Einstellungen\");

            if (settings.GetValue("AutoBackup") != null) {

                // The value is stored as a string; Convert.ToBoolean accepts "True" or "False" in
                // any casing and throws on other text.
                bool autoBackup = Convert.ToBoolean((string) settings.GetValue("AutoBackup"));

                if (autoBackup) {
                    this.core.AutoBackupInit();
                }
            }

            // The legend panels take the colours that were just loaded into core.Styles.
            this.panelColorLent.BackColor = (Color) this.core.Styles["Ausgeliehen"];
            this.panelColorOutOfStock.BackColor = (Color) this.core.Styles["Vergriffen"];
            this.panelColorLimit.BackColor = (Color) this.core.Styles["Ausleihgrenze"];

            // A stored skin name of "Kein" selects the Windows XP style instead of a skin. When no
            // value is stored, the current look and feel is left unchanged.
            string skinName = core.GetRegistryValue("Skin");

            if (skinName != null) {
                if (skinName.Equals("Kein")) {
                    defaultLookAndFeel.LookAndFeel.SetWindowsXPStyle();
                }
                else {
                    defaultLookAndFeel.LookAndFeel.SetSkinStyle(skinName);
                }
            }

            core.ChangeColumnOptions(this);

            // Focus goes to the scanner button last. When focus leaves it, buttonScanner_Leave
            // switches it to its red prompt state.
            buttonScanner.Focus();
        }

        /// <summary>
        /// Rebuilds states as a map from each student in the current list to that student's number
        /// of non-deleted loans. It scans every row of core.LendStatus once per student.
        /// </summary>
        private void UpdateStates() {

            states.Clear();

            foreach (StudentInfo student in students) {

                int n = 0;

                foreach (DataRow row in core.LendStatus.Rows) {

                    if (row.RowState == DataRowState.Deleted) {
                        continue;
                    }

                    // Student numbers are compared without regard to case, so "a12" and "A12"
                    // count as the same student.
                    if (string.Compare((string) row["schülernummer"], student.number, true) == 0) {
                        n++;
                    }
                }

                states.Add(student, n);
            }

            // Setting the index to -1 and back raises SelectedIndexChanged again, so the student's
            // details are reloaded, and Refresh redraws the list with the new counts. The -1 pass
            // returns early in listStudents_SelectedIndexChanged.
            int index = listStudents.SelectedIndex;
            listStudents.SelectedIndex = -1;
            listStudents.SelectedIndex = index;
            listStudents.Refresh();
        }

        private void linkEnd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Clicking this link only shows the notice text.
        /// </summary>
        private void linkUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            core.Info("Es wurde keine bestehende Internetverbindung gefunden. Bitte stellen Sie zuerst eine Verbindung her.");
        }

        private void linkEmail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            // The mailto subject carries the product name in square brackets; the system's mail
            // handler opens the message.
            Process.Start("mailto:info@school-library.example?subject=CALBELIX-Bücherei [" + Application.ProductName + "]");
        }

        private void linkHomepage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Process.Start("http://www.school-library.example");
        }

        /// <summary>
        /// The students list and the listbox items are filled in the same order, so listbox index i
        /// is the same as students[i]. listStudents_SelectedIndexChanged depends on this match.
        /// </summary>
        private void comboClass_SelectedIndexChanged(object sender, System.EventArgs e) {
            listStudents.Items.Clear();

            if (comboClass.SelectedIndex >= 0) {
                students = new ArrayList();
                string classname = comboClass.Properties.Items[comboClass.SelectedIndex].ToString();

                // The student list is built for the chosen class name and then sorted in place
                // before any item is added.
                core.CreateStudentList(classname, out students);
                core.SortStudentList(ref students);
               
                foreach (StudentInfo student in students) {
		            listStudents.Items.Add(student.lastName + ", " + student.firstName);
                }

				// Selecting the first student loads that student's details at once. The call is
				// skipped for an empty class.
				if (listStudents.Items.Count > 0) {
					listStudents.SelectedIndex = 0;
				}

                // UpdateStates runs after selection and reselects the same index, so the first
                // student's view is built again with the fresh counts.
                this.UpdateStates();
            }
        }

        private void listStudents_SelectedIndexChanged(object sender, System.EventArgs e) {

            // A negative index is ignored. This happens while the list is being cleared or while
            // UpdateStates resets the selection.
            if (listStudents.SelectedIndex < 0) {
                return;
            }

            // The chosen student becomes core.student. UpdateRabatt runs before CreateBookTable
            // because rabatt2 and rabatt3 are passed to it.
            core.student = (StudentInfo) this.students[listStudents.SelectedIndex];
            this.UpdateRabatt();

            core.CreateBookTable(core.student, ref dataBooks, rabatt2, rabatt3);

            labelStudent.Text = core.student.lastName + ", " + core.student.firstName;
            gridStudent.DataSource = dataBooks.Tables["bücherliste"];
            SetFlags();

        	// Gauge-Indikatoren setzen

            int limit = (int) Configuration.Instance.Read(@"configuration\calbelix\MaxBücherAnzahl", DataType.Int);

            // All three gauges start hidden; a limit of zero or less leaves them hidden.
            gaugeBelowLimit.Visible = false;
            gaugeNearLimit.Visible = gaugeBelowLimit.Visible;
            gaugeAtLimit.Visible = gaugeBelowLimit.Visible;

            if (limit > 0) {

                // With a limit of 5, four books show the near-limit gauge (4 + 1 >= 5). Five or
                // more books show the near-limit gauge and the at-limit gauge together. Three
                // books show the below-limit gauge.
                if (dataBooks.Tables["bücherliste"].Rows.Count + 1 >= limit) {

                    this.gaugeNearLimit.Visible = true;

                    if (dataBooks.Tables["bücherliste"].Rows.Count >= limit) {
                        this.gaugeAtLimit.Visible = true;
                    }
                }

                else {
                    this.gaugeBelowLimit.Visible = true;
                }
            }
        }

        /// <summary>
        /// Builds the flag text from the student's two flags: both set gives "Leistungsberechtigt
        /// Gefördert  ", only supported gives "Gefördert", and neither gives an empty label.
        /// </summary>
        private void SetFlags() {

            labelFlag.Text = "";

            if (core.student.entitled) {
                labelFlag.Text = "Leistungsberechtigt";

                if (core.student.supported) {
                    labelFlag.Text += "  Gefördert  ";
                }

            } else if (core.student.supported) {
                labelFlag.Text = "Gefördert";
            }
        }

        /// <summary>
        /// Turns a date string into day.month.year text. "01.02.2020 00:00:00" loses the nine
        /// characters from the first space and becomes "01.02.2020". "20200102" has no dot and is
        /// read as yyyyMMdd, giving "02.01.2020". Other text is returned unchanged.
        /// </summary>
        private static string ConvertDate(string date) {

            string dt = date;

            try {
                if (date.IndexOf(":") >= 0) {
                    dt = date.Remove(date.IndexOf(" "), 9);

                } else if (date.IndexOf(".") < 0) {
                    dt = date.Substring(6, 2) + "." + date.Substring(4, 2) + "." + date.Substring(0, 4);
                }
            }
            catch (ArgumentOutOfRangeException) {
                dt = date;
            }

            return dt;
        }

        /// <summary>
        /// Replaces the four data tables of core with the rows of the database file at
        /// databasePath. Nothing happens when that file does not exist.
        /// </summary>
        public static void ImportDatabase(Core core, string databasePath) {

            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\");

            string path = Application.StartupPath;
            string dbDir = Path.Combine(path, "data");

            if (key.GetValue("Datenbankpfad") != null) {
                string s = (string) key.GetValue("Datenbankpfad");
            }

            if (File.Exists(databasePath)) {

                DBCore importedData = new DBCore(databasePath, "DATABASE_PASSWORD");
                DBCore internalData = core.database;
                
                DBTable srcStudents, dest;

                if (internalData.Ready) {

                    DBTable students = core.StudentTable;
                    DBTable books = core.BookTable;
                    DBTable history = core.HistoryTable;
                    DBTable lend = core.LendTable;
                }

                // The assignment list holds column names of all tables at once. A name that the
                // current source table lacks makes the row lookup throw, and the outer catch in
                // the mapping loop skips it.
                DBAssignmentTable assignments = new DBAssignmentTable();

                // Zuordnung von Feldern, die nicht gleich benannt sind
                assignments.Add(new DBAssignment("nummer", "nummer"));
                assignments.Add(new DBAssignment("klasse", "klasse"));
                assignments.Add(new DBAssignment("nachname", "nachname"));
                assignments.Add(new DBAssignment("vorname", "vorname"));
                assignments.Add(new DBAssignment("strasse", "strasse"));
                assignments.Add(new DBAssignment("plz", "plz"));
                assignments.Add(new DBAssignment("ort", "ort"));
                assignments.Add(new DBAssignment("geburtsdatum", "geburtsdatum"));
                assignments.Add(new DBAssignment("anrede_eltern", "anrede_eltern"));
                assignments.Add(new DBAssignment("telefon", "telefon"));
                assignments.Add(new DBAssignment("email", "email"));
                assignments.Add(new DBAssignment("gefördert", "gefördert"));
                assignments.Add(new DBAssignment("leistungsberechtigt", "leistungsberechtigt"));
                assignments.Add(new DBAssignment("teilnahme", "teilnahme"));
                assignments.Add(new DBAssignment("bild", "bild"));
                assignments.Add(new DBAssignment("nachname_ezb", "nachname_ezb"));
                assignments.Add(new DBAssignment("vorname_ezb", "vorname_ezb"));
                assignments.Add(new DBAssignment("strasse_ezb", "strasse_ezb"));
                assignments.Add(new DBAssignment("plz_ezb", "plz_ezb"));
                assignments.Add(new DBAssignment("ort_ezb", "ort_ezb"));
                assignments.Add(new DBAssignment("telefon_ezb", "telefon_ezb"));
                assignments.Add(new DBAssignment("email_ezb", "email_ezb"));

                assignments.Add(new DBAssignment("titel", "titel"));
                assignments.Add(new DBAssignment("autor", "autor"));
                assignments.Add(new DBAssignment("verlag", "verlag"));
                assignments.Add(new DBAssignment("isbn", "isbn"));
                assignments.Add(new DBAssignment("kategorie", "kategorie"));
                assignments.Add(new DBAssignment("bestand", "bestand"));
                assignments.Add(new DBAssignment("anzahl_ausgeliehen", "anzahl_ausgeliehen"));
                assignments.Add(new DBAssignment("zustand", "zustand"));
                assignments.Add(new DBAssignment("anschaffungsdatum", "anschaffungsdatum"));
                assignments.Add(new DBAssignment("standort", "standort"));
                assignments.Add(new DBAssignment("signatur", "signatur"));
                assignments.Add(new DBAssignment("neupreis", "neupreis"));
                assignments.Add(new DBAssignment("leihpreis", "leihpreis"));
                assignments.Add(new DBAssignment("medienart", "medienart"));
                assignments.Add(new DBAssignment("einband", "einband"));
                assignments.Add(new DBAssignment("erschienen", "erschienen"));
                assignments.Add(new DBAssignment("notiz", "notiz"));
                assignments.Add(new DBAssignment("seiten", "seiten"));
                assignments.Add(new DBAssignment("auflage", "auflage"));
                assignments.Add(new DBAssignment("ausleihstatus", "ausleihstatus"));
                assignments.Add(new DBAssignment("schlagwort", "schlagwort"));
                assignments.Add(new DBAssignment("schülernummer", "schülernummer"));
                assignments.Add(new DBAssignment("buchnummer", "buchnummer"));
                assignments.Add(new DBAssignment("ausleihdatum", "ausleihdatum"));
                assignments.Add(new DBAssignment("rückgabedatum", "rückgabedatum"));
                assignments.Add(new DBAssignment("paket", "paket"));
                assignments.Add(new DBAssignment("paketpreis", "paketpreis"));
                assignments.Add(new DBAssignment("historie", "historie"));
                assignments.Add(new DBAssignment("auswahl", "auswahl"));
                assignments.Add(new DBAssignment("löschdatum", "löschdatum"));

                // Every live row of students, books, history and loans is marked deleted, and the
                // tables are saved, before any import starts.
                foreach (DataRow row in core.Students.Rows) {

                    if (row.RowState != DataRowState.Deleted) {
                        row.Delete();
                    }
                }

                foreach (DataRow row in core.Books.Rows) {

                    if (row.RowState != DataRowState.Deleted) {
                        row.Delete();
                    }
                }

                foreach (DataRow row in core.History.Rows) {

                    if (row.RowState != DataRowState.Deleted) {
                        row.Delete();
                    }
                }
                foreach (DataRow row in core.LendStatus.Rows) {

                    if (row.RowState != DataRowState.Deleted) {
                        row.Delete();
                    }
                }

                // Änderungen speichern
                core.UpdateDataStudents();
                // Changes are saved per table in the order students, books, history, loans.
                core.UpdateDataBooks();
                core.UpdateDataHistory();
                core.UpdateDataLendStatus();

                // Importieren
                for (int i = 0; i < importedData.Count; i++) {
                    // Each source table is written into the internal table with the same name.
                    srcStudents = importedData[i];
                    dest = internalData[srcStudents.Name];
                    // The counter is passed by reference to GenerateNumber for unique fields. It
                    // is raised once per imported row and lowered again when a row is discarded as
                    // a duplicate, so the next row reuses that step.
                    int generateNumber = -2; // Nummerngenerator (siehe Methode GenerateNumber)

                    // Datensätze iterieren
                    for (int row = 0; row < srcStudents.Table.Rows.Count; row++) {
                        System.Data.DataRow newRow;

                        if (srcStudents.Table.Rows[row].RowState != DataRowState.Deleted) {

                            // The new row gets its primary key first. Other plain fields get their
                            // default values, and unique fields get generated numbers. Default
                            // values that the column rejects are ignored, leaving the column's own
                            // default.
                            newRow = dest.Table.NewRow();
                            generateNumber++;

                            // ID fortlaufend generieren bzw. PK und andere eindeutige Werte setzen
                            dest.FillPrimaryKey(ref newRow);

                            DBField field = null;
                            for (int col = 0; col < dest.Count; col++) {
                                field = dest[col];

                                if (!field.PrimaryKey && !field.Unique) {
                                    try {
                                        newRow[field.Name] = field.DefaultValue; // Standard
                                    }
                                    catch {
                                    }
                                }
                                else if (field.Unique) {
                                    newRow[field.Name] = dest.GenerateNumber(field.Name, ref generateNumber);
                                }
                            }

                            // Felder abbilden
                            for (int a = 0; a < assignments.Count; a++) {

                                // Each mapped value is copied as text. Date columns are converted
                                // with ConvertDate first. A value the column rejects with
                                // FormatException or ArgumentException is replaced by the field's
                                // default value. Any other failure leaves the value set in the
                                // previous step.
                                try {
                                    string value = srcStudents.Table.Rows[row][assignments[a].SourceField].ToString();

                                    if (dest[assignments[a].DestField].Type == System.Data.OleDb.OleDbType.DBDate) {
                                        value = ConvertDate(value);
                                    }

                                    try {
                                        newRow[assignments[a].DestField] = value;
                                    }
                                    catch (FormatException) {
                                        newRow[assignments[a].DestField] = dest[assignments[a].DestField].DefaultValue; // Standard
                                    }
                                    catch (ArgumentException) {
                                        newRow[assignments[a].DestField] = dest[assignments[a].DestField].DefaultValue; // Standard
                                    }
                                }
                                catch {
                                }
                            }

                            // Only check fields filled in the new row take part in duplicate
                            // detection. When none are filled, valueCount is 0, no search is made,
                            // and the row is always added.
                            DataRow matchingRow = null;

                            // Prüfung
                            int valueCount = 0;
                            for (int col = 0; col < dest.Count; col++) {
                                field = dest[col];

                                if (field.CheckValue && newRow[field.Name].ToString().Length > 0) {
                                    valueCount++;
                                }
                            }

                            if (valueCount > 0) {

                                // matchingRow suchen
                                foreach (DataRow target in dest.Table.Rows) {

                                    if (target.RowState != DataRowState.Deleted) {

                                        int match = 0;

                                        // A target matches when every check field filled in the
                                        // new row is equal in the target; check fields left empty
                                        // in the new row are not compared.
                                        for (int col = 0; col < dest.Count; col++) {
                                            field = dest[col];

                                            if (field.CheckValue && newRow[field.Name].ToString().Length > 0 && target[field.Name].ToString() == newRow[field.Name].ToString()) {
                                                match++;
                                            }
                                        }

                                        if (match == valueCount) {
                                            matchingRow = target;
                                            break;
                                        }
                                    }
                                }
                            }

                            // For a duplicate, the existing row takes over every field that is not
                            // a check, key or unique field, and the new row is dropped. The last
                            // imported values therefore win.
                            if (matchingRow != null) {

                                for (int col = 0; col < dest.Count; col++) {
                                    field = dest[col];

                                    if (!field.CheckValue && !field.PrimaryKey && !field.Unique) {
                                        matchingRow[field.Name] = newRow[field.Name];
                                    }
                                }

                                // Doppelte Einträge verwerfen
                                newRow.Delete();
                                generateNumber--;
                            }
                            else {
                                dest.Table.Rows.Add(newRow);

                                // Bestand um 1 erhöhen
                                /* Internes Feld anzahl_ausgeliehen in der Tabelle bücher fehlt. */
                                if (importedData["bücher"].Table.Columns["anzahl_ausgeliehen"] == null && dest.Name == "leihstatus") {

                                    DataRow r = internalData["bücher"].Reader.Find("nummer", newRow["buchnummer"].ToString());

                                    if (r != null) {
                                        r["bestand"] = (int) r["bestand"] + 1;
                                        r["anzahl_ausgeliehen"] = (int) r["anzahl_ausgeliehen"] + 1;
                                    }
                                }
                            }
                        }
                    }

                    // Datensätze für Import in die Datenbank schreiben.
                    dest.Update();

                    if (dest.Name == "leihstatus") {
                        internalData["bücher"].Update();
                    }
                }

            }
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main(params string[] args) {

            // With the argument "restart" (any casing), startup waits, polling every second, until
            // no other process with this name is left. Without it, a second instance shows a
            // notice and exits.
            bool restart = (args.Length > 0) && (string.Compare(args[0], "restart", true) == 0);

            if (restart) {
                while (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1) {
                    Thread.Sleep(1000);
                }
            }
            else if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1) {
                MessageBox.Show("Das Programm läuft bereits.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Wartebildschirm aufrufen
            WaitSplash wait = new WaitSplash();
            wait.Show();
            wait.labelWait.Update();

            string path = Application.StartupPath;

            if (!Directory.Exists(Path.Combine(path, "backup"))) {
                Directory.CreateDirectory(Path.Combine(path, "backup"));
            }

            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\");

            ThreadExceptionHandler exception = new ThreadExceptionHandler();

            Application.ThreadException += new ThreadExceptionEventHandler(exception.ApplicationThreadException);

            // The database path defaults to data\bücherei.mdb under the startup folder. A stored
            // Datenbankpfad replaces the folder; when none is stored, the default folder is
            // written to the registry.
            string dbPath = Path.Combine(path, @"data\bücherei.mdb");

            if (key != null) {
                string s = (string) key.GetValue("Datenbankpfad");

                if (s != null) {
                    dbPath = Path.Combine(s, "bücherei.mdb");
                }
                else { // Standardpfad
                    key.SetValue("Datenbankpfad", Path.Combine(path, @"data\"));
                }
            }

            // When the file is missing under a path containing \data\, the same path under
            // \backup\ is tried. If a file is found there, it is copied into data\ and the
            // registry path is reset to data\.
            if ((key != null) && !File.Exists(dbPath) && (dbPath.IndexOf(@"\data\") > 0)) {
                // Alte Version. Möglicherweise hatte man eine Sicherung verwendet, dabei ist der Datenbankpfad nicht angepasst worden.
                dbPath = dbPath.Replace(@"\data\", @"\backup\");

                if (File.Exists(dbPath)) {
                    string aiPath = Path.Combine(path, @"data\bücherei.mdb");
                    File.Copy(dbPath, aiPath, true);

                    key.SetValue("Datenbankpfad", Path.Combine(path, @"data\"));
                }
            }

            // keine Datenbank gefunden 
            if (!File.Exists(dbPath)) {

                // Wartebildschirm schließen
                wait.Close();

                MessageBox.Show(string.Format("Achtung!\nDie Datenbank zum Programm wurde nicht gefunden.\nPrüfen Sie, ob das Laufwerk mit dem Pfad \"{0}\" zur Verfügung steht.\n\nDas Programm kann ohne die Datenbank nicht arbeiten und wird beendet.", Path.GetDirectoryName(dbPath)), "CALBELIX-Bücherei", MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            string school = (string) Configuration.Instance.Read(@"configuration\calbelix\Schule", DataType.String);
            string number = (string) Configuration.Instance.Read(@"configuration\calbelix\Nummer", DataType.String);
            string code = (string) Configuration.Instance.Read(@"configuration\calbelix\Code", DataType.String);
            // LittleHelper.Check decides from the school name, number and code whether the program
            // counts as licensed.
            bool licenced = LittleHelper.Check(school, number, code);

            // Wartebildschirm schließen
            wait.Close();

            // When the check fails, FormSplash is shown modally. Afterwards the three values are
            // read again and checked again, so values stored while the dialog was open are used.
            if (!licenced) {
                using (FormSplash frm = new FormSplash()) {
                    frm.ShowDialog(school, number, code, true);
                }

                school = (string) Configuration.Instance.Read(@"configuration\calbelix\Schule", DataType.String);
                number = (string) Configuration.Instance.Read(@"configuration\calbelix\Nummer", DataType.String);
                code = (string) Configuration.Instance.Read(@"configuration\calbelix\Code", DataType.String);
                licenced = LittleHelper.Check(school, number, code);
            } 

            // The form gets the school name and licence state. It is built before the import
            // because ImportDatabase works on its core.
            FormMain main = new FormMain(school, licenced);

            // Daten nach Neustart importieren
            if (key.GetValue("Import") != null) {

                // The flag is compared with true.ToString(), which is "True". SetValue with false
                // stores the string "False", so the backup is imported only on the next start
                // after the flag is set.
                if ((string) key.GetValue("Import") == true.ToString()) {

                    string exportPath = Path.Combine(path, "backup");

                    // The import runs before Application.Run, so FormMain_Load already sees the
                    // imported tables.
                    FormMain.ImportDatabase(main.core, Path.Combine(exportPath, "bücherei.mdb"));

                    key.SetValue("Import", false);
                }
            }

            Application.Run(main);
        }

        /// <summary>
        /// When focus leaves the scanner button, it shows a red prompt asking to click it to
        /// prepare the scanner.
        /// </summary>
        private void buttonScanner_Leave(object sender, System.EventArgs e) {
            buttonScanner.Text = "Hier klicken,\num den Scanner\nvorzubereiten";
            buttonScanner.Appearance.ForeColor = Color.White;
            buttonScanner.Appearance.BackColor = Color.Red;
        }
    }
}
