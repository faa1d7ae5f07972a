using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Document = Welririx.Document;

namespace Welririx.CDR.Project 
{
	/// <summary>
	/// Summary description for ProjReviewAssignTo.
	/// </summary> 
	public class ProjReviewAssignTo : Welririx.UI.Web.Controls.Page
	{
		#region Controls
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgReviewAssignTo;
		protected Welririx.UI.Web.Controls.EditBox ebAssignToDepartment;
		protected Welririx.UI.Web.Controls.CheckBox cbAssignToDepartment;
		protected Welririx.UI.Web.Controls.CheckBox cbAssignToEmp;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		#endregion				

		#region Event Handlers
		/// <summary>
		/// Left empty; the header title is already set in InitializeComponent during OnInit.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{

		}
		#endregion 
 
		#region Web_Forms_Designer_Generated_Code_Region
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the title and Load handler exist before base
			// initialization.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Project Review: Assign";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
