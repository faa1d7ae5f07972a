namespace Welririx.CDR.Project 
{ 
using System; 
///////////////////////////////////////////////////////////////////////////// 
using Welririx.UI.Web.Controls;

///////////////////////////////////////////////////////////////////////////// 
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web; 
using Welririx.UI.Web.ExtendedSecurity; 

/// <summary>
/// Code-behind for the review detail log page. ASP.NET fills these protected fields from markup
/// controls with the same IDs, so renaming a field breaks the binding.
/// </summary>
public class ProjReviewDetailLog : Page 
{ 

	// ********************************************************************** 
	// ** START CONTROLCODE -> Control Instancing Code 




	///////////////////////////////////////////////////////////////////////////// 
	// ControlCode GENERATOR -> Control
	///////////////////////////////////////////////////////////////////////////// 

	protected EditBox ebDescription;

	protected NavigationBar nbDetail;

	protected GroupBox GroupBox1;

	/// GridColumn Field: 
	/// ctl00_display Grid Id: gDetailsLog
	/// Column: id = GridColumn11
	protected GridColumn gridColumn1;

	/// GridColumn Field: 
	/// ctl00_display Grid Id: gDetailsLog
	/// Column: id = GridColumn14
	protected GridColumn gridColumn2;

	/// GridColumn Field: 
	/// ctl00_display Grid Id: gDetailsLog
	/// Column: id = GridColumn17
	protected GridColumn gridColumn3;

	/// <summary>
	/// No click handler is attached to button1 in this class.
	/// </summary>
	protected Button button1;

	/// Grid Field: 
	/// ctl00_display Grid Id: gDetailsLog
	protected Grid gDetailsLog;
















	///////////////////////////////////////////////////////////////////////////// 
	// ControlCode GENERATOR -> Handler
	///////////////////////////////////////////////////////////////////////////// 

	private void Page_Load(object sender, System.EventArgs e) { } 




	// ** END CONTROLCODE 
	// ********************************************************************** 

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
		// InitializeComponent must run before base.OnInit so the Load handler is attached before
		// Init completes. Reversing the order still attaches it, but after Init subscribers have
		// run.
		base.OnInit(e);
	}//OnInit 

	// 
	// ** START MAPPER CODE 
	// 

	//
	// WELRIRIX -> This method name is used as a flag by ControlCode Wizard.
	// Changing it will Cause FATAL Errors!
	// 

	private void InitializeComponent()
	{ 
		this.Load += new System.EventHandler(Page_Load); 

	}//InitializeComponent
	// 
	// ** END MAPPER CODE 
	// 
} //class ProjReviewDetailLog : Page 
} 
