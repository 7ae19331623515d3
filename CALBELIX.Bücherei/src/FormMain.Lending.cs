/*
 * Lends and returns books on the main form and keeps three tables in step: core.Books holds each
 * title's stock and lent count, core.LendStatus holds open loans, and dataBooks holds the current
 * student's "bücherliste". Double-clicking a book row or pressing the lend button copies that book
 * into the student's list, raises its counters and records the loan through core.AddBook.
 * Double-clicking a row in the student grid reverses those steps. Edits are written back through
 * core.UpdateDataBooks and core.UpdateDataLendStatus, and the controls are refreshed with
 * UpdateStates. Other handlers open dialogs, rebuild the student list with core.CreateBookTable,
 * recount overdue loans for linkBooks, color grid rows and copy the database file to a backup
 * folder on close.
 */
namespace CALBELIX.Bücherei
{
  using System;
  using System.Collections;
  using System.Configuration;
  using System.Data;
  using System.Data.OleDb;
  using System.Drawing;
  using System.IO;
  using System.Text;
  using System.Threading;
  using System.Windows.Forms;

  using Jalbebex.BooksApi;

  using combit.ListLabel14;

  using DevExpress.Data;
  using DevExpress.Utils;
  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Controls;
  using DevExpress.XtraEditors.Repository;
  using DevExpress.XtraGrid;
  using DevExpress.XtraGrid.Columns;
  using DevExpress.XtraGrid.Views.Base;
  using DevExpress.XtraGrid.Views.Grid;

  using Microsoft.Win32;

  using CALBELIX.Bücherei.Engine;

  using c = System.Configuration;

