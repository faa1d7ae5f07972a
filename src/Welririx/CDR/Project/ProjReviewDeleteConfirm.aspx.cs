namespace Welririx.CDR.Project
{ 
using System; 
///////////////////////////////////////////////////////////////////////////// 
// ControlCode GENERATOR -> using 

///////////////////////////////////////////////////////////////////////////// 
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web; 
using Welririx.UI.Web.Controls; 
using Welririx.UI.Web.ExtendedSecurity;

/// <summary>
/// Code-behind for the delete confirmation page. Its Load handler does no work, so the page has no
/// logic of its own in this class.
/// </summary>
public class ProjReviewDeleteConfirm : Page 
{ 

	// **********************************************************************
	// ** START CONTROLCODE -> Control Instancing Code

	protected NavigationBar NavigationBar1;

	protected GroupBox GroupBox1;

	/// <summary>
	/// The field name must match the control ID in the markup, or ASP.NET cannot bind it.
	/// </summary>
	protected TextButton tbProjDeleteConfirm;

	// ** END CONTROLCODE
	// **********************************************************************

	private void Page_Load(object sender, System.EventArgs e) { } 

	// **********************************************************************
	// WELRIRIX -> InitializeWelririxSecurityCode 

	// **********************************************************************
	// >>> START USER CODE - Declare custom local variables here


	//<<< END USER CODE 


	protected override void OnInit(EventArgs e)
	{
		// 
		// Avoid Recursion 
		// 
		InitializeComponent();
		// Wiring runs first, so the page ID and the Load handler are set before the base class
		// raises Init.
		base.OnInit(e);
	}//OnInit 

	// 
	// ** START MAPPER CODE 
	// 

	private void InitializeComponent()
	{ 
		// 
		// WELRIRIX -> This method name is used as a flag by ControlCode Wizard. 
		// Changing it will Cause FATAL Errors! 
		// 
		this.ID = "ProjInspectionDeleteConfirm"; 
		this.Load += new System.EventHandler(Page_Load); 

	}//InitializeComponent
	// 
	// ** END MAPPER CODE 
	// 
} //class ProjReviewDeleteConfirm : Page 
} 
