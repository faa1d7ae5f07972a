using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
  public class ProjReviewResultCodePopup : Welririx.UI.Web.Controls.Page
  {	
    protected Welririx.UI.Web.Controls.EditBox ebResultCode;
    protected Welririx.UI.Web.Controls.EditBox ebCodeDesc;
    protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
    protected Welririx.UI.Web.Controls.Grid gReviewResult;
    protected Welririx.UI.Web.Controls.NavigationBar NBProjReviewResultCodePopup;

    private void Page_Load( object sender, System.EventArgs e )
    {
      // InitializeComponent already sets the same title during OnInit; keep both strings in step,
      // since this assignment at Load wins.
      HeaderTitle = "ProjectApplicationReviewApplet";
    }

    #region Web Form Designer generated code
    override protected void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      // HeaderTitle and the Load handler are set by InitializeComponent before base.OnInit raises
      // Init.
      base.OnInit(e);
    }
		
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {    
      this.HeaderTitle = "ProjectApplicationReviewApplet";
      this.Load += new System.EventHandler(this.Page_Load);    
    }
    #endregion
  }
}