  public partial class FormMain : System.Windows.Forms.Form
  {
    private void gridControl_DoubleClick(object sender, EventArgs e)
    {
      // The mouse position comes in screen coordinates and is converted to grid client
      // coordinates, because CalcHitInfo expects client coordinates.
      Point pt = Control.MousePosition;
      pt = gridControl.PointToClient(pt);
      gridView.CalcHitInfo(pt);

      // dataBooks stays null until a student's list has been built, so no lending is possible
      // without a student.
      if (dataBooks == null)
      {
        core.Info("Bevor Sie Bücher ausleihen können, muss mindestens ein Schüler angelegt werden.");
        buttonScanner.Focus();
        return;
      }

      // Only a hit on a row cell goes on to lend, since the inner test requires InRowCell.
      if (gridView.CalcHitInfo(pt).InRow || gridView.CalcHitInfo(pt).InRowCell)
      {
        if (gridView.CalcHitInfo(pt).InRowCell)
        {
          DataRow row = gridView.GetDataRow(gridView.CalcHitInfo(pt).RowHandle);

          if (row != null)
          {
            // The demo limit applies to unregistered copies once the student's list holds two
            // rows. Rows.Count also counts rows that are marked Deleted but not yet accepted.
            if (!core.Registred && dataBooks.Tables["bücherliste"].Rows.Count >= 2)
            {
              core.Info("In der Demoversion können Sie nur zwei Bücher ausleihen.");
            }
            else
            {
              // A book number may appear only once in the student's list. Both values are compared
              // as strings, so a numeric 12 and the text "12" match.
              foreach (DataRow datarow in dataBooks.Tables["bücherliste"].Rows)
              {
                if (datarow.RowState != DataRowState.Deleted && datarow["nummer"].ToString() == row["nummer"].ToString())
                {
                  core.Info(string.Format("Das Buch \"{0}\" wurde bereits an {1} ausgeliehen.", datarow["titel"].ToString(), core.student.firstName + " " + core.student.lastName));
                  buttonScanner.Focus();
                  return;
                }
              }

              // ausleihstatus counts how often this copy has been lent in total. For example, with
              // WarningMax 5 and a status of 5, the user must confirm before it is lent again.
              if ((int)row["ausleihstatus"] >= core.WarningMax && core.ShowWarnings)
              {
                if (MessageBox.Show(string.Format("Sie haben im Dialog Einstellungen (Ausleihgrenze) festgelegt, dass alle Bücher nur {0}x ausgeliehen werden dürfen.\n\nSoll das Buch \"{1}\" ein weiteres Mal verliehen werden?", core.WarningMax, row["titel"].ToString()), "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                {
                  buttonScanner.Focus();
                  return;
                }
              }

              // increase "ausleihstatus" field for this book in books dataset
              int val = (int)row["ausleihstatus"];
              // The raised count is written back into the grid's own row, which also affects the
              // limit coloring in gridView_RowCellStyle.
              val++;
              row["ausleihstatus"] = val;

              // increase lent count
              foreach (DataRow datarow in core.Books.Rows)
              {
                // Only the first non-deleted stock row with the same number is changed, and the
                // break ends the search there.
                if (datarow.RowState != DataRowState.Deleted && datarow["nummer"].ToString() == row["nummer"].ToString())
                {
                  // This test runs before the increment. With bestand 3 and anzahl_ausgeliehen 2,
                  // the sum 2+1 equals 3, so the last-copy notice is shown.
                  if ((int)datarow["anzahl_ausgeliehen"] + 1 == (int)datarow["bestand"] && core.ShowInfos)
                  {
                    core.Info(string.Format("Sie verleihen das letzte Exemplar von \"{0}\" aus dem Bestand.", row["titel"].ToString()));
                  }

                  datarow["anzahl_ausgeliehen"] = (int)datarow["anzahl_ausgeliehen"] + 1;

                  // After the increment, lending past stock only warns. For example, 4 lent out of
                  // a stock of 3 shows the message, but the loan still goes ahead.
                  if ((int)datarow["anzahl_ausgeliehen"] > (int)datarow["bestand"] && core.ShowInfos)
                  {
                    core.Info(string.Format("Laut Datenbank sind alle Bücher mit dem Titel \"{0}\" ausgeliehen. Korrigieren Sie bitte den Bestand im Bücherformular.\nSie können jedoch weiterhin dieses Buch ausleihen.", row["titel"].ToString()));
                  }

                  break;
                }
              }

              // update tables
              core.UpdateDataBooks();
              // This runs before the new row's price is computed from rabatt2 and rabatt3 below.
              UpdateRabatt();

              // add book data to list
              DataRow currow = dataBooks.Tables["bücherliste"].NewRow();
              // Text columns go through ToString, so a DBNull source value becomes an empty string
              // in the student's list.
              currow["nummer"] = row["nummer"];
              currow["titel"] = row["titel"];
              currow["neupreis"] = row["neupreis"];
              currow["autor"] = row["autor"].ToString();
              currow["verlag"] = row["verlag"].ToString();
              currow["isbn"] = row["isbn"].ToString();
              currow["kategorie"] = row["kategorie"].ToString();
              currow["standort"] = row["standort"].ToString();
              currow["signatur"] = row["signatur"].ToString();
              currow["zustand"] = row["zustand"].ToString();
              currow["anschaffungsdatum"] = row["anschaffungsdatum"].ToString();
              // Dates are stored as short date strings in the current culture, not as DateTime
              // values.
              currow["ausleihdatum"] = DateTime.Today.ToShortDateString();

              // A nonzero days value means a loan period counted from today; for example, 14 gives
              // a date two weeks ahead. With zero, the fixed return date rdate is used instead.
              if (days != 0)
              {
                currow["rückgabedatum"] = DateTime.Today.AddDays(days).ToShortDateString();
              }
              else
              {
                currow["rückgabedatum"] = rdate;
              }

              // validate rabatt
              if (core.student.entitled && rabatt2 > 0)
              {
                // Entitled students take precedence over supported ones. For example, a leihpreis
                // of 10.00 with rabatt2 at 25 gives 10 - 10/100*25 = 7.50. decimal.Round uses
                // banker's rounding to two places.
                currow["leihpreis"] = decimal.Round(Convert.ToDecimal(row["leihpreis"]) - Convert.ToDecimal(row["leihpreis"]) / 100 * rabatt2, 2);
              }
              else if (core.student.supported && rabatt3 > 0)
              {
                currow["leihpreis"] = decimal.Round(Convert.ToDecimal(row["leihpreis"]) - Convert.ToDecimal(row["leihpreis"]) / 100 * rabatt3, 2);
              }
              else
              {
                currow["leihpreis"] = row["leihpreis"];
              }

              // The row is added to the student's list before core.AddBook records the loan. This
              // path passes true, while buttonLendBook_Click passes false and calls
              // UpdateDataLendStatus itself after its loop.
              dataBooks.Tables["bücherliste"].Rows.Add(currow);

              core.AddBook(core.student.number, currow["nummer"].ToString(), true);
            }
          }
        }
      }

      buttonScanner.Focus();

      // UpdateStates also runs when nothing was lent, so the controls always match the current
      // list.
      UpdateStates();
    }

    private void buttonLendBook_Click(object sender, EventArgs e)
    {
      if (dataBooks == null)
      {
        core.Info("Bevor Sie Bücher ausleihen können, muss mindestens ein Schüler angelegt werden.");
        return;
      }

      // collect all selected rows
      DataRow[] rows = new DataRow[gridView.SelectedRowsCount];

      for (int i = 0; i < gridView.SelectedRowsCount; i++)
      {
        rows[i] = gridView.GetDataRow(gridView.GetSelectedRows()[i]);
      }

      // now continue
      bool ask = true;
      // BeginSort freezes the order while editing. The EndSort in finally re-sorts once, even if a
      // cast in the loop throws.
      gridView.BeginSort();
      try
      {
        int val;

        foreach (DataRow row in rows)
        {
          if (row.RowState != DataRowState.Deleted)
          {
            // ask is reset for each book. It turns false when the book is already in the student's
            // list, which skips counting and adding for that book only.
            ask = true;

            foreach (DataRow datarow in dataBooks.Tables["bücherliste"].Rows)
            {
              if (datarow.RowState != DataRowState.Deleted && datarow["nummer"].ToString() == row["nummer"].ToString())
              {
                core.Info(string.Format("Das Buch \"{0}\" wurde bereits an {1} ausgeliehen.", datarow["titel"].ToString(), core.student.firstName + " " + core.student.lastName));
                ask = false;
                break;
              }
            }

            if ((int)row["ausleihstatus"] >= core.WarningMax && core.ShowWarnings)
            {
              if (MessageBox.Show(string.Format("Sie haben im Dialog Einstellungen (Ausleihgrenze) festgelegt, dass alle Bücher nur {0}x ausgeliehen werden dürfen.\n\nSoll das Buch \"{1}\" ein weiteres Mal verliehen werden?", core.WarningMax, row["titel"].ToString()), "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
              {
                // Answering No skips only this book; the other selected books are still processed.
                continue;
              }
            }

            // The demo limit is checked before the counters are raised, so a refused book is not
            // counted as lent.
            if (ask && !core.Registred && dataBooks.Tables["bücherliste"].Rows.Count >= 2)
            {
              core.Info("In der Demoversion können Sie nur zwei Bücher ausleihen.");
              continue;
            }

            if (ask)
            {
              // increase "ausleihstatus" field for this book in books dataset
              val = (int)row["ausleihstatus"];
              val++;
              row["ausleihstatus"] = val;
            }

            if (ask)
            {
              // increase lent count
              foreach (DataRow datarow in core.Books.Rows)
              {
                if (datarow.RowState != DataRowState.Deleted && datarow["nummer"].ToString() == row["nummer"].ToString())
                {
                  if ((int)datarow["anzahl_ausgeliehen"] + 1 == (int)datarow["bestand"] && core.ShowInfos)
                  {
                    core.Info(string.Format("Sie verleihen das letzte Exemplar von \"{0}\" aus dem Bestand.", row["titel"].ToString()));
                  }

                  // The count goes through a string both ways; the column's type governs the
                  // stored value, and the comparison below casts it to int.
                  val = Convert.ToInt32(datarow["anzahl_ausgeliehen"].ToString());
                  val++;
                  datarow["anzahl_ausgeliehen"] = val.ToString();

                  if ((int)datarow["anzahl_ausgeliehen"] > (int)datarow["bestand"] && core.ShowInfos)
                  {
                    core.Info(string.Format("Laut Datenbank sind alle Bücher mit dem Titel \"{0}\" ausgeliehen. Korrigieren Sie bitte den Bestand im Bücherformular.\nSie können jedoch weiterhin dieses Buch ausleihen.", datarow["titel"].ToString()));
                  }

                  break;
                }
              }

              // This runs before the price below is computed from rabatt2 and rabatt3.
              UpdateRabatt();

              // add book data to list
              DataRow currow = dataBooks.Tables["bücherliste"].NewRow();
              currow["nummer"] = row["nummer"];
              currow["titel"] = row["titel"];
              currow["neupreis"] = row["neupreis"];
              currow["autor"] = row["autor"].ToString();
              currow["verlag"] = row["verlag"].ToString();
              currow["isbn"] = row["isbn"].ToString();
              currow["kategorie"] = row["kategorie"].ToString();
              currow["standort"] = row["standort"].ToString();
              currow["signatur"] = row["signatur"].ToString();
              currow["zustand"] = row["zustand"].ToString();
              currow["anschaffungsdatum"] = row["anschaffungsdatum"].ToString();
              currow["ausleihdatum"] = DateTime.Today.ToShortDateString();

              if (days != 0)
              {
                currow["rückgabedatum"] = DateTime.Today.AddDays(days).ToShortDateString();
              }
              else
              {
                currow["rückgabedatum"] = rdate;
              }

              // validate rabatt
              if (core.student.entitled && rabatt2 > 0)
              {
                currow["leihpreis"] = decimal.Round(Convert.ToDecimal(row["leihpreis"]) - Convert.ToDecimal(row["leihpreis"]) / 100 * rabatt2, 2);
              }
              else if (core.student.supported && rabatt3 > 0)
              {
                currow["leihpreis"] = decimal.Round(Convert.ToDecimal(row["leihpreis"]) - Convert.ToDecimal(row["leihpreis"]) / 100 * rabatt3, 2);
              }
              else
              {
                currow["leihpreis"] = row["leihpreis"];
              }

              dataBooks.Tables["bücherliste"].Rows.Add(currow);

              // Passing false here goes with the persistence calls after the loop, so the tables
              // are written once for all selected books.
              core.AddBook(core.student.number, currow["nummer"].ToString(), false);
            }
          }
        }
      }
      finally
      {
        gridView.EndSort();
      }

      // Saving happens after the sort is released, even when every book was skipped.
      core.UpdateDataBooks();
      core.UpdateDataLendStatus();

      buttonScanner.Focus();

      UpdateStates();
    }

    private void gridStudent_DoubleClick(object sender, EventArgs e)
    {
      Point pt = Control.MousePosition;
      pt = gridStudent.PointToClient(pt);

      if (viewStudent.CalcHitInfo(pt).InRow || viewStudent.CalcHitInfo(pt).InRowCell)
      {
        if (viewStudent.CalcHitInfo(pt).InRowCell)
        {
          // row is a row of the student's "bücherliste" bound to viewStudent, so its "nummer"
          // matches the stock row in core.Books.
          DataRow row = viewStudent.GetDataRow(viewStudent.CalcHitInfo(pt).RowHandle);

          viewStudent.BeginSort();
          if (row != null)
          {
            // decrease "lent" (ausleihzähler) field
            foreach (DataRow datarow in core.Books.Rows)
            {
              if (datarow.RowState != DataRowState.Deleted && datarow["nummer"].ToString() == row["nummer"].ToString())
              {
                // The stock count is lowered by one for the returned copy, the reverse of the
                // increment made when lending.
                int val = Convert.ToInt32(datarow["anzahl_ausgeliehen"].ToString());
                val--;
                datarow["anzahl_ausgeliehen"] = val.ToString();
                break;
              }
            }

            // The stock is saved before core.DeleteBook removes the loan. row.Delete then marks
            // the list row Deleted, which is why the loops in this class skip Deleted rows.
            core.UpdateDataBooks();
            core.DeleteBook(core.student.number, row["nummer"].ToString(), true);

            row.Delete();
          }

          viewStudent.EndSort();

          // The return button stays enabled only while the student's list has rows.
          buttonReturnBook.Enabled = dataBooks != null && dataBooks.Tables["bücherliste"].Rows.Count > 0;
        }
      }

      // change caption of "überzogen link"
      int anzahl = 0;
      // Any loan due before today is overdue. A loan due yesterday counts, but one due today does
      // not. The link is hidden when the count is zero.
      foreach (DataRow datarow in core.LendStatus.Rows)
      {
        if (datarow.RowState != DataRowState.Deleted && (DateTime)datarow["rückgabedatum"] < DateTime.Today)
        {
          anzahl++;
        }
      }

      if (anzahl > 0)
      {
        linkBooks.Text = "Überzogene Bücher: " + anzahl.ToString();
        linkBooks.Visible = true;
      }
      else
      {
        linkBooks.Text = "Überzogene Bücher: 0";
        linkBooks.Visible = false;
      }

      buttonScanner.Focus();

      UpdateStates();
    }

    private void gridStudent_Enter(object sender, EventArgs e)
    {
      // Entering the student grid allows only returning, and entering the book grid allows only
      // lending, so each button matches the focused grid.
      buttonReturnBook.Enabled = dataBooks != null && dataBooks.Tables["bücherliste"].Rows.Count > 0;
      buttonLendBook.Enabled = false;
    }

    private void gridControl_Enter(object sender, EventArgs e)
    {
      buttonLendBook.Enabled = true;
      buttonReturnBook.Enabled = false;
    }

    private void timeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      // Time and date are shown in the current culture's long formats.
      labelTime.Text = DateTime.Now.ToLongTimeString();
      labelDate.Text = DateTime.Today.Date.ToLongDateString();
    }

    private void simpleSaveMdb_Click(object sender, EventArgs e)
    {
      // load database form
      using (FormSaveMdb fs = new FormSaveMdb(core, comboClass))
      {
        fs.ShowDialog(gridControl);
      }

      buttonScanner.Focus();
    }

    private void FormMain_Closed(object sender, EventArgs e)
    {
      // The timer is disposed before the layouts and settings are written.
      if (core.Timer != null)
      {
        core.Timer.Dispose();
      }

      core.SaveLayout(viewStudent, "StudentLendTable");
      core.SaveLayout(gridView, "BookSelection");

      // The splitter position is saved as the lending panel's height.
      Engine.Configuration.Instance.Write(@"configuration\calbelix\Splitter", panelLend.Height.ToString());

      string path;

      // copy backup database
      RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\");
      if (key != null)
      {
        path = (string)key.GetValue("Datenbankpfad");

        if (path != null)
        {
          path = Path.Combine(path, core.databaseName);

          string backup = Path.Combine(Path.Combine(core.AppPath, "backup"), core.databaseName);

          // The old backup's attributes are reset to Normal so that a read-only file can still be
          // deleted. File.Copy without overwrite throws when the target exists, so the old file is
          // deleted first.
          if (File.Exists(backup))
          {
            File.SetAttributes(backup, FileAttributes.Normal);
            File.Delete(backup);
          }

          File.Copy(path, backup);
        }
        key.Close();
      }
    }

    private void linkOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      using (FormOptions fo = new FormOptions(ref gridControl, core))
      {
        fo.ShowDialog();
      }

      // The first four colors are stored as ints and the last three as strings converted with
      // Convert.ToInt32. Color.FromArgb on an int also takes the alpha byte from it.
      core.Styles["Ausgeliehen"] = Color.FromArgb((int)Engine.Configuration.Instance.Read(@"configuration\calbelix\Ausgeliehen", DataType.Int));
      core.Styles["Vergriffen"] = Color.FromArgb((int)Engine.Configuration.Instance.Read(@"configuration\calbelix\Vergriffen", DataType.Int));
      core.Styles["Ausleihgrenze"] = Color.FromArgb((int)Engine.Configuration.Instance.Read(@"configuration\calbelix\Ausleihgrenze", DataType.Int));
      core.Styles["Überzogen"] = Color.FromArgb((int)Engine.Configuration.Instance.Read(@"configuration\calbelix\Überzogen", DataType.Int));
      core.Styles["Nichtteilnahme"] = Color.FromArgb(Convert.ToInt32(Engine.Configuration.Instance.Read(@"configuration\calbelix\Nichtteilnahme", DataType.String)));
      core.Styles["Leistungsberechtigt"] = Color.FromArgb(Convert.ToInt32(Engine.Configuration.Instance.Read(@"configuration\calbelix\Leistungsberechtigt", DataType.String)));
      core.Styles["Gefördert"] = Color.FromArgb(Convert.ToInt32(Engine.Configuration.Instance.Read(@"configuration\calbelix\Gefördert", DataType.String)));

      // if we are back from options, remirror them
      direct = (bool)Engine.Configuration.Instance.Read(@"configuration\calbelix\Direktausleihe", DataType.Bool);

      // Refresh redraws the grid so gridView_RowCellStyle applies the newly read colors.
      gridControl.Refresh();
      buttonScanner.Focus();
    }

    private void buttonScanner_Enter(object sender, EventArgs e)
    {
      // Lime with "bereit" shows that the scanner button has focus. Many handlers here move focus
      // back to it for that reason.
      buttonScanner.Text = "Scanner ist\nbereit";
      buttonScanner.Appearance.ForeColor = System.Drawing.Color.Black;
      buttonScanner.Appearance.BackColor = System.Drawing.Color.Lime;
    }

    private void linkInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      using (FormInfo fi = new FormInfo(core))
      {
        fi.ShowDialog();
      }

      buttonScanner.Focus();
    }

