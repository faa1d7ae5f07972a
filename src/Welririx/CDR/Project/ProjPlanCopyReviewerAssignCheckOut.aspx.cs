/*
 * Code-behind for the page the reviewer assign and check out applet opens in an 800 by 536 modal
 * window when assigning and checking out. It only declares the page's controls as protected fields
 * and attaches an empty Load handler during initialization.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjPlanCopyReviewerAssignCheckOut.
	/// </summary>
	public class ProjPlanCopyReviewerAssignCheckOut : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbPlanCopyEdit;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.DropDownItem ddiCheckedIn;
        protected Welririx.UI.Web.Controls.DropDownItem ddiReviewer;
        protected Welririx.UI.Web.Controls.DropDownItem ddiApplicant;
        protected Welririx.UI.Web.Controls.DropDownItem ddiOutsource;
        protected Welririx.UI.Web.Controls.GridColumn gcPlanCopyId;
        /// <summary>
        /// The applet's save rule reads this grid's state and parses the first cell of the first
        /// selected row as the plan copy key; with no row selected it shows a message instead.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gPlanCopy;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox3;
        protected Welririx.UI.Web.Controls.EditBox ebStatusDate;
        protected Welririx.UI.Web.Controls.EditBox ebLocation;
        protected Welririx.UI.Web.Controls.HTMLComments htmlComments;
        protected Welririx.UI.Web.Controls.GroupBox gbComments;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox2;

		/// <summary>
		/// Empty; it runs only because InitializeComponent attaches it to Load.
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
			// InitializeComponent runs first, so the Load handler is attached before base
			// initialization continues.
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
