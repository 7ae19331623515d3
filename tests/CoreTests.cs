using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using CALBELIX.Bücherei;
using CALBELIX.Bücherei.Engine;
using combit.ListLabel14;
using Xunit;

namespace Tests
{
    /// <summary>The library program's Core: print jobs, backup, import and the rules of lending (needs a DISPLAY).</summary>
    public class CoreTests : IDisposable
    {
        private readonly LibraryFixture fx = new LibraryFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        private Core Core { get { return fx.Core; } }

        private StudentInfo Pupil(string klasse, string number)
        {
            ArrayList list;
            Core.CreateStudentList(klasse, out list);
            return list.Cast<StudentInfo>().Single(s => s.number == number);
        }

        /// <summary>Runs a print job and gives the text it wrote beside its project file.</summary>
        private string Print(string project, Action job)
        {
            using (Boxes boxes = new Boxes())
            {
                job();
                Assert.Empty(boxes.Texts);
            }
            return File.ReadAllText(fx.Data(project + ".txt"));
        }

        [Fact]
        public void PrintReceipt_ListsThePupilsLoansUnderTheDemoName()
        {
            fx.Lend("SN00000001", "BN00000001", DateTime.Today.AddDays(3));
            fx.Lend("SN00000004", "BN00000002", DateTime.Today.AddDays(3));
            string text = Print("quittung.lst", () => Core.PrintReceipt(IntPtr.Zero, LlPrintMode.Normal, Pupil("5a", "SN00000001")));
            Assert.Contains("Vorname = Demo", text);
            Assert.Contains("Titel = Mathe 5\tBuchnummer = BN00000001", text);
            Assert.DoesNotContain("Mathe 6", text);
            Assert.DoesNotContain("Anna", text);

            // A pupil without loans gets the message, and the started job is ended.
            File.Delete(fx.Data("quittung.lst.txt"));
            using (Boxes boxes = new Boxes())
            {
                Core.PrintReceipt(IntPtr.Zero, LlPrintMode.Normal, Pupil("5a", "SN00000002"));
                Assert.Equal(new[] { "Es sind im Moment keine Bücher an diesen Schüler verliehen." }, boxes.Texts);
            }
            Assert.True(File.Exists(fx.Data("quittung.lst.txt")));
        }

        [Fact]
        public void PrintReceipts_GivesAPageForEachPupilWithLoans()
        {
            fx.Lend("SN00000001", "BN00000001", DateTime.Today.AddDays(3));
            fx.Lend("SN00000004", "BN00000002", DateTime.Today.AddDays(3));
            string text = Print("quittung.lst", () => Core.PrintReceipts(IntPtr.Zero, LlPrintMode.Normal, false));
            Assert.Contains("Klasse = 6b", text);
            Assert.DoesNotContain("--- Seite 3 ---", text);
            Assert.Contains("Titel = Mathe 6", text);
            Assert.Contains("Vorname = Demo", text);
            Assert.DoesNotContain("Dora", text);
        }

        [Fact]
        public void PrintNotifications_NamesTheDemoClassAndOnlyTheOverdueLoans()
        {
            fx.Lend("SN00000001", "BN00000003", DateTime.Today.AddDays(-1));
            fx.Lend("SN00000001", "BN00000001", DateTime.Today);
            string text = Print("erinnerung.lst", () => Core.PrintNotifications(IntPtr.Zero, LlPrintMode.Normal));
            Assert.Contains("Klasse = Demoklasse", text);
            Assert.Contains("Titel = Deutsch 5\tBuchnummer = BN00000003\tAutor = Meier", text);
            Assert.DoesNotContain("Mathe 5", text);
            Assert.DoesNotContain("Anna", text);
        }

        [Fact]
        public void PrintStudentCards_GivesALabelForEachPupilWithTheDemoName()
        {
            string text = Print("ausweis.lbl", () => Core.PrintStudentCards(IntPtr.Zero, LlPrintMode.Normal, false));
            Assert.Contains("--- Etikett 4 ---", text);
            Assert.Contains("Schülernummer = SN00000004", text);
            Assert.Contains("Vorname = Demo", text);
            Assert.DoesNotContain("Dora", text);
        }

        [Fact]
        public void PrintBookCards_GivesALabelForEachBookWithTheDemoTitle()
        {
            string text = Print("buchausweis.lbl", () => Core.PrintBookCards(IntPtr.Zero, LlPrintMode.Normal, false));
            Assert.Contains("--- Etikett 3 ---", text);
            Assert.Contains("Buchnummer = BN00000003", text);
            Assert.Contains("Titel = Demo Buch", text);
            Assert.DoesNotContain("Deutsch 5", text);

            // An empty selection gets the message, and the started job is ended.
            File.Delete(fx.Data("buchausweis.lbl.txt"));
            using (Boxes boxes = new Boxes())
            {
                Core.PrintBookCards(IntPtr.Zero, LlPrintMode.Normal, false, new ArrayList());
                Assert.Equal(new[] { "Es sind im Moment keine Bücher in der Datenbank vorhanden." }, boxes.Texts);
            }
            Assert.True(File.Exists(fx.Data("buchausweis.lbl.txt")));
        }

        [Fact]
        public void PrintPacketReceipts_ListsOnlyThePackagesBooks()
        {
            Core.AddBook("SN00000001", "BN00000001", true, "Paket 5a", 12.5m);
            Core.AddBook("SN00000001", "BN00000002", true);
            string text = Print("paketquittung.lst", () => Core.PrintPacketReceipts(IntPtr.Zero, LlPrintMode.Normal, "Paket 5a", false));
            Assert.Contains("Titel = Mathe 5\tBuchnummer = BN00000001\tPaketpreis = 12,5", text);
            Assert.DoesNotContain("Mathe 6", text);
            Assert.Contains("Vorname = Demo", text);
        }