    private void buttonLendPacket_Click(object sender, EventArgs e)
    {
      if (!core.Registred)
      {
        // Package names are collected lowercased and without duplicates across all open loans, and
        // single-book loans ("einzelbuch") are left out. With two distinct packages already lent,
        // an unregistered copy refuses another.
        ArrayList packs = new ArrayList();
        foreach (DataRow datarow in core.LendStatus.Rows)
        {
          if (datarow.RowState != DataRowState.Deleted)
          {
            string name = datarow["paket"].ToString().ToLower();
            if (name != "einzelbuch" && !packs.Contains(name))
            {
              packs.Add(name);
            }
          }
        }

        if (packs.Count >= 2)
        {
          core.Info("In der Demoversion können maximal zwei Pakete ausgeliehen werden.");
          return;
        }
      }

      // games with indexes... ;-)
      int[] indexes = gridView.GetSelectedRows();
      // GetSelectedRows returns an empty array when nothing is selected, which leads to the hint
      // in the else branch.
      if (indexes != null && indexes.Length > 0)
      {
        using (FormPackets fo = new FormPackets(core))
        {
          fo.ShowDialog(gridView, indexes);
        }

        // The student's list is rebuilt from core and rebound, so the grid shows the loans as core
        // holds them after the dialog.
        core.CreateBookTable(core.student, ref dataBooks, rabatt2, rabatt3);
        gridStudent.DataSource = dataBooks.Tables["bücherliste"];
      }
      else
      {
        core.Info("Bitte markieren Sie zuerst die Bücher, die als Paket ausgegeben werden sollen.");
      }

      buttonScanner.Focus();

      UpdateStates();
    }

