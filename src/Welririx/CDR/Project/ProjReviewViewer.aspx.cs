/*
 * Code-behind for a page that shows review information through tabs, edit boxes, buttons,
 * navigation bars and grid columns. These controls are declared as protected fields so the
 * markup's controls bind to them by ID. During initialisation the designer's Load handler is
 * attached before the base OnInit runs, and that handler is empty.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Project;

namespace Welririx.CDR.Project
{
    public class ProjReviewViewer : InfoViewerPage
    {
        protected System.Web.UI.WebControls.TextBox TextBox1;
        protected NavigationBar NavigationBar1;
        protected GridColumn gcApplicantCapacity;
        protected GridColumn gcApplicantCapacityType;
        protected GridColumn gcApplicantCoName;
        protected GridColumn gcPrimaryApplicant;
        protected GridColumn gcApplicantEffective;
        protected GridColumn gcApplicantExpire;
        protected GridColumn gcApplicantComments;
        protected NavigationBar nbProjReviewViewer;
        protected TabPane tpApplInfo;
        protected GroupBox GroupBox1;
        protected EditBox ebReviewTypeNo;
        protected EditBox ebReviewType;
        protected EditBox ebReviewNo;
        protected Welririx.UI.Web.Controls.Button btPrevious;
        protected Welririx.UI.Web.Controls.Button btNext;
        protected MenuCommand mcProjRecordResults;
        protected TabPage tabPage7;
        protected TabPage tpgReviewDetailsPage;
        protected Welririx.UI.Web.Controls.Label PlanCopyMsg;
        protected System.Web.UI.WebControls.Label Label1;

        /// <summary>
        /// Left empty; InitializeComponent attaches it to the Load event.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so Page_Load is attached before the page
        /// goes on through its init and load stages.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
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
    }
}
