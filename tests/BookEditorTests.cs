using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using CALBELIX.Bücherei;
using CALBELIX.Bücherei.Engine;
using CALBELIX.DBEngine;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace Tests
{
    /// <summary>The book editor (FormBook) opened over the main grid as FormMain opens it. Needs a DISPLAY.</summary>
    public class BookEditorTests : IDisposable
    {
        private readonly LibraryFixture fx = new LibraryFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        /// <summary>Opens the editor from a shown main window, runs the step on it, then the further steps on the windows it opens, and closes it (which saves).</summary>
        private List<string> Edit(Action<FormBook, GridView> step, params Action<Form>[] more)
        {
            // The editor is closed by the step itself, since closing it is what saves the rows
            // checked afterwards.
            Action<Form> edit = f => { step((FormBook)f, Boxes.Get<GridView>(f, "gridView")); f.Close(); };
            using (FormMain main = new FormMain("demoversion", false))
            {
                fx.Adopt(Boxes.Get<Core>(main, "core"));
                main.Show();
                Application.DoEvents();
                using (Boxes boxes = new Boxes(DialogResult.Yes, 0, new[] { edit }.Concat(more).ToArray()))
                {
                    Boxes.Get<SimpleButton>(main, "buttonEditBooks").PerformClick();
                    main.Close();
                    return boxes.Texts;
                }
            }
        }

        private DataRow Saved(string title)
        {
            // Reopening reads back what was written to the file, not the grid's table. Single
            // fails when the title is missing or stored twice. Titles given here must not contain
            // an apostrophe, which would end the filter's string literal.
            return fx.Reopen().Books.Select("titel = '" + title + "'").Single();
        }

        [Fact]
        public void Add_NumbersTheNewBookWithTheNextIdAndBN()
        {
            Assert.Empty(Edit((f, view) =>
            {
                view.AddNewRow();
                view.GetDataRow(view.FocusedRowHandle)["titel"] = "Englisch 7";
            }));
            DataRow row = Saved("Englisch 7");
            // Three books come with the fixture, so the next number is BN00000004, and its ID is
            // one above the highest ID already stored.
            Assert.Equal("BN00000004", row["nummer"]);
            Assert.Equal(1 + row.Table.Rows.Cast<DataRow>().Where(r => r != row).Max(r => Convert.ToInt64(r["ID"])), Convert.ToInt64(row["ID"]));
        }

        [Fact]
        public void Add_GivesEachNewBookTheTableDefaultsAndItsOwnDetails()
        {
            Assert.Empty(Edit((f, view) =>
            {
                view.FocusedRowHandle = MainWindowTests.Row(view, "BN00000001");
                foreach (string title in new[] { "Englisch 7", "Englisch 8" })
                {
                    view.AddNewRow();
                    Boxes.Get<TextEdit>(f, "textTitle").Text = title;
                }
            }));
            DataRow row = Saved("Englisch 7");
            // Both rows are added before either is saved, and each still gets the table defaults.
            Assert.Equal(new object[] { 1, 0, 0, "neu" }, new[] { "bestand", "anzahl_ausgeliehen", "ausleihstatus", "zustand" }.Select(c => row[c]));
            // Numbering goes on past the first unsaved book (BN00000004 to BN00000005), and the
            // row focused before adding keeps BN00000001.
            Assert.Equal("BN00000005", Saved("Englisch 8")["nummer"]);
            Assert.Equal("BN00000001", Saved("Mathe 5")["nummer"]);
        }

        [Fact]
        public void Delete_MovesTheMarkedBooksToHistoryButKeepsLentOnes()
        {
            // This book is lent out, so deleting it must leave it in place even though it is
            // selected.
            fx.Lend("SN00000001", "BN00000001", DateTime.Today.AddDays(3));
            List<string> texts = Edit((f, view) =>
            {
                view.ClearSelection();
                view.SelectRow(MainWindowTests.Row(view, "BN00000001"));
                view.SelectRow(MainWindowTests.Row(view, "BN00000002"));
                Boxes.Get<SimpleButton>(f, "buttonDelete").PerformClick();
            });
            Assert.Single(texts);
            // Of the three books, only BN00000002 is gone, and only it reaches the history, dated
            // today.
            Assert.Equal(new[] { "BN00000001", "BN00000003" }, fx.Reopen().Books.Rows.Cast<DataRow>().Select(r => (string)r["nummer"]).OrderBy(n => n));
            DataRow history = fx.Core.History.Rows.Cast<DataRow>().Single();
            Assert.Equal("Mathe 6", history["titel"]);
            Assert.Equal("BN00000002", history["nummer"]);
            Assert.Equal(DateTime.Today, ((DateTime)history["löschdatum"]).Date);
        }

        [Fact]
        public void IsbnLookup_FillsTheEmptyFieldsFromTheLocalService()
        {
            string catalogue = Path.Combine(fx.Folder, "katalog.json");
            // Single quotes keep the JSON readable here and become double quotes before writing.
            File.WriteAllText(catalogue, ("{'items':[{'id':'A','volumeInfo':{'title':'Mathematik','authors':['Anna'],'publisher':'Lernverlag','pageCount':212," +
                "'publishedDate':'2019-03-01','description':'Ein Schulbuch.','imageLinks':{'thumbnail':'http://bild/a'}," +
                "'industryIdentifiers':[{'type':'ISBN_13','identifier':'9783161484100'}]}}]}").Replace('\'', '"'));
            BooksService.Server service = new BooksService.Server();
            BooksService.Server.RegisterPrefixes();
            service.Start(catalogue);
            try
            {
                Assert.Empty(Edit((f, view) =>
                {
                    view.FocusedRowHandle = MainWindowTests.Row(view, "BN00000001");
                    Boxes.Get<TextEdit>(f, "textISBN").Text = "978-3-16-148410-0";
                    Boxes.Call(f, "linkAmazon_LinkClicked");
                }));
            }
            finally
            {
                // Stopped in finally so that a failing edit does not leave the service running for
                // later tests.
                service.Stop();
            }
            DataRow row = Saved("Mathe 5");
            // Author and publisher already had values (O'Brien, Schulverlag), so the catalogue's
            // Anna and Lernverlag are not taken. Only the empty fields are filled, as text:
            // pageCount 212 gives "212" and 2019-03-01 gives "01.03.2019". The ISBN stays as
            // typed, with hyphens.
            Assert.Equal(new object[] { "O'Brien", "Schulverlag", "212", "01.03.2019", "Ein Schulbuch.", "http://bild/a", "978-3-16-148410-0" },
                new[] { "autor", "verlag", "seiten", "erschienen", "notiz", "bild", "isbn" }.Select(c => row[c]));
        }

        [Fact]
        public void SaveTable_WritesHtmlXmlXlsAndText()
        {
            string[] files = new[] { "b.html", "b.xml", "b.xls", "b.txt" }.Select(n => Path.Combine(fx.Folder, n)).ToArray();
            // Each press of buttonSaveTable opens one dialog, handled in turn by these actions, so
            // format index i writes files[i].
            Action<Form>[] saves = Enumerable.Range(0, 4).Select(i => (Action<Form>)(f =>
            {
                Boxes.Get<ComboBoxEdit>(f, "comboFormat").SelectedIndex = i;
                Boxes.Get<TextEdit>(f, "textFile").Text = files[i];
                Boxes.Call(f, "buttonSave_Click");
            })).ToArray();
            List<string> texts = Edit((f, view) =>
            {
                for (int i = 0; i < 4; i++)
                    Boxes.Get<SimpleButton>(f, "buttonSaveTable").PerformClick();
            }, saves);
            Assert.Equal(files.Select(p => "Die Tabelle wurde in der Datei '" + p + "' gespeichert."), texts);
            Assert.StartsWith("<!DOCTYPE html>", File.ReadAllText(files[0]));
            Assert.Contains("<td>Deutsch 5</td>", File.ReadAllText(files[0]));
            // One Zeile element per book, and the fixture holds three.
            Assert.Equal(3, XDocument.Load(files[1]).Root.Elements("Zeile").Count());
            DataTable sheet = new DBCore(files[2], DatabaseType.Excel)[0].Table;
            Assert.Equal(3, sheet.Rows.Count);
            Assert.Contains("Mathe 6", sheet.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray).Select(v => v.ToString()));
            string[] lines = File.ReadAllLines(files[3]);
            // A header line plus one line per book.
            Assert.Equal(4, lines.Length);
            Assert.Contains(lines, l => l.Split('\t').Contains("O'Brien"));
        }

        [Fact]
        public void ImportButton_AddsTheRowsOfAnAccessTableWithDefaultsAndNewNumbers()
        {
            string source = Path.Combine(fx.Folder, "quelle.mdb");
            // An empty file opens as an empty SQLite database, and the connection needs the file
            // to exist before it opens.
            File.WriteAllBytes(source, new byte[0]);
            // "viele" is not a number, so Emil gets the default stock of 1, while Momo's "3"
            // becomes 3.
            DBEngineTests.Exec(new DBCore(source, ""), "CREATE TABLE liste (titel TEXT, autor TEXT, bestand TEXT)", "INSERT INTO liste VALUES ('Emil', 'Kästner', 'viele')", "INSERT INTO liste VALUES ('Momo', 'Ende', '3')");
            Form wizard = null;
            List<string> texts = Edit((f, view) => Boxes.Get<SimpleButton>(f, "buttonImport").PerformClick(), f =>
            {
                wizard = f;
                Boxes.Get<OpenFileDialog>(f, "openDatabase").FilterIndex = 1;
                Boxes.Call(f, "editDatabase_ButtonPressed");
                Boxes.Call(f, "buttonAutoAssign_Click");
                Boxes.Call(f, "buttonImport_Click");
                f.Close();
            }, dialog =>
            {
                OpenFileDialog open = Boxes.Get<OpenFileDialog>(wizard, "openDatabase");
                Boxes.Get<ComboBox>(open, "fileNameComboBox").Text = source;
                Boxes.Get<Button>(open, "openSaveButton").PerformClick();
            });
            Assert.Equal(new[] { "Der Import der Daten aus \"quelle.mdb\" ist abgeschlossen." }, texts);
            DataRow emil = Saved("Emil"), momo = Saved("Momo");
            // Fields the source lacks get the defaults: condition "neu", price 0 and today's date.
            Assert.Equal(new object[] { "BN00000004", "Kästner", "neu", 1, 0m, DateTime.Today }, new[] { "nummer", "autor", "zustand", "bestand", "neupreis", "anschaffungsdatum" }.Select(c => emil[c]));
            Assert.Equal(new object[] { "BN00000005", "Ende", 3 }, new[] { "nummer", "autor", "bestand" }.Select(c => momo[c]));
            // Imported rows get consecutive IDs in source order.
            Assert.Equal(Convert.ToInt64(emil["ID"]) + 1, Convert.ToInt64(momo["ID"]));
        }
    }
}
