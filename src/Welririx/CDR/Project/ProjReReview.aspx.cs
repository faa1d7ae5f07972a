using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Foundation;
using Welririx.Foundation.UI.Web;
using Welririx.Foundation.UI.Web.Controls;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Define the Project Review Re-review States.
	/// </summary>
	public class ProjReReview : Welririx.UI.Web.Controls.Page
	{
		#region Controls
		protected Welririx.UI.Web.Controls.TextTemplate ttNextSchedInfo;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox5; 
		protected Welririx.UI.Web.Controls.EditBox ebIssuedDate;
		protected Welririx.UI.Web.Controls.EditBox ebDepartment;
		protected Welririx.UI.Web.Controls.EditBox ebAssign;
		protected Welririx.UI.Web.Controls.EditBox ebDueDate;
		protected Welririx.UI.Web.Controls.NavigationBar NBProjReReview;
		#endregion
		
		#region Methods:Event_Handlers
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs after OnInit on every request, so this is the title the page shows.
			this.HeaderTitle = "Re-Review";
		}
		#endregion
        
		#region Web_Forms_Designer_Generated_Code_Region
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent comes first so the Load handler and title are in place before
			// base initialization.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Re-Review";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
