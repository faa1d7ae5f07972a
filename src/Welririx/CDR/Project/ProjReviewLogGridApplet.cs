/*
 * A contained applet that lists, adds, edits and deletes the event log entries of one review, with
 * rights that depend on the parent applet. It keeps a Review component and a Log component in
 * CompList. InitView, InitViewEx and LoadPrimaryComponent load the review by key. InitViewEx and
 * InitialLoad record the client IDs of the grids they find in m_GridNamesList, which is saved to
 * state and read back so that GetGridID can resolve decorated grid names on later requests.
 * OnLogAdd and OnLogChange prepare the Log component, set IsAddNotUpdate and open the edit page as
 * a modal. OnClickSaveEventLog reads that flag to decide between add and update.
 * UpdateEventLogGrid and OnLogDelete reload the review and refresh the grid.
 */
namespace Welririx.CDR.Project {
	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	public class ProjReviewLogGridApplet : ContainedVisualApplet
	{
		private const string m_ProjReview	= "Review";
		/// <summary>
		/// Action flags for GetGridCellData. m_nActionAdd reads added rows, and any other value
		/// reads updated rows.
		/// </summary>
		private const int m_nActionAdd		= 1;
		private const int m_nActionUpd		= 2;
		private const string m_GridNames	= "GridNames";
		private const string m_Log			= "Log";
		/// <summary>
		/// State key set to true by OnLogAdd and to false by OnLogChange, and consumed and cleared
		/// by OnClickSaveEventLog.
		/// </summary>
		private const string m_STATE_IsAddNotUpdate = "IsAddNotUpdate";
		private const string EventLogAppEventsGridID = "gEventLog";
		private const string ViewNameEventLogGridUpdate = "ProjReviewLogGridUpdate.aspx";
		/// <summary>
		/// Client IDs of the grids found so far. The list is persisted through SaveStateSettings
		/// and RetrieveStateSettings.
		/// </summary>
		private ArrayList m_GridNamesList;

		protected override string PageUrl { get { return PagePath + "/ProjReviewLogGrid.ascx"; } }

		#region Method Definitions
		protected override Result SetDefaultValues() {
			Result result = base.SetDefaultValues();
			// A fresh list is made here. RetrieveStateSettings replaces it with the stored one,
			// which is null if nothing was saved, and the Add calls check for null.
			m_GridNamesList = new ArrayList();
			if (result.IsSuccess) {
				CompList.Add("Welririx.CDR.Project.Review", m_ProjReview);
			}
			// The Log component is registered whether or not the base call succeeded.
			CompList.Add("Welririx.CDR.Project.Log", m_Log);
			return result;
		}
		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();
			ClearStateValue(m_GridNames);
			ClearStateValue(m_STATE_IsAddNotUpdate);
		}
		protected override Result RetrieveStateSettings() {
			Result result = base.RetrieveStateSettings();
			m_GridNamesList = (ArrayList)GetStateValue(m_GridNames);
			return result;
		}
		protected override void SaveStateSettings(bool final) {
			base.SaveStateSettings(final);
			SaveStateValue(m_GridNames, m_GridNamesList);
		}
		#endregion

		#region InitView Methods
		public override Result InitView(object key) {
			Result result = Result.Success;
			result = base.InitView(key);
			// Only int keys greater than 1 load a review. Any other key leaves the Review
			// component as it was.
			if (result.IsSuccess && key != null && key is int && (int)key > 1) {
				IReview rev = (IReview)CompList.GetByID(m_ProjReview);
				// The component is cleared before the key is set, so fields from a previously
				// loaded review do not carry over.
				rev.Clear();
				rev.ReviewKey = (int)key;
				result = rev.LoadByKey();
			}
			return result;
		}

