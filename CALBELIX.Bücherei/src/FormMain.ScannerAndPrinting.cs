/*
 * Handles the lending desk of the main form: scanner keystrokes, lending and returning books,
 * extending loans, and feeding print forms. Printable keys build up the `keys` buffer, and Return
 * interprets it as a 10-character code. A code starting with S shows a pupil. A code starting with
 * B shows the borrower of a lent book, or a catalogue book. In `direct` mode a lent book is
 * returned and an unlent one is lent to `core.student`. Each change ends by rebuilding `dataBooks`
 * with `core.CreateBookTable` and rebinding `gridStudent`; most also recount overdue loans into
 * `linkBooks`. `UpdateRabatt` loads the discounts and loan period these steps read.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Resources;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Utils;
using CALBELIX.Bücherei.Engine;
using System.Data;
using combit.ListLabel14;


namespace CALBELIX.Bücherei
{
	public partial class FormMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// The scanner types like a keyboard: each key up either appends a character to `keys` or,
		/// on Return, interprets and clears the buffer. `found` decides at the end whether the
		/// generic invalid-format message is shown.
		/// </summary>
		private void buttonScanner_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			int pos = -1;
			bool found = false;

			if (e.KeyData == Keys.Return)
			{
				// Only exactly 10 characters are interpreted. Any other length, or a 10-character
				// code not starting with S or B, leaves `found` false and ends in the
				// invalid-format message below.
				if (keys.Length == 10) 
				{
					// Schüler Number
					if (keys[0] == 'S')
					{
						// search entry
						foreach (DataRow row in core.Students.Rows)
						{
							// Reading fields of a row marked Deleted throws, so deleted rows are
							// skipped here and in every table loop below.
							if (row.RowState != DataRowState.Deleted)
							{
								if (row["nummer"].ToString() == keys)
								{
									found = true;

									// IndexOf gives -1 when the pupil's class is not in the combo,
									// and the selection is then left unchanged.
									pos = comboClass.Properties.Items.IndexOf(row["klasse"].ToString());
									if (pos >= 0)
									{
										comboClass.SelectedIndex = pos;
									}

									// StudentInfo is a struct, since its fields are assigned
									// without construction. These casts throw if a flag column
									// holds DBNull.
									StudentInfo student;
									student.number = row["nummer"].ToString();
									student.firstName = row["vorname"].ToString();
									student.lastName = row["nachname"].ToString();
									student.takesPart = (bool)row["teilnahme"];
									student.entitled = (bool)row["leistungsberechtigt"];
									student.supported = (bool)row["gefördert"];

									// Discounts must be reloaded before CreateBookTable, because
									// the table's prices are computed from `rabatt2` and
									// `rabatt3`.
									UpdateRabatt();
									core.CreateBookTable(student, ref dataBooks, rabatt2, rabatt3);

									labelStudent.Text = student.lastName + ", " + student.firstName;
									labelFlag.Text = "";
									// Not taking part wins over every other flag. Entitled may add
									// "Gefördert" on a second line, and supported alone shows only
									// "Gefördert".
									if (!student.takesPart)
									{
										labelFlag.Text = "Nimmt nicht teil";
									}
									else if (student.entitled)
									{
										labelFlag.Text = "Leistungsberechtigt";
										if (student.supported)
										{
											labelFlag.Text += "\nGefördert";
										}
									}
									else if (student.supported)
									{
										labelFlag.Text = "Gefördert";
									}

									gridStudent.DataSource = dataBooks.Tables["bücherliste"];
									
									// Counts up to the entry in `students` equal to this pupil,
									// and that position selects the list entry.
									int i = 0;
									foreach (StudentInfo info in this.students)
									{
										if (info.Equals(student))
											break;
										i++;
									}

									listStudents.SelectedIndex = i;
									break;
								}
							}
						}

						// `found` is set after the message so the invalid-format message at the
						// end is not shown as well.
						if (!found)
						{
							core.Info("In der Schülertabelle wurde kein Schüler mit der Nummer \"" + keys + "\" gefunden.");
							found = true;
						}
					}
					else if (keys[0] == 'B')
					{
						// Holds the lend-status row when the scanned book is lent out, or later
						// the catalogue row to lend. The two row kinds use different columns
						// ("buchnummer" and "schülernummer" against "nummer").
						DataRow bookRow = null;

						// search in lendstatus
						foreach (DataRow row in core.LendStatus.Rows)
						{
							if (row.RowState != DataRowState.Deleted)
							{
								// A match in the lend status means the scanned copy is currently
								// lent out.
								if (row["buchnummer"].ToString() == keys)
								{
									DataRow r = null;
									bookRow = row;
									found = true;

									// `r` is reset to null after each non-matching row, so it is
									// non-null after the loop only if the borrower was found.
									for (int k=0; k < core.Students.Rows.Count; k++)
									{ 
										r = core.Students.Rows[k];
										if (r.RowState != DataRowState.Deleted)
										{
											if (r["nummer"].ToString() == row["schülernummer"].ToString())
											{ 
												break; 
											}
										}
										r = null;
									}

									// A loan whose borrower is not in the pupil table leaves the shown
									// pupil as it is.
									if (r == null)
									{
										// `found` and `bookRow` stay set, so in `direct` mode the
										// return below still runs, against the previously shown
										// pupil.
										break;
									}

									pos = comboClass.Properties.Items.IndexOf(r["klasse"].ToString());
									if (pos >= 0)
									{
										comboClass.SelectedIndex = pos;
									}

									StudentInfo student;
									student.number = r["nummer"].ToString();
									student.firstName = r["vorname"].ToString();
									student.lastName = r["nachname"].ToString();
									student.takesPart = (bool)r["teilnahme"];
									student.entitled = (bool)r["leistungsberechtigt"];
									student.supported = (bool)r["gefördert"];

									UpdateRabatt();
									core.CreateBookTable(student, ref dataBooks, rabatt2, rabatt3);

									labelStudent.Text = student.lastName + ", " + student.firstName;
									labelFlag.Text = "";
									if (!student.takesPart)
									{
										labelFlag.Text = "Nimmt nicht teil";
									}
									else if (student.entitled)
									{
										labelFlag.Text = "Leistungsberechtigt";
										if (student.supported)
										{
											labelFlag.Text += "\nGefördert";
										}
									}
									else if (student.supported)
									{
										labelFlag.Text = "Gefördert";
									}

									gridStudent.DataSource = dataBooks.Tables["bücherliste"];
									// Lending and the later buttons all act on `core.student`, so
									// it is set to the borrower here.
									core.student = student;
									listStudents.SelectedIndex = this.students.IndexOf(student);
									break;
								}
							}
						}

						if (found)
						{
							// In `direct` mode, scanning a lent book returns it at once. Otherwise
							// only its borrower is shown.
							if (direct)
							{
								viewStudent.BeginSort();

								if (bookRow != null)
								{
									// Lowers the catalogue count of lent copies, going through a
									// string, so "3" becomes "2".
									foreach (DataRow book in core.Books.Rows)
									{
										if (book.RowState != DataRowState.Deleted)
										{
											if (book["nummer"].ToString() == bookRow["buchnummer"].ToString())
											{
												int value;
 
												value = System.Convert.ToInt32(book["anzahl_ausgeliehen"].ToString());
												value -= 1;
												book["anzahl_ausgeliehen"] = value.ToString();
												break;
											}
										}
									}

									// The counts are saved first, then the loan is removed through
									// core and its row marked deleted. The pupil's list is rebuilt
									// last, so the returned book disappears from it.
									core.UpdateDataBooks();
									core.DeleteBook(bookRow["schülernummer"].ToString(), bookRow["buchnummer"].ToString(), true);
									bookRow.Delete();
									core.CreateBookTable(core.student, ref this.dataBooks, this.rabatt2, this.rabatt3);
									this.gridStudent.DataSource = this.dataBooks.Tables["bücherliste"];
								}

								this.viewStudent.EndSort();

								// Returning stays possible only while the shown pupil still has
								// books.
								buttonReturnBook.Enabled = (dataBooks != null && dataBooks.Tables["bücherliste"].Rows.Count > 0);
								int count = 0;
								// Counts overdue loans across all pupils: a loan due yesterday
								// counts, and one due today does not.
								foreach (DataRow row in core.LendStatus.Rows)
								{
									if (row.RowState != DataRowState.Deleted)
									{
										if ((DateTime)row["rückgabedatum"] < DateTime.Today)
											count++;
									}
								}

								if (count > 0)
								{
									this.linkBooks.Text = "Überzogene Bücher: " + count.ToString();
									this.linkBooks.Visible = true;
								}
								else
								{
									this.linkBooks.Text = "Überzogene Bücher: 0";
									this.linkBooks.Visible = false;
								}
								found = true;

								// Clearing `bookRow` while `found` stays true makes the lending
								// block below skip, so a returned book is not lent again in the
								// same scan.
								bookRow = null;

							}
						}
						else
						{
							// The book is not lent out, so the catalogue view is searched. Only
							// rows the view currently holds are checked.
							int pos2 = -1;
							for (int i=0; i < this.gridView.RowCount; i++)
							{
								DataRow dr2 = this.gridView.GetDataRow(i);
								if (dr2["nummer"].ToString() == keys)
								{
									pos2 = i;
									break;
								}
							}

							if (pos2 > -1)
							{
								// Outside `direct` mode the book form opens on the found book. In
								// `direct` mode the catalogue row is kept for lending.
								if (!direct)
								{

									using (FormBook form = new FormBook(core))
									{
										form.ShowDialog(this.gridView, this.gridView.GetDataRow(pos2)["nummer"].ToString());
									}
									this.UpdateRabatt();

									core.CreateBookTable(core.student, ref this.dataBooks, this.rabatt2, this.rabatt3);
									this.gridStudent.DataSource = this.dataBooks.Tables["bücherliste"];
									found = true;
								}
								else
								{
									found = true;
									bookRow = this.gridView.GetDataRow(pos2);
								}
							}
						}

						if (found)
						{
							if (direct)
							{
								if (bookRow != null)
								{
									// Without registration a pupil may hold at most two books:
									// with two rows already listed, lending stops here.
									if (!core.Registred && dataBooks.Tables["bücherliste"].Rows.Count >= 2)
									{
										core.Info("In der Demoversion können Sie nur zwei Bücher ausleihen.");
									}
									else
									{
										// Prüfen, ob der Schüler das Buch bereits ausgeliehen hat

										foreach (DataRow row in dataBooks.Tables["bücherliste"].Rows)
										{
											if (row.RowState != DataRowState.Deleted)
											{
												if (row["nummer"].ToString() == bookRow["nummer"].ToString())
												{
													core.Info(string.Format("Das Buch \"{0}\" wurde bereits an {1} ausgeliehen.", row["titel"].ToString(), core.student.firstName + " " + core.student.lastName));
													this.buttonScanner.Focus();
													return;
												}
											}
										}

										// `ausleihstatus` counts how often this copy was lent.
										// Reaching `WarningMax` with warnings on asks for
										// confirmation, and No aborts before any change.
										if ((int)bookRow["ausleihstatus"] >= core.WarningMax && core.ShowWarnings)
										{
											if (MessageBox.Show(string.Format("Das Buch \"{0}\" wurde bereits {1}x ausgeliehen.\n\nSoll es dennoch verliehen werden?", bookRow["titel"].ToString(), bookRow["ausleihstatus"].ToString()), "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
											{
												this.buttonScanner.Focus();
												return;
											}
										}

										int n = (int)bookRow["ausleihstatus"];
										n += 1;
										bookRow["ausleihstatus"] = n;

										foreach (DataRow row in core.Books.Rows)
										{
											if (row.RowState != DataRowState.Deleted)
											{
												if (row["nummer"].ToString() == bookRow["nummer"].ToString())
												{
													// Example: `bestand` 5 with 4 lent means this loan
													// takes the last copy. After the increment, 6 of 5
													// triggers the second notice, but lending continues
													// either way.
													if ((int)row["anzahl_ausgeliehen"] + 1 == (int)row["bestand"] && core.ShowInfos)
													{
														core.Info(string.Format("Sie verleihen das letzte Exemplar von \"{0}\" aus dem Bestand.", bookRow["titel"].ToString()));

													}
													row["anzahl_ausgeliehen"] = (int)row["anzahl_ausgeliehen"] + 1;
													if ((int)row["anzahl_ausgeliehen"]  > (int)row["bestand"] && core.ShowInfos)
													{
														core.Info(string.Format("Laut Datenbank sind alle Bücher mit dem Titel \"{0}\" ausgeliehen. Korrigieren Sie bitte den Bestand im Bücherformular.\nSie können jedoch weiterhin dieses Buch ausleihen.", bookRow["titel"].ToString()));
													}
													break;

												}
											}
										}
										core.UpdateDataBooks();

										// Reloads the loan period, fixed return date and discounts
										// used for the new row.
										UpdateRabatt();

										// Eintrag erstellen
										DataRow newRow = this.dataBooks.Tables["bücherliste"].NewRow();
										newRow["nummer"] = bookRow["nummer"];
										newRow["titel"] = bookRow["titel"];
										newRow["neupreis"] = bookRow["neupreis"];
										newRow["autor"] = bookRow["autor"].ToString();
										newRow["verlag"] = bookRow["verlag"].ToString();
										newRow["isbn"] = bookRow["isbn"].ToString();
										newRow["kategorie"] = bookRow["kategorie"].ToString();
										newRow["standort"] = bookRow["standort"].ToString();
										newRow["signatur"] = bookRow["signatur"].ToString();
										newRow["zustand"] = bookRow["zustand"].ToString();
										newRow["anschaffungsdatum"] = bookRow["anschaffungsdatum"].ToString();
										newRow["ausleihdatum"] = DateTime.Today.ToShortDateString();
										// A loan period of 0 days means the fixed return date from
										// the configuration is used instead.
										if (this.days != 0)
										{
											newRow["rückgabedatum"] = DateTime.Today.AddDays((double)this.days).ToShortDateString();
										}
										else
										{
											newRow["rückgabedatum"] = rdate;
										}

										// The eligible discount (entitled) takes priority over the
										// subsidised one (supported); a student with both gets only
										// rabatt2. Example: leihpreis 12.00 and rabatt2 25 gives
										// 12.00 - 0.12 * 25 = 9.00, rounded to two places.
										if (core.student.entitled && this.rabatt2 > 0)
										{
											newRow["leihpreis"] = decimal.Round(System.Convert.ToDecimal(bookRow["leihpreis"]) - (System.Convert.ToDecimal(bookRow["leihpreis"]) / 100) * this.rabatt2, 2);
										}
											
										else if (core.student.supported && this.rabatt3 > 0)
										{
											newRow["leihpreis"] = decimal.Round(System.Convert.ToDecimal(bookRow["leihpreis"]) - (System.Convert.ToDecimal(bookRow["leihpreis"]) / 100) * this.rabatt3, 2);
										}
										else
										{
											newRow["leihpreis"] = bookRow["leihpreis"];
										}

										// The row is added directly, with its computed price,
										// instead of rebuilding the table. `core.AddBook` records
										// the loan itself.
										this.dataBooks.Tables["bücherliste"].Rows.Add(newRow);
										core.AddBook(core.student.number, newRow["nummer"].ToString(), true);

									}
								}
							}
						}
						
						// In `direct` mode an unknown book is not reported here, and ends in the
						// invalid-format message instead.
						if (!found && !this.direct)
						{
							core.Info("In der Büchertabelle wurde kein Buch mit der Nummer \"" + keys + "\" gefunden.");
							found = true;
						}

										
					}
				}

				if (keys.Length > 0)
				{
					if (!found)
					{
						core.Info("Die Nummer \"" + keys + "\" hat kein gültiges Format, möglicherweise ist der Ausweis beschädigt oder verschmutzt und kann daher nicht korrekt gescannt werden.");
					}
					// The buffer is cleared after every Return that had content, valid or not.
					keys = "";
				}

				this.buttonScanner.Focus();

			}
			else if (e.KeyValue > 31 && e.KeyValue <= 126)
			{
				this.keys += System.Convert.ToChar(e.KeyValue);
			}

			// Button states are refreshed after every key, including Return.
			this.UpdateStates();

			e.Handled = true;
		}

		/// <summary>
		/// Opens the print form with `false` and the main form's bounds, then returns focus to the
		/// scanner button so further scans arrive there.
		/// </summary>
		private void buttonDesigner_Click(object sender, System.EventArgs e)
		{
		
			using (FormPrint f = new FormPrint(core, false, this.Left, this.Top, this.Width, this.Height))
			{
				f.ShowDialog();
			}
			


			this.buttonScanner.Focus();
		}

		/// <summary>
		/// Declares the list fields the report designer offers for receipt, packet-receipt and
		/// notification forms, with sample values. Other form types get no fields, and the single
		/// sample record ends the list.
		/// </summary>
		private void LL_DefineFields(object sender, DefineElementsEventArgs e)
		{									  
			switch (core.formularType)
			{
				case FormularType.Receipt:
				case FormularType.Receipt2:
				{
					LL.Fields.Add("Nummer", "1");
					LL.Fields.Add("Titel", "[titel]");
					LL.Fields.Add("Buchnummer", "[buchnummer]");
					LL.Fields.Add("Neupreis", 0);
					LL.Fields.Add("Leihpreis", 0);
					LL.Fields.Add("Summe.Neupreis", 0);
					LL.Fields.Add("Summe.Leihpreis", 0);
					LL.Fields.Add("Rückgabedatum", "[rückgabedatum]");
					break;
				}
				case FormularType.PacketReceipt:
				case FormularType.PacketReceipt2:
				{
					LL.Fields.Add("Nummer", "1");
					LL.Fields.Add("Titel", "[titel]");
					LL.Fields.Add("Buchnummer", "[buchnummer]");
					LL.Fields.Add("Paketpreis", 0);
					LL.Fields.Add("Rückgabedatum", "[rückgabedatum]");
					break;
				}
				case FormularType.Notification:
				case FormularType.Notification2:
				{
					LL.Fields.Add("Nummer", "1");
					LL.Fields.Add("Titel", "[titel]");
					LL.Fields.Add("Buchnummer", "[buchnummer]");
					LL.Fields.Add("Autor", "[autor]");
					LL.Fields.Add("Ausleihdatum", "[ausleihdatum]");
					LL.Fields.Add("Rückgabedatum", "[rückgabedatum]");
					break;
				}
				default:
				{
					break;
				}
			}

			e.IsLastRecord = true;
		}

		/// <summary>
		/// Declares the report variables for the current form type with sample values. Print date
		/// and school name are added for every type, and the last-record flag ends after one set.
		/// </summary>
		private void LL_DefineVariables(object sender, DefineElementsEventArgs e)
		{
			LL.Variables.Add("Druckdatum", core.PrintDate.ToShortDateString());
			LL.Variables.Add("Schulname", core.School);

			switch (core.formularType)
			{
				case FormularType.StudentCard:
				{
					LL.Variables.Add("Schülernummer", "SN12345678");
					LL.Variables.Add("Nachname", "[nachname]");
					LL.Variables.Add("Vorname", "[vorname]");
					LL.Variables.Add("Klasse", "[klasse]");
					break;
				}
				case FormularType.StudentPictureCard:
				{
					LL.Variables.Add("Schülernummer", "SN12345678");
					LL.Variables.Add("Nachname", "[nachname]");
					LL.Variables.Add("Vorname", "[vorname]");
					LL.Variables.Add("Klasse", "[klasse]");
					LL.Variables.Add("Bild", "");
					break;
				}
				case FormularType.BookCard:
				{
					LL.Variables.Add("Buchnummer", "BN12345678");
					LL.Variables.Add("Titel", "[titel]");
					LL.Variables.Add("Signatur", "[signatur]");
					LL.Variables.Add("Medienart", "[medienart]");
					LL.Variables.Add("Seiten", "[seiten]");
					LL.Variables.Add("Einband", "[einband]");
					LL.Variables.Add("Kategorie", "[kategorie]");
					LL.Variables.Add("Erschienen", "[erschienen]");
					LL.Variables.Add("Anschaffungsdatum", "[anschaffungsdatum]");
					break;
				}
				case FormularType.Receipt:
				case FormularType.Receipt2:
				{
					LL.Variables.Add("Klasse", "[klasse]");
					LL.Variables.Add("Nachname", "[nachname]");
					LL.Variables.Add("Vorname", "[vorname]");
					LL.Variables.Add("Eltern.Anrede", "[anrede_eltern]");
					LL.Variables.Add("Eltern.Nachname", "[nachname_ezb]");
					LL.Variables.Add("Eltern.Vorname", "[vorname_ezb]");
					break;
				}
				case FormularType.PacketReceipt:
				case FormularType.PacketReceipt2:
				{
					LL.Variables.Add("Klasse", "[klasse]");
					LL.Variables.Add("Nachname", "[nachname]");
					LL.Variables.Add("Vorname", "[vorname]");
					LL.Variables.Add("Eltern.Anrede", "[anrede_eltern]");
					LL.Variables.Add("Eltern.Nachname", "[nachname_ezb]");
					LL.Variables.Add("Eltern.Vorname", "[vorname_ezb]");
					break;
				}
				case FormularType.Notification:
				case FormularType.Notification2:
				{
					LL.Variables.Add("Klasse", "[klasse]");
					LL.Variables.Add("Nachname", "[nachname]");
					LL.Variables.Add("Vorname", "[vorname]");
					LL.Variables.Add("Eltern.Anrede", "[anrede_eltern]");
					LL.Variables.Add("Eltern.Nachname", "[nachname_ezb]");
					LL.Variables.Add("Eltern.Vorname", "[vorname_ezb]");
					break;
				}
				default:
				{
					break;
				}
			}
			e.IsLastRecord = true;
		}

		/// <summary>
		/// Selects the pupils of the class shown in the combo, sorted by last name and then first
		/// name, for printing. Single quotes are doubled for the filter expression, so 5'a becomes
		/// '5''a'. After the dialog the pupil's books are rebuilt.
		/// </summary>
		private void buttonPrint_Click(object sender, System.EventArgs e)
		{
			this.myRows = this.core.Students.Select("klasse = '" + this.comboClass.Text.Replace("'", "''") + "'", "nachname ASC, vorname ASC");
			
			using (FormPrint f = new FormPrint(core, true, this.Left, this.Top, this.Width, this.Height))
			{
				f.ShowDialog();
			}

			core.CreateBookTable(core.student, ref dataBooks, rabatt2, rabatt3);
			gridStudent.DataSource = dataBooks.Tables["bücherliste"];

			this.buttonScanner.Focus();
		}

		private void LL_DefinePrintOptions(object sender, EventArgs e)
		{
		}
	
		/// <summary>
		/// Loads discounts, loan period and the fixed return date from the configuration. Only a
		/// FormatException while parsing the date is caught, and it falls back to today plus 30
		/// days.
		/// </summary>
		private void UpdateRabatt()
		{
			rabatt2 = (decimal)Configuration.Instance.Read("configuration\\calbelix\\Rabatt2", DataType.Decimal);
			rabatt3 = (decimal)Configuration.Instance.Read("configuration\\calbelix\\Rabatt3", DataType.Decimal);
			days = (int)Configuration.Instance.Read("configuration\\calbelix\\Leihfrist", DataType.Int);
			try
			{
				rdate = Convert.ToDateTime((string)Configuration.Instance.Read("configuration\\calbelix\\Rückgabedatum", DataType.String));
			}
			catch (System.FormatException)
			{
				rdate = DateTime.Today.AddDays(30);
			}
		}

		/// <summary>
		/// Prints the receipt for `core.student` in normal mode, then returns focus to the scanner
		/// button.
		/// </summary>
		private void buttonPrintReceipt_Click(object sender, System.EventArgs e)
		{
			core.PrintReceipt(this.Handle, LlPrintMode.Normal, core.student);
			this.buttonScanner.Focus();
		}

		/// <summary>
		/// Copies the selected rows first, because deleting rows changes the view's selection and
		/// row handles. Each book's lent count is lowered and the loan is removed through core. The
		/// tables are saved once after the loop.
		/// </summary>
		private void buttonReturnBook_Click(object sender, System.EventArgs e)
		{
			DataRow[] returnRows = new DataRow[viewStudent.SelectedRowsCount];
			int i;
			for (i=0; i < viewStudent.SelectedRowsCount; i++)
			{
				returnRows[i] = viewStudent.GetDataRow(viewStudent.GetSelectedRows()[i]);
			}

			gridView.BeginSort();

			foreach (DataRow row in returnRows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					foreach (DataRow book in core.Books.Rows)
					{
						if (book.RowState != DataRowState.Deleted)
						{
							if (book["nummer"].ToString() == row["nummer"].ToString())
							{
								int value;
 
								value = System.Convert.ToInt32(book["anzahl_ausgeliehen"].ToString());
								value -= 1;
								book["anzahl_ausgeliehen"] = value.ToString();
								break;
							}
						}
					}

					core.DeleteBook(core.student.number, row["nummer"].ToString(), false);
					row.Delete();
				}
			}

			gridView.EndSort();
			core.UpdateDataBooks();
			core.UpdateDataLendStatus();

			// Same enabling rule and overdue recount as after a scanned return.
			buttonReturnBook.Enabled = (dataBooks != null && dataBooks.Tables["bücherliste"].Rows.Count > 0);
			int count = 0;
			foreach (DataRow row in core.LendStatus.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					if ((DateTime)row["rückgabedatum"] < DateTime.Today)
						count++;

				}
			}

			if (count > 0)
			{
				linkBooks.Text = "Überzogene Bücher: " + count.ToString();
				linkBooks.Visible = true;
			}
			else
			{
				linkBooks.Text = "Überzogene Bücher: 0";
				linkBooks.Visible = false;
			}

			this.buttonScanner.Focus();
			this.UpdateStates();
		}

		/// <summary>
		/// Extends the loans of the selected books. It needs a selected class and selected rows,
		/// then a confirmation. A loan due in 3 days with a period of 14 becomes due in 17, and a
		/// period of 0 leaves dates unchanged.
		/// </summary>
		private void buttonReturnDate_Click(object sender, System.EventArgs e)
		{
			if (this.comboClass.SelectedIndex < 0)
			{
				core.Info("Bitte wählen Sie zuerst eine Klasse aus.");
				return;
			}

			if (this.viewStudent.SelectedRowsCount <= 0)
			{
				core.Info("Bitte markieren Sie vor dem Verlängern die gewünschten Bücher in der oberen Tabelle.");
				return;
			}

			// Reloads the configuration so the confirmation shows the current loan period.
			this.UpdateRabatt();

			if (MessageBox.Show(string.Format("Soll für jedes markierte Buch die Leihfrist um {0} Tage verlängert werden?", this.days), "CALBELIX-Bücherei", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
			{
				return;
			}

			DataRow[] returnRows = new DataRow[this.viewStudent.SelectedRowsCount];
			int i;
			for (i=0; i < this.viewStudent.SelectedRowsCount; i++)
			{
				returnRows[i] = this.viewStudent.GetDataRow(this.viewStudent.GetSelectedRows()[i]);
			}

			foreach (DataRow row in returnRows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					foreach (DataRow lendStatus in core.LendStatus.Rows)
					{
						if (lendStatus.RowState != DataRowState.Deleted)
						{
							// Only loans of the current pupil for this book number are moved.
							if (core.student.number == lendStatus["schülernummer"].ToString() && row["nummer"].ToString() == lendStatus["buchnummer"].ToString())
							{
								DateTime date = (DateTime)lendStatus["rückgabedatum"];
								date = date.AddDays(this.days);

								lendStatus["rückgabedatum"] = date;
							}
						}
					}

				}
			}

			// The lend status is saved before rebuilding, so the new dates appear in the pupil's
			// list.
			core.UpdateDataLendStatus();
			core.CreateBookTable(core.student, ref this.dataBooks, this.rabatt2, this.rabatt3);
			this.gridStudent.DataSource = this.dataBooks.Tables["bücherliste"];

			int count = 0;
			foreach (DataRow row in core.LendStatus.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
				{
					if ((DateTime)row["rückgabedatum"] < DateTime.Today)
						count++;
				}
			}

			if (count > 0)
			{
				linkBooks.Text = "Überzogene Bücher: " + count.ToString();
				linkBooks.Visible = true;
			}
			else
			{
				linkBooks.Text = "Überzogene Bücher: 0";
				linkBooks.Visible = false;
			}

			this.buttonScanner.Focus();
		}

		private void buttonScanner_Click(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Reloads the lend table before the pupil form opens, so the form works on current loan
		/// data.
		/// </summary>
		private void buttonEditStudents_Click(object sender, System.EventArgs e)
		{
			using (FormStudent form = new FormStudent(core, this.comboClass))
			{
				core.LendTable.Reload();
				form.ShowDialog();
			}
			this.buttonScanner.Focus();
		}

		/// <summary>
		/// Reloads the lend table before the book form opens. Afterwards, the discounts are
		/// reloaded and the pupil's list rebuilt, so edits to titles or prices show.
		/// </summary>
		private void buttonEditBooks_Click(object sender, System.EventArgs e)
		{
			using (FormBook form = new FormBook(core))
			{
				core.LendTable.Reload();
				form.ShowDialog(this.gridView);
			}
			this.UpdateRabatt();
			core.CreateBookTable(core.student, ref this.dataBooks, this.rabatt2, this.rabatt3);
			this.gridStudent.DataSource = this.dataBooks.Tables["bücherliste"];
			this.buttonScanner.Focus();
		}
	}
}