        [Fact]
        public void Backup_ReadBringsBackTheWrittenDatabase()
        {
            string folder = Path.Combine(fx.Folder, "sicherung");
            Directory.CreateDirectory(folder);
            Core.Backup(BackupType.Write, folder);
            fx.Student("SN00000005", "6b", "Emil", "Ernst", true, false, false);
            Core.Backup(BackupType.Read, folder);
            Assert.Equal(4, fx.Reopen().Students.Rows.Count);
        }

        [Fact]
        public void ImportDatabase_ReplacesPupilsBooksAndLoansByTheBackups()
        {
            string folder = Path.Combine(fx.Folder, "sicherung");
            Directory.CreateDirectory(folder);
            fx.Lend("SN00000001", "BN00000001", DateTime.Today.AddDays(3));
            // Two pupils alike but for the first name are no duplicates.
            fx.Student("SN00000006", "6b", "Fritz", "", true, false, false);
            fx.Student("SN00000007", "6b", "Gustav", "", true, false, false);
            Core.Backup(BackupType.Write, folder);
            fx.Student("SN00000005", "6b", "Emil", "Ernst", true, false, false);
            Core.DeleteBook("SN00000001", "BN00000001", true);

            FormMain.ImportDatabase(Core, Path.Combine(folder, "bücherei.mdb"));

            Core core = fx.Reopen();
            Assert.Equal(6, core.Students.Rows.Count);
            Assert.Single(core.Students.Select("vorname = 'Gustav'"));
            Assert.Empty(core.Students.Select("vorname = 'Emil'"));
            Assert.Equal("BN00000001", core.LendStatus.Rows.Cast<DataRow>().Single()["buchnummer"]);
            Assert.Equal(5, fx.BookRow("BN00000001")["bestand"]);
            Assert.Equal(1, fx.BookRow("BN00000001")["anzahl_ausgeliehen"]);
        }

        [Fact]
        public void CreateBookTable_TakesRabatt2BeforeRabatt3()
        {
            fx.Lend("SN00000002", "BN00000001", DateTime.Today.AddDays(3));
            StudentInfo both = Pupil("5a", "SN00000002");
            StudentInfo pupil = both;
            pupil.entitled = false;
            Assert.Equal(5.00m, Rent(both, 50, 25));
            Assert.Equal(7.50m, Rent(both, 0, 25));
            Assert.Equal(7.50m, Rent(pupil, 50, 25));
            pupil.supported = false;
            Assert.Equal(10m, Rent(pupil, 50, 25));
        }

        private decimal Rent(StudentInfo student, decimal rabatt2, decimal rabatt3)
        {
            DataSet books = null;
            Core.CreateBookTable(student, ref books, rabatt2, rabatt3);
            return (decimal)books.Tables["bücherliste"].Rows[0]["leihpreis"];
        }

        [Fact]
        public void DeleteBook_MarksOnlyALoanDueBeforeTodayAsOverdue()
        {
            fx.Lend("SN00000001", "BN00000001", DateTime.Today.AddDays(-1));
            fx.Lend("SN00000001", "BN00000002", DateTime.Today);
            Core.DeleteBook("SN00000001", "BN00000001", true);
            Core.DeleteBook("SN00000001", "BN00000002", true);
            Assert.EndsWith("<---\tAlt, Anna - 5a (war überzogen)", (string)fx.BookRow("BN00000001")["historie"]);
            Assert.EndsWith("<---\tAlt, Anna - 5a", (string)fx.BookRow("BN00000002")["historie"]);
        }

        [Fact]
        public void AddBook_WithLeihfrist0StoresTheFixedReturnDate()
        {
            const string key = @"configuration\calbelix\";
            object days = Configuration.Instance.Read(key + "Leihfrist", DataType.String), date = Configuration.Instance.Read(key + "Rückgabedatum", DataType.String);
            try
            {
                Configuration.Instance.Write(key + "Leihfrist", 0);
                Configuration.Instance.Write(key + "Rückgabedatum", "2031-07-01");
                Core.AddBook("SN00000001", "BN00000001", true);
            }
            finally
            {
                Configuration.Instance.Write(key + "Leihfrist", days);
                Configuration.Instance.Write(key + "Rückgabedatum", date);
            }
            Assert.Equal(new DateTime(2031, 7, 1), fx.Reopen().LendStatus.Rows[0]["rückgabedatum"]);
        }

        [Fact]
        public void NextIDs_FollowTheLargestLiveID()
        {
            Assert.Equal(0, Core.NextLendStatusID());
            Core.AddBook("SN00000001", "BN00000001", true);
            Core.AddBook("SN00000001", "BN00000002", true);
            Assert.Equal(new[] { 0, 1 }, Core.LendStatus.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ID"])));
            Assert.Equal(3, Core.NextBookID());
            fx.BookRow("BN00000003").Delete();
            Assert.Equal(2, Core.NextBookID());
        }

        [Fact]
        public void GetFilter_AndsTheWordsAndDoublesQuotes()
        {
            Assert.Equal("", Core.GetFilter("  "));
            Assert.Equal(2, new DataView(Core.Books, Core.GetFilter("mathe"), "", DataViewRowState.CurrentRows).Count);
            DataView view = new DataView(Core.Books, Core.GetFilter("o'brien  MATHE"), "", DataViewRowState.CurrentRows);
            Assert.Equal("Mathe 5", view.Cast<DataRowView>().Single()["titel"]);
        }
    }
}
