/*
 * Declares a web form page that holds edit boxes, a group box, a comments control and a navigation
 * bar as protected fields, and that attaches an empty handler to its Load event during
 * initialization, so the class runs no logic of its own on load.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using Welririx.LU;
using Welririx.UI.Web.Controls;
using Welririx.Utility;

using Welririx.CDR.EnumTypes;
using Welririx.CDR.BusinessObjects;
using Welririx.CDR.Controllers;
using Welririx.CDR.Criteria;

using Welririx.Security;


namespace Welririx.CDR
{
	public class ProjReviewProblem : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// None of these control fields is read or written anywhere in this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments2;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox5;
		protected Welririx.UI.Web.Controls.EditBox ebResolvedVersion;
		protected Welririx.UI.Web.Controls.EditBox ebResolvedBy;
		protected Welririx.UI.Web.Controls.EditBox ebResolutionDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebResolveCode;
		protected Welririx.UI.Web.Controls.EditBox ebRecordedVersion;
		protected Welririx.UI.Web.Controls.EditBox ebRecordedBy;
		protected Welririx.UI.Web.Controls.EditBox ebRecordedDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebProblem;
		protected Welririx.UI.Web.Controls.NavigationBar NBBldgConditions;
  
  protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //

      InitializeComponent();
      
      // InitializeComponent runs before base.OnInit, so the Load handler is attached before the
      // base initialization step.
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

		/// <summary>
		/// Runs on every load of the page, postbacks included, and does nothing.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
