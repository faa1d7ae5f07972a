// Stand-in for the Welririx search framework: a search applet builds where-operatives from the
// bound criteria of its view, finds the matching components and fills its grid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Search
{
	public abstract class SearchApplet : VisualApplet
	{
		private const string c_Filter = "__SearchFilter";

		// The control value that holds the decorated name of the results grid.
		public string EditBoxGridName
		{
			get { return VContext.InstanceId + "_GridName"; }
		}

		// Opens the search view; 'search' runs the search at once; 'filter' narrows every search.
		public Result InitView(bool search, string path)
		{
			return InitView(false, search, path, null);
		}

		public Result InitView(bool search, string path, DBOperativeCollection filter)
		{
			return InitView(false, search, path, filter);
		}

		public Result InitView(bool modal, bool search, string path)
		{
			return InitView(modal, search, path, null);
		}

		public Result InitView(bool modal, bool search, string path, DBOperativeCollection filter)
		{
			SaveStateValue(c_Filter, filter);
			Result result = modal ? OpenModalWindow(path, 0, 0, DefaultTitle) : OpenWindow(path, 0, 0);
			// A modal search is a look-up: choosing a row closes it with the grid state.
			if (result.IsSuccess && modal)
			{
				Host.Top.SearchCallback = values => CloseView(values);
			}
			if (result.IsSuccess && search)
			{
				result = Host.WhenLoaded(this, () => PerformSearch());
			}
			return result;
		}

		// Opens a search view of this applet as a popup; choosing a row passes its grid state to the callback.
		public Result OpenCustomSearchWindow(EventDelegate callback, bool modal, bool search, string path)
		{
			return Host.OpenSearchPopup(this, callback, path, search);
		}

		public virtual Result PerformSearch()
		{
			return PerformSearch(CriteriaOperatives(), false);
		}

		public Result PerformSearchAddingWhereOps(DBOperativeCollection wheres)
		{
			DBOperativeCollection all = CriteriaOperatives();
			all.AddRange(wheres);
			return PerformSearch(all, false);
		}

		// The typed criteria: text begins with (or is Like where it holds % or _), ranges from..to, others equal.
		protected DBOperativeCollection CriteriaOperatives()
		{
			var wheres = new DBOperativeCollection();
			foreach (IValueControl control in Host.ValueControls(this))
			{
				if (string.IsNullOrEmpty(control.Bind) || control.Value == null)
				{
					continue;
				}
				var range = control.Value as SearchRangeValue;
				if (range != null)
				{
					if (range.From != null)
					{
						wheres.Add(new IDOperativeByCommonID("CDR.Project", control.Bind, ComparisonOperator.GreaterThanEqual, range.From));
					}
					if (range.To != null)
					{
						wheres.Add(new IDOperativeByCommonID("CDR.Project", control.Bind, ComparisonOperator.LessThanEqual, range.To));
					}
					continue;
				}
				var text = control.Value as string;
				if (text != null)
				{
					if (text.Trim().Length == 0)
					{
						continue;
					}
					bool wild = text.Contains("%") || text.Contains("_");
					wheres.Add(new IDOperativeByCommonID("CDR.Project", control.Bind, wild ? ComparisonOperator.Like : ComparisonOperator.BeginsWithMC, text));
				}
				else
				{
					wheres.Add(new IDOperativeByCommonID("CDR.Project", control.Bind, ComparisonOperator.Equal, control.Value));
				}
			}
			return wheres;
		}

		// 'substitute': the wheres replace the fixed filter instead of adding to it.
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Grid grid = Host.Controls(this).OfType<Grid>().FirstOrDefault();
			if (grid == null)
			{
				return new Result(32004L, ResultSeverity.Failure, "No grid to search into.");
			}
			var all = new DBOperativeCollection();
			var filter = GetStateValue(c_Filter) as DBOperativeCollection;
			if (filter != null && !substitute)
			{
				all.AddRange(filter);
			}
			if (wheres != null)
			{
				all.AddRange(wheres);
			}
			List<string> binds = grid.GridColumns.Select(c => c.Bind).Where(b => !string.IsNullOrEmpty(b)).ToList();
			string component = binds.Count > 0 ? binds[0].Split('.')[0] : grid.Bind;
			DataTablePager table = DataSource.Query("CDR.Project", component, binds, all, null);
			// The server's result columns are also named by the grid columns' IDs (their data fields).
			foreach (GridColumn column in grid.GridColumns.Where(c => c.ID != null && !string.IsNullOrEmpty(c.Bind) && !table.Columns.Contains(c.ID)))
			{
				table.Columns.Add(column.ID, typeof(object));
				foreach (DataRow row in table.Rows)
				{
					row[column.ID] = row[column.Bind];
				}
			}
			Result result = LoadGridData(table, grid.State);
			return result.IsSuccess && table.Rows.Count == 0 ? Result.NoDataFound : result;
		}

		protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
		{
			return gridState.AddData(table);
		}
	}

	// A typed from..to value of a SearchRange.
	public class SearchRangeValue
	{
		public SearchRangeValue(object from, object to)
		{
			From = from;
			To = to;
		}

		public object From { get; private set; }
		public object To { get; private set; }

		public override string ToString()
		{
			return Welririx.UI.Web.AppletHost.Format(From) + ".." + Welririx.UI.Web.AppletHost.Format(To);
		}
	}
}
