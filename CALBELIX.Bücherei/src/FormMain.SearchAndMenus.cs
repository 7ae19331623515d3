/*
 * Drives the main form's search box, the book and student grids, and the student list. The search
 * box treats a fixed prompt text as "no search". Entering or leaving the box, pressing Escape and
 * the clear button switch between that prompt and real text, and each change reaches TextChanged,
 * which sets the view's row filter. Right-clicking a book lists its current lenders, and picking
 * one selects that student's class and list entry. The same student, book and lending tables are
 * also scanned for null values, saved and reloaded, and used to flag students in the list whose
 * return dates are overdue.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Drawing;
using DevExpress.Data;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Drawing;

using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;


using Jalbebex.BooksApi;

using CALBELIX.Bücherei.Engine;
using CALBELIX.DBEngine;

namespace CALBELIX.Bücherei {
	public partial class FormMain : System.Windows.Forms.Form {

		private void button1_Click(object sender, EventArgs e) {
		}
		/// <summary>
		/// Finds the non-deleted student row whose "nummer" matches the selected list entry and
		/// opens the editor with it. Afterwards it copies the name and flag fields from the row
		/// handed back through ref into the cached StudentInfo, however the dialog was closed.
		/// </summary>
		private void labelStudent_DoubleClick(object sender, EventArgs e) {
			DataRow student = null;
			if (listStudents.SelectedIndex >= 0) {
				foreach (DataRow row in core.Students.Rows) {
					if (row.RowState != DataRowState.Deleted) {
						// The students collection is indexed by list position, so its order must
						// match listStudents.Items.
						StudentInfo info = (StudentInfo)students[listStudents.SelectedIndex];
						if (row["nummer"].ToString() == info.number) {
							student = row;
							break;
						}
					}
				}
			}
			if (student == null) return;
			using (FormStudents f = new FormStudents(core)) {
				f.ShowDialog(ref student);
				StudentInfo si = (StudentInfo)students[listStudents.SelectedIndex];
				si.firstName = student["vorname"].ToString();
				si.lastName = student["nachname"].ToString();
				// These casts need the three flag columns to hold booleans rather than DBNull.
				si.takesPart = (bool)student["teilnahme"];
				si.entitled = (bool)student["leistungsberechtigt"];
				si.supported = (bool)student["gefördert"];
				string n = si.lastName + ", " + si.firstName;
				listStudents.Items[listStudents.SelectedIndex] = n;
				labelStudent.Text = n;
				// The edited info becomes core.student before SetFlags runs, so SetFlags sees the
				// new values.
				core.student = si;
				SetFlags();
			}
		}
		private void gridStudent_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
		}

		private void simpleButton2_Click(object sender, EventArgs e) {
		}
		private void textSearch_TextChanged(object sender, System.EventArgs e) {
			// Matching the prompt text clears the filter instead of searching for the prompt's
			// words. The clear button appears only when real text is present.
			if (textSearch.Text != "Hier Suchbegriff eingeben") {
				string filter = core.GetFilter(textSearch.Text);
				view.RowFilter = filter;
				buttonClearSearch.Visible = textSearch.Text.Length > 0;
			} else {
				view.RowFilter = "";
				buttonClearSearch.Visible = false;
			}
		}
		private void textSearch_Enter(object sender, System.EventArgs e) {
			if (textSearch.Text == "Hier Suchbegriff eingeben") {
				textSearch.Text = "";
			}
		}
		private void textSearch_Leave(object sender, System.EventArgs e) {
			// The prompt is restored only if the box was left empty, so a typed search stays in
			// place.
			if (textSearch.Text == "") {
				textSearch.Text = "Hier Suchbegriff eingeben";
			}
		}
		private void FormMain_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			// && binds tighter than ||, so this means F4 alone, or Ctrl+F.
			if (e.KeyCode == Keys.F4 || e.KeyCode == Keys.F && e.Control) {
				textSearch.Focus();
			}
		}
		private void textSearch_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.KeyCode == Keys.Escape) {
				// Emptying the text fires TextChanged, which updates the filter and hides the
				// clear button.
				textSearch.Text = "";
			}
		}
		private void buttonBookDetails_Click(object sender, System.EventArgs e) {
			using (FormDetails f = new FormDetails(gridControl)) {
				f.ShowDialog();
			}
		}
		private void buttonLentDetails_Click(object sender, System.EventArgs e) {
			using (FormDetails f = new FormDetails(gridStudent)) {
				f.ShowDialog();
			}
		}

		private void OnPopupClick(object sender, EventArgs e) {
			// The caption built in gridControl_MouseUp ends with the student number, so the last
			// ten characters are taken as that number. This works only when numbers are exactly
			// ten characters long.
			string n = (sender as MenuItem).Text.Substring((sender as MenuItem).Text.Length - 10, 10);
			string s = "";
			foreach (DataRow row in core.StudentTable.Table.Rows) {
				if (row.RowState != DataRowState.Deleted && row["nummer"].ToString().Equals(n)) {
					s = row["klasse"].ToString();
					break;
				}
			}
			// If no student row matched, s stays empty, the class is not found, and nothing
			// changes.
			int index = comboClass.Properties.Items.IndexOf(s);
			if (index < 0) return;
			comboClass.SelectedIndex = index;
			// The class is switched first, so this search runs on the students collection as it
			// stands after that change.
			for (int i = 0; i < students.Count; i++) {
				StudentInfo info = (StudentInfo)students[i];
				if (info.number.Equals(n)) {
					listStudents.SelectedIndex = i;
					break;
				}
			}
		}
		private void gridControl_MouseUp(object sender, MouseEventArgs e) {
			if (e.Button != MouseButtons.Right) return;
			DataRow book = null;
			Point pt = new Point(e.X, e.Y);
			// GetDataRow returns null when the cursor is not over a data row, for example over
			// empty grid space, and then no menu appears.
			book = gridView.GetDataRow(gridView.CalcHitInfo(pt).RowHandle);
			if (book == null) return;

			// The menu is rebuilt on every right-click, so old lender entries never carry over.
			popup.MenuItems.Clear();
			string bookNumber = book["nummer"].ToString();

			// Each non-deleted lending record for this book is joined to its student row, and
			// every match adds one item. A book that is not lent still shows an empty popup.
			foreach (DataRow row in core.LendTable.Table.Rows) {
				if (row.RowState != DataRowState.Deleted
				    && row["buchnummer"].ToString().Equals(bookNumber)) {
					string s = row["schülernummer"].ToString();
					foreach (DataRow r in core.StudentTable.Table.Rows) {
						if (r.RowState != DataRowState.Deleted
						    && r["nummer"].ToString().Equals(s)) {

							StringBuilder builder = new StringBuilder();
							builder.Append("Ausgeliehen am ");
							// The cast needs "Ausleihdatum" to be set on every lending record of
							// the book.
							builder.Append(((DateTime)row["Ausleihdatum"]).ToShortDateString());
							builder.Append(" an ");
							builder.Append(r["Vorname"].ToString());
							builder.Append(" ");
							builder.Append(r["Nachname"].ToString());
							builder.Append(", Klasse ");
							builder.Append(r["Klasse"].ToString());
							builder.Append(" - ");
							builder.Append(s);

							MenuItem menu = new MenuItem(builder.ToString());
							menu.Click += new EventHandler(OnPopupClick);
							popup.MenuItems.Add(menu);
						}
					}
				}
			}
			popup.Show(gridControl, new Point(e.X, e.Y));
		}

		private void buttonClearSearch_Click(object sender, System.EventArgs e) {
			// Setting the prompt text clears the filter through TextChanged.
			textSearch.Text = "Hier Suchbegriff eingeben";
		}

		private void linkSelfCheck_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			Cursor.Current = Cursors.WaitCursor;
			ArrayList cols = new ArrayList();

			// The question is asked once, and the answer applies to all three tables.
			bool fix = MessageBox.Show("Nullwerte automatisch reparieren?", "DB prüfen", MessageBoxButtons.YesNo) == DialogResult.Yes;
			foreach (DataColumn col in core.Students.Columns) {
				foreach (DataRow row in core.Students.Rows) {
					if (row.RowState != DataRowState.Deleted) {
						bool isNull = row.IsNull(col);
						// cols holds distinct column names across all tables. A column name such
						// as "id" that occurs in several tables is therefore reported only once.
						if (isNull && cols.IndexOf(col.ColumnName) < 0) cols.Add(col.ColumnName);
						if (isNull && fix) {
							try {
								// BigInt columns get their default converted with Convert.ToUInt32
								// before it is assigned, and other columns take the default as
								// stored. A failing cell shows a message, and the scan continues.
								if (core.StudentTable[col.ColumnName].Type == System.Data.OleDb.OleDbType.BigInt) {
									row[col.ColumnName] = Convert.ToUInt32(core.StudentTable[col.ColumnName].DefaultValue);
								} else {
									row[col.ColumnName] = core.StudentTable[col.ColumnName].DefaultValue;
								}
							} catch {
								MessageBox.Show("Fehler in " + row["id"] + ", Spalte: " + col.ColumnName);
							}
						}
					}
				}
			}
			// Same scan for books, using BookTable's column metadata for the defaults.
			foreach (DataColumn col in core.Books.Columns) {
				foreach (DataRow row in core.Books.Rows) {
					if (row.RowState != DataRowState.Deleted) {
						bool isNull = row.IsNull(col);
						if (isNull) {
							if (cols.IndexOf(col.ColumnName) < 0) cols.Add(col.ColumnName);
							if (isNull && fix) {
								try {
									if (core.BookTable[col.ColumnName].Type == System.Data.OleDb.OleDbType.BigInt) {
										row[col.ColumnName] = Convert.ToUInt32(core.BookTable[col.ColumnName].DefaultValue);
									} else {
										row[col.ColumnName] = core.BookTable[col.ColumnName].DefaultValue;
									}
								} catch {
									MessageBox.Show("Fehler in " + row["id"] + ", Spalte: " + col.ColumnName);
								}
							}
						}
					}
				}
			}
			// Same scan for lending status, using LendTable's column metadata for the defaults.
			foreach (DataColumn col in core.LendStatus.Columns) {
				foreach (DataRow row in core.LendStatus.Rows) {
					if (row.RowState != DataRowState.Deleted) {
						bool isNull = row.IsNull(col);
						if (isNull) {
							if (cols.IndexOf(col.ColumnName) < 0) cols.Add(col.ColumnName);
							if (isNull && fix) {
								try {
									if (core.LendTable[col.ColumnName].Type == System.Data.OleDb.OleDbType.BigInt) {
										row[col.ColumnName] = Convert.ToUInt32(core.LendTable[col.ColumnName].DefaultValue);
									} else {
										row[col.ColumnName] = core.LendTable[col.ColumnName].DefaultValue;
									}
								} catch {
									MessageBox.Show("Fehler in " + row["id"] + ", Spalte: " + col.ColumnName);
								}
							}
						}
					}
				}
			}

			string s = "";
			foreach (string t in cols) {
				s += string.Format("Nullwert in {0}.\n", t);
			}
			if (s.Length == 0) {
				s = "Keine Nullwerte in der Datenbank gefunden.";
			} else {
				// Changes are written back only when repair was chosen and at least one null was
				// found.
				if (fix) {
					core.StudentTable.Update();
					core.BookTable.Update();
					core.LendTable.Update();
					s += "\nDie Nullwerte wurden automatisch korrigiert.";
				}
			}
			// The wait cursor is reset before the blocking message box appears.
			Cursor.Current = Cursors.Default;
			MessageBox.Show(s,  "DB prüfen");
		}

		private void gridView_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e) {
			// The unbound "Bilddaten" column shows the image whose file path is stored in "bild".
			// Images are cached by path, and a load failure caches null, so that file is not tried
			// again and the cell stays blank. Non-string values leave the cell empty.
			if (e.Column.FieldName == "Bilddaten" && e.IsGetData) {
				GridView v = sender as GridView;
				object o = v.GetRowCellValue(e.RowHandle, "bild");
				if (o != null && o is string) {
					string s = (string)o;
					if (!images.ContainsKey(s)) {
						Image lImage = null;
						try { lImage = Image.FromFile(s); } catch { }
						images.Add(s, lImage);
					}
					e.Value = images[s];
				}
			}
		}

		private void buttonAppearance_Click(object sender, System.EventArgs e) {
			using (FormSkins f = new FormSkins(core)) {
				if (f.ShowDialog() == DialogResult.OK) {
					// The chosen scheme is applied to both grid views, and the skin and scheme
					// names are saved so they can be read later.
					core.Appearances.LoadScheme(f.SchemeName, gridView);
					core.Appearances.LoadScheme(f.SchemeName, viewStudent);
					core.SetRegistryValue("Skin", f.SkinName);
					core.SetRegistryValue("Scheme", f.SchemeName);
				}
			}
		}
		private void gridView_ShowGridMenu(object sender, GridMenuEventArgs e) {
			// For column header menus, this adds three check items. The item matching the column's
			// current Fixed style is shown checked.
			if (e.MenuType == GridMenuType.Column) {
				GridViewColumnMenu menu = e.Menu as GridViewColumnMenu;
				if (menu.Column != null) {
					menu.Items.Add(CreateCheckItem("Nicht fixieren", menu.Column, FixedStyle.None, imageListFixed.Images[0]));
					menu.Items.Add(CreateCheckItem("Links fixieren", menu.Column, FixedStyle.Left, imageListFixed.Images[1]));
					menu.Items.Add(CreateCheckItem("Rechts fixieren", menu.Column, FixedStyle.Right, imageListFixed.Images[2]));
				}
			}
		}
		public DXMenuCheckItem CreateCheckItem(string caption, GridColumn column, FixedStyle style, Image image) {
			// The Tag carries the column and the target style, so one shared handler,
			// OnFixedClick, can serve every item.
			DXMenuCheckItem item = new DXMenuCheckItem(caption, column.Fixed == style, image, new EventHandler(OnFixedClick));
			item.Tag = new MenuInfo(column, style);
			return item;
		}
		void OnFixedClick(object sender, EventArgs e) {
			DXMenuItem item = sender as DXMenuItem;
			MenuInfo info = item.Tag as MenuInfo;
			// Items without a MenuInfo tag are ignored.
			if (info == null) return;
			info.Column.Fixed = info.Style;
		}

		private void viewStudent_ShowGridMenu(object sender, GridMenuEventArgs e) {
			if (e.MenuType == GridMenuType.Column) {
				GridViewColumnMenu menu = e.Menu as GridViewColumnMenu;
				if (menu.Column != null) {
					menu.Items.Add(CreateCheckItem("Nicht fixieren", menu.Column, FixedStyle.None, imageListFixed.Images[0]));
					menu.Items.Add(CreateCheckItem("Links fixieren", menu.Column, FixedStyle.Left, imageListFixed.Images[1]));
					menu.Items.Add(CreateCheckItem("Rechts fixieren", menu.Column, FixedStyle.Right, imageListFixed.Images[2]));
				}
			}
		}

		private void gridView_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e) {
			// Shows 1-based row numbers, so handle 0 displays "1". Negative handles such as group
			// rows keep their default text.
			if (e.Info.IsRowIndicator && e.RowHandle >= 0) {
				int d = e.RowHandle + 1;
				e.Info.DisplayText = d.ToString();
			}
		}

		private void viewStudent_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e) {
			// Same numbering for the student grid.
			if (e.Info.IsRowIndicator && e.RowHandle >= 0) {
				int d = Math.Abs(e.RowHandle + 1);
				e.Info.DisplayText = d.ToString();
			}
		}

		private void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e) {
			// Tooltips appear only over data rows of the book grid. The finally block always
			// assigns e.Info, so a null value hides the tooltip on early return or error.
			if (e.SelectedControl != gridControl) return;
			ToolTipControlInfo info = null;
			try {
				GridView view = gridControl.GetViewAt(e.ControlMousePosition) as GridView;
				if (view == null) return;
				GridHitInfo hi = view.CalcHitInfo(e.ControlMousePosition);
				if (hi.HitTest == GridHitTest.Row || hi.HitTest == GridHitTest.RowCell) {
					// The object key includes the row handle, so each row counts as a separate
					// tooltip target.
					info = new ToolTipControlInfo(GridHitTest.RowIndicator.ToString() + hi.RowHandle.ToString()
					                              , "Doppelklick auf die Zeile leiht das entsprechende Buch aus"
					                             );
				}
			} finally {
				e.Info = info;
			}
		}

		private void linkRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// letzte Auswahl ermitteln
			string sclass = null;
			string sstudent = null;
			// The class and student are remembered as display text because the combo and the list
			// are rebuilt below.
			if (comboClass.SelectedItem != null) {
				sclass = comboClass.SelectedItem.ToString();
			}
			if (listStudents.SelectedItem != null) {
				sstudent = listStudents.SelectedItem.ToString();
			}

			// aktualisieren
			gridControl.BeginUpdate();
			// Each table is written and then reloaded, while BeginUpdate and EndUpdate hold off
			// grid redraws until all are done.
			for (int i = 0; i < core.database.Count; i++) {
				DBTable dt = core.database[i];
				dt.Update();
				dt.Reload();
			}
			gridControl.EndUpdate();
			core.UpdateItems(comboClass, false);

			// alte Auswahl wieder herstellen
			if (sclass != null) {
				int index = comboClass.Properties.Items.IndexOf(sclass);
				if (index >= 0) {
					comboClass.SelectedIndex = index;
					if (sstudent != null) {
						// Restoring by text selects the first entry when two students have the
						// same display name.
						index = listStudents.Items.IndexOf(sstudent);
						if (index >= 0) {
							listStudents.SelectedIndex = index;
						}
					}
				}
			}
			// Fokus setzen.
			buttonScanner.Focus();
		}

		private void listStudents_DrawItem(object sender, ListBoxDrawItemEventArgs e) {
			// Students whose states value is above zero are drawn bold. The cast needs an entry
			// for every listed student.
			int state = (int)states[students[e.Index]];
			if (state > 0) {
				e.Appearance.Font = boldFont;
			}
			StudentInfo student = (StudentInfo)students[e.Index];
			// Counts the student's non-deleted lending records with a return date before today. A
			// date of yesterday counts, while today's date does not, and any match turns the entry
			// red.
			int i = core.LendStatus.Rows.Cast<DataRow>()
				.Where(r => r.RowState != DataRowState.Deleted)
				.Where(r => r["schülernummer"].ToString() == student.number)
				.Where(r => (DateTime)r["rückgabedatum"] < DateTime.Today)
				.Count();
			if (i > 0) {
				e.Appearance.ForeColor = Color.Red;
			}
		}
	}
}
