/*
 * Code-behind for the page that creates a project review. It declares the edit boxes, group boxes,
 * attachments control and comments control that the page uses. At init it names the applet that
 * drives the page and sets the header title. Page_Load is attached to Load but has an empty body.
 */
namespace Welririx.CDR.Project
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    
    public class CreateProjReview : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.NavigationBar nbCreateProjReview;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationNumber;
        protected Welririx.UI.Web.Controls.EditBox ebReviewType;
        protected Welririx.UI.Web.Controls.EditBox ebDepartment;
        protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
        protected Welririx.UI.Web.Controls.EditBox ebDueDate;


        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        override protected void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit, so Applet, HeaderTitle and the Load
            // handler are already set when the base page initialises.
            InitializeComponent();
            base.OnInit(e);
        }
		
        private void InitializeComponent()
        {    
            this.Applet = "Welririx.CDR.Project.CreateReviewApplet";
            this.HeaderTitle = "Create Project Review";
            this.Load += new System.EventHandler(this.Page_Load);

        }

        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
        protected Welririx.UI.Web.Controls.EditBox ebIssuedDate;
        protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
        protected Welririx.UI.Web.Controls.HTMLComments hcComments;
    }
}
