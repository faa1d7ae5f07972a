using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjPlanCopyPopup.
	/// </summary>
	public class ProjPlanCopyPopup : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Filled from the markup control whose ID matches this name, so the field and the .aspx
		/// must be renamed together.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid PlanCopyGrid;
		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
