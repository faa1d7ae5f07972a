/*
 * Applet behind the grids control. It loads a review by key and turns posted grid edits into add,
 * update and delete calls on log and review problem components. SetDefaultValues registers the
 * review in CompList and starts an empty list of grid client ids, which SaveStateSettings and
 * RetrieveStateSettings carry across requests. InitialLoad and InitViewEx fill that list, and
 * GetGridID later matches a grid's server name against the end of each stored id. Each add or
 * update reads the single added or updated row through GetGridCellData, saves one component and
 * reloads the review so the caller sees fresh collections.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Resources;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Utility;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Threading.Messages;
using Welririx.Threading.Messages.Common;
using Welririx.CDR.Common;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// ProjReviewProbLogGridsApplet is a class of controls for ProjReviewProbLogGrids.ascx.
	///	</summary>
	public class ProjReviewProbLogGridsApplet : ContainedVisualApplet
	{
		/// <summary>
		/// Id of the review component in CompList. InitView, InitViewEx and every handler fetch the
		/// review with this id.
		/// </summary>
		private const string m_ProjReview = "Review";
		/// <summary>
		/// Action flags for the shared helpers. GetGridCellData reads added rows for the add flag
		/// and updated rows for any other value.
		/// </summary>
		private const int m_nActionAdd	= 1;
		private const int m_nActionUpd	= 2;
		/// <summary>
		/// State key under which the grid id list is saved between requests.
		/// </summary>
		private const string m_GridNames = "GridNames";
		/// <summary>
		/// Client ids of grids found on this control and its hosting tab page. GetGridID searches
		/// them in insertion order, so the first match wins and duplicate entries do no harm.
		/// </summary>
		private System.Collections.ArrayList m_GridNamesList = null;


		protected override string PageUrl 
		{
			get { return (this.PagePath + "/ProjReviewProbLogGrids.ascx"); }
		}

		protected override Result SetDefaultValues()
		{
			Result	result = base.SetDefaultValues();
			// The list is created even when the base call fails, so later Add calls have a list to
			// use.
			m_GridNamesList = new System.Collections.ArrayList();
			if (result.IsSuccess)
				CompList.Add("Welririx.CDR.Project.Review", m_ProjReview);
			return result;
		}
		
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Removes the saved grid id list along with the base state.
			ClearStateValue(m_GridNames);
		}

		protected override Result RetrieveStateSettings()
		{
			Result	result = base.RetrieveStateSettings();
			// Replaces the list with the one saved on the previous request, so ids gathered in
			// InitialLoad or InitViewEx survive postbacks.
			m_GridNamesList = (System.Collections.ArrayList) GetStateValue(m_GridNames);
			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			SaveStateValue(m_GridNames, m_GridNamesList);
		}


		// this method is called to initialize the grid and tab controls
		public override Result InitView(object key)
		{
			Result	result = Result.Success;

			result = base.InitView(key);

			// Only an Int32 key above 1 loads a review. For example, key 57 clears the review,
			// sets ReviewKey to 57 and loads it, while key 1, a null key or a string key leaves
			// the review as it is.
			if (result.IsSuccess && (key != null) && (key is Int32) && (((Int32) key) > 1))
			{
				IReview oReview = (IReview)CompList.GetByID(m_ProjReview);
				oReview.Clear();
				oReview.ReviewKey = (Int32) key;
				result = oReview.LoadByKey();
			}

			return result;
		}

		// InitialLoad registers the review problems grid so that its state can be located later.
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			string moduleAppletID = ParentDelegate.AppletID;

			Grid grid;

			// FindControl returns null when no child has this id. The client id carries the
			// naming-container prefixes, which is why GetGridID matches on the suffix.
			grid = (Grid) this.FindControl("gReviewProblems");
			if (grid != null && m_GridNamesList != null && grid.ClientID.Length > 0)
			{
				// save the id of the grid that was found
				m_GridNamesList.Add(grid.ClientID.ToString());
			}
			return result;
		}


		// The caller can setup the InitView as usual then call InitViewEx
		public override Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result result = Result.Success;

			// inherited initview
			result = base.InitViewEx(key, ucc);

			if (result.IsSuccess)
			{
				// locate calling tab control grids
				if (ucc.Controls.Count > 0)
				{
					// Scans only two levels: the container's direct children and their children. A
					// grid nested any deeper is not recorded.
					foreach(System.Web.UI.Control ctrl in ucc.Controls)
					{
						// look through the child controls
						// to locate fellow grids
						foreach(System.Web.UI.Control cell in ctrl.Controls)
						{
							if (cell != null)
							{ 
								Grid grid = cell as Grid;
								if (grid != null && m_GridNamesList != null && grid.ClientID.Length > 0)
								{
									// save the id of each grid
									// to find fellow grids on the same tabpage
									m_GridNamesList.Add(grid.ClientID.ToString());
								}
							}
						}
					}
				}

				// Same key rule as InitView. It runs after the grid scan, and only when the base
				// call succeeded.
				if (key != null && (key is Int32) && (((Int32) key) > 1))
				{
					IReview oReview = (IReview)CompList.GetByID(m_ProjReview);
					oReview.Clear();
					oReview.ReviewKey = (Int32) key;
					result = oReview.LoadByKey();
				}
			}

			return result;
		}


		public override Result OnValidate()
		{
			Result result = Result.Success;

			result = base.OnValidate();

			return result;
		}


		// AddOrUpdate information in the grid
		private Result DoAddOrUpdateLog(int nAction)
		{
			Result result = Result.Success;
			// A fresh log component for each call. An update loads it by the row's LogKey, and an
			// add links it to the review.
			ILog oLog = (ILog) NewComponent("Welririx.CDR.Project.Log");
			string strGridName = "gEventLog";


			// Retrieve the data entered in the grid
			// and use it to execute an add or update of eventlog information.

			IReview oReview = (IReview)CompList.GetByID(m_ProjReview);

			if (oReview != null)
			{
				string sValue;

				if (nAction == m_nActionUpd)
				{
					// The update path converts the row's LogKey cell with no catch here, so a
					// conversion exception leaves this method.
					sValue = GetGridCellData("LogKey", strGridName, nAction);
					oLog.LogKey = (Int32) TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(sValue);
					oLog.LoadByKey();	
				}
				else
				{
					// Reloads the review and copies its project application onto the new log.
					oLog.Review = oReview;
					oLog.Review.LoadByKey();	
					oLog.ProjectApplication = oLog.Review.ProjectApplication;	
				}

				// handle log types...
				oLog.LogType.Code = GetGridCellData("LogType.Code", strGridName, nAction);
				
				// A parse failure stores error 1004 and processing goes on. Later assignments
				// still run, but the save below is skipped.
				sValue = GetGridCellData("StartDateTime", strGridName, nAction);
				try
				{
					oLog.StartDateTime = (DateTime) TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sValue);
				}
				catch (Exception ex)
				{
					result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
				}

				oLog.StartedBy.EmployeeID = GetGridCellData("StartedBy.EmployeeID", strGridName, nAction);

				try
				{
					// Double.Parse uses the current culture. When StartDateTime and TotalTime both
					// fail, result holds the TotalTime message, because each catch overwrites
					// result.
					oLog.TotalTime = Double.Parse(GetGridCellData("TotalTime", strGridName, nAction));
				}
				catch (Exception ex)
				{
					result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
				}


				if (result.IsSuccess)
				{
					// StopDateTime is only read while no earlier step has failed.
					sValue = GetGridCellData("StopDateTime", strGridName, nAction);
					try
					{
						oLog.StopDateTime = (DateTime) TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sValue);
					}
					catch (Exception ex)
					{
						result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
					}
				}

				oLog.StoppedBy.EmployeeID = GetGridCellData("StoppedBy.EmployeeID", strGridName, nAction);

				if (result.IsSuccess)
				{
					oLog.Comments = GetGridCellData("Comments", strGridName, nAction);
				}

				// Copies the review's application key onto the log only when it is above 1. Keys
				// of 1 or less leave the log's application as loaded.
				if (oReview.ProjectApplication.ProjectApplicationKey > 1)
				{
					oLog.ProjectApplication.ProjectApplicationKey = oReview.ProjectApplication.ProjectApplicationKey;
				}
			
				// Saves only when every parse succeeded. An update calls UpdateLog and an add
				// calls AddLog.
				if (result.IsSuccess)
				{
					if (nAction == m_nActionUpd) 
					{
						if (result.IsSuccess)
						{
							result = oLog.UpdateLog();
						}
					}
					else
					{
						if (result.IsSuccess)
						{
							result = oLog.AddLog(); 
						}
					}
				}
						
				// refresh collection for Caller applet
				if (oReview.ReviewKey > 1)
				{
					oReview.LoadByKey();
				}
			}

			return result;
		}


	
		// AddLog
		public Result OnLogAdd()
		{
			Result result = Result.Success;

			// Runs the shared helper with the add flag, so the grid's single added row becomes a
			// new log.
			result = DoAddOrUpdateLog(m_nActionAdd);
			
			
			return result;
		}

		// UpdateLog
		public Result OnLogChange()
		{
			Result result = Result.Success;

			// Runs the shared helper with the update flag, so the grid's single updated row is
			// written to the existing log.
			result = DoAddOrUpdateLog(m_nActionUpd);
			
			
			return result;
		}

		
		// DeleteLog
		public Result OnLogDelete()
		{
			Result result = Result.Success;
			ILog oLog = (ILog) NewComponent("Welririx.CDR.Project.Log");


			// Retrieve the data entered in the grid
			// and use it to execute an delete of eventlog information.

			string strGridID = GetGridID("gEventLog");

			if (strGridID != null)
			{
				object val = GetControlValue(strGridID);
		
				if (val is GridState)
				{
					GridState gs = val as GridState;

					System.Collections.ArrayList list = gs.DeletedKeys;

					// The delete runs only when exactly one key was deleted. Zero keys or several
					// keys skip it, but the review is still reloaded below.
					if (list.Count == 1)
					{
						string logKey = list[0].ToString();
				
						try
						{
							oLog.LogKey = (Int32) TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(logKey);
						}
						catch (Exception ex)
						{
							result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
						}

						// Keys of 1 or less are not loaded or deleted. A failed load stops the
						// delete.
						if (result.IsSuccess && (oLog.LogKey>1))
						{
							result = oLog.LoadByKey();	
							if (result.IsSuccess)
							{
								result = oLog.DeleteLog();
							}
						}

					}
					// refresh collection for Caller applet
					{
						// Runs whenever the grid state was found, whether or not a delete took
						// place.
						IReview oReview = (IReview)CompList.GetByID(m_ProjReview);
						if (oReview != null && oReview.ReviewKey > 1)
						{
							oReview.LoadByKey();
						}
					
					}

				}

			}
							

			return result;
		}




		// AddOrUpdate information in the grid
		private Result DoAddOrUpdateProblem(int nAction)
		{
			Result result = Result.Success;
			// Mirrors DoAddOrUpdateLog for the problems grid, with the same 1004 error handling
			// and the same final reload of the review.
			IReviewProblem oReviewProblem = (IReviewProblem) NewComponent("Welririx.CDR.Project.ReviewProblem");
			string strGridName = "gReviewProblems";


			// Retrieve the data entered in the grid
			// and use it to execute an add or update of review problems information.

			IReview oReview = (IReview)CompList.GetByID(m_ProjReview);

			if (oReview != null)
			{
				string sValue;

				if (nAction == m_nActionUpd)
				{
					sValue = GetGridCellData("ReviewProblemKey", strGridName, nAction);
					oReviewProblem.ReviewProblemKey = (Int32) TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(sValue);
					oReviewProblem.LoadByKey();	
				}
				else
				{
					oReviewProblem.Review = oReview;
					oReviewProblem.Review.LoadByKey();	
				}

				// handle code violations...
				oReviewProblem.CodeViolation.Code = GetGridCellData("CodeViolation.Code", strGridName,  nAction);
				
				// A bad RecordedDate stops RecordedBy, the versions, ResolutionDate, ResolvedBy
				// and Comments from being set. Resolution.Code is still copied.
				sValue = GetGridCellData("RecordedDate", strGridName, nAction);
				try
				{
					oReviewProblem.RecordedDate = (DateTime) TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sValue);
				}
				catch (Exception ex)
				{
					result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
				}

				if (result.IsSuccess)
				{
					oReviewProblem.RecordedBy.EmployeeID = GetGridCellData("RecordedBy.EmployeeID", strGridName, nAction);
					oReviewProblem.RecordedVersion = GetGridCellData("RecordedVersion", strGridName, nAction);
				}
				// handle resolution...
				oReviewProblem.Resolution.Code = GetGridCellData("Resolution.Code", strGridName, nAction);
				
				if (result.IsSuccess)
				{
					sValue = GetGridCellData("ResolutionDate", strGridName, nAction);
					try
					{
						oReviewProblem.ResolutionDate = (DateTime) TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sValue);
					}
					catch (Exception ex)
					{
						result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
					}
				}

				if (result.IsSuccess)
				{
					oReviewProblem.ResolvedBy.EmployeeID = GetGridCellData("ResolvedBy.EmployeeID", strGridName, nAction);
					oReviewProblem.ResolutionVersion = GetGridCellData("ResolutionVersion", strGridName, nAction);
				}

				if (result.IsSuccess)
				{
					oReviewProblem.Comments = GetGridCellData("Comments", strGridName, nAction);
				}
				

				if (result.IsSuccess)
				{
					if (nAction == m_nActionUpd) 
					{
						if (result.IsSuccess)
						{
							result = oReviewProblem.UpdateReviewProblem();
						}
					}
					else
					{
						if (result.IsSuccess)
						{
							result = oReviewProblem.AddReviewProblem(); 
						}
					}
				}
						
				// refresh collection for Caller applet
				if (oReview.ReviewKey > 1)
				{
					oReview.LoadByKey();
				}
			}

			return result;
		}


	
		// AddProblem
		public Result OnProblemAdd()
		{
			Result result = Result.Success;

			// Runs the problem helper with the add flag.
			result = DoAddOrUpdateProblem(m_nActionAdd);
			
			
			return result;
		}

		// UpdateProblem
		public Result OnProblemChange()
		{
			Result result = Result.Success;

			// Runs the problem helper with the update flag.
			result = DoAddOrUpdateProblem(m_nActionUpd);
			
			
			return result;
		}

		// DeleteProblem
		public Result OnProblemDelete()
		{
			
			Result result = Result.Success;
			IReviewProblem oReviewProblem = (IReviewProblem) NewComponent("Welririx.CDR.Project.ReviewProblem");


			// Retrieve the data entered in the grid
			// and use it to execute an delete of review problem information.

			string strGridID = GetGridID("gReviewProblems");

			if (strGridID != null)
			{
				object val = GetControlValue(strGridID);
		
				if (val is GridState)
				{
					GridState gs = val as GridState;

					System.Collections.ArrayList list = gs.DeletedKeys;

					// Same single-key rule as OnLogDelete. The review is reloaded even when
					// nothing is deleted.
					if (list.Count == 1)
					{
						string reviewProblemKey = list[0].ToString();
				
						try
						{
							oReviewProblem.ReviewProblemKey = (Int32) TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(reviewProblemKey);
						}
						catch (Exception ex)
						{
							result = new Result(1004, ResultSeverity.Error, ex.Message, ex);
						}

						if (result.IsSuccess && (oReviewProblem.ReviewProblemKey>1))
						{
							result = oReviewProblem.LoadByKey();	
							if (result.IsSuccess)
							{
								result = oReviewProblem.DeleteReviewProblem();
							}
						}

					}
					// refresh collection for Caller applet
					{
						IReview oReview = (IReview)CompList.GetByID(m_ProjReview);
						if (oReview!=null && oReview.ReviewKey > 1)
						{
							oReview.LoadByKey();
						}
					
					}

				}

			}

			return result;

		}


		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{	

			// Returns an empty string when the grid, its state or a matching cell is missing, or
			// when the row count is not exactly one. Callers' date and number conversions then
			// fail into their 1004 catch blocks.
			string sValue = "";

			string strGridID = "";

			if (sGridName != null && sGridName.Length > 0)
			{
				strGridID = GetGridID(sGridName);
			
				if (strGridID != null)
				{
					GridState gs =  GetControlValue(strGridID) as GridState;

					if (gs != null)
					{
						GridState.GridRowCollection rows = null;

				
						if (nActionFlag == m_nActionAdd)
						{
							rows = gs.AddedRows;
						}
						else
						{
							rows = gs.UpdatedRows;
						}

						// Only a single changed row is read. With two added rows, every cell
						// lookup returns the empty string.
						if (rows.Count == 1)
						{
							foreach(GridState.GridCell cell in rows[0].Cells)
							{
								// Cells whose column has no ID are skipped. The match is on the
								// column's Bind path, such as "StartedBy.EmployeeID", and the
								// first match ends the loop.
								if (cell.Column.ID != null)
								{
									if (cell.Column.Bind.CompareTo(sBind) == 0)
									{
										sValue = cell.Value.ToString();
										break;
									}
								}
							}
						}
					}
				}
			}

			return sValue;

		}

		private string GetGridID(string sGridID)
		{
			string strGridID = "";

			foreach(object o in m_GridNamesList)
			{
			
				strGridID = (string)o;

				// Suffix match against the stored client ids. For example, a stored id ending in
				// "_gEventLog" matches "gEventLog".
				if (strGridID.EndsWith(sGridID))
				{
					return strGridID;
				}
			}

			return null;
		}

	}
}
