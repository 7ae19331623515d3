/*
 * Drives the library program's main window the way a user would and checks the lending results
 * both in memory and in the reopened data store. Each test sets up loans through the fixture,
 * calls Start, then acts on the window's private controls and its Core. It finds those controls by
 * name with Boxes.Get and raises protected events through reflection. A Boxes scope records the
 * message texts shown inside it, and a scope can also answer a dialog or fill it in. Start must
 * run before any helper, because the helpers read main and core.
 */
using System;
using System.Data;
using System.Drawing;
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
    /// <summary>The library program's main window, started as Main starts it, and its lending jobs (needs a DISPLAY).</summary>
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// fixture.
        /// </summary>
        private readonly LibraryFixture fx = new LibraryFixture();
        /// <summary>
        /// Stays null until Start runs; Dispose checks for that.
        /// </summary>
        private FormMain main;
        private Core core;

        /// <summary>
        /// The window is closed and disposed before the fixture, so the fixture is released only
        /// after the window has stopped using it.
        /// </summary>
        public void Dispose()
        {
            if (main != null)
            {
                main.Close();
                main.Dispose();
            }
            fx.Dispose();
        }

        private static string Setting(string key)
        {
            // For example, Setting("Schule") reads the string value configuration\calbelix\Schule.
            return (string)Configuration.Instance.Read(@"configuration\calbelix\" + key, DataType.String);
        }

        /// <summary>As Main once the database is found: the licence check refuses, the registration
        /// dialog is closed, the check refuses again, and the main window opens.</summary>
        private void Start()
        {
            // The settings are read again on each call, so the second call sees any change made
            // while the splash dialog ran.
            Func<bool> check = () => LittleHelper.Check(Setting("Schule"), Setting("Nummer"), Setting("Code"));
            Assert.False(check());
            // The Boxes scope lasts only as long as the splash dialog.
            using (new Boxes())
            using (FormSplash splash = new FormSplash())
                splash.ShowDialog(Setting("Schule"), Setting("Nummer"), Setting("Code"), true);
            // Passes the licence result; the first test checks that it is false here, as Registred
            // stays false.
            main = new FormMain(Setting("Schule"), check());
            // The window's own Core field is passed through Adopt, and the value returned is what
            // Loans and the assertions use.
            core = fx.Adopt(Boxes.Get<Core>(main, "core"));
            main.Show();
            // Lets the queued window messages be handled before the tests read the controls.
            Application.DoEvents();
        }

        private GridView Books { get { return Boxes.Get<GridView>(main, "gridView"); } }

        private GridView Lent { get { return Boxes.Get<GridView>(main, "viewStudent"); } }

        private void Click(string button)
        {
            Boxes.Get<SimpleButton>(main, button).PerformClick();
        }

        internal static int Row(GridView view, string number)
        {
            // Searches the row handles 0 to RowCount-1 in order by the nummer column; First throws
            // if no row has the number.
            return Enumerable.Range(0, view.RowCount).First(h => view.GetDataRow(h)["nummer"].ToString() == number);
        }

        /// <summary>Raises the grid's event, such as Enter (a click in it, which enables its buttons).</summary>
        private void Raise(string grid, string on)
        {
            // Finds the protected Control method by name, such as OnEnter, and calls it on the
            // grid, so the grid's own override runs.
            typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Boxes.Get<GridControl>(main, grid), new object[] { EventArgs.Empty });
        }

        /// <summary>Points the mouse at the row and double-clicks the grid.</summary>
        private void DoubleClick(string grid, GridView view, int row)
        {
            GridControl control = Boxes.Get<GridControl>(main, grid);
            // Scans one pixel column, at a third of the width, from top to bottom and takes the
            // first point inside a cell of the wanted row; First throws if that row is not
            // visible.
            Point point = Enumerable.Range(0, control.Height).Select(y => new Point(control.Width / 3, y))
                .First(p => view.CalcHitInfo(p).InRowCell && view.CalcHitInfo(p).RowHandle == row);
            // The cursor is placed on the row before the event is raised, so the double-click
            // points at that row.
            Cursor.Position = control.PointToScreen(point);
            Raise(grid, "OnDoubleClick");
        }

        private string[] Loans(string student)
        {
            // Sorting the book numbers lets the tests compare against a fixed array.
            return core.LendStatus.Select("schülernummer = '" + student + "'").Select(r => (string)r["buchnummer"]).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void Start_ShowsTheDemoVersionWithClassesPupilsAndOverdueCount()
        {
            // One loan was due yesterday and one is due today, so only one counts as overdue and
            // the link reads 1.
            fx.Lend("SN00000001", "BN00000001", DateTime.Today.AddDays(-1));
            fx.Lend("SN00000004", "BN00000002", DateTime.Today);
            Start();
            Assert.False(core.Registred);
            Assert.Equal("demoversion", Boxes.Get<Label>(main, "labelSchoolName").Text);
            Assert.Equal(new object[] { "5a", "6b" }, Boxes.Get<ComboBoxEdit>(main, "comboClass").Properties.Items.Cast<object>());
            Assert.Equal(new object[] { "Alt, Anna", "Berg, Bernd" }, Boxes.Get<ListBoxControl>(main, "listStudents").Items.Cast<object>());
            Assert.Equal("Überzogene Bücher: 1", Boxes.Get<LinkLabel>(main, "linkBooks").Text);
            Assert.True(Boxes.Get<LinkLabel>(main, "linkBooks").Visible);
        }

        [Fact]
        public void Lend_ByDoubleClickAndButton_StopsAtTwoBooksInTheDemo()
        {
            Start();
            using (Boxes boxes = new Boxes())
            {
                // The first book is lent by double-click, the second by button after Enter has
                // enabled the buttons, and then the third is tried both ways.
                DoubleClick("gridControl", Books, Row(Books, "BN00000001"));
                Raise("gridControl", "OnEnter");
                Books.ClearSelection();
                Books.SelectRow(Row(Books, "BN00000002"));
                Click("buttonLendBook");
                Assert.Empty(boxes.Texts);
                Books.ClearSelection();
                Books.SelectRow(Row(Books, "BN00000003"));
                Click("buttonLendBook");
                DoubleClick("gridControl", Books, Row(Books, "BN00000003"));
                // Both tries at a third book are refused with the demo message, so it appears
                // twice.
                Assert.Equal(Enumerable.Repeat("In der Demoversion können Sie nur zwei Bücher ausleihen.", 2), boxes.Texts);
            }
            Assert.Equal(2, Lent.RowCount);
            Assert.Equal(new[] { "BN00000001", "BN00000002" }, Loans("SN00000001"));
            Assert.Equal(2, fx.Reopen().LendStatus.Rows.Count);
            // The refused book's lend count stays 0.
            Assert.Equal(0, (int)fx.BookRow("BN00000003")["anzahl_ausgeliehen"]);
        }

        [Fact]
        public void Return_ByDoubleClickAndButton_EndsTheLoans()
        {
            fx.Lend("SN00000001", "BN00000001", DateTime.Today.AddDays(3));
            fx.Lend("SN00000001", "BN00000002", DateTime.Today.AddDays(3));
            Start();
            using (Boxes boxes = new Boxes())
            {
                // The double-click returns the first of the two loans, which leaves one row.
                DoubleClick("gridStudent", Lent, 0);
                Assert.Equal(1, Lent.RowCount);
                Raise("gridStudent", "OnEnter");
                Lent.SelectRow(0);
                Click("buttonReturnBook");
                Assert.Empty(boxes.Texts);
            }
            Assert.Equal(0, Lent.RowCount);
            Assert.Empty(fx.Reopen().LendStatus.Rows);
            Assert.Equal(0, (int)fx.BookRow("BN00000001")["anzahl_ausgeliehen"]);
            // The returned book's history ends with the return marker and the pupil's name and
            // class.
            Assert.EndsWith("<---\tAlt, Anna - 5a", (string)fx.BookRow("BN00000002")["historie"]);
        }

        [Fact]
        public void ScanReturn_OfAnotherPupilsBookReturnsItForItsBorrower()
        {
            // The loan was due yesterday, so the scan below returns an overdue book.
            fx.Lend("SN00000002", "BN00000001", DateTime.Today.AddDays(-1));
            Start();
            // The first pupil is not the borrower, so the scan must switch pupils.
            Boxes.Get<ListBoxControl>(main, "listStudents").SelectedIndex = 0;
            // Puts the scanned code into the private key buffer; the Return key-up then ends the
            // scan.
            typeof(FormMain).GetField("keys", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, "BN00000001");
            using (Boxes boxes = new Boxes())
            {
                typeof(FormMain).GetMethod("buttonScanner_KeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { null, new KeyEventArgs(Keys.Return) });
                Assert.Empty(boxes.Texts);
            }
            Assert.Equal("SN00000002", core.student.number);
            Assert.Equal("Berg, Bernd", Boxes.Get<ListBoxControl>(main, "listStudents").SelectedItem);
            Assert.Empty(fx.Reopen().LendStatus.Rows);
            // The note in brackets is added because the loan was overdue.
            Assert.EndsWith("<---\tBerg, Bernd - 5a (war überzogen)", (string)fx.BookRow("BN00000001")["historie"]);
            Assert.Equal(0, (int)fx.BookRow("BN00000001")["anzahl_ausgeliehen"]);

            // A book lent to a number missing from the pupil table is returned for that number.
            core.AddBook("SN00000009", "BN00000002", true);
            typeof(FormMain).GetField("keys", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, "BN00000002");
            using (Boxes boxes = new Boxes())
            {
                typeof(FormMain).GetMethod("buttonScanner_KeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { null, new KeyEventArgs(Keys.Return) });
                Assert.Empty(boxes.Texts);
            }
            // The selected pupil stays the same, and no history entry is written for this book.
            Assert.Equal("SN00000002", core.student.number);
            Assert.Empty(fx.Reopen().LendStatus.Rows);
            Assert.Equal("", fx.BookRow("BN00000002")["historie"]);
        }

        [Fact]
        public void Extend_MovesTheMarkedLoansOnByTheLendingPeriod()
        {
            fx.Lend("SN00000001", "BN00000001", DateTime.Today.AddDays(3));
            Start();
            Lent.SelectRow(0);
            // The Boxes scope answers the question with Yes, and exactly one box is expected.
            using (Boxes boxes = new Boxes(DialogResult.Yes))
            {
                Click("buttonReturnDate");
                Assert.Single(boxes.Texts);
            }
            // For example, a Leihfrist of 14 days moves the date from today plus 3 to today plus
            // 17.
            DateTime due = DateTime.Today.AddDays(3 + (int)Configuration.Instance.Read(@"configuration\calbelix\Leihfrist", DataType.Int));
            Assert.Equal(due, fx.Reopen().LendStatus.Rows[0]["rückgabedatum"]);
        }

        [Fact]
        public void ReturnAll_AfterConfirmationEndsEveryLoan()
        {
            fx.Lend("SN00000001", "BN00000001", DateTime.Today.AddDays(-1));
            fx.Lend("SN00000004", "BN00000002", DateTime.Today.AddDays(3));
            Start();
            // The step checks that the confirmation dialog appears and accepts it with OK.
            using (new Boxes(steps: f => { Assert.IsType<FormConfirmation>(f); f.DialogResult = DialogResult.OK; }))
                Click("buttonReturnPackage");
            Assert.Empty(fx.Reopen().LendStatus.Rows);
            // The link is hidden once no overdue loan is left.
            Assert.False(Boxes.Get<LinkLabel>(main, "linkBooks").Visible);
            Assert.EndsWith("<---\tAlt, Anna - 5a (war überzogen)", (string)fx.BookRow("BN00000001")["historie"]);
            Assert.Equal(0, (int)fx.BookRow("BN00000002")["anzahl_ausgeliehen"]);
        }

        [Fact]
        public void LendPackage_LendsTheMarkedBooksToEveryPupilOfTheClass()
        {
            Start();
            Books.ClearSelection();
            Books.SelectRow(Row(Books, "BN00000001"));
            Books.SelectRow(Row(Books, "BN00000003"));
            // The step fills the package dialog with a name and a price, then presses its lend
            // button.
            using (Boxes boxes = new Boxes(steps: f =>
            {
                Boxes.Get<TextEdit>(f, "textName").Text = "Paket 5a";
                Boxes.Get<SpinEdit>(f, "spinPrice").Value = 12m;
                Boxes.Get<SimpleButton>(f, "buttonLend").PerformClick();
            }))
            {
                Click("buttonLendPacket");
                // Two marked books for each of the two pupils in 5a give 4 books.
                Assert.Equal(new[] { "Es wurden 4 Bücher als Paket \"Paket 5a\" an die Klasse 5a ausgeliehen." }, boxes.Texts);
            }
            Assert.Equal(new[] { "BN00000001", "BN00000003" }, Loans("SN00000002"));
            Assert.All(fx.Reopen().LendStatus.Rows.Cast<DataRow>(), r => Assert.Equal(12m, r["paketpreis"]));
            // The selected pupil now has the two package books.
            Assert.Equal(2, Lent.RowCount);
        }
    }
}
