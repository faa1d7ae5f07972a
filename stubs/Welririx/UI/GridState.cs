// Stand-in for the Welririx grid state: a grid's columns, rows, selection and the rows the user
// added, changed or deleted, kept by the host between requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.UI.Web.Controls
{
	public class GridState
	{
		public GridState(Grid grid)
		{
			Grid = grid;
			Rows = new GridRowCollection();
			SelectedRows = new GridRowCollection();
			AddedRows = new GridRowCollection();
			UpdatedRows = new GridRowCollection();
			DeletedKeys = new ArrayList();
			CanAdd = CanEdit = CanDelete = true;
		}

		public Grid Grid { get; private set; }

		public string ID
		{
			get { return Grid.ID; }
		}

		public List<GridColumn> Columns
		{
			get { return Grid.GridColumns.ToList(); }
		}

		public GridRowCollection Rows { get; private set; }
		public GridRowCollection SelectedRows { get; private set; }
		public GridRowCollection AddedRows { get; private set; }
		public GridRowCollection UpdatedRows { get; private set; }
		public ArrayList DeletedKeys { get; private set; }
		public bool CanAdd { get; set; }
		public bool CanEdit { get; set; }
		public bool CanDelete { get; set; }

		// Fills the rows again from what the grid is bound to; the host sets it.
		public Func<GridState, Result> Reload { get; set; }

		public object SelectedKey
		{
			get { return SelectedRows.Count > 0 ? SelectedRows[0].Key : null; }
		}

		public object[] SelectedKeys
		{
			get { return SelectedRows.Select(r => r.Key).ToArray(); }
		}

		// The column whose value is a row's key: the one marked IsKey, else the first.
		public GridColumn KeyColumn
		{
			get { return Columns.FirstOrDefault(c => c.IsKey || (Grid.KeyColumn != null && c.ID == Grid.KeyColumn)) ?? Columns.FirstOrDefault(); }
		}

		public GridRow NewRow(Func<GridColumn, object> valueOf)
		{
			var row = new GridRow();
			foreach (GridColumn column in Columns)
			{
				row.Cells.Add(new GridCell(column, valueOf(column)));
			}
			GridCell keyCell = row.Cells.FirstOrDefault(c => c.Column == KeyColumn);
			row.Key = keyCell == null ? null : keyCell.Value;
			return row;
		}

		public Result AddData(DataTable table)
		{
			return AddData(table, false);
		}

		// Rows from a table whose columns are named by the grid columns' binds (or IDs).
		public Result AddData(DataTable table, bool append)
		{
			if (!append)
			{
				Rows.Clear();
			}
			if (table == null)
			{
				return Result.NoDataFound;
			}
			foreach (DataRow data in table.Rows)
			{
				Rows.Add(NewRow(column =>
				{
					string name = column.Bind != null && table.Columns.Contains(column.Bind) ? column.Bind : column.ID;
					object value = name != null && table.Columns.Contains(name) ? data[name] : null;
					return value is DBNull ? null : value;
				}));
			}
			return Result.Success;
		}

		public Result ClearSelections()
		{
			SelectedRows.Clear();
			return Result.Success;
		}

		// The selection stays on the rows that are still there.
		public Result Refresh(bool reload)
		{
			AddedRows.Clear();
			UpdatedRows.Clear();
			DeletedKeys.Clear();
			return reload && Reload != null ? Reload(this) : Result.Success;
		}

		public GridRow FindRow(object key)
		{
			string text = Convert.ToString(key, CultureInfo.InvariantCulture);
			return Rows.FirstOrDefault(r => Convert.ToString(r.Key, CultureInfo.InvariantCulture) == text);
		}

		public class GridRowCollection : List<GridRow>
		{
		}

		public class GridRow
		{
			public GridRow()
			{
				Cells = new GridCellCollection();
			}

			public object Key { get; set; }
			public GridCellCollection Cells { get; private set; }

			public object this[string bind]
			{
				get
				{
					GridCell cell = Cells.FirstOrDefault(c => c.Column.Bind == bind || c.Column.ID == bind);
					return cell == null ? null : cell.Value;
				}
			}
		}

		public class GridCellCollection : List<GridCell>
		{
			// The cell of the column with that ID or bind (or whose bind ends with it).
			public GridCell this[string column]
			{
				get { return GetByInternalColumnID(column); }
			}

			public GridCell GetByInternalColumnID(string column)
			{
				return this.FirstOrDefault(c => c.Column.ID == column || c.Column.Bind == column)
					?? this.FirstOrDefault(c => c.Column.Bind != null && c.Column.Bind.EndsWith("." + column));
			}
		}

		public class GridCell
		{
			public GridCell(GridColumn column, object value)
			{
				Column = column;
				Value = value;
			}

			public GridColumn Column { get; private set; }
			public object Value { get; set; }
		}
	}
}
