/*
 * Provides cursor-style navigation over the rows of a DBTable's DataTable, plus a second cursor
 * over the child rows of the current row through a DataRelation. DBReader keeps an integer
 * position into Table.Rows, and its movement methods reset the DBRelationReader to the new
 * CurrentRow, so the child cursor restarts at -1 under the parent row just reached. Filtered Next,
 * HasNext and Count scan forward from the position, skipping deleted rows and requiring every
 * DBFilter to hold. DBRelationReader fetches the child rows again on each call instead of caching
 * them.
 */
using System;
using System.Data;

namespace CALBELIX.DBEngine
{
	#region DBReader
	/// <summary>
	/// reading DataRows of a DBTable
	/// Findrules:
	/// Find(string fieldname, string value) finds the first row where DataRow.fieldname == value
	/// </summary>
	public class DBReader
	{
		#region Variables
		/// <summary>
		/// -1 means before the first row; CurrentRow returns null for any index outside
		/// 0..Rows.Count-1.
		/// </summary>
		private int index = -1;
		private readonly DBTable table;
		/// <summary>
		/// Child cursor, pointed at CurrentRow again after each navigation step so it follows the
		/// parent position.
		/// </summary>
		private DBRelationReader relationReader;
		#endregion
		#region Properties
		public DataRow CurrentRow
		{
			get
			{
				DataRow row = null;
				if(index >= 0 && index < table.Table.Rows.Count)
				{
					row = table.Table.Rows[index];
				}
				return row;
			}
		}

