/*
 * Code-behind for a tab user control whose only field is a UserControlContainer, the kind of
 * container InitViewEx scans for fellow grids. During OnInit it attaches an empty Load handler.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.Core.Applets;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Utility;
using Welririx.CDR.Project;

namespace Welririx.CDR.Project
{
	/// <summary>
	///	 ProjReviewProblemsTab handles user selection of an Review Problems and
	///      the result of the Problem's Inspection.
	/// </summary>
	public abstract class ProjReviewProblemsTab : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.UserControlContainer uccProbLogGrids;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		override protected void OnInit(EventArgs e)
		{
			// Attaches the Load handler before base.OnInit raises Init.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

	}
}
