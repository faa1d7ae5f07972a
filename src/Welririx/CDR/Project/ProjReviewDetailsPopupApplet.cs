/*
 * A modal popup applet that lets the user pick a review detail type from a grid and hands the
 * choice back to the opener. SetDefaultValues registers a ReviewDetailType component under
 * m_DETAIL. InitView(rev) copies the review's type key into that component and stores the
 * application status code in state before it opens the 625x296 window. InitialLoad then queries
 * the detail types, can drop those the user may not add, fills the grid and disables Select.
 * OnRowSelected re-enables Select once a row is chosen, and OnGridSelected closes the window with
 * the chosen class and key. The RestrictResults, StatusCode and SelectBtnDisabled state values
 * live across these requests and are cleared together in CleanUpStateSettings.
 */
namespace Welririx.CDR.Project {
	using System;
	using System.Collections;
	using System.Data;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.Core.Web.Controls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	public class ProjReviewDetailsPopupApplet : ChildVisualApplet {
		private const string POPUPTITLE = "Review Detail Types";
		private const string m_DETAIL = "ReviewDetailType";
		private const string ReviewTypeMoniker = "Welririx.CDR.Project.ReviewType";

		private const string NavigationBarID = "PageNavBar";
		private const string NavigationBarSelectButtonID = "NavBarSelectButton";
		private const string ReviewDetailTypeGridID = "ReviewDetailTypeGrid";

		public ProjReviewDetailsPopupApplet() { }

		#region Property Definitions

		protected override string PageUrl { get { return PagePath + "/ProjReviewDetailsPopup.aspx"; } }
		/// <summary>
		/// A missing state value reads as false. It is set through InitView(rev, restrictResults)
		/// before the popup opens, so the later InitialLoad sees it.
		/// </summary>
		protected bool RestrictResults { get { return (GetStateValue("RestrictResults") != null && (bool)GetStateValue("RestrictResults")); } set { SaveStateValue("RestrictResults", value); } }
		/// <summary>
		/// Mirrors the disabled state last sent to the browser for the Select button.
		/// </summary>
		protected bool SelectBtnDisabled { get { return (GetStateValue("SelectBtnDisabled") != null && (bool)GetStateValue("SelectBtnDisabled")); } set { SaveStateValue("SelectBtnDisabled", value); } }
		# endregion

		#region Method Definitions

		protected override Result SetDefaultValues() {
			Result result = base.SetDefaultValues();
			if (result.IsSuccess) {
				CompList.Add("Welririx.CDR.Project.ReviewDetailType", m_DETAIL);
			}
			return result;
		}

		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();
			ClearStateValue("RestrictResults");
			// StatusCode has no property wrapper. It is written only by InitView(object) and read
			// in LoadReviewDetailType.
			ClearStateValue("StatusCode");
			ClearStateValue("SelectBtnDisabled");
		}

		public override Result InitView() {
			Result result = Result.Success;
			try {
				// This overload stores no StatusCode, so the rights check in LoadReviewDetailType
				// falls back to the form without a status.
				result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
			} catch (Exception exc) { OpenErrorBox(exc); }
			return result;
		}

		public override Result InitView(object rev) {
			Result result = Result.Success;
			try {
				// If rev is not an IReview, the cast throws. The exception is shown in an error
				// box and the initial Result.Success is returned.
				IReviewDetailType obj = (IReviewDetailType)CompList.GetByID(m_DETAIL);
				if (obj != null) {
					obj.ReviewType.ReviewTypeKey = ((IReview)rev).ReviewType.ReviewTypeKey;
				}
				SaveStateValue("StatusCode", ((IReview)rev).ProjectApplication.ProjectApplicationStatus.Code);
				result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
			} catch (Exception exc) { OpenErrorBox(exc); }
			return result;
		}

		public Result InitView(object rev, bool restrictResults) {
			// Stored before InitView so that the value is in state for the popup's own
			// InitialLoad.
			RestrictResults = restrictResults;
			return InitView(rev);
		}

