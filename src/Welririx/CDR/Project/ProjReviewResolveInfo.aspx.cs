using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
  /// <summary>
  /// Page resolves to Welririx.UI.Web.Controls.Page because System.Web.UI is not imported; that
  /// base supplies HeaderTitle.
  /// </summary>
  public class ProjReviewResolveInfo : Page
  {	
    protected Welririx.UI.Web.Controls.NavigationBar NBProjResolveInfo;
    protected Welririx.UI.Web.Controls.EditBox EBResolveDateTime;
    protected Welririx.UI.Web.Controls.TextTemplate ttResolveInfo;
    protected Welririx.UI.Web.Controls.EditBox EBResolution;

    private void Page_Load(object sender, System.EventArgs e)
    {
      // Set on every request, postbacks included, since there is no IsPostBack check.
      HeaderTitle = "Resolution Information";
    }

    #region Web Form Designer generated code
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
    #endregion
  }
}