		public DBRelationReader RelationReader
		{
			get
			{
				return relationReader;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
		}
		#endregion
		#region Constructors
		/// <summary>
		/// At this point index is -1, so CurrentRow is null and the relation reader starts without
		/// a parent row until a move or Reset gives it one.
		/// </summary>
		public DBReader(DBTable table, DataRelation relation)
		{
			this.table = table;
			this.relationReader = new DBRelationReader(CurrentRow, relation);
		}
		#endregion
		#region fns
		/// <summary>
		/// Moves before the first row; the relation reader gets the resulting null CurrentRow as
		/// its parent.
		/// </summary>
		public void Reset()
		{
			this.index = -1;
			this.relationReader.Reset(CurrentRow);
		}

		/// <summary>
		/// On an empty table index keeps its old value, so CurrentRow may still return the previous
		/// row while First returns null.
		/// </summary>
		public DataRow First()
		{
			DataRow row = null;
			if (this.table.Table.Rows.Count > 0)
			{
				this.index = 0;
				row = this.table.Table.Rows[index];
			}
			this.relationReader.Reset(CurrentRow);
			return row;
		}

		public DataRow Last()
		{
			DataRow row = null;
			if (this.table.Table.Rows.Count > 0)
			{
				this.index = this.table.Table.Rows.Count - 1;
				row = this.table.Table.Rows[index];
			}
			this.relationReader.Reset(CurrentRow);
			return row;
		}
		
		/// <summary>
		/// From index 0 or -1 it returns null and leaves the position unchanged; deleted rows are
		/// not skipped.
		/// </summary>
		public DataRow Previous()
		{
			DataRow row = null;
			if (index > 0)
			{
				index--;
				row = this.table.Table.Rows[index];
			}
			this.relationReader.Reset(CurrentRow);
			return row;
		}
		
		/// <summary>
		/// Example: with 3 rows and index 2, 3 &lt; 3 fails, so it returns null and the position
		/// stays on the last row.
		/// </summary>
		public DataRow Next()
		{
			DataRow row = null;
			if (index + 1 < this.table.Table.Rows.Count)
			{
				index++;
				row = this.table.Table.Rows[index];
			}
			this.relationReader.Reset(CurrentRow);
			return row;
		}
		
		/// <summary>
		/// Searches forward from index+1 for the first non-deleted row satisfying all filters and
		/// moves there; with no match the position stays, and a null array returns null without
		/// touching the relation reader.
		/// </summary>
		public DataRow Next(params DBFilter[] filter)
		{
			DataRow row = null;
			if (filter != null)
			{
				for(int i = index + 1; i < this.table.Table.Rows.Count; i++)
				{
					DataRow r = this.table.Table.Rows[i];
					if(r.RowState != DataRowState.Deleted)
					{
						// Counts satisfied filters; a row matches only when the count equals
						// filter.Length, e.g. two filters both true give 2. A filter whose type is
						// not in the switch never counts, so then no row can match.
						int flt = 0;
						foreach(DBFilter f in filter)
						{
							switch(f.Type)
							{
								case(DBFilterType.SmallerEqual):
									// Ordering comparisons convert both the field and Value to
									// DateTime, so these types need date-convertible data; Convert
									// throws on values it cannot convert.
									if(Convert.ToDateTime(r[f.Fieldname]) <= Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case(DBFilterType.Equal):
									// Equal and NotEqual compare the field's string form with
									// Value exactly, case-sensitively.
									if(r[f.Fieldname].ToString() == f.Value)
									{
										flt++;
									}
									break;
								case(DBFilterType.BiggerEqual):
									if(Convert.ToDateTime(r[f.Fieldname]) >= Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case(DBFilterType.Smaller):
									if(Convert.ToDateTime(r[f.Fieldname]) < Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case(DBFilterType.Bigger):
									if(Convert.ToDateTime(r[f.Fieldname]) > Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case(DBFilterType.NotEqual):
									if(r[f.Fieldname].ToString() != f.Value)
									{
										flt++;
									}
									break;
							}
						}
						if(filter.Length == flt)
						{
							row = r;
							index = i;
							break;
						}
					}
				}
				this.relationReader.Reset(CurrentRow);
			}
			return row;
		}

		/// <summary>
		/// Checks only the position against Rows.Count; deleted rows still count as available.
		/// </summary>
		public bool HasNext()
		{
			return (index + 1 < this.table.Table.Rows.Count ? true : false);
		}

		/// <summary>
		/// Same matching as filtered Next but read-only: index and the relation reader stay
		/// unchanged. With a null array it gives the same answer as HasNext().
		/// </summary>
		public bool HasNext(params DBFilter[] filter)
		{
			bool hasRows = (index + 1 < this.table.Table.Rows.Count ? true : false);
			bool erg = hasRows;
			if(filter != null)
			{
				erg = false;
				for(int i = index + 1; i < this.table.Table.Rows.Count; i++)
				{
					DataRow r = this.table.Table.Rows[i];
					if(r.RowState != DataRowState.Deleted)
					{
						int flt = 0;
						foreach(DBFilter f in filter)
						{
							switch(f.Type)
							{
								case(DBFilterType.SmallerEqual):
									if(Convert.ToDateTime(r[f.Fieldname]) <= Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case(DBFilterType.Equal):
									if(r[f.Fieldname].ToString() == f.Value)
									{
										flt++;
									}
									break;
								case(DBFilterType.BiggerEqual):
									if(Convert.ToDateTime(r[f.Fieldname]) >= Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case(DBFilterType.Smaller):
									if(Convert.ToDateTime(r[f.Fieldname]) < Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case(DBFilterType.Bigger):
									if(Convert.ToDateTime(r[f.Fieldname]) > Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case(DBFilterType.NotEqual):
									if(r[f.Fieldname].ToString() != f.Value)
									{
										flt++;
									}
									break;
							}
						}
						// hasRows is always true inside the loop, so erg reduces to whether this
						// row matched. If every later row is deleted, erg stays false.
						erg = hasRows && flt == filter.Length;
						if(erg)
						{
							break;
						}
					}
				}
			}
			return erg;
		}

		/// <summary>
		/// Counts matching non-deleted rows after the current position, not from the start, and
		/// does not move; a null array gives 0. Example: at index -1 it covers the whole table.
		/// </summary>
		public int Count(params DBFilter[] filter)
		{
			int count = 0;
			if (filter != null)
			{
				for (int i = index + 1; i < this.table.Table.Rows.Count; i++)
				{
					DataRow r = this.table.Table.Rows[i];
					if (r.RowState != DataRowState.Deleted)
					{
						int flt = 0;
						foreach (DBFilter f in filter)
						{
							switch (f.Type)
							{
								case (DBFilterType.SmallerEqual):
									if (Convert.ToDateTime(r[f.Fieldname]) <= Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case (DBFilterType.Equal):
									if (r[f.Fieldname].ToString() == f.Value)
									{
										flt++;
									}
									break;
								case (DBFilterType.BiggerEqual):
									if (Convert.ToDateTime(r[f.Fieldname]) >= Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case (DBFilterType.Smaller):
									if (Convert.ToDateTime(r[f.Fieldname]) < Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case (DBFilterType.Bigger):
									if (Convert.ToDateTime(r[f.Fieldname]) > Convert.ToDateTime(f.Value))
									{
										flt++;
									}
									break;
								case (DBFilterType.NotEqual):
									if (r[f.Fieldname].ToString() != f.Value)
									{
										flt++;
									}
									break;
							}
						}
						if (flt == filter.Length)
						{
							count++;
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Searches the whole table from the top regardless of position and does not move the
		/// cursor; the first non-deleted row whose field string equals value is returned.
		/// </summary>
		public DataRow Find(string fieldname, string value)
		{
			DataRow row = null;
			foreach(DataRow r in this.table.Table.Rows)
			{
				if(r.RowState != DataRowState.Deleted)
				{
					if(r[fieldname].ToString() == value)
					{
						row = r;
						break;
					}
				}
			}
			return row;
		}
		
		/// <summary>
		/// Gives the row's position in Table.Rows, or -1 when it is absent or deleted; the cursor
		/// does not move, and the local index hides the field.
		/// </summary>
		public int IndexOf(DataRow row)
		{
			int index = -1;
			for(int i = 0; i < this.table.Table.Rows.Count; i++)
			{
				DataRow r = this.table.Table.Rows[i];
				if(r.RowState != DataRowState.Deleted && r.Equals(row))
				{
					index = i;
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// Only changes the relation; the relation reader keeps its current parent row and child
		/// index.
		/// </summary>
		public void SetRelation(DataRelation relation)
		{
			this.relationReader.SetRelation(relation);
		}
		#endregion
		#region Overrides
		public override string ToString()
		{
			return "DBReader von " + table.Name;
		}
		#endregion
	}
	#endregion
	#region DBRelationReader
	/// <summary>
	/// reading DataRows of a DataRow from a given DataRelation
	/// Findrules:
	/// Find(string fieldname, string value) finds the first row where DataRow.fieldname == value
	/// </summary>
	public class DBRelationReader
	{
		#region Variables
		/// <summary>
		/// -1 means before the first child; it is read against the child array fetched at each
		/// call.
		/// </summary>
		private int index = -1;
		private DataRow row;
		private DataRelation relation;
		#endregion
		#region Properties
		public DataRow CurrentRow
		{
			get
			{
				DataRow r = null;
				// Child rows are fetched again on every access, so adding or removing children
				// between calls changes which row an index denotes.
				DataRow[] childs = this.row.GetChildRows(this.relation);
				if(childs != null && index >= 0 && index < childs.Length)
				{
					r = childs[index];
				}
				return r;
			}
		}

		public DataRow Row
		{
			get
			{
				return row;
			}
		}

		public DataRelation Relation
		{
			get
			{
				return relation;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
		}
		#endregion
		#region Constructors
		public DBRelationReader(DataRow row, DataRelation relation)
		{
			this.row = row;
			this.relation = relation;
		}
		#endregion
		#region fns
		/// <summary>
		/// Called by DBReader after each move; starts before the first child of the new parent,
		/// which may be null.
		/// </summary>
		public void Reset(DataRow row)
		{
			index = -1;
			this.row = row;
		}

		/// <summary>
		/// With no child rows index keeps its old value while null is returned.
		/// </summary>
		public DataRow First()
		{
			DataRow r = null;
			DataRow[] childs = this.row.GetChildRows(this.relation);
			if(childs != null && childs.Length > 0)
			{
				index = 0;
				r = childs[index];
			}
			return r;
		}

		public DataRow Last()
		{
			DataRow r = null;
			DataRow[] childs = this.row.GetChildRows(this.relation);
			if(childs != null && childs.Length > 0)
			{
				index = childs.Length - 1;
				r = childs[index];
			}
			return r;
		}
		
		public DataRow Previous()
		{
			DataRow r = null;
			DataRow[] childs = this.row.GetChildRows(this.relation);
			if(index > 0)
			{
				index--;
				r = childs[index];
			}
			return r;
		}
		
		public DataRow Next()
		{
			DataRow r = null;
			DataRow[] childs = this.row.GetChildRows(this.relation);
			if(childs != null && index + 1 < childs.Length)
			{
				index++;
				r = childs[index];
			}
			return r;
		}
		
		public bool HasNext()
		{
			DataRow[] childs = this.row.GetChildRows(this.relation);
			return (childs != null && index + 1 < childs.Length ? true : false);
		}
		
		/// <summary>
		/// Searches all children of the parent from the start, skipping deleted ones, without
		/// moving the cursor.
		/// </summary>
		public DataRow Find(string fieldname, string value)
		{
			DataRow row = null;
			DataRow[] childs = this.row.GetChildRows(this.relation);
			if(childs != null)
			{
				foreach(DataRow r in childs)
				{
					if(r.RowState != DataRowState.Deleted)
					{
						if(r[fieldname].ToString() == value)
						{
							row = r;
							break;
						}
					}
				}
			}
			return row;
		}
		
		/// <summary>
		/// Position among the current child rows, or -1 when absent or deleted; the local index
		/// hides the field.
		/// </summary>
		public int IndexOf(DataRow row)
		{
			int index = -1;
			DataRow[] childs = this.row.GetChildRows(this.relation);
			if(childs != null)
			{
				for(int i = 0; i < childs.Length; i++)
				{
					DataRow r = childs[i];
					if(r.RowState != DataRowState.Deleted && r.Equals(row))
					{
						index = i;
						break;
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Keeps index, so the position held under the old relation is reused under the new one.
		/// </summary>
		public void SetRelation(DataRelation relation)
		{
			this.relation = relation;
		}
		#endregion
		#region Overrides
		public override string ToString()
		{
			return "DBRelationReader von " + relation.ParentTable;
		}
		#endregion
	}
	#endregion
}
