namespace Welririx.CDR.Project
{
using System;
/////////////////////////////////////////////////////////////////////////////
// ControlCode GENERATOR -> using

/////////////////////////////////////////////////////////////////////////////
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;

/// <summary>
/// User control with no fields and no logic of its own. Page_Load is wired but empty.
/// </summary>
public class ProjReviewDetailBlankPage : System.Web.UI.UserControl 
{
	private void Page_Load(object sender, System.EventArgs e) { } 

	// **********************************************************************
	// ** START MAPPER CODE

	protected override void OnInit(System.EventArgs e)
	{
		// 
		// Avoid Recursion 
		// 
		InitializeComponent();
		// The Load handler is attached before base.OnInit, the same order the pages in this folder
		// use.
		base.OnInit(e);
	}//OnInit
	
	// 
	// WELRIRIX -> This method name is used as a flag by ControlCode Wizard. 
	// Changing it will Cause FATAL Errors! 
	// 

	private void InitializeComponent()
	{    
		this.Load += new System.EventHandler(Page_Load);
	}//InitializeComponent

	// ** END MAPPER CODE
	// 

} //class ProjReviewDetailBlankPage : System.Web.UI.UserControl 
} 