		public override Result InitViewEx(object key, UserControlContainer ucc) {
			Result result = Result.Success;
			result = base.InitViewEx(key, ucc);
			if (result.IsSuccess) {
				// Searches two levels, the container's children and their children, and records
				// the ClientID of every Grid found there.
				if (ucc.Controls.Count > 0) {
					foreach (System.Web.UI.Control container in ucc.Controls) {
						System.Web.UI.Control ctrl = container;
						foreach (System.Web.UI.Control control in ctrl.Controls) {
							if (control != null) {
								Welririx.UI.Web.Controls.Grid genGrid = control as Welririx.UI.Web.Controls.Grid;
								if (genGrid != null) {
									if (m_GridNamesList != null && genGrid.ClientID.Length > 0) {
										m_GridNamesList.Add(genGrid.ClientID.ToString());
									}
								}
							}
						}
					}
				}
				if (key != null && key is int && (int)key > 1) {
					IReview rev = (IReview)CompList.GetByID(m_ProjReview);
					rev.Clear();
					rev.ReviewKey = (int)key;
					result = rev.LoadByKey();
				}
			}
			return result;
		}
		#endregion

		#region ContainedGridApplet Methods
		protected override Result InitialLoad() {
			Result result = base.InitialLoad();
			string appletID = ParentDelegate.AppletID;
			Welririx.UI.Web.Controls.Grid grdLog = (Welririx.UI.Web.Controls.Grid)FindControl(EventLogAppEventsGridID);
			if (grdLog != null) {
				// Rights are applied and the ID is recorded only when the log grid control exists
				// on this request.
				result += SetAccessIdsFromRevType();
				if (m_GridNamesList != null && grdLog.ClientID.Length > 0) {
					m_GridNamesList.Add(grdLog.ClientID.ToString());
				}
			}
			return result;
		}

		public override Result OnValidate() {
			Result result = Result.Success;
			result = base.OnValidate();
			return result;
		}
		#endregion

		#region Event Methods
		public Result OnClickSaveEventLog(params object[] obj) {
			Result result = Result.Success;
			if (ValidatePageControls()) {
				ILog log = (ILog)CompList.GetByID(m_Log);
				if (log != null) {
					IReview rev = (IReview)CompList.GetByID(m_ProjReview);
					// If the flag is missing, neither add nor update runs, yet the window still
					// closes because result stays successful.
					if (rev != null && GetStateValue(m_STATE_IsAddNotUpdate) != null) {
						bool isAdd = (bool)GetStateValue(m_STATE_IsAddNotUpdate);
						if (!isAdd) { // Update
							result += UpdateEventLog(log, rev);
						} else { // Add
							result += AddEventLog(log, rev);
						}
					}
					if (result.IsSuccess) {
						ClearStateValue(m_STATE_IsAddNotUpdate);
						// Clears the flag and closes the modal, passing "UpdateEventLogGrid".
						CloseModalView("UpdateEventLogGrid");
					}
				}
			}
			return result;
		}
		public Result UpdateEventLogGrid(params object[] obj) {
			Result result = Result.Success;
			IReview rev = (IReview)CompList.GetByID(m_ProjReview);
			if (rev != null) {
				// Reloads the review and then refreshes the posted grid state so that it shows the
				// saved entry.
				result += rev.LoadByKey();
				if (result.IsSuccess) {
					Welririx.UI.Web.Controls.GridState grid = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining(EventLogAppEventsGridID);
					if (grid != null) {
						result += grid.Refresh(true);
					}
				}
			}
			return result;
		}

		public Result AddEventLog(ILog eventlog, IReview rev) {
			Result result = Result.Success;

			// Links the new log to the review and to the review's project application before
			// AddLog is called.
			eventlog.Review.ReviewKey = rev.ReviewKey;
			eventlog.ProjectApplication.ProjectApplicationKey = rev.ProjectApplication.ProjectApplicationKey;

			result += eventlog.AddLog();

			return result;
		}

		public Result UpdateEventLog(ILog eventlog, IReview rev) {
			Result result = Result.Success;

			result += eventlog.UpdateLog();

			return result;
		}

		public Result OnCloseLogGrid() {
			Result result = Result.Success;
			result = CloseModalView(false, false);
			return result;
		}
		#endregion

		#region Handlers
		public Result OnLogAdd() {
			Result result = Result.Success;
			ILog eventLog = (ILog)CompList.GetByID(m_Log);
			if (eventLog != null) {
				// Blanks the Log component for a new entry before the edit page opens in add mode.
				result += eventLog.Clear();
				SaveStateValue(m_STATE_IsAddNotUpdate, true);
				// Opens the edit page at 620x436, titled with the Log component ID.
				result += OpenModalWindow(PagePath + "/" + ViewNameEventLogGridUpdate, 620, 436, m_Log);
			}
			return result;
		}

