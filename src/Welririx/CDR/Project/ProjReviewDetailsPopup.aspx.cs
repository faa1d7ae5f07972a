namespace Welririx.CDR.Project 
{ 
using System; 
///////////////////////////////////////////////////////////////////////////// 
// ControlCode GENERATOR -> using 


using Welririx.UI.Web.Controls;

///////////////////////////////////////////////////////////////////////////// 
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web; 
using Welririx.UI.Web.ExtendedSecurity; 

/// <summary>
/// Code-behind for the review details popup. The grid, its columns and the buttons are declared
/// here only so the markup controls bind by ID. Page_Load does no work.
/// </summary>
public class ProjReviewDetailsPopup : Page 
{ 

	// **********************************************************************
	// ** START CONTROLCODE -> Control Instancing Code




	/////////////////////////////////////////////////////////////////////////////
	// ControlCode GENERATOR -> Control
	/////////////////////////////////////////////////////////////////////////////


	/// GridColumn Field: 
	/// display Grid Id: ReviewDetailTypeGrid
	/// Column: intName
	protected GridColumn intName;

	/// <summary>
	/// The field name must match the navigation bar's ID in the markup.
	/// </summary>
	protected NavigationBar PageNavBar;

	/// <summary>
	/// None of button1, button2 or button3 gets a handler in this class. Renaming any of them still
	/// breaks the binding to its markup control.
	/// </summary>
	protected Button button1;

	protected Button button2;

	protected Button button3;

	/// GridColumn Field: 
	/// display Grid Id: ReviewDetailTypeGrid
	/// Column: gridColumn1
	protected GridColumn gridColumn1;

	/// GridColumn Field: 
	/// display Grid Id: ReviewDetailTypeGrid
	/// Column: gridColumn2
	protected GridColumn gridColumn2;

	/// GridColumn Field: 
	/// display Grid Id: ReviewDetailTypeGrid
	/// Column: gridColumn3
	protected GridColumn gridColumn3;

	/// GridColumn Field: 
	/// display Grid Id: ReviewDetailTypeGrid
	/// Column: gridColumn4
	protected GridColumn gridColumn4;

	/// GridColumn Field: 
	/// display Grid Id: ReviewDetailTypeGrid
	/// Column: gridColumn5
	protected GridColumn gridColumn5;

	/// Grid Field: 
	/// display Grid Id: ReviewDetailTypeGrid
	protected Grid ReviewDetailTypeGrid;

	/// GridColumn Field: 
	/// display Grid Id: ReviewDetailTypeGrid
	/// Column: gridColumn6
	protected GridColumn gridColumn6;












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
		// The wiring is done before the base init, so the ID-matched controls and the Load handler
		// are ready when the page reaches Load.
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
} //class ProjReviewDetailsPopup : Page 
} 
