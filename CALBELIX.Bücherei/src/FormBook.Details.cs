/*
 * Keeps the detail panel of the book window and the focused grid row in step. UpdateControls walks
 * the panel's controls and copies each field named by an editor's Tag from the focused row into
 * that editor, while detailEdit_EditValueChanged, which AddFieldEvents attaches, writes user edits
 * back into detailRow. Both directions share the updating flag: it is set while the code itself
 * fills editors, so the change events fired by that filling are ignored. FillCombos builds the
 * drop-down lists from values already in the books table, and the ISBN lookup fills only the row's
 * empty fields before refreshing the editors.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using Jalbebex.BooksApi;

namespace CALBELIX.Bücherei
{
    /// <summary>
    /// Detailbereich (panelControl5) des Bücherfensters: Auswahllisten, Anzeige und Übernahme
    /// der Felder des fokussierten Buches, Bild und ISBN-Suche.
    /// </summary>
    public partial class FormBook
    {
        // The book shown in the detail panel; edits go into this row.
        private DataRow detailRow;

        // Set while the detail editors are filled from the row, so filling writes nothing back.
        private bool updating;

        /// <summary>
        /// Füllt die Auswahllisten des Detailbereichs mit den verwendeten Werten
        /// </summary>
        private void FillCombos()
        {
            // The Tag of each combo holds the name of the column whose existing values become its
            // list.
            ComboBoxEdit[] combos = new ComboBoxEdit[] { this.comboCategory, this.comboPlace, this.comboPublisher, this.comboMedia, this.comboType, this.textFlag };

            // The previous flag value is restored at the end instead of being cleared, so a caller
            // that has already set updating keeps it set.
            bool old = this.updating;
            this.updating = true;

            foreach (ComboBoxEdit combo in combos)
            {
                string field = (string)combo.Tag;
                ArrayList al = new ArrayList();

                foreach (DataRow dr in core.Books.Rows)
                {
                    // Deleted rows are skipped because reading their fields throws. A DBNull field
                    // becomes "" through ToString, so an empty entry can appear. Example:
                    // publisher values "B", "A", "B" and a deleted "C" give the list A, B.
                    if (dr.RowState != DataRowState.Deleted && al.Contains(dr[field].ToString()) == false)
                    {
                        al.Add(dr[field].ToString());
                    }
                }

                al.Sort();

                combo.Properties.Items.Clear();
                combo.Properties.Items.AddRange(al.ToArray());
            }

            this.updating = old;
        }

        /// <summary>
        /// Zeigt die Felder des fokussierten Buches in den Eingabefeldern (Tag = Feldname)
        /// </summary>
        private void UpdateControls(Control control)
        {
            DataRow row = this.gridView.GetDataRow(this.gridView.FocusedRowHandle);
            // A deleted or detached focused row is treated as no book, so every editor is cleared
            // and later edits have no row to write to.
            if (row != null && (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached))
            {
                row = null;
            }
            this.detailRow = row;

            // Saved and restored because this method calls itself for nested containers; the inner
            // call must not clear the flag while the outer walk is still running.
            bool old = this.updating;
            this.updating = true;

            foreach (Control c in control.Controls)
            {
                TextEdit edit = c as TextEdit;
                string field = c.Tag as string;

                if (edit != null && field != null)
                {
                    // With no row, every editor gets null, which empties the whole panel.
                    object value = row == null ? null : row[field];

                    if (value is DBNull)
                    {
                        value = null;
                    }
                    else if (value != null && edit is SpinEdit)
                    {
                        // A boxed int 5 and a decimal 5 are not Equal, so without this conversion
                        // the comparison below would treat a spin editor's value as changed on
                        // every refresh.
                        value = Convert.ToDecimal(value);
                    }

                    // Only a changed value is set, so an editor being typed in keeps its caret.
                    if (!Object.Equals(edit.EditValue, value))
                    {
                        edit.EditValue = value;
                    }
                }
                else if (c == this.pictureBox)
                {
                    // The stored picture path is shown as text; the image itself comes from the
                    // grid's "Bilddaten" cell.
                    string path = row == null ? "" : row["bild"].ToString();
                    this.textPicturePath.Text = path;
                    // A picture loaded by picturePath is not in the image cache and is disposed here.
                    Image shown = this.pictureBox.Image;
                    this.pictureBox.Image = row == null ? null : this.gridView.GetRowCellValue(this.gridView.FocusedRowHandle, "Bilddaten") as Image;
                    // The new image is assigned before the old one is disposed, so the box never
                    // holds a disposed image. Images kept in the images collection are left alone
                    // because other rows still use them.
                    if (shown != null && !this.images.ContainsValue(shown))
                    {
                        shown.Dispose();
                    }
                }
                else if (c.Controls.Count > 0)
                {
                    // Containers such as group panels are searched recursively, so tagged editors
                    // at any depth are filled.
                    this.UpdateControls(c);
                }
            }

            this.updating = old;
        }

        /// <summary>
        /// Eingaben im Detailbereich in den Datensatz übernehmen
        /// </summary>
        private void AddFieldEvents(Control control)
        {
            foreach (Control c in control.Controls)
            {
                // A tagged TextEdit gets the handler. Only controls that are not tagged editors
                // are searched for children.
                if (c is TextEdit && c.Tag is string)
                {
                    ((TextEdit)c).EditValueChanged += new EventHandler(this.detailEdit_EditValueChanged);
                }
                else if (c.Controls.Count > 0)
                {
                    this.AddFieldEvents(c);
                }
            }
        }

        private void detailEdit_EditValueChanged(object sender, EventArgs e)
        {
            // Ignores the changes the code causes while filling editors, and any edits made when
            // no usable row is shown.
            if (this.updating || this.detailRow == null || this.detailRow.RowState == DataRowState.Deleted || this.detailRow.RowState == DataRowState.Detached)
            {
                return;
            }

            TextEdit edit = (TextEdit)sender;
            DataColumn column = this.detailRow.Table.Columns[(string)edit.Tag];
            object value = edit.EditValue;

            if (column.DataType == typeof(string))
            {
                // For text columns a cleared editor stores "" rather than DBNull.
                value = value == null ? "" : value.ToString();
            }
            else if (value == null || value is DBNull || value.ToString().Length == 0)
            {
                // An emptied number or date field keeps the stored value.
                return;
            }

            // Writing only a differing value keeps an unchanged row from being marked modified
            // just because the user moved through an editor.
            if (!this.detailRow[column].Equals(value))
            {
                this.detailRow[column] = value;
            }
        }

        /// <summary>
        /// Detailbereich ein- und ausblenden
        /// </summary>
        private void panelControl5_VisibleChanged(object sender, EventArgs e)
        {
            // The lists are rebuilt before the editors are filled, so they contain values added
            // since the panel was last shown. Hiding the panel does nothing here.
            if (this.panelControl5.Visible == true)
            {
                this.buttonEnd.Text = "Zurück";
                this.FillCombos();
                this.UpdateControls(this.panelControl5);
            }
        }

        /// <summary>
        /// Nächstes Buch (F1)
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited in the grid before the focus moves, so
            // that edit is not lost.
            this.gridView.CloseEditor();
            this.gridView.UpdateCurrentRow();

            // Negative handles are not advanced, and on the last row the focus stays where it is.
            // Example: with RowCount 10, handle 8 moves to 9, and handle 9 stays 9.
            if (this.gridView.FocusedRowHandle >= 0 && this.gridView.FocusedRowHandle + 1 < this.gridView.RowCount)
            {
                this.gridView.FocusedRowHandle = this.gridView.FocusedRowHandle + 1;
            }
            // Set even when the focus did not move.
            this.selectedRow = this.gridView.FocusedRowHandle;
        }

        /// <summary>
        /// Bild für das Buch auswählen
        /// </summary>
        private void buttonBrowsePicture_Click(object sender, EventArgs e)
        {
            if (this.gridView.FocusedRowHandle < 0)
            {
                this.core.Info("Bitte wählen Sie zuerst ein Buch aus.");
                return;
            }

            if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // This only records the chosen file in the text box and in picturePath; the row's
                // "bild" field is not changed here.
                this.textPicturePath.Text = this.openFileDialog.FileName;
                this.picturePath = this.textPicturePath.Text;
            }
        }

        /// <summary>
        /// Beim Öffnen mit einer gescannten Buchnummer dieses Buch fokussieren
        /// </summary>
        private void FormBook_Shown(object sender, EventArgs e)
        {
            if (this.mainRow == null)
            {
                return;
            }

            // Searches the rows in their current view order and focuses the first whose "nummer"
            // text equals mainRow. GetDataRow can return null, for example for group rows, so that
            // case is checked.
            for (int i = 0; i < this.gridView.RowCount; i++)
            {
                DataRow dr = this.gridView.GetDataRow(i);
                if (dr != null && dr["nummer"].ToString() == this.mainRow)
                {
                    this.gridView.FocusedRowHandle = i;
                    this.gridView.SelectRow(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Buchdaten zur ISBN im Internet suchen und leere Felder füllen
        /// </summary>
        private void linkAmazon_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DataRow row = this.gridView.GetDataRow(this.gridView.FocusedRowHandle);

            if (row == null)
            {
                this.core.Info("Bitte wählen Sie zuerst ein Buch aus.");
                return;
            }

            // Dashes and spaces are removed, so "978-3-16 148410-0" becomes "9783161484100".
            this.upc = this.textISBN.Text.Replace("-", "").Replace(" ", "").Trim();

            if (this.upc.Length == 0)
            {
                this.core.Info("Bitte geben Sie zuerst die ISBN des Buches ein.");
                return;
            }

            BookList bookList;
            RequestResult result;

            this.Cursor = Cursors.WaitCursor;
            try
            {
                // The second request runs only when the first one succeeded but found nothing. A
                // connection or JSON error from the first request is reported without trying the
                // second.
                result = new IsbnApiRequest().Execute(this.upc, out bookList);

                if (result == RequestResult.Success && bookList.Items.Length == 0)
                {
                    result = new IsbnWebRequest().Execute(this.upc, out bookList);
                }
            }
            finally
            {
                // Restored in finally, so the cursor comes back even if a request throws.
                this.Cursor = Cursors.Default;
            }

            if (result == RequestResult.ConnectionError)
            {
                MessageBox.Show(
                    "Der Buchdienst im Internet ist nicht erreichbar.\n\nBitte prüfen Sie die Internetverbindung und versuchen Sie es erneut.",
                    "teacher's little helper - Bücherei", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (result == RequestResult.JsonError)
            {
                MessageBox.Show(
                    "Die Antwort des Buchdienstes konnte nicht gelesen werden.",
                    "teacher's little helper - Bücherei", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (bookList.Items.Length == 0)
            {
                this.core.Info(String.Format("Zur ISBN {0} wurde kein Buch gefunden.", this.upc));
                return;
            }

            // Only the first hit is used.
            VolumeInfo info = bookList.Items[0].VolumeInfo;

            // Each value goes through SetEmptyField, so fields the user has already filled keep
            // their content.
            SetEmptyField(row, "titel", info.Title);
            SetEmptyField(row, "autor", info.AuthorsCombined);
            SetEmptyField(row, "verlag", info.Publisher);
            if (info.PageCount > 0)
            {
                SetEmptyField(row, "seiten", info.PageCount.ToString());
            }
            SetEmptyField(row, "erschienen", info.PublishedDateGerman);
            SetEmptyField(row, "notiz", info.Description);
            // The larger thumbnail is used when it has text; otherwise the small thumbnail is
            // used.
            SetEmptyField(row, "bild", info.ImageLinks.Thumbnail.Length > 0 ? info.ImageLinks.Thumbnail : info.ImageLinks.SmallThumbnail);

            // The row was changed directly rather than through the editors, so the whole form is
            // refreshed. The updating flag keeps this refresh from writing the values back.
            this.UpdateControls(this);
        }

        /// <summary>
        /// Wert nur in ein leeres Feld schreiben ("0" gilt bei den Seiten als leer)
        /// </summary>
        private static void SetEmptyField(DataRow row, string field, string value)
        {
            // A DBNull field gives "" here and so counts as empty.
            string current = row[field].ToString().Trim();

            // An empty or null value is never written. Example: current "seiten" "0" with value
            // "312" stores "312", while a title that is already set stays as it is.
            if (value != null && value.Length > 0 && (current.Length == 0 || (field == "seiten" && current == "0")))
            {
                row[field] = value;
            }
        }
    }
}