		protected override Result InitialLoad() {
			Result result = Result.Success;
			result += base.InitialLoad();

			IReviewDetailType detailtype = (IReviewDetailType)CompList.GetByID(m_DETAIL);
			if (detailtype != null) {
				result += LoadReviewDetailType(detailtype);
			}
			// No row is selected right after loading, so Select starts disabled and its flag is
			// saved to match.
			if (result.IsSuccess) {
				SelectBtnDisabled = true;
				result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
			}

			return result;
		}

		public Result OnRowSelected() {
			Result result = Result.Success;
			bool m_Disabled = false;

			Welririx.UI.Web.Controls.GridState grid = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining(ReviewDetailTypeGridID);
			if (grid != null) {
				// Enabled only when at least one row is selected. If no grid state is found, the
				// flag stays false and the button is enabled.
				m_Disabled = (!(grid.SelectedRows.Count > 0));
			}
			SelectBtnDisabled = m_Disabled;
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, m_Disabled));
			return result;
		}

		public Result OnGridSelected() {
			// Defaults returned when nothing is selected: empty namespace, empty class name and
			// key 1.
			object[] args = new object[3];
			args[0] = "";
			args[1] = "";
			args[2] = 1;
			Welririx.UI.Web.Controls.GridState grid = (Welririx.UI.Web.Controls.GridState)GetControlValue(ReviewDetailTypeGridID);
			if (grid.SelectedRows.Count > 0) {
				// The class name is split at its last dot. For example, "A.B.C" gives args[0] =
				// "A.B" and args[1] = "C".
				string className = grid.SelectedRows[0].Cells["ReviewDetailType.ClassName"].Value.ToString();
				if (className.Length > 0) {
					args[0] = className.Substring(0, className.LastIndexOf("."));
					args[1] = className.Substring(className.LastIndexOf(".") + 1);
				}
				args[2] = grid.SelectedKey;
			}
			return CloseModalView(args);
		}
		#endregion

		#region Implementation Definitions
		/// <summary>
		/// Builds and runs the detail-type query, repeats it without denied keys when
		/// RestrictResults is on, and pushes the rows into the grid.
		/// </summary>
		private Result LoadReviewDetailType(IReviewDetailType reviewDetailType) {
			Result result = Result.Success;
			SqlBuilder sq = new SqlBuilder(reviewDetailType.UserInfo.UsersDefaultProvider);
			sq.InitializeQuery();
			DBOperativeCollection dbOperatives = new DBOperativeCollection();

			// An application type key above 1 filters on that application type. Otherwise the only
			// filter is a non-null ClassName.
			if (reviewDetailType.ReviewType.ApplicationType.ApplicationTypeKey > 1)
				dbOperatives.Add(new IDOperativeByCommonID("CDR.Project", "ReviewDetailType.ReviewType.ApplicationType", ComparisonOperator.EqualTo, reviewDetailType.ReviewType.ApplicationType.ApplicationTypeKey));
			else
				dbOperatives.Add(new IDOperativeByCommonID("CDR.Project", "ReviewDetailType.ClassName", ComparisonOperator.IsNotNull, "null"));

			if (dbOperatives.Count > 0)
				sq.SetAllWhereOperatives(dbOperatives);


			// These tables are joined so that the formula display name and the other selected
			// columns can be read.
			sq.AddTableToQuery("CDR.Project", m_DETAIL);
			sq.AddTableToQuery("CDR.Project", "ReviewDetailType.ReviewType.ApplicationType");
			sq.AddTableToQuery("CDR.Project", "ReviewDetailType.AddOnConditionFormula");
			sq.AddTableToQuery("CDR.Project", "ReviewDetailType.ReviewType.AddOnProcessState");

			sq.AddSelectColumn("CDR.Project", "ReviewDetailType.ReviewDetailTypeKey");
			sq.AddSelectColumn("CDR.Project", "ReviewDetailType.Description");
			sq.AddSelectColumn("CDR.Project", "ReviewDetailType.AddOnConditionFormula.HandlerDisplayName");
			sq.AddSelectColumn("CDR.Project", "ReviewDetailType.DisplayOrder");
			sq.AddSelectColumn("CDR.Project", "ReviewDetailType.PagePath");
			sq.AddSelectColumn("CDR.Project", "ReviewDetailType.ClassName");
			sq.AddSelectColumn("CDR.Project", "ReviewDetailType.AccessItem");
			sq.AddOrderBy("CDR.Project", "ReviewDetailType.Description");

			DataSetPager dsPager;
			result = sq.ExecuteSql(out dsPager);
			if (result.IsSuccess && RestrictResults) {
				ArrayList deniedKeys = new ArrayList();
				DataTablePager dtPager = dsPager.Tables[0];
				foreach (DataRow itemRow in dtPager.Rows) {
					// The key column is named from m_DETAIL, Sql.KeySep and the field name, while
					// AccessItem is read by its dotted name.
					int rowKey = Core.Converter.CastToInt(itemRow[m_DETAIL + Sql.KeySep + "ReviewDetailTypeKey"]);
					int accessID = ((IReadOnlyComponent)CurrentUser).GetProvider().GetInt(itemRow["ReviewDetailType.AccessItem"]);
					// An access item of 0 or 1 denies the row outright.
					if (accessID != 0 && accessID != 1) {
						string fullAccessPath = "";
						Result res = CurrentUser.GetAccPath(accessID, ref fullAccessPath);
						if (res.IsSuccess) {
							// Drops the last path segment and then appends "/Add". For example,
							// "X/Y/Z" becomes "X/Y", which is checked as "X/Y/Add".
							int lastSlash = fullAccessPath.LastIndexOf("/");
							fullAccessPath = fullAccessPath.Remove(lastSlash, (fullAccessPath.Length - lastSlash));
							if (GetStateValue("StatusCode") != null) {
								// When a status code is known, the right is also checked against
								// the status-qualified path ending in that code.
								if (!CurrentUser.HaveAccRight(fullAccessPath + "/Add", "CDR/Project/Status Codes/Review/Review Detail/Add/Status/" + (string)GetStateValue("StatusCode"))) {
									deniedKeys.Add(rowKey);
								}
							} else {
								if (!CurrentUser.HaveAccRight(fullAccessPath + "/Add")) {
									deniedKeys.Add(rowKey);
								}
							}
						} else { // If access path is invalid, don't allow access
							deniedKeys.Add(rowKey);
						}
					} else { // If access path is null, don't allow access.
						deniedKeys.Add(rowKey);
					}
				}
				if (result.IsSuccess && deniedKeys.Count > 0) {
					// The denied keys are added as a NotIn filter on top of the first filter, and
					// the query runs again so the grid receives only permitted rows.
					dbOperatives.Add(new IDOperativeByCommonID("CDR.Project", "ReviewDetailType.ReviewDetailTypeKey", ComparisonOperator.NotIn, deniedKeys));
					sq.SetAllWhereOperatives(dbOperatives);
					result = sq.ExecuteSql(out dsPager);
				}
			}
			if (result.IsSuccess) {
				// Load "grid out" data into "grid in" if it exists; otherwise load "grid out" data into grid in applet
				Welririx.UI.Web.Controls.GridState grid = (Welririx.UI.Web.Controls.GridState)GetControlValue(ReviewDetailTypeGridID);
				// Rows go into the grid's posted state when it exists. Otherwise they go to the
				// Grid control found on the page.
				if (dsPager.Tables.Count > 0) {
					DataTablePager dtPager = dsPager.Tables[0];
					if (grid != null) {
						grid.AddData(dtPager);
					} else if (grid == null) {
						Welririx.UI.Web.Controls.Grid grd = (Welririx.UI.Web.Controls.Grid)FindControl(ReviewDetailTypeGridID);
						if (grd != null) {
							grd.AddData(dtPager);
						}
					}
				}
			}
			return result;
		}
		#endregion

	}
}