		public Result OnLogChange(params object[] obj) {
			Result result = Result.Success;
			if (obj != null) {
				ILog eventLog = (ILog)CompList.GetByID(m_Log);
				if (eventLog != null) {
					result += eventLog.Clear();
					if (result.IsSuccess) {
						Welririx.UI.Web.Controls.GridState gridEventLog = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining(EventLogAppEventsGridID);
						// obj[0] must be the log key as an int. The cast throws for any other
						// type.
						eventLog.LogKey = (int)obj[0];
						result += eventLog.LoadByKey();
					}
					if (result.IsSuccess) {
						SaveStateValue(m_STATE_IsAddNotUpdate, false);
						result += OpenModalWindow(PagePath + "/" + ViewNameEventLogGridUpdate, 620, 436, m_Log);
					}
				}
			}
			return result;
		}

		public Result OnLogDelete() {
			Result result = Result.Success;
			ILog log = (ILog)NewComponent("Welririx.CDR.Project.Log");

			string gridId = GetGridID(EventLogAppEventsGridID);
			if (gridId != null) {
				string stLogKey;
				Object ctrl = GetControlValue(gridId);
				if (ctrl is GridState) {
					ArrayList deletedKeys = ((GridState)ctrl).DeletedKeys;
					// A delete happens only when exactly one key was marked as deleted. With zero
					// or several keys, nothing is deleted, but the grid is still refreshed.
					if (deletedKeys.Count == 1) {
						stLogKey = deletedKeys[0].ToString();
						try {
							// The string key is converted with the int TypeConverter. A conversion
							// failure becomes error result 1004 and skips the load and delete.
							log.LogKey = (int)System.ComponentModel.TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(stLogKey);
						} catch (Exception anExc) {
							result = new Result(1004, ResultSeverity.Error, anExc.Message, anExc);
						}
						// Keys of 1 or less are never loaded or deleted.
						if (result.IsSuccess && log.LogKey > 1) {
							result = log.LoadByKey();
							if (result.IsSuccess) {
								result = log.Delete();
							}
						}
					}
					IReview rev = (IReview)CompList.GetByID(m_ProjReview);
					if (rev != null && rev.ReviewKey > 1) {
						// The review is reloaded and the grid refreshed after the delete attempt,
						// whatever its result. The reload's own result is not kept.
						rev.LoadByKey();
						if (gridId != null) {
							Welririx.UI.Web.Controls.GridState ctrlGrid = GetControlValue(gridId) as Welririx.UI.Web.Controls.GridState;
							ctrlGrid.Refresh(true);
						}
					}
				}
			}
			return result;
		}

		private string GetGridCellData(string sBind, string sGridName, int nActionFlag) {
			string rtnVal = "";
			string gridID = "";
			if (sGridName != null && sGridName.Length > 0) {
				gridID = GetGridID(sGridName);
				if (gridID != null) {
					Welririx.UI.Web.Controls.GridState gState = GetControlValue(gridID) as Welririx.UI.Web.Controls.GridState;
					if (gState != null) {
						Welririx.UI.Web.Controls.GridState.GridRowCollection rows = null;
						if (nActionFlag == m_nActionAdd) {
							rows = gState.AddedRows;
						} else {
							rows = gState.UpdatedRows;
						}
						if (rows.Count == 1) {
							foreach (Welririx.UI.Web.Controls.GridState.GridCell cell in rows[0].Cells) {
								if (cell.Column.ID != null && (cell.Column.Bind.CompareTo(sBind) == 0)) {
									rtnVal = cell.Value.ToString();
									break;
								}
							}
						}
					}
				}
			}
			return rtnVal;
		}

