/*
 * Declares the search form for project reviews: criteria edit boxes, date and number ranges,
 * checkboxes, an address container, a map drawer, and a results grid with its columns. ASP.NET
 * binds these protected fields to the markup controls with matching IDs. OnInit runs
 * InitializeComponent to attach Page_Load before base.OnInit, and Page_Load does nothing.
 */
using System;
using System.Security.Principal;
using System.Web;

using Welririx.Core;
using Welririx.Core.UserManagement.UserComponents;
using Welririx.Core.UserManagement;
using Welririx.Core.UILookup;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Extensibility;

using Welririx.AppletCommon;
using Welririx.Core.Messages;
using Welririx.Core.Business;
using Welririx.Core.BaseComponents;
using Welririx.Core.QueryControlsVisitor;
using Welririx.Core.AccessControl;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Abstract, so it is never instantiated directly; the class generated from the .ascx markup
	/// derives from it.
	/// </summary>
	public abstract class SearchProjReviews: System.Web.UI.UserControl
	{
		#region Controls for Reviews tab
		protected EditBox ebApplType;
		protected EditBox ebPriority;
		protected GridColumn gridColumn1;
		protected GridColumn gridColumn2;
		protected GridColumn gridColumn3;
		protected GridColumn gridColumn4;
		protected GridColumn gridColumn5;
		protected GridColumn gridColumn10;
		protected Grid gProjReviews;
		protected GridColumn gcReviewApplKey;
		protected NavigationBar nbSearchProjReview;
		protected GroupBox gbSearchCriteria;
		protected Button button1;
		protected SearchRange srIssuedDate;
		protected EditBox ebDepartment;
		protected EditBox ebApplName;
		protected EditBox ebAssignedTo;
		protected EditBox ebCompBy;
		protected SearchRange srStartedDate;
		protected SearchRange srCompletedDate;
		protected SearchRange srDueDate;
		protected EditBox ebResult;
		protected CheckBox cbUnassignedOnly;
		protected EditBox ebApNumber;
		protected MapDrawer MapDrawer1;
		protected SearchRange srReviewNo;
		protected EditBox ebReviewType;
		protected UserControlContainer uccAddress;
		protected Label lblAddress;
		protected GridColumn gcAddress;
		protected EditBox ebGroupName;
		protected CheckBox cbNoResultRecorded;
		protected GridColumn gridColumn6;	
		#endregion

		/// <summary>
		/// Empty handler: whatever this control does at load time comes from its markup and child
		/// controls.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The Load handler is attached before base.OnInit runs, so it is in place when the
			// Load event fires.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

	}


}
