/*
 * Drives the search screen for project reviews that have no result code yet. It builds grid
 * filters for the first view and for each search, opens child applets to record results for the
 * selected reviews, and reruns the search when they report a save. Popup callbacks carry values
 * back: the group popup's returned grid sets a saved group key and a control's text. The
 * project-application popup depends on the session entry that ProjApplicationsPopup writes before
 * PopupClosed reads it.
 */
using System;
using System.Collections.Generic;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.AppConfig;
using Welririx.Resources;
using Welririx.Policy;
using Welririx.Staff;
using Welririx.Search;
using System.Linq;
using Welririx.CDR.Lookup;
using Welririx.CDR.PlanCheckApplicationApplet;

namespace Welririx.CDR.Project
{
  public class ProjReviewRecordResultSearchApplet : SearchApplet
  {
    /// <summary>
    /// Session key scoped to this applet instance, so two open instances keep separate popup
    /// sources; an InstanceId of "A1" yields "A1_SOURCE".
    /// </summary>
    protected string SessionPopupSource
    {
      get
      {
        return (this.VContext.InstanceId + "_SOURCE");
      }
    }

    /// <summary>
    /// Default filter: reviews whose result code equals a single space. Unless the employee ID is
    /// itself a single space, it also keeps only reviews assigned to the current employee.
    /// </summary>
    public override Result InitView()
    {
      DBOperativeCollection gridFilter = new DBOperativeCollection();
      gridFilter.Add(new IDOperativeByCommonID("CDR.Project", "Review.ReviewResult.Code", ComparisonOperator.Equal, " "));
      if (this.CurrentUser.Employee.EmployeeID != " ")
      {
        gridFilter.Add(new IDOperativeByCommonID("CDR.Project", "Review.AssignedTo.EmployeeID", ComparisonOperator.Equal, CurrentUser.Employee.EmployeeID.ToString()));
      }

      return base.InitView(true, this.PagePath + @"/ProjReviewRecordResultSearch.ascx", gridFilter);
    }
    
    /// <summary>
    /// Same filters plus a match on the given project application key, so the grid lists only that
    /// application's reviews.
    /// </summary>
    public Result InitView(int key)
    {
      DBOperativeCollection gridFilter = new DBOperativeCollection();
      gridFilter.Add( new IDOperativeByCommonID( "CDR.Project", "Review.ReviewResult.Code", ComparisonOperator.Equal, " ") );
      gridFilter.Add(new IDOperativeByCommonID("CDR.Project", "Review.ProjectApplication.ProjectApplicationKey", ComparisonOperator.Equal, key) );
      
      if (this.CurrentUser.Employee.EmployeeID != " ")
      {
        gridFilter.Add( new IDOperativeByCommonID( "CDR.Project", "Review.AssignedTo.EmployeeID", 
                                                   ComparisonOperator.Equal, CurrentUser.Employee.EmployeeID.ToString()) );
      }


      return base.InitView( false, true, this.PagePath + @"/ProjReviewRecordResultSearch.ascx", gridFilter );
    }

    /// <summary>
    /// Builds one nested group of three comparisons (null, empty, single space) on the result code.
    /// The two Concatinator values set how the group joins the other where clauses and how its
    /// members join each other.
    /// </summary>
    public override Result PerformSearch()
    {
      Result result = Result.Success;

      DBOperativeCollection searchFilter = new DBOperativeCollection();

      DBOperativeCollection filter = new DBOperativeCollection();
      filter.Add( new IDOperativeByCommonID( "CDR.Project", "Review.ReviewResult.Code", ComparisonOperator.IsNull ) );
      filter.Add( new IDOperativeByCommonID( "CDR.Project", "Review.ReviewResult.Code", ComparisonOperator.Equal, "") );
      filter.Add( new IDOperativeByCommonID( "CDR.Project", "Review.ReviewResult.Code", ComparisonOperator.Equal, " ") );
      searchFilter.Add( new IDOpNestCollection( filter, Concatinator.And, Concatinator.Or ) );

      result = this.PerformSearchAddingWhereOps( searchFilter );

      return result;
    }

    /// <summary>
    /// Passes the current group-name text and the Project family to the popup, with
    /// OnGroupClosePopup as the callback.
    /// </summary>
    public Result OnGroupNamePopup()
    {
        Result result = Result.Success;
        string applicationGroupName = this.GetControlValueContaining("ebGroupName").ToString();

        result = this.CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", this.OnGroupClosePopup, true, CDRProductFamily.Project, applicationGroupName);

        return result;
    }