    private void listStudents_Click(object sender, EventArgs e)
    {
      comboClass.Tag = 1;
    }

    private void gridView_MasterRowGetRelationName(object sender, DevExpress.XtraGrid.Views.Grid.MasterRowGetRelationNameEventArgs e)
    {
    }

    private void buttonPrintReceipt_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        // A right click opens a preview of the current student's receipt instead of printing.
        core.PrintReceipt(this.Handle, LlPrintMode.Preview, core.student);
      }
    }

    private void dataAdapter_RowUpdated(object sender, OleDbRowUpdatedEventArgs e)
    {
    }

    private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
    {
    }

    private void gridView_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
    {
      // The color setting is read again for every cell, so a change in the options takes effect on
      // the next redraw.
      bool useColors = (bool)Engine.Configuration.Instance.Read(@"configuration\calbelix\Bücherfarben", DataType.Bool);

      if (!useColors)
      {
        return;
      }

      // games with indexes... ;-)
      int[] indexes = gridView.GetSelectedRows();

      // Selected rows keep the grid's selection color and get no status color.
      if (indexes != null)
      {
        for (int i = 0; i < indexes.Length; i++)
        {
          if (e.RowHandle == indexes[i])
          {
            return;
          }
        }
      }

      try
      {
        // Sold out means all copies are lent: with bestand 2 and anzahl_ausgeliehen 2, the row
        // gets Vergriffen. If any copies are lent but not all, it gets Ausgeliehen.
        if (Convert.ToInt32(gridView.GetDataRow(e.RowHandle)["bestand"]) <= Convert.ToInt32(gridView.GetDataRow(e.RowHandle)["anzahl_ausgeliehen"]))
        {
          e.Appearance.BackColor = (Color)core.Styles["Vergriffen"];
          e.Appearance.BackColor2 = (Color)core.Styles["Vergriffen"];
        }
        else if (Convert.ToInt32(gridView.GetDataRow(e.RowHandle)["anzahl_ausgeliehen"]) > 0)
        {
          e.Appearance.BackColor = (Color)core.Styles["Ausgeliehen"];
          e.Appearance.BackColor2 = (Color)core.Styles["Ausgeliehen"];
        }

        // This test runs last, so the lend-limit color overrides both stock colors when
        // ausleihstatus reaches WarningMax.
        if (Convert.ToInt32(gridView.GetDataRow(e.RowHandle)["ausleihstatus"]) >= core.WarningMax && core.ShowWarnings)
        {
          e.Appearance.BackColor = (Color)core.Styles["Ausleihgrenze"];
          e.Appearance.BackColor2 = (Color)core.Styles["Ausleihgrenze"];
        }
      }
      catch
      {
      }
    }

    private void buttonPrintDate_Click(object sender, EventArgs e)
    {
      using (FormSelectDate fd = new FormSelectDate(core))
      {
        fd.ShowDialog(this);
      }

      buttonScanner.Focus();
    }

    private void buttonChangeDates_Click(object sender, EventArgs e)
    {
      using (FormChangeDates fc = new FormChangeDates(core))
      {
        // RentTable is reloaded before the dialog opens and LendTable after it closes. The
        // student's list and the overdue count are then rebuilt from the changed dates.
        core.RentTable.Reload();
        fc.ShowDialog();
      }

      core.LendTable.Reload();
      core.CreateBookTable(core.student, ref dataBooks, rabatt2, rabatt3);
      gridStudent.DataSource = dataBooks.Tables["bücherliste"];

      // change caption of "überzogen link"
      int anzahl = 0;
      foreach (DataRow datarow in core.LendStatus.Rows)
      {
        if (datarow.RowState != DataRowState.Deleted && (DateTime)datarow["rückgabedatum"] < DateTime.Today)
        {
          anzahl++;
        }
      }

      if (anzahl > 0)
      {
        linkBooks.Text = "Überzogene Bücher: " + anzahl.ToString();
        linkBooks.Visible = true;
      }
      else
      {
        linkBooks.Text = "Überzogene Bücher: 0";
        linkBooks.Visible = false;
      }

      buttonScanner.Focus();
    }

    private void gridView_MasterRowGetChildList(object sender, DevExpress.XtraGrid.Views.Grid.MasterRowGetChildListEventArgs e)
    {
    }

    private void gridView_MasterRowCollapsing(object sender, DevExpress.XtraGrid.Views.Grid.MasterRowCanExpandEventArgs e)
    {
    }

    private void gridView_MasterRowGetLevelDefaultView(object sender, DevExpress.XtraGrid.Views.Grid.MasterRowGetLevelDefaultViewEventArgs e)
    {
    }

    private void gridView_MasterRowExpanded(object sender, DevExpress.XtraGrid.Views.Grid.CustomMasterRowEventArgs e)
    {
    }

    private void buttonPrintPacket_Click(object sender, EventArgs e)
    {
      // The packet dialog receives this form's position and size.
      using (FormPacket fp = new FormPacket(core, this.Left, this.Top, this.Width, this.Height, false))
      {
        fp.ShowDialog();
      }

      // The student's list and the overdue link are recalculated after the dialog, as in
      // buttonChangeDates_Click.
      core.CreateBookTable(core.student, ref dataBooks, rabatt2, rabatt3);
      gridStudent.DataSource = dataBooks.Tables["bücherliste"];

      // change caption of "überzogen link"
      int anzahl = 0;
      foreach (DataRow datarow in core.LendStatus.Rows)
      {
        if (datarow.RowState != DataRowState.Deleted && (DateTime)datarow["rückgabedatum"] < DateTime.Today)
        {
          anzahl++;
        }
      }

      if (anzahl > 0)
      {
        linkBooks.Text = "Überzogene Bücher: " + anzahl.ToString();
        linkBooks.Visible = true;
      }
      else
      {
        linkBooks.Text = "Überzogene Bücher: 0";
        linkBooks.Visible = false;
      }

      buttonScanner.Focus();

      UpdateStates();
    }

    private void buttonReturnPackage_Click(object sender, EventArgs e)
    {
      bool late = false;

      using (FormConfirmation fc = new FormConfirmation("Bücherrückgabe", "Alle ausgeliehenen Bücher sämtlicher Schüler werden zurückgegeben."))
      {
        if (fc.ShowDialog() != DialogResult.OK)
        {
          buttonScanner.Focus();
          return;
        }
      }

      // Both grids suspend redrawing while every loan is processed, and they resume after the
      // lists are rebuilt.
      this.Cursor = Cursors.WaitCursor;
      gridControl.BeginUpdate();
      gridStudent.BeginUpdate();

      // On loaded rows, Delete only marks the row Deleted and leaves it in Rows, so the index walk
      // continues over all loans.
      for (int i = 0; i < core.LendStatus.Rows.Count; i++)
      {
        DataRow rrow = core.LendStatus.Rows[i];

        late = false;
        if (rrow.RowState != DataRowState.Deleted)
        {
          // late is set when the due date is before today, and it adds the overdue note to the
          // history line.
          if ((DateTime)rrow["Rückgabedatum"] < DateTime.Today)
          {
            late = true;
          }

          foreach (DataRow datarow in core.Books.Rows)
          {
            DataRow booksrow = datarow;
            if (datarow.RowState != DataRowState.Deleted && datarow["nummer"].ToString() == rrow["buchnummer"].ToString())
            {
              // The lent count is set to 0, not lowered, because every loan of every student is
              // returned here.
              datarow["anzahl_ausgeliehen"] = 0;

              DataRow stdrow = null;
              foreach (DataRow tempstdrow in core.Students.Rows)
              {
                // The student is matched by number, ignoring case.
                if (tempstdrow.RowState != DataRowState.Deleted && String.Compare(tempstdrow["nummer"].ToString(), rrow["schülernummer"].ToString(), true) == 0)
                {
                  stdrow = tempstdrow;
                  break;
                }
              }

              // Without a matching student, no history line is written, but the loan is still
              // deleted below.
              if (stdrow == null)
              {
                break;
              }

              // One tab-separated line is added per return. An example is "<now>\t<---\tNachname,
              // Vorname - Klasse (war überzogen)", with a newline before it when history already
              // exists.
              StringBuilder sb = new StringBuilder(booksrow["historie"].ToString());
              if (sb.Length > 0)
              {
                sb.Append("\n");
              }

              sb.Append(DateTime.Now);
              sb.Append("\t");
              sb.Append("<---");
              sb.Append("\t");
              sb.Append(stdrow["nachname"].ToString());
              sb.Append(", ");
              sb.Append(stdrow["vorname"].ToString());
              sb.Append(" - ");
              sb.Append(stdrow["klasse"].ToString());

              if (late)
              {
                sb.Append(" (");
                sb.Append("war überzogen)");
              }

              booksrow["historie"] = sb.ToString();
              break;
            }
          }

          rrow.Delete();
        }
      }

      // save all data
      core.UpdateDataBooks();
      core.UpdateDataLendStatus();

      core.CreateBookTable(core.student, ref dataBooks, rabatt2, rabatt3);
      gridStudent.DataSource = dataBooks.Tables["bücherliste"];

      // change caption of "überzogen link"
      gridStudent.EndUpdate();
      gridControl.EndUpdate();
      // After a full return no loans remain, so the overdue link is reset without counting.
      linkBooks.Text = "Überzogene Bücher: 0";
      linkBooks.Visible = false;

      this.Cursor = Cursors.Default;
      buttonScanner.Focus();

      UpdateStates();
    }

    private void gridView_CustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
    {
      // Both grids draw their empty-state text through core.DrawEmptyTable.
      core.DrawEmptyTable(sender, e);
    }

    private void viewStudent_CustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
    {
      core.DrawEmptyTable(sender, e);
    }

    private void viewStudent_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
    {
      // games with indexes... ;-)
      int[] indexes = viewStudent.GetSelectedRows();

      if (indexes != null)
      {
        for (int i = 0; i < indexes.Length; i++)
        {
          if (e.RowHandle == indexes[i])
          {
            return;
          }
        }
      }

      // A loan due before today gets the Überzogen color, unless the row is selected.
      if (Convert.ToDateTime(viewStudent.GetDataRow(e.RowHandle)["rückgabedatum"]) < DateTime.Today)
      {
        e.Appearance.BackColor = (Color)core.Styles["Überzogen"];
        e.Appearance.BackColor2 = (Color)core.Styles["Überzogen"];
      }
    }

    private void linkBooks_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Nutzung der überzogenen Bücher
      using (FormLendTable ff = new FormLendTable(core))
      {
        // The dialog is opened with true from the overdue link.
        ff.ShowDialog(true);
      }
    }

    private void buttonPrintReceipt2_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Compares Integer-Strings in Format "1.234.567.890"
    /// </summary>
    /// <param name="value1"></param>
    /// <param name="value2"></param>
    /// <returns></returns>
    private bool Smaller(string value1, string value2)
    {
      // A null or empty first value always counts as smaller. Dots are removed before parsing, so
      // "1.234" against "12.000" compares 1234 < 12000, which is true. int.Parse throws on text
      // that is not numeric or lies outside the int range.
      if (value1 == null || value1.Length == 0)
      {
        return true;
      }

      string v1 = value1.Replace(".", "");
      string v2 = value2.Replace(".", "");

      return int.Parse(v1) < int.Parse(v2);
    }

    private void linkUpdate_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
    {
    }
  }
}
