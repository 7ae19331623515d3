/*
 * Gives each test a throwaway library. LibraryFixture copies the data folder (all but .txt files)
 * to a temporary folder, points the registry's Datenbankpfad at it and opens a demo Core whose
 * private appPath is set to that folder. It then adds four pupils and three books through that
 * Core. Boxes runs a 50 ms WinForms timer that finds modal windows, answers message boxes and
 * hands other windows to queued steps or closes them. The fixture's own Boxes, with 3000 ms
 * patience, reports windows left open when the fixture is disposed, after the settings file bytes,
 * Datenbankpfad and the folder are cleaned up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CALBELIX.Bücherei.Engine;
using CALBELIX.DBEngine;
using combit.ListLabel14;
using Microsoft.Win32;

namespace Tests
{
    /// <summary>
    /// A library for one test: the shipped data\ folder copied to a temporary folder that the
    /// registry's Datenbankpfad names, a demo Core on it, pupils and books. Under `dotnet test`
    /// Application.StartupPath is the SDK's test host folder: Cores get the temporary folder instead.
    /// </summary>
    public sealed class LibraryFixture : IDisposable
    {
        /// <summary>Spelt as the program spells it: Mono keeps "a\b" and "a\b\" apart in memory.</summary>
        public const string Key = @"Software\Software für die Schule\CALBELIX-Bücherei\";
        private static readonly string Settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Configuration.FileName);
        /// <summary>
        /// Read once at construction, so Dispose can write back the exact bytes whatever a test
        /// changed.
        /// </summary>
        private readonly byte[] settings = File.ReadAllBytes(Settings);
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "library-" + Guid.NewGuid().ToString("N"));
        public Core Core;
        /// <summary>
        /// Only closes modal windows open for three seconds; any it closes makes Dispose throw with
        /// their texts.
        /// </summary>
        private readonly Boxes guard = new Boxes(patience: 3000);

        public LibraryFixture()
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".txt")))
            {
                // Substring(data.Length + 1) drops the source folder and its separator, so
                // subfolders keep their layout under Folder\data.
                string target = Path.Combine(Folder, "data", file.Substring(data.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Directory.CreateDirectory(Path.Combine(Folder, "backup"));
            // Values only: deleting a key under Mono leaves other cached handles of it to fail when they save.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(Key);
            // The trailing separator is part of the stored path.
            key.SetValue("Datenbankpfad", Path.Combine(Folder, "data") + Path.DirectorySeparatorChar);
            // With throwOnMissingValue false, a value that is not there is no error.
            foreach (string name in new[] { "Import", "Skin", "Scheme" })
                key.DeleteValue(name, false);
            Registry.CurrentUser.CreateSubKey(Key + @"Einstellungen\").DeleteValue("AutoBackup", false);
            // Must run before the pupils and books are added, as Student and Book write through
            // Core's tables.
            Reopen();
            Student("SN00000001", "5a", "Anna", "Alt", true, false, false);
            Student("SN00000002", "5a", "Bernd", "Berg", true, true, true);
            Student("SN00000003", "5a", "Carla", "Cohn", false, false, false);
            Student("SN00000004", "6b", "Dora", "Dorn", true, false, false);
            Book("BN00000001", "Mathe 5", "O'Brien");
            Book("BN00000002", "Mathe 6", "Meier");
            Book("BN00000003", "Deutsch 5", "Meier");
        }

        public Core Reopen()
        {
            // Adopt runs before Initialize, so Initialize already sees the temporary folder as
            // appPath.
            Core = Adopt(new Core(false, "demoversion"));
            Core.Initialize(new ListLabel());
            return Core;
        }

        public Core Adopt(Core core)
        {
            // GetField returns null if Core has no such field, and SetValue then throws
            // NullReferenceException.
            typeof(Core).GetField("appPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(core, Folder);
            return core;
        }

        public string Data(string file)
        {
            return Path.Combine(Folder, "data", file);
        }

        /// <summary>
        /// The values alternate column name and value: Add(t, 7, "nummer", "X", "klasse", "5a")
        /// fills two columns of row ID 7; an odd count indexes past the array.
        /// </summary>
        private static void Add(DBTable table, long id, params object[] values)
        {
            DataRow row = table.Table.NewRow();
            row["ID"] = id;
            for (int i = 0; i < values.Length; i += 2)
                row[(string)values[i]] = values[i + 1];
            table.Table.Rows.Add(row);
            // Each row is written back at once, so the next NextStudentID or NextBookID sees it.
            table.Update();
        }

        public void Student(string number, string klasse, string first, string last, bool takesPart, bool entitled, bool supported)
        {
            // Every pupil gets the same birth date and an empty picture.
            Add(Core.StudentTable, Core.NextStudentID(), "nummer", number, "klasse", klasse, "vorname", first, "nachname", last,
                "geburtsdatum", new DateTime(2014, 5, 1), "teilnahme", takesPart, "leistungsberechtigt", entitled, "gefördert", supported, "bild", "");
        }

        private void Book(string number, string title, string author)
        {
            // Each book starts with five copies, none lent, at 20 new and 10 to lend.
            Add(Core.BookTable, Core.NextBookID(), "nummer", number, "titel", title, "autor", author, "verlag", "Schulverlag",
                "kategorie", "Schulbuch", "isbn", "", "signatur", "", "schlagwort", "", "neupreis", 20m, "leihpreis", 10m,
                "anschaffungsdatum", DateTime.Today, "bestand", 5, "anzahl_ausgeliehen", 0, "ausleihstatus", 0, "historie", "");
        }

        /// <summary>A loan through Core.AddBook, due then, counted on the book as the main window does.</summary>
        public void Lend(string student, string book, DateTime due)
        {
            Core.AddBook(student, book, true);
            // Throws IndexOutOfRangeException when AddBook made no loan row for this pair.
            Core.LendStatus.Select("buchnummer = '" + book + "' AND schülernummer = '" + student + "'")[0]["rückgabedatum"] = due;
            // Adds one to the count currently stored, so two loans of one book give 2.
            BookRow(book)["anzahl_ausgeliehen"] = (int)BookRow(book)["anzahl_ausgeliehen"] + 1;
            // Loans are saved before the book counts.
            Core.UpdateDataLendStatus();
            Core.UpdateDataBooks();
        }

        public DataRow BookRow(string number)
        {
            // Throws when no book has that number.
            return Core.Books.Select("nummer = '" + number + "'")[0];
        }

        public void Dispose()
        {
            File.WriteAllBytes(Settings, settings);
            Registry.CurrentUser.CreateSubKey(Key).DeleteValue("Datenbankpfad", false);
            // An IOException, for example from a file still open, leaves the folder behind instead
            // of failing the test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
            // Last, so its exception for stray windows comes after all cleanup has run.
            guard.Dispose();
        }
    }

    /// <summary>
    /// Answers the modal windows that open while it lives: message boxes get the answer (their texts
    /// are kept), other windows go to the steps one after another (run outside the timer, so a step
    /// may open further windows), any further one is closed. With patience, it only closes windows
    /// left open that long, and its Dispose fails if it closed any.
    /// </summary>
    public sealed class Boxes : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        /// <summary>
        /// When each seen form is due; DateTime.MaxValue marks a form already handled, so it is
        /// never picked again.
        /// </summary>
        private readonly Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
        private readonly Timer timer = new Timer { Interval = 50 };
        private readonly int patience;
        private readonly Queue<Action<Form>> steps;
        private Exception error;

        public Boxes(DialogResult answer = DialogResult.OK, int patience = 0, params Action<Form>[] steps)
        {
            this.steps = new Queue<Action<Form>>(steps);
            this.patience = patience;
            timer.Tick += delegate
            {
                // With patience 0 a new form is due at once; with 3000 it waits three seconds.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !seen.ContainsKey(f)).ToList())
                    seen[f] = DateTime.Now.AddMilliseconds(patience);
                // The last visible, due form in the dictionary's enumeration.
                Form top = seen.Keys.LastOrDefault(f => f.Visible && seen[f] <= DateTime.Now);
                if (top == null)
                    return;
                seen[top] = DateTime.MaxValue;
                // A form with a private msgbox_text field counts as a message box.
                FieldInfo text = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                // Other windows' titles are kept only with patience, so Dispose can name them.
                if (text != null || patience > 0)
                    Texts.Add(text != null ? (string)text.GetValue(top) : top.Text);
                if (text != null)
                {
                    // Setting DialogResult on a modal form closes it.
                    top.DialogResult = answer;
                    return;
                }
                Action<Form> run = this.steps.Count > 0 ? this.steps.Dequeue() : f => f.Close();
                // Posting the step lets the tick return, so a step may open and wait on further
                // modal windows; the first exception is kept and the window closed.
                top.BeginInvoke((MethodInvoker)delegate
                {
                    try { run(top); }
                    catch (Exception ex) { error = error ?? ex; top.Close(); }
                });
            };
            timer.Start();
        }

        public static T Get<T>(object owner, string field)
        {
            Type type = owner.GetType();
            // Walks up the base types; if none declares the field, type becomes null and the loop
            // throws NullReferenceException.
            while (type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance) == null)
                type = type.BaseType;
            return (T)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Call(object owner, string method)
        {
            // Calls a private event handler with null sender and null event arguments.
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { null, null });
        }

        public void Dispose()
        {
            timer.Dispose();
            // A failed step is reported before any unexpected windows.
            if (error != null)
                throw new InvalidOperationException("Ein Schritt im Dialog ist fehlgeschlagen.", error);
            if (patience > 0 && Texts.Count > 0)
                throw new InvalidOperationException("Unerwartete Fenster: " + string.Join(" | ", Texts));
        }
    }
}