		/// <summary>
		/// Returns the first stored client ID that ends with the given name, so "ctl_x_gEventLog"
		/// matches "gEventLog". Returns null when nothing matches.
		/// </summary>
		private string GetGridID(string sGridID) {
			string strRetGridID = "";
			foreach (Object item in m_GridNamesList) {
				strRetGridID = (string)item;
				if (strRetGridID.EndsWith(sGridID)) {
					return strRetGridID;
				}
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Reads BaseAccessPath and AccessType from the parent applet and sets the log grid's add,
		/// edit, delete and visibility rights from them.
		/// </summary>
		private Result SetAccessIdsFromRevType() {
			Result result = Result.Success;
			if (ParentDelegate != null) {
				string BaseAccessPath = (string)GetDelegateProperty(ParentDelegate, "BaseAccessPath");
				string pathSuffix = "";
				string accessType = (string)GetDelegateProperty(ParentDelegate, "AccessType");
				if (BaseAccessPath != null && accessType != null) {
					bool addLog = false, updLog = false, delLog = false, viewLog = false;
					// Any other AccessType leaves the suffix empty, so the second paths start at
					// "View Log/".
					switch (accessType) {
						case "RevRecordResult":
							pathSuffix = "CDR/Project/Status Codes/Review/Record Review Results/";
							break;
						case "ReviewViewer":
							pathSuffix = "CDR/Project/Status Codes/Review/View Review/";
							break;
					}
					IReview rev = (IReview)CompList.GetByID(m_ProjReview);
					if (rev != null) {
						// Each right is checked against the base path and against a suffix path
						// ending in the application status code. For example, a base of "P/" gives
						// "P/View Log/View Log/Add".
						addLog = CurrentUser.HaveAccRight(BaseAccessPath + "View Log/View Log/Add", pathSuffix + "View Log/View Log/Add/Status/" + rev.ProjectApplication.ProjectApplicationStatus.Code);
						updLog = CurrentUser.HaveAccRight(BaseAccessPath + "View Log/View Log/Update", pathSuffix + "View Log/View Log/Update/Status/" + rev.ProjectApplication.ProjectApplicationStatus.Code);
						delLog = CurrentUser.HaveAccRight(BaseAccessPath + "View Log/View Log/Delete", pathSuffix + "View Log/View Log/Delete/Status/" + rev.ProjectApplication.ProjectApplicationStatus.Code);
						viewLog = CurrentUser.HaveAccRight(BaseAccessPath + "View Log/View Log/View Log", pathSuffix + "View Log/View Log/View/Status/" + rev.ProjectApplication.ProjectApplicationStatus.Code);
					}
					// When the Grid control is present, its flags are set directly. Otherwise the
					// posted grid state gets the flags and its "_Outer" wrapper is shown or
					// hidden.
					Welririx.UI.Web.Controls.Grid genGrid = (Welririx.UI.Web.Controls.Grid)FindControl(base.GetDecoratedName(EventLogAppEventsGridID));
					if (genGrid != null) {
						genGrid.CanAdd = addLog;
						genGrid.CanEdit = updLog;
						genGrid.CanDelete = delLog;
						result += ShowControl(base.GetDecoratedName(EventLogAppEventsGridID), viewLog);
					} else {
						Welririx.UI.Web.Controls.GridState gridState = GetControlValContaining<Welririx.UI.Web.Controls.GridState>(base.GetDecoratedName(EventLogAppEventsGridID));
						if (gridState != null) {
							gridState.CanAdd = addLog;
							gridState.CanEdit = updLog;
							gridState.CanDelete = delLog;
							result += ShowControl(base.GetDecoratedName(EventLogAppEventsGridID) + "_Outer", viewLog);
						}
					}
				}
			}
			return result;
		}

		protected override Result LoadPrimaryComponent() {
			Result result = Result.Success;
			IReview rev = (IReview)CompList.GetByID(m_ProjReview);
			if (rev != null) {
				rev.Clear();
				// PrimaryKey must hold an int. The review is reloaded, the grid refreshed, and
				// then rights are reapplied against the new status.
				rev.ReviewKey = (int)PrimaryKey;
				result = rev.LoadByKey();
				Welririx.UI.Web.Controls.GridState lg = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining(EventLogAppEventsGridID);
				if (lg != null) {
					lg.Refresh(true);
				}
			}
			if (result.IsSuccess) {
				result = SetAccessIdsFromRevType();
			}
			return result;
		}
	}
}
