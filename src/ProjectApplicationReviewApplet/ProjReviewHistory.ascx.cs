/*
 * Declares the server-side fields of a user control that shows a review history grid: one label,
 * the grid, and a column field for each value shown, such as review number, type, result, the
 * schedule, issue, start and completion dates with the people involved, department, assignee, due
 * date and comments. The class holds no logic of its own. Page_Load is empty, so these fields only
 * give code access to the controls by name.
 */
namespace ProjectApplicationReviewApplet {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web;
	using Welririx.Util;

	public class ProjReviewHistory : System.Web.UI.UserControl {
		/// <summary>
		/// Label whose name points to a record-results link. This class never sets its text or
		/// visibility.
		/// </summary>
		protected Welririx.UI.Web.Controls.Label recordResultsLink;
		protected Welririx.UI.Web.Controls.Grid historyGrid;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewNo;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewType;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewTypeNo;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewResult;
		protected Welririx.UI.Web.Controls.GridColumn gcResultDate;
		protected Welririx.UI.Web.Controls.GridColumn gcResultBy;
		protected Welririx.UI.Web.Controls.GridColumn gcDepartment;
		protected Welririx.UI.Web.Controls.GridColumn gdAssignedTo;
		protected Welririx.UI.Web.Controls.GridColumn gcDueDate;
		protected Welririx.UI.Web.Controls.GridColumn gcScheduleDate;
		protected Welririx.UI.Web.Controls.GridColumn gcScheduledBy;
		protected Welririx.UI.Web.Controls.GridColumn gcIssuedDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcIssuedBy;
		protected Welririx.UI.Web.Controls.GridColumn gcStartDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcStartedBy;
		protected Welririx.UI.Web.Controls.GridColumn gcCompletedDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcCompletedBy;
		protected Welririx.UI.Web.Controls.GridColumn gcComments;
		/// <summary>
		/// Empty handler. Nothing is loaded or bound when the control loads.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e) { }
	}
}
