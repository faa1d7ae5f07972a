/*
 * Declares the controls of a page that pairs a code-violation search with details of the violated
 * code. The search has an effective-only check box, code, group and description filters, and a
 * results grid showing text and effective and expiry dates. The details are the violated date,
 * status, status date, location and HTML comments. Page_Load is empty.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.Project
{
    public class ProjBulkRecordReviewProblems : Welririx.UI.Web.Controls.Page
    {
        protected HtmlForm Form1;
        protected NavigationBar NavigationBar1;		       
        protected GroupArea gbCodeViolationSearch;		
        protected CheckBox ckEffectiveOnly;
        protected EditBox ebCodeViol;
        protected EditBox ebCVGroup;
        protected EditBox ebDescription;
        protected GroupArea gbCodeViolationSearchGrid;
        protected Grid gdSearch;
        protected GridColumn gcCodeViol;
        protected GridColumn gcCVGrp;
        protected GridColumn gcDescription;
        protected GridColumn gcCodeViolText;
        protected GridColumn gcEffDate;
        protected GridColumn gcExpDate;
        protected GroupArea gbViolatedCode;
        protected EditBox ebViolatedDateTime;
        protected EditBox ebViolatedStatus;
        protected EditBox ebViolatedStatusDateTime;
        protected EditBox ebViolatedLocation;
        protected GroupBox gbHtmlComments;
        protected HTMLComments htmlCodeViolationComments;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