    public Result OnGroupClosePopup(params object[] val)
    {
        Result result = Result.Success;

        // Only a GridState in the first slot is handled; anything else changes nothing and still
        // returns success.
        if (val != null && val.Length > 0 && val[0] is GridState)
        {
            GridState grid = val[0] as GridState;
            if (grid != null && grid.SelectedRows.Count > 0)
            {

                foreach (GridState.GridRow row in grid.SelectedRows)
                {
                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        if (cell.Column.ID != null)
                        {
                            if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                            {
                                int applicationGroupKey = int.Parse(cell.Value.ToString());
                                // Keys of 1 or less are not stored, so any earlier ApGroupKey
                                // stays; with several selected rows, the last row's key and name
                                // win.
                                if (applicationGroupKey > 1)
                                {
                                    SaveStateValue("ApGroupKey", applicationGroupKey);
                                }
                            }
                            // need to set the name
                            else if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                            {
                                // The name goes into whichever control VContext.SourceID names,
                                // not a fixed control.
                                SetControlValue(VContext.SourceID, cell.Value.ToString());
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Every list item must be an IReview, because the query casts each element and throws on any
    /// other type; an empty list does nothing.
    /// </summary>
    public Result OnRecordResultFromGIS(ComponentList cl)
    {
      Result result = Result.Success;
      if (cl.Count > 0)
      {
        // get back either one or multiple review keys
        IEnumerable<int> query = from IReview x in cl select x.ReviewKey;
        int[] keys = query.ToArray<int>();
        // Two or more keys go to the group applet as an array, and one key goes to the
        // single-result applet. No callback is passed, so the grid is not refreshed.
        if (keys.Length > 1)
        {
          // multiple
          result = this.CallChildApplet("Welririx.CDR.Project.ProjReviewRecordResultGroupApplet", null, keys);
        }
        else
        {
          // single
          result = this.CallChildApplet("Welririx.CDR.Project.ProjReviewRecordResultApplet", null, keys[0]);
        }
      }
      return result;
    }

    /// <summary>
    /// OnUpdateGrid is the callback, so a save refreshes the list; with no selection, a message box
    /// is shown instead.
    /// </summary>
    public Result OnRecordResult()
    {
      Result result = Result.Success;

      int[] keys = GetSelectedReviewKeys();
      if (keys != null)
      {
        if (keys.Length == 1)
        {
          // singular - launch record result applet
          result = this.CallChildApplet("Welririx.CDR.Project.ProjReviewRecordResultApplet", new EventDelegate(OnUpdateGrid), keys[0]);
        }
        else
        {
          // plural - launch record multiple results applet
          result = this.CallChildApplet("Welririx.CDR.Project.ProjReviewRecordResultGroupApplet", new EventDelegate(OnUpdateGrid), keys);
        }
      }
      else
      {
        this.OpenMessageBox(NOREVIEWMSG);
      }

      return result;
    }

    public Result OnUpdateGrid(params object[] vals)
    {
      Result result = Result.Success;
      // if user chose save then re do grid
      if (vals.Length > 0 && (bool)vals[0] == true)
      {
        result = this.PerformSearch();

        if (result.IsSuccess)
        {
          GridState grid = (GridState)this.GetControlValContaining("gProjReviews");
          if (grid != null)
          {
            result = grid.ClearSelections();
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Returns one ReviewKey per selected row in row order, or null when the grid name is unknown,
    /// the grid is missing or nothing is selected. The break stops at each row's first ReviewKey
    /// cell, so 3 selected rows give 3 entries; a row without that column leaves its slot at 0.
    /// </summary>
    private int[] GetSelectedReviewKeys()
    {
      int[] keys = null;
      int counter = 0;
      // get the list of selected rows for the grid
      string gridName;
      if ((gridName = VContext.ControlValues[EditBoxGridName] as string) != null)
      {
        GridState grid = GetControlValue(gridName) as GridState;
        if (grid != null && grid.SelectedRows.Count > 0)
        {
          keys = new int[grid.SelectedRows.Count];
          foreach (GridState.GridRow row in grid.SelectedRows)
          {
            foreach (GridState.GridCell cell in row.Cells)
            {
              if (cell.Column.ID != null)
              {
                if (cell.Column.Bind.CompareTo("Review.ReviewKey") == 0)
                {
                  keys[counter] = int.Parse(cell.Value.ToString());
                  counter++;
                  break;
                }
              }
            }
          }
        }
      }

      return keys;
    }

    /// <summary>
    /// Finds the grid by a control-value key ending in gProjReviews. The break exits only the cell
    /// loop, so the last selected row wins: rows with keys 10 and 12 return 12, and no match
    /// returns 0.
    /// </summary>
    private int GetReviewKey()
    {
        int selectedKey = 0;
        string gridName = "";

        foreach (System.Collections.DictionaryEntry applEntry in this.VContext.ControlValues)
        {
            if (applEntry.Key.ToString().EndsWith("gProjReviews"))
            {
                gridName = applEntry.Key.ToString();
                break;
            }
        }

        if (gridName != null)
        {
            GridState grid = GetControlValue(gridName) as GridState;
            if (grid != null && grid.SelectedKey != null)
            {
                if (grid.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in grid.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("Review.ReviewKey") == 0)
                                {
                                    selectedKey = int.Parse(cell.Value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                OpenMessageBox("Select a row from the grid.");
            }
        }

        return selectedKey;
    }

    public Result ProjApplicationsPopup()
    {
      Result result = Result.Success;
      // The source is stored in session because PopupClosed runs later, in a separate callback,
      // and must know which control to fill.
      this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
      result = this.CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet", this.PopupClosed, true );
      return result;
    }

    public Result PopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && this.VContext.Session[this.SessionPopupSource] != null )
      {
        string source = (string)this.VContext.Session[this.SessionPopupSource];
        // Removed before use so a later close cannot write into the same control again; this
        // happens even when no key was selected.
        this.VContext.Session.Remove(this.SessionPopupSource);
        GridState grid = info[0] as GridState;
        if (grid.SelectedKey != null)
        {
          return this.SetControlValue(source, Converter.CastToString(grid.SelectedKey));
        }
      }
      return Result.Success;
    }

    private const string NOREVIEWMSG = "No reviews are selected in the grid.";

  }

}
