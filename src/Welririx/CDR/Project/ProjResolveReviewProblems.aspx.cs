/*
 * Code-behind for the resolve-review-problems page. It declares the form's controls (a group area,
 * edit boxes for the resolution code, date/time, resolver and version, and a comments area) and
 * does no work of its own on load.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.Foundation;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Define the ProjResolveReviewProblems States
	/// </summary>
	public class ProjResolveReviewProblems : Welririx.UI.Web.Controls.Page
	{
        #region Controls
        protected System.Web.UI.HtmlControls.HtmlForm form1; 
        protected Welririx.UI.Web.Controls.GroupArea gbViolatedCode;
		/// <summary>
		/// These edit boxes correspond by name to the resolution fields the applet returns on save.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebResolveCode; 
        protected Welririx.UI.Web.Controls.EditBox ebResolutionDateTime; 
        protected Welririx.UI.Web.Controls.EditBox ebResolvedBy;
        protected Welririx.UI.Web.Controls.EditBox ebResolvedVersion;
        protected Welririx.UI.Web.Controls.GroupBox gbHtmlComments; 
        protected Welririx.UI.Web.Controls.HTMLComments htmlReviewProblemsComments; 
        #endregion

        #region Event Handlers
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
        #endregion
    }
}
