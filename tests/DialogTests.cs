/*
 * Tests the program's settings, backup and loan-date dialogs by opening each form modally, driving
 * its controls and handlers through the Boxes helper, and then checking files and settings that
 * are read afresh. Each test gets a new LibraryFixture, whose Core the forms are built on.
 * Settings are always read back through Setting, which drops the cached Configuration instance
 * first, so each check sees what was written to the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CALBELIX.Bücherei;
using CALBELIX.Bücherei.Engine;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace Tests
{
    /// <summary>The settings, the backup and the change of loan dates, opened as the main window opens them. Needs a DISPLAY.</summary>
    public class DialogTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of this class for every test and disposes it afterwards, so
        /// each test starts from its own fixture.
        /// </summary>
        private readonly LibraryFixture fx = new LibraryFixture();

        public void Dispose()
        {
            fx.Dispose();
            // The settings file is restored: the next read loads it again.
            typeof(Configuration).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>The settings as a new start of the program reads them from the file.</summary>
        private static object Setting(string key, DataType type)
        {
            // Clearing the private static instance makes Configuration.Instance build a new object
            // that loads the file again, so a value held only in memory cannot pass the test.
            typeof(Configuration).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return Configuration.Instance.Read(@"configuration\calbelix\" + key, type);
        }

        /// <summary>
        /// Hands the step to Boxes and returns its Texts once the modal dialog has ended; the step
        /// must close the form, either itself or through a successful save, or ShowDialog does not
        /// return.
        /// </summary>
        private List<string> Options(Action<Form> step)
        {
            GridControl grid = new GridControl();
            using (Boxes boxes = new Boxes(steps: step))
            using (FormOptions form = new FormOptions(ref grid, fx.Core))
            {
                form.ShowDialog();
                return boxes.Texts;
            }
        }

        /// <summary>
        /// Fills the fields these tests care about and then runs the form's save handler directly
        /// rather than clicking a button.
        /// </summary>
        private static void Set(Form f, string days, string rabatt2)
        {
            Boxes.Get<TextEdit>(f, "textDays").Text = days;
            Boxes.Get<TextEdit>(f, "textRabatt2").Text = rabatt2;
            // The backup path is left empty in every test that calls this helper.
            Boxes.Get<TextEdit>(f, "textBackupPath").Text = "";
            Boxes.Get<TextEdit>(f, "textSchool").Text = "Schule am See";
            Boxes.Call(f, "buttonSave_Click");
        }

        [Fact]
        public void Options_AreWrittenToTheSettingsAndReadBack()
        {
            // The current value is read first and the test writes its opposite, so the change
            // shows whichever value the file held before.
            bool direct = (bool)Setting("Direktausleihe", DataType.Bool);
            Assert.Empty(Options(f =>
            {
                Boxes.Get<CheckEdit>(f, "checkDirect").Checked = !direct;
                // "12,5" is written with a decimal comma, and the assertion below expects it to be
                // stored as 12.5.
                Set(f, "21", "12,5");
            }));
            Assert.Equal(21, Setting("Leihfrist", DataType.Int));
            Assert.Equal(12.5m, Setting("Rabatt2", DataType.Decimal));
            Assert.Equal(!direct, Setting("Direktausleihe", DataType.Bool));
            Assert.Equal("Schule am See", Setting("Schule", DataType.String));
        }

        [Fact]
        public void Options_RefuseAValueThatIsNoNumber()
        {
            int days = (int)Setting("Leihfrist", DataType.Int);
            List<string> texts = Options(f =>
            {
                // Days are raised by one so that a save, had it happened, would show in the
                // Leihfrist check below.
                Set(f, (days + 1).ToString(), "zwölf");
                // The rejected save leaves the dialog open, so the step has to close it for
                // ShowDialog to return.
                Assert.True(f.Visible);
                f.Close();
            });
            Assert.Equal(new[] { "\"zwölf\" ist für \"Rabatt leistungsberechtigt (%)\" keine gültige Zahl. Die Einstellungen wurden nicht gespeichert." }, texts);
            Assert.Equal(days, Setting("Leihfrist", DataType.Int));
            // The valid fields are not stored either: the whole save is refused, not just the bad
            // value.
            Assert.NotEqual("Schule am See", Setting("Schule", DataType.String));
        }

        [Fact]
        public void Backup_IsWrittenIntoTheProgramsDatensicherungFolder()
        {
            using (Boxes boxes = new Boxes())
            using (FormSaveMdb form = new FormSaveMdb(fx.Core, new ComboBoxEdit()))
            {
                Boxes.Call(form, "buttonBackup_Click");
                Assert.Equal(new[] { "Die Datensicherung wurde erstellt." }, boxes.Texts);
            }
            // The backup's bytes must match the fixture's data file exactly.
            Assert.Equal(File.ReadAllBytes(fx.Data("bücherei.mdb")), File.ReadAllBytes(Path.Combine(fx.Folder, "Datensicherung", "bücherei.mdb")));
        }

        [Fact]
        public void ChangeDates_GivesTheMarkedLoansTheNewReturnDate()
        {
            // Both loans start with the same due date, so only the row that is changed can differ
            // afterwards.
            DateTime due = DateTime.Today.AddDays(3), changed = new DateTime(2031, 7, 1);
            fx.Lend("SN00000001", "BN00000001", due);
            fx.Lend("SN00000004", "BN00000002", due);
            using (Boxes boxes = new Boxes(steps: f =>
            {
                GridView view = Boxes.Get<GridView>(f, "gridView");
                view.ClearSelection();
                // Single throws unless exactly one grid row has the surname Dorn, so only that
                // loan is selected.
                view.SelectRow(Enumerable.Range(0, view.RowCount).Single(h => (string)view.GetDataRow(h)["nachname"] == "Dorn"));
                Boxes.Get<DateEdit>(f, "dateReturn").DateTime = changed;
                Boxes.Get<SimpleButton>(f, "buttonReturnDate").PerformClick();
                f.Close();
            }))
            using (FormChangeDates form = new FormChangeDates(fx.Core))
            {
                // The rent table is reloaded after the two fx.Lend calls and before the dialog is
                // shown.
                fx.Core.RentTable.Reload();
                form.ShowDialog();
                Assert.Empty(boxes.Texts);
            }
            DataRow[] loans = fx.Reopen().LendStatus.Select("", "schülernummer");
            // Sorted by student number, SN00000001 comes first and keeps its date, while
            // SN00000004 must carry 2031-07-01, so the row named Dorn has to be that student's
            // loan.
            Assert.Equal(new object[] { due, changed }, loans.Select(r => r["rückgabedatum"]));
        }
    }
}
