/*
 * Page class for the review record-result info viewer. Its fields are edit boxes for the review,
 * inspection and application numbers, navigation bars, a tab pane with problem, attachment and
 * details pages, and a plan-copy container. During OnInit it sets the header title and page id and
 * attaches an empty Load handler.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;	
using System.Web.UI.HtmlControls;
using System.Web.UI;
using Welririx.Core.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Common;

namespace Welririx.CDR.Project
{
	/// <summary>
	///	 ProjReviewRecordResult is a page class for InfoViewers.
	/// </summary>
	public class ProjReviewRecordResult : InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationNumber;
		protected Welririx.UI.Web.Controls.TabPane tpResultInfo;
		protected Welririx.UI.Web.Controls.TabPage tpgProblems;
		protected Welririx.UI.Web.Controls.EditBox ebInspectionNo;
		protected Welririx.UI.Web.Controls.NavigationBar nbProjInspectionRecordResult;
		protected Welririx.UI.Web.Controls.EditBox ebReviewNo;
		protected Welririx.UI.Web.Controls.EditBox ebReviewType;
		protected Welririx.UI.Web.Controls.TabPage tpgAttachments;
		protected Welririx.UI.Web.Controls.EditBox ebReviewTypeNo;
		protected Welririx.UI.Web.Controls.NavigationBar nbPlanReviewRecordResult;
		protected Welririx.UI.Web.Controls.NavigationBar nbProjReviewRecordResult;
		protected Welririx.UI.Web.Controls.TabPage tpgReviewDetailsPage;
		protected Welririx.UI.Web.Controls.UserControlContainer uccPlanCopy;
		protected Welririx.UI.Web.Controls.EditBox ebInspectionType;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		override protected void OnInit(EventArgs e)
		{
			// Title and ID are set before base.OnInit, so they are already in place when the Init
			// event fires.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// The page ID assigned here is ProjInspectionRecordResult, which differs from the class
		/// name.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "Project Review - Record Result InfoViewer";
			this.ID = "ProjInspectionRecordResult";
			this.Load += new System.EventHandler(this.Page_Load);
		}

	}
}
