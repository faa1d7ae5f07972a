/*
 * Code-behind for the modal edit page that ProjReviewLogGridApplet opens by this page name. It
 * declares edit boxes for log type, from and to dates, total time, and who started and stopped the
 * log, plus a comments box, a group box and a navigation bar. Page_Load is empty.
 */
namespace Welririx.CDR.Project {
	using System;

	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Util;

	public class ProjReviewLogGridUpdate : Welririx.UI.Web.Controls.Page {
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.EditBox ebLogType;
		protected Welririx.UI.Web.Controls.EditBox ebLogFromDate;
		protected Welririx.UI.Web.Controls.EditBox ebLogToDate;
		protected Welririx.UI.Web.Controls.EditBox ebTotalTime;
		protected Welririx.UI.Web.Controls.EditBox ebStartedBy;
		protected Welririx.UI.Web.Controls.EditBox ebStoppedBy;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		protected void Page_Load(object sender, EventArgs e) { }
	}
}
