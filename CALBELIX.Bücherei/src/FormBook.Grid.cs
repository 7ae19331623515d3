/*
 * Manages the book grid window: deleting selected books with an archive copy in the history table,
 * opening a panel by F5 or double-click, coloring rows by stock and lend state, filtering by
 * search text, showing who holds a copy and printing book cards. Data lives in the core object's
 * tables (Books, History, LendStatus, LendTable, StudentTable), and the grid edits those rows
 * directly; UpdateDataBooks and UpdateDataHistory write them back. Load and Closed both read
 * myGridView to copy sort orders in and out, so the form relies on one of the ShowDialog overloads
 * setting that field before the base ShowDialog runs. The history layout mode is kept in three
 * places that must agree: the history button's caption, the registry value "Historie" and the
 * saved layout name ("Books" or "History").
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using CALBELIX.Bücherei.Engine;
using Jalbebex.BooksApi;

#endregion

namespace CALBELIX.Bücherei
{
	/// <summary>
	/// Zusammenfassung für FormBook.
	/// </summary>
	public partial class FormBook : System.Windows.Forms.Form
    {

        /// <summary>
        /// Delete removes the selected books after a confirmation, but only when at least one row
        /// is selected. F5 remembers the focused row in selectedRow and shows panelControl5, the
        /// same as a double-click. Both keys are checked on key release, so each release triggers
        /// its action once.
        /// </summary>
        private void gridControl_KeyUp(object sender, KeyEventArgs e)
        {

            // Löschen von Buchdatensätzen

            if (e.KeyCode.ToString() == Keys.Delete.ToString() && gridView.SelectedRowsCount > 0)
            {

                // The dialog offers only Yes and No, so any answer other than No goes on to the
                // deletion.
                if (MessageBox.Show(
                    "Achtung!\n" +
                    "Wenn Sie die markierten Datensätze löschen, werden die Daten endgültig aus der Datenbank gelöscht.\n\n" +
                    "Markierte Datensätze wirklich löschen?",
                    "teacher's little helper - Bücherei",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return;
                }

                this.DeleteSelectedRows();

            }

            // Starten der Suche

            if (e.KeyCode == Keys.F5)
            {

                // The focused row handle is kept so the panel's code can refer to it.
                // buttonEnd_Click hides the panel again.
                this.selectedRow = gridView.FocusedRowHandle;
                this.panelControl5.Visible = true;
            }
        
        }

        /// <summary>
        /// Takes a snapshot of the selected rows and drops every book that has an entry in
        /// LendStatus. Each remaining book is copied into History and marked deleted, then both
        /// tables are written back. For example, if books 10, 11 and 12 are selected and 11 is
        /// lent, then 10 and 12 get history ids n and n+1, and 11 stays without any message.
        /// </summary>
        private void DeleteSelectedRows()
        {

            // Prüfen, ob Buchexemplare ausgeliehen sind

            DataRow[] dr = new DataRow[this.gridView.SelectedRowsCount];

            // The DataRows are collected before anything is deleted, because deleting rows would
            // shift the grid's row handles and its selection.
            for (int i = 0; i < this.gridView.SelectedRowsCount; i++)
            {
                dr[i] = this.gridView.GetDataRow(this.gridView.GetSelectedRows()[i]);
            }

            for (int i = 0; i < dr.Length; i++)
            {

                DataRow drow = dr[i];

                if (drow.RowState != DataRowState.Deleted)
                {
                    // Each selected book is compared with every lend entry that is not deleted. A
                    // single match is enough to keep the book.
                    foreach (DataRow row in core.LendStatus.Rows)
                    {
                        if (row.RowState != DataRowState.Deleted)
                        {
                            // Numbers are compared by their string form, so a numeric Nummer and a
                            // text Buchnummer match when they print the same.
                            if (drow["Nummer"].ToString() == row["Buchnummer"].ToString())
                            {
                                // A null slot marks the book as lent; the archive loop below skips
                                // null slots.
                                dr[i] = null;
                            }
                        }
                    }
                }
            }
            // Übertrag in Historie

            this.gridControl.BeginUpdate();
            
            // The first history id is fetched once and then incremented for each archived row, so
            // one deletion run produces consecutive ids.
            long id = core.NextHistoryID();

            // Prüfung und Übertrag in Historie für Bibliographie

            for (int l = 0; l < dr.Length; l++)
            {

                // Skips lent books (null slots). The type test passes only rows whose runtime type
                // is exactly DataRow.
                if (dr[l] != null && dr[l].GetType() == typeof(DataRow))
                {

                    DataRow history = core.History.NewRow();
                
                    // The history row gets its own id. The copy loop skips the book's id column
                    // (the name comparison ignores case), so the book's id cannot overwrite it.
                    history["id"] = id;

                    foreach (DataColumn col in core.Books.Columns)
                    {
                        if (String.Compare(col.ColumnName, "id", true) != 0)
                        {
                            // Every Books column except id must also exist in History; otherwise
                            // the column indexer throws and the rows already archived in this run
                            // stay unsaved.
                            history[col.ColumnName] = dr[l][col.ColumnName];
                        }
                    }

                    // Deletion time is the local clock time of this machine.
                    history["löschdatum"] = DateTime.Now;

                    core.History.Rows.Add(history);

                    // Marks the row as Deleted, or removes it at once if it was added and never
                    // saved. The database delete happens in UpdateDataBooks.
                    dr[l].Delete();

                    id++;
                }
            }

                // Books are written before History, after all rows are processed. BeginUpdate and
                // EndUpdate bracket the batch so the grid redraws once.
                core.UpdateDataBooks();
                core.UpdateDataHistory();
                this.gridControl.EndUpdate();
        
        }


        /// <summary>
        /// ShowDialog - Funktion
        /// </summary>
        /// <param name="gridView">Die an das Fenster gesendete DataView</param>
        public void ShowDialog(DevExpress.XtraGrid.Views.Grid.GridView gridView)
        {

            // DataView in globaler Variable speichern

            this.myGridView = gridView;

            // Zeile in gridView selektieren

            this.gridView.FocusedRowHandle = myGridView.FocusedRowHandle;
            // The handle is copied as a plain number. It points to the same record only if both
            // views list their rows in the same order.
            this.gridView.SelectRow(myGridView.FocusedRowHandle);

            // Runs modally. FormBook_Load fires inside this call and already reads myGridView.
            this.ShowDialog();
        }

        /// <summary>
        /// ShowDialog - Funktion für die Suche eines Buches aus der Ausleihe heraus
        /// </summary>
        /// <param name="gridView">Die an das Fenster gesendete DataView</param>
        public void ShowDialog(DevExpress.XtraGrid.Views.Grid.GridView gridView, string number)
        {

            // DataView in globaler Variable speichern
             
            this.myGridView = gridView;

            // Gesuchte Nummer merken

            this.mainRow = number;

            // Unlike the other overload, this one sets no focused row. It only stores the searched
            // number in mainRow before showing the window.
            this.ShowDialog();
        }

        /// <summary>
        /// Button für das Löschen
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {

            // Same confirmation as the Delete key. Unlike that path, this one does not require a
            // selection: with no rows selected, nothing is archived, but both tables are still
            // written back.
            if (MessageBox.Show(
                "Achtung!\n" +
                "Wenn Sie die markierten Datensätze löschen, werden die Daten endgültig aus der Datenbank gelöscht.\n\n" +
                "Markierte Datensätze wirklich löschen?",
                "teacher's little helper - Bücherei",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }

            this.DeleteSelectedRows();
        }

        /// <summary>
        /// Sprung in einen neuen Eintrag
        /// </summary>
        private void gridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {

            // Refreshes the editors for the newly focused record, and clears scanned so a scan
            // made for the previous row is not applied to this one.
            this.FillCombos();
            this.UpdateControls(this);

            // Barcode - Werte zurücksetzen (falls gerade gescannt wurde)

            this.scanned = false;
        }

        private void buttonBooks_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Button für den Beenden
        /// </summary>
        private void buttonEnd_Click(object sender, EventArgs e)
        {

            // Works in two stages. While panelControl5 is visible, the first click only hides it
            // and restores the caption "Ende"; the window closes only when the panel is already
            // hidden.
            if (this.panelControl5.Visible == true)
            {
                this.panelControl5.Visible = false;
                this.buttonEnd.Text = "Ende";
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Button-Funktion für die Buchrückgabe
        /// </summary>
        private void buttonReturnBooks_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Zustandsspeicher löschen beim beenden des Fensters
        /// </summary>
        private void FormBook_Closed(object sender, EventArgs e)
        {

            // Editor schliessen (Leave trifft hier nicht mehr zu, weil ReadOnly = false ist)

            DevExpress.XtraGrid.Views.Base.ColumnView cv = gridControl.KeyboardFocusView as DevExpress.XtraGrid.Views.Base.ColumnView;
            // KeyboardFocusView can be a view that is not a ColumnView, or null. In that case
            // there is no open editor to commit.
            if (cv != null)
            {
                // CloseEditor posts the in-cell edit and UpdateCurrentRow pushes it into the
                // DataRow. This must happen before UpdateDataBooks below, or the last edit would
                // not be saved.
                cv.CloseEditor();
                cv.UpdateCurrentRow();
            }

            // Sortierung und Filter im Hauptfenster übernehmen

            this.myGridView.Columns.ColumnByFieldName("kategorie").SortOrder = this.gridView.Columns.ColumnByFieldName("kategorie").SortOrder;
            // Mirrors FormBook_Load in the other direction. Each of the eight field names must
            // exist in both views, because ColumnByFieldName gives null for an unknown name and
            // the assignment would then throw.
            this.myGridView.Columns.ColumnByFieldName("titel").SortOrder = this.gridView.Columns.ColumnByFieldName("titel").SortOrder;
            this.myGridView.Columns.ColumnByFieldName("verlag").SortOrder = this.gridView.Columns.ColumnByFieldName("verlag").SortOrder;
            this.myGridView.Columns.ColumnByFieldName("autor").SortOrder = this.gridView.Columns.ColumnByFieldName("autor").SortOrder;
            this.myGridView.Columns.ColumnByFieldName("isbn").SortOrder = this.gridView.Columns.ColumnByFieldName("isbn").SortOrder;
            this.myGridView.Columns.ColumnByFieldName("neupreis").SortOrder = this.gridView.Columns.ColumnByFieldName("neupreis").SortOrder;
            this.myGridView.Columns.ColumnByFieldName("leihpreis").SortOrder = this.gridView.Columns.ColumnByFieldName("leihpreis").SortOrder;
            this.myGridView.Columns.ColumnByFieldName("bestand").SortOrder = this.gridView.Columns.ColumnByFieldName("bestand").SortOrder;

            // Fenster-Einstellungen sichern, in der Historie-Ansicht unter deren eigenem Namen

            core.SaveLayout(this.gridView, this.buttonHistory.Text == "Historie ausblenden" ? "History" : "Books");

            // DataSet aktualisieren

            this.core.UpdateDataBooks();

        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Vorgaben für neue Zeile
        /// </summary>
        private void gridView_InitNewRow(object sender, DevExpress.XtraGrid.Views.Grid.InitNewRowEventArgs e)
        {

            // Several fields are set in a row, so repainting is suspended until EndUpdate.
            this.gridView.BeginUpdate();

            DataRow dr = this.gridView.GetDataRow(e.RowHandle);

            // Vorgaben der Büchertabelle eintragen, wie der Import-Assistent es tut

            CALBELIX.DBEngine.DBTable table = core.database["bücher"];
            // Walks the column definitions of the "bücher" table. Primary key and unique columns
            // are skipped, because one shared default would collide across rows; ID and nummer get
            // generated values below.
            for (int j = 0; j < table.Count; j++)
            {
                if (!table[j].PrimaryKey && !table[j].Unique)
                {
                    dr[table[j].Name] = table[j].DefaultValue;
                }
            }

            // Neue ID zuweisen

            dr["ID"] = core.NextBookID();

            // Neue Nummer generieren

            int newNr = -1;

            // newNr goes in as -1 by reference. The value stored in nummer is what GenerateNumber
            // returns.
            dr["nummer"] = core.database["bücher"].GenerateNumber("nummer", ref newNr);

            this.gridView.EndUpdate();
        }

        /// <summary>
        /// Doppelklick in das Fenster
        /// </summary>
        private void gridControl_DoubleClick(object sender, EventArgs e)
        {
            // Same effect as F5 in gridControl_KeyUp: the focused row is remembered and the panel
            // is shown.
            this.selectedRow = this.gridView.FocusedRowHandle;
            this.panelControl5.Visible = true;
        }

        /// <summary>
        /// Beim Load laden
        /// </summary>
        private void FormBook_Load(object sender, EventArgs e)
        {


            // Suchpanel aktivieren

            this.gridControl.MainView = this.gridView;
            // Filling the client area with the search panel and making the table the main view
            // puts the form in its starting state, whatever the designer set.
            this.panelSearch.Dock = DockStyle.Fill;

            // Sortierung und Filter vom Hauptfenster übernehmen

            this.gridView.Columns.ColumnByFieldName("kategorie").SortOrder = this.myGridView.Columns.ColumnByFieldName("kategorie").SortOrder;
            this.gridView.Columns.ColumnByFieldName("titel").SortOrder = this.myGridView.Columns.ColumnByFieldName("titel").SortOrder;
            this.gridView.Columns.ColumnByFieldName("verlag").SortOrder = this.myGridView.Columns.ColumnByFieldName("verlag").SortOrder;
            this.gridView.Columns.ColumnByFieldName("autor").SortOrder = this.myGridView.Columns.ColumnByFieldName("autor").SortOrder;
            this.gridView.Columns.ColumnByFieldName("isbn").SortOrder = this.myGridView.Columns.ColumnByFieldName("isbn").SortOrder;
            this.gridView.Columns.ColumnByFieldName("neupreis").SortOrder = this.myGridView.Columns.ColumnByFieldName("neupreis").SortOrder;
            this.gridView.Columns.ColumnByFieldName("leihpreis").SortOrder = this.myGridView.Columns.ColumnByFieldName("leihpreis").SortOrder;
            this.gridView.Columns.ColumnByFieldName("bestand").SortOrder = this.myGridView.Columns.ColumnByFieldName("bestand").SortOrder;


            // Falls aus Regsierung ausgeblendet, EditFelder ausblenden

            if (this.cardView.Columns.Count > 0)
            {
                // ID and nummer are hidden in the card view; a VisibleIndex of -1 removes a column
                // from display. The count check skips this when the card view has no columns yet.
                this.cardView.Columns.ColumnByFieldName("ID").VisibleIndex = -1;
                this.cardView.Columns.ColumnByFieldName("nummer").VisibleIndex = -1;
            }

            // Farben

            this.panel6.BackColor = (Color)core.Styles["Ausgeliehen"];
            // The legend panels take the same Styles colors that gridView_RowCellStyle paints rows
            // with, so the legend matches the grid. Each entry must hold a Color, or the cast
            // throws.
            this.panel7.BackColor = (Color)core.Styles["Vergriffen"];
            this.panel8.BackColor = (Color)core.Styles["Ausleihgrenze"];

            // Füllen der Dropdown-Felder (Nur verwendete Daten dort laden)

            ArrayList al = new ArrayList();

            // Each drop-down lists only values that occur in non-deleted books, compared as
            // strings, with duplicates removed by Contains. For example, zustand values "neu",
            // "gut", "neu" give the items "gut" and "neu" after sorting.
            foreach (DataRow dr in core.Books.Rows)
            {
                if (dr.RowState != DataRowState.Deleted && al.Contains(dr["zustand"].ToString()) == false)
                {
                    al.Add(dr["zustand"].ToString());
                }
            }

            // ArrayList.Sort uses the default comparer, which orders strings by the current
            // culture.
            al.Sort();

            this.comboColumnFlag.Items.Clear();
            this.comboColumnFlag.Items.AddRange(al.ToArray());

            // The same list object is reused for the next column, so it must be cleared between
            // columns.
            al.Clear();

            foreach (DataRow dr in core.Books.Rows)
            {
                if (dr.RowState != DataRowState.Deleted && al.Contains(dr["kategorie"].ToString()) == false)
                {
                    al.Add(dr["kategorie"].ToString());
                }
            }

            al.Sort();

            this.comboColumnCategory.Items.Clear();
            this.comboColumnCategory.Items.AddRange(al.ToArray());

            al.Clear();

            foreach (DataRow dr in core.Books.Rows)
            {
                if (dr.RowState != DataRowState.Deleted && al.Contains(dr["standort"].ToString()) == false)
                {
                    al.Add(dr["standort"].ToString());
                }
            }

            al.Sort();

            this.comboColumnPlace.Items.Clear();
            this.comboColumnPlace.Items.AddRange(al.ToArray());

            al.Clear();

            foreach (DataRow dr in core.Books.Rows)
            {
                if (dr.RowState != DataRowState.Deleted && al.Contains(dr["medienart"].ToString()) == false)
                {
                    al.Add(dr["medienart"].ToString());
                }
            }

            al.Sort();

            // The medienart values go to a repository combo box, which grid cells use as their
            // editor.
            this.repositoryItemComboBox1.Items.Clear();
            this.repositoryItemComboBox1.Items.AddRange(al.ToArray());

            core.BookTable.Reload();

            // Spalteninfo laden

            core.LoadScheme(this.gridView);

            // Fenster-Einstellungen laden

            core.LoadLayout(this.gridView, "Books");

            // Defaults to history mode when the registry has no value or a value Boolean.Parse
            // rejects. For example, "False" gives false, while "nein" throws FormatException and
            // gives true.
            bool loadHistory = true;

            object curr = core.GetRegistryValue("Historie");

            if (curr != null)
            {
                try
                {
                    loadHistory = Boolean.Parse(curr.ToString());
                }
                catch (FormatException)
                {
                    loadHistory = true;
                }
            }

            // Historie ein / ausblenden

            if (loadHistory == true)
            {
                this.buttonHistory.Text = "Historie ausblenden";

                // The "History" layout overrides the "Books" layout loaded above. Writing the flag
                // back stores it in the canonical "True" or "False" form.
                core.LoadLayout(this.gridView, "History");
                core.SetRegistryValue("Historie", true.ToString());
                this.gridView.OptionsView.ShowPreview = true;
            }
            else
            {
                this.buttonHistory.Text = "Historie anzeigen";

                core.SetRegistryValue("Historie", false.ToString());
                this.gridView.OptionsView.ShowPreview = false;
            }

            // Rabatt

            this.spinPercent.Value = (decimal)CALBELIX.Bücherei.Engine.Configuration.Instance.Read(@"configuration\calbelix\Rabatt", DataType.Decimal);

            // Spaltenstil ändern

            this.core.ChangeColumnOptions(this);

            // Events im gridView Columns-Manager hinzufügen

            this.AddFieldEvents(this);

            //Header-Footer anzeigen

            this.core.LoadHeaderFooter(this.Name, this.printableComponentLink1);

            //bei Unregistriert anzeigen

            this.timer1.Enabled = !core.Registred;
        }

        private void buttonLendTable_Click(object sender, EventArgs e)
        {
            // The document must be built from the link before the preview can show it.
            this.printableComponentLink1.CreateDocument(this.printingSystem1);
            this.printableComponentLink1.ShowPreview();
        }

        /// <summary>
        /// Button zum Import von Büchern aus einer Datei
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e)
        {
            this.core.ImportBooks(this.gridControl);
        }

        /// <summary>
        /// Ausleihtabelle
        /// </summary>
        private void buttonBooksStudents_Click(object sender, EventArgs e)
        {
            // The dialog is disposed as soon as it closes.
            using (FormLendTableAll f = new FormLendTableAll(core))
            {
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Kartenansicht
        /// </summary>
        private void buttonChangeView_Click(object sender, EventArgs e)
        {

            // The button's caption is the only record of which view is active. sender must be a
            // SimpleButton, or the cast throws.
            DevExpress.XtraEditors.SimpleButton sendbutton = (DevExpress.XtraEditors.SimpleButton)sender;

            // For example, a click on "Kartenansicht" switches to the card view and relabels the
            // button "Tabellenansicht"; the next click switches back.
            if (sendbutton.Text == "Kartenansicht")
            {
                this.gridControl.MainView = this.cardView;
                sendbutton.Text = "Tabellenansicht";
            }
            else
            {
                this.gridControl.MainView = this.gridView;
                sendbutton.Text = "Kartenansicht";
            }

        }


        private void FormBook_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Prüfung auf Ausleihgrenze
        /// </summary>
        private void gridView_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {

            // Vorzugsfarben

            if ((bool)(CALBELIX.Bücherei.Engine.Configuration.Instance.Read(@"configuration\calbelix\Bücherfarben", DataType.Bool)) == false)
            {
                // The setting is read again for every cell paint. When it is off, rows keep their
                // default appearance.
                return;
            }

            // Selektierte Zeilen ausnehmen

            int[] SelectedRows = this.gridView.GetSelectedRows();

            // Selected rows are left alone so that the selection highlight stays visible.
            if (SelectedRows != null)
            {
                for (int i = 0; i < SelectedRows.Length; i++)
                {
                    if (e.RowHandle == SelectedRows[i])
                    {
                        return;
                    }
                }
            }

            // Vergriffene Bücher

            if (Convert.ToInt32(this.gridView.GetDataRow(e.RowHandle)["bestand"]) <= Convert.ToInt32(this.gridView.GetDataRow(e.RowHandle)["anzahl_ausgeliehen"]))
            {
                // A book counts as out of stock when all copies are lent, for example bestand 3
                // and anzahl_ausgeliehen 3. With bestand 3 and 1 lent, the row gets the
                // "Ausgeliehen" color instead. All three columns must hold values that
                // Convert.ToInt32 accepts; a DBNull throws.
                e.Appearance.BackColor = (Color)core.Styles["Vergriffen"];
                e.Appearance.BackColor2 = (Color)core.Styles["Vergriffen"];
            }
            else if (Convert.ToInt32(this.gridView.GetDataRow(e.RowHandle)["anzahl_ausgeliehen"]) > 0)
            {
                e.Appearance.BackColor = (Color)core.Styles["Ausgeliehen"];
                e.Appearance.BackColor2 = (Color)core.Styles["Ausgeliehen"];
            }

            // Ausleihgrenze

            if (Convert.ToInt32(this.gridView.GetDataRow(e.RowHandle)["ausleihstatus"]) >= this.core.WarningMax && this.core.ShowWarnings)
            {
                // Assigned last, so the lend-limit color overrides the two stock colors. For
                // example, with WarningMax 5 and ShowWarnings on, an ausleihstatus of 5 or more
                // wins even over an out-of-stock row.
                e.Appearance.BackColor = (Color)core.Styles["Ausleihgrenze"];
                e.Appearance.BackColor2 = (Color)core.Styles["Ausleihgrenze"];
            }

            // Ausleihgrenze

            if (Convert.ToInt32(this.gridView.GetDataRow(e.RowHandle)["ausleihstatus"]) >= this.core.WarningMax && this.core.ShowWarnings)
            {
                e.Appearance.BackColor = (Color)core.Styles["Ausleihgrenze"];
                e.Appearance.BackColor2 = (Color)core.Styles["Ausleihgrenze"];
            }
        }

        /// <summary>
        /// Button für Alles Markieren
        /// </summary>
        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            // Focus goes back to the grid so that the Delete key handler on gridControl can act on
            // the new selection at once.
            this.gridView.SelectAll();
            this.gridControl.Focus();
        }

        /// <summary>
        /// Leere Tabelle darstellen
        /// </summary>
        private void gridView_CustomDrawEmptyForeground(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
        {
            this.core.DrawEmptyTable(sender, e);
        }


        /// <summary>
        /// Suchfeld ohne Text?
        /// </summary>
        private void textSearch_Enter(object sender, EventArgs e)
        {

            // The placeholder text stands for an empty field. Entering the field removes it, and
            // textSearch_Leave restores it when the field is left empty.
            if (this.textSearch.Text == "Hier Suchbegriff eingeben")
            {
                this.textSearch.Text = "";
            }
            

        }

        /// <summary>
        /// Standardsuchtext setzen, falls leer
        /// </summary>
        private void textSearch_Leave(object sender, EventArgs e)
        {

            if (this.textSearch.Text == "")
            {
                this.textSearch.Text = "Hier Suchbegriff eingeben";
            }
        }

        /// <summary>
        /// Suche starten
        /// </summary>
        private void textSearch_TextChanged(object sender, EventArgs e)
        {

            // The placeholder is treated as no search: the filter is cleared and the clear button
            // hidden. Any other text, including an empty string after Escape, goes through
            // core.GetFilter and is applied as the RowFilter of view.
            if (this.textSearch.Text != "Hier Suchbegriff eingeben")
            {

                string FilterString;
                FilterString = core.GetFilter(this.textSearch.Text);

                this.view.RowFilter = FilterString;

                // The clear button shows only while real search text is present. For example, "Ma"
                // shows it, and "" after Escape hides it.
                this.buttonClearSearch.Visible = this.textSearch.Text.Length > 0;
            }
            else
            {

                this.view.RowFilter = "";
                this.buttonClearSearch.Visible = false;
            }

        }

        /// <summary>
        /// Shortcut F4
        /// </summary>
        private void FormBook_KeyUp(object sender, KeyEventArgs e)
        {

            // F4 and Ctrl+F are tested by KeyCode, so they also match with extra modifier keys. F1
            // is tested by KeyData, so it matches only with no Shift, Ctrl or Alt held.
            if (e.KeyCode == Keys.F4 || (e.KeyCode == Keys.F && e.Control == true))
            {
                this.textSearch.Focus();
            }

            if (e.KeyCode == Keys.R && e.Control == true)
            {
                // Ctrl+R opens the same history dialog as the deleted-books button.
                this.buttonDeletedBooks_Click(sender, e);
            }

            if (e.KeyData == Keys.F1)
            {
                this.buttonNext_Click(sender, e);

            }
        }

        /// <summary>
        /// Escape-Taste im Suchfenster
        /// </summary>
        private void textSearch_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Clearing the text fires textSearch_TextChanged, which applies the filter for an
                // empty search and hides the clear button.
                this.textSearch.Text = "";
            }
        }

        /// <summary>
        /// Ausleihdetails
        /// </summary>
        private void buttonDetails_Click(object sender, EventArgs e)
        {

            // The details dialog gets the whole grid control and is disposed as soon as it closes.
            using (FormDetails f = new FormDetails(this.gridControl))
            { 
                f.ShowDialog();
            }

        }

        /// <summary>
        /// Works in two stages. The first click shows the spin editor and relabels the button
        /// "Übernehmen". The second click hides it again and, after a confirmation, writes the spin
        /// value into Ausleihstatus of every selected non-deleted book. No save is issued here;
        /// FormBook_Closed writes Books back through UpdateDataBooks.
        /// </summary>
        private void buttonChangeLendStatus_Click(object sender, EventArgs e)
        {

            if (this.spinValue.Visible == true)
            {
                this.spinValue.Visible = false;
                this.buttonChangeLendStatus.Text = "Ausleihstatus ändern";

                // The array is sized by the selection count, so its length doubles as the check
                // that at least one book is selected.
                DataRow[] dr = new DataRow[this.gridView.SelectedRowsCount];

                if (dr.Length > 0)
                {

                    if (MessageBox.Show(
                        "Achtung!\n" +
                        "Wenn Sie für die markierten Bücher den Ausleihstatus ändern, können Sie dies nicht rückgängig machen.\n\n" +
                        "Möchten Sie den Ausleihstatus für die markierten Bücher wirklich ändern?",
                        "teacher's little helper - Bücherei",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning) == DialogResult.Yes)
                    {


                        for (int i = 0; i < this.gridView.SelectedRowsCount; i++)
                        {
                            dr[i] = this.gridView.GetDataRow(this.gridView.GetSelectedRows()[i]);
                        }

                        this.gridView.BeginUpdate();

                        for (int i = 0; i < dr.Length; i++)
                        {

                            DataRow drow = dr[i];

                            if (drow.RowState != DataRowState.Deleted)
                            {
                                // spinValue.Value is a decimal; the DataRow converts it to the
                                // column's type on assignment.
                                drow["Ausleihstatus"] = this.spinValue.Value;
                            }
                        }
                        this.gridView.EndUpdate();
                    }
                }
                else
                {
                    this.core.Info("Bitte markieren Sie mindestens ein Buch.");
                }

            }
            else
            {
                this.spinValue.Visible = true;
                this.buttonChangeLendStatus.Text = "Übernehmen";
            }

        }

        private void buttonClearSearch_Click(object sender, EventArgs e)
        {
            // Restoring the placeholder makes textSearch_TextChanged clear the row filter and hide
            // this button.
            this.textSearch.Text = "Hier Suchbegriff eingeben";
        }

        private void gridControl_MouseUp(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {

                DataRow dr = null;

                // Sprung in den Datensatz
                Point pt = new Point(e.X, e.Y);
                // The hit test finds the row under the cursor. GetDataRow gives null when the
                // click is not on a data row, and then no menu opens.
                dr = this.gridView.GetDataRow(gridView.CalcHitInfo(pt).RowHandle);

                if (dr != null)
                {

                    // vorhandene Einträge löschen

                    popup.MenuItems.Clear();

                    String number = dr["nummer"].ToString();

                    // For each non-deleted lend entry of this book, the matching student is looked
                    // up by number. Each match becomes one menu line, for example "Ausgeliehen am
                    // 03.02. an Anna Muster, Klasse 5a - 117".
                    foreach (DataRow row in core.LendTable.Table.Rows)
                    {

                        if (row.RowState != DataRowState.Deleted && row["buchnummer"].ToString().Equals(number))
                        {
                            String studentNr = row["schülernummer"].ToString();

                            foreach (DataRow student in core.StudentTable.Table.Rows)
                            {
                                if (student.RowState != DataRowState.Deleted && student["nummer"].ToString().Equals(studentNr))
                                {
                                    StringBuilder name = new StringBuilder();

                                    name.Append("Ausgeliehen am ");
                                    // Ausleihdatum must hold a DateTime; the direct cast throws on
                                    // DBNull.
                                    name.Append(((DateTime)row["Ausleihdatum"]).ToShortDateString());
                                    name.Append(" an ");
                                    name.Append(student["Vorname"].ToString());
                                    name.Append(" ");
                                    name.Append(student["Nachname"].ToString());
                                    name.Append(", Klasse ");
                                    name.Append(student["Klasse"].ToString());
                                    name.Append(" - ");
                                    name.Append(studentNr);

                                    // The items get no click handler, so the menu only displays
                                    // information.
                                    MenuItem m = new MenuItem(name.ToString());
                                    popup.MenuItems.Add(m);                                    
                                }
                            }
                        }
                    }

                    // Shown even when no lend entry matched, so a book that is not lent gets an
                    // empty popup.
                    popup.Show(this.gridControl, new Point(e.X, e.Y));

                }

            }
        }



        private void buttonCopySelected_Click(object sender, EventArgs e)
        {
            string list = this.core.GetSelectedValues(this.gridView);

            // SetDataObject without the copy flag places the text on the clipboard only while this
            // application runs.
            Clipboard.SetDataObject(list);
        }

        private void buttonPrintSelection_Click(object sender, EventArgs e)
        {

            // Collects the nummer of each selected book and sorts the numbers as strings, so "12"
            // comes before "3". Both print paths stop with a message when nothing is selected.
            int[] sel = this.gridView.GetSelectedRows();

            if (sel == null || sel.Length <= 0)
            {
                this.core.Info("Bitte markieren Sie mindestens einen Schüler.");
                return;
            }

            System.Collections.ArrayList al = new System.Collections.ArrayList();

            foreach (int i in sel)
            {
                al.Add(this.gridView.GetDataRow(i)["nummer"].ToString());
            }

            if (al.Count > 0)
                al.Sort();
            else
                al = null;

            // This call and the one in buttonPrintLabels_Click differ only in the boolean argument.
            this.core.PrintBookCards(this.Handle, combit.ListLabel14.LlPrintMode.Preview, false, al);
        }

        /// <summary>
        /// Same collection and sorting as buttonPrintSelection_Click; only the boolean passed to
        /// PrintBookCards changes.
        /// </summary>
        private void buttonPrintLabels_Click(object sender, EventArgs e)
        {

            int[] sel = this.gridView.GetSelectedRows();

            if (sel == null || sel.Length <= 0)
            {
                this.core.Info("Bitte markieren Sie mindestens einen Schüler.");
                return;
            }

            System.Collections.ArrayList al = new System.Collections.ArrayList();

            foreach (int i in sel)
            {
                al.Add(this.gridView.GetDataRow(i)["nummer"].ToString());
            }

            if (al.Count > 0)
                al.Sort();
            else
                al = null;

            this.core.PrintBookCards(this.Handle, combit.ListLabel14.LlPrintMode.Preview, true, al);
        }

        private void gridView_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
        {

            // Supplies the value of the unbound "Bilddaten" column from the file path in "bild".
            // Only reads are served; values written to the column are ignored.
            if (e.Column.FieldName == "Bilddaten" && e.IsGetData == true)
            {

                DevExpress.XtraGrid.Views.Grid.GridView View = sender as DevExpress.XtraGrid.Views.Grid.GridView;

                object o = View.GetRowCellValue(e.RowHandle, "bild");

                if (o != null && o is string)
                {

                    string fileName = (string)o;

                    // Each path is loaded at most once and kept in images for the form's lifetime.
                    // Image.FromFile holds the file open until the image is disposed.
                    if (images.ContainsKey(fileName) == false)
                    {
                        Image image = null;

                        try
                        {
                            image = Image.FromFile(fileName);
                        }
                        catch
                        {
                        }
                        // A file that fails to load is cached as null, so the cell stays empty and
                        // the failing load is not retried on every repaint.
                        images.Add(fileName, image);
                    }
                    e.Value = images[fileName];
                }
            }
        }


        /// <summary>
        /// Button zum Umschalten der History
        /// </summary>
        private void buttonHistory_Click(object sender, EventArgs e)
        {

            // Saves the current layout under the mode being left and loads the other one. The
            // caption is updated because FormBook_Closed reads it, the registry because
            // FormBook_Load reads it, and the preview row because it is shown only in history
            // mode.
            if (this.buttonHistory.Text == "Historie anzeigen")
            {

                // Fenster-Einstellungen sichern

                core.SaveLayout(this.gridView, "Books");

                // load new scheme

                this.core.LoadLayout(this.gridView, "History");

                this.buttonHistory.Text = "Historie ausblenden";

                core.SetRegistryValue("Historie", true.ToString());
                this.gridView.OptionsView.ShowPreview = true;
            }
            else
            {

                // save scheme

                this.core.SaveLayout(this.gridView, "History");

                // zurückfahren

                this.core.LoadLayout(this.gridView, "Books");

                this.buttonHistory.Text = "Historie anzeigen";

                core.SetRegistryValue("Historie", false.ToString());
                this.gridView.OptionsView.ShowPreview = false;
            }
        }

        /// <summary>
        /// Anheften-Menü im GridView-Rechtsklickfenster
        /// </summary>
        private void gridView_ShowGridMenu(object sender, DevExpress.XtraGrid.Views.Grid.GridMenuEventArgs e)
        {

            // Only column header menus get the pin entries. menu.Column is null when the menu was
            // not opened on a specific column.
            if (e.MenuType == DevExpress.XtraGrid.Views.Grid.GridMenuType.Column)
            {

                DevExpress.XtraGrid.Menu.GridViewColumnMenu menu = e.Menu as DevExpress.XtraGrid.Menu.GridViewColumnMenu;
                if (menu.Column != null)
                {

                    // Appends three entries that use images 0 to 2 of imageList2, so that list
                    // needs at least three images.
                    menu.Items.Add(CreateCheckItem("Nicht fixieren", menu.Column, DevExpress.XtraGrid.Columns.FixedStyle.None, imageList2.Images[0]));
                    menu.Items.Add(CreateCheckItem("Links fixieren", menu.Column, DevExpress.XtraGrid.Columns.FixedStyle.Left, imageList2.Images[1]));
                    menu.Items.Add(CreateCheckItem("Rechts fixieren", menu.Column, DevExpress.XtraGrid.Columns.FixedStyle.Right, imageList2.Images[2]));

                }
            }
        }

        /// <summary>
        /// Check-Items im  Spaltenrechtsklickfenster erstellen
        /// </summary>
        public DevExpress.Utils.Menu.DXMenuCheckItem CreateCheckItem(string caption, DevExpress.XtraGrid.Columns.GridColumn column, DevExpress.XtraGrid.Columns.FixedStyle style, Image image)
        {
            // Exactly one of the three entries starts checked: the one whose style equals the
            // column's current Fixed value. The Tag carries the column and style to OnFixedClick.
            DevExpress.Utils.Menu.DXMenuCheckItem item = new DevExpress.Utils.Menu.DXMenuCheckItem(caption, column.Fixed == style, image, new EventHandler(OnFixedClick));
            item.Tag = new MenuInfo(column, style);
            return item;
        }

        private void OnFixedClick(object sender, EventArgs e)
        {
            DevExpress.Utils.Menu.DXMenuItem item = sender as DevExpress.Utils.Menu.DXMenuItem;

            // Items without a MenuInfo tag are ignored. Otherwise the clicked style is applied to
            // the column that opened the menu.
            MenuInfo info = item.Tag as MenuInfo;
            if (info == null) return;

            info.Column.Fixed = info.Style;
        }

        private void buttonSaveTable_Click(object sender, EventArgs e)
        {

            using (FormSaveTextModuleTable f = new FormSaveTextModuleTable(core))
            {
                // "Bücher" is passed along with the grid view so the dialog saves this table under
                // that name.
                f.ShowDialog("Bücher", this.gridView);
            }
        }

        private void buttonDeletedBooks_Click(object sender, EventArgs e)
        {

            // Also reached by Ctrl+R through FormBook_KeyUp; the dialog is disposed as soon as it
            // closes.
            using (FormHistory f = new FormHistory(core))
            {
                f.ShowDialog();
            }

        }
	}
}
