/*
 * Server-side half of the review search user control: protected fields bound by name to the grid,
 * edit boxes, buttons, group box, navigation bar and grid columns in its markup, plus designer
 * wiring of the Load event. The search applet finds these controls by name, such as the grid whose
 * name contains "gProjReviews" and the edit box containing "ebGroupName".
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.CDR;
using Welririx.CDR.Module;

namespace Welririx.CDR.Project
{
    public abstract class ProjReviewRecordResultSearch	: System.Web.UI.UserControl
	{
        protected Welririx.UI.Web.Controls.Grid gProjReviews;
        protected Welririx.UI.Web.Controls.EditBox ebReviewer;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Button button4;
        protected Welririx.UI.Web.Controls.Button button5;
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.GridColumn gcReviewDueDate;
        protected Welririx.UI.Web.Controls.GridColumn gcReviewTypeNo;
        protected Welririx.UI.Web.Controls.EditBox ebGroupName;
        protected Welririx.UI.Web.Controls.Button button1;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent runs first so Page_Load is subscribed during Init, before the Load
        /// phase begins.
        /// </summary>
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
            this.Load += new System.EventHandler( this.Page_Load );
        }

    }
}
