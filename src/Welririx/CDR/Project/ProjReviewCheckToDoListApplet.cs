/*
 * Backs a to-do list grid of reviews that are assigned to one employee, whose review result equals
 * a single space, and whose project application expires after today or has no expiry.
 * InitializeToDoListGrid builds the columns, saves the grid and reviewer ids in applet state and
 * fills the grid. UpdateToDoListGrid and the reload methods re-run the same query in
 * ReturnDataTable for later refreshes. The Record Results command opens a child applet for the
 * selected review, and its close callback ReloadReview2 refills the grid through
 * LoadNotResolvedReview, which targets a Grid or a GridState depending on InViewPage.
 */
namespace Welririx.CDR.Project 
{ 
using System; 
///////////////////////////////////////////////////////////////////////////// 
using System.ComponentModel; 
///////////////////////////////////////////////////////////////////////////// 
using System.Collections.Specialized; 
using Welririx.Core; 
using Welririx.Core.Data; 
using Welririx.Core.AccessControl; 
using Welririx.Core.Data.Paging;
using Welririx.UI.Web; 
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events; 
using Welririx.Resources;
using Welririx.Property;

public class ProjReviewCheckToDoListApplet : VisualApplet, IToDoList 
{ 
	#region ProjReviewCheckToDoList Local Variables 

	/// <summary>
	/// Name under which the Review component is kept in CompList; the same name is given to the
	/// page item in GetMainBusObjPageCollection.
	/// </summary>
	private const string m_REV				= "Review";
	//to do grid to store the review grid id.
	private const String m_REV_GRID_ID		= "gProjReview";
	#endregion 
	/// <summary>
	/// Display grid id kept in applet state under the gProjReview key rather than in a field;
	/// SetToDoListGridId writes it and LoadNotResolvedReview reads it.
	/// </summary>
	private string m_DispGridId
	{
		get{ return ( GetStateValue(m_REV_GRID_ID) as string );}
		set{ SaveStateValue(m_REV_GRID_ID, value );}
	}//private string 

	#region Overridden methods from VisualApplet
	//*************************************************

	protected override Result SetDefaultValues()
	{
		// After the base defaults succeed, the component list is emptied and a new Review
		// component is added. Any exception is shown in an error box, and the last result assigned
		// is returned.
		Result result = Result.Success;
		try
		{
			result = base.SetDefaultValues();
			if (result.IsSuccess)
			{

				// Emptied first so that afterwards the list holds at most the Review added below.
				result = CompList.Clear();

				if(result.IsSuccess)
				{
					IReview rev = ((IReview)ServerApplication.NewComponent("Welririx.CDR.Project.Review",null,CurrentUser)); 
					if (rev != null)
					{

						// The new review starts out assigned to the signed-in user's employee, the
						// same employee the to-do query falls back to when no reviewer is given.
						rev.AssignedTo.EmployeeID			= CurrentUser.Employee.EmployeeID;	
						CompList.Add(rev,m_REV);
					}
				}
			}
		 }
		catch (Exception e)
		{
			OpenErrorBox(e);
		}
		return result;
	}//SetDefaultValues()

	//***************************************************
	protected override void CleanUpStateSettings()
	{
		base.CleanUpStateSettings();
		
		//if you had any state variable that you want to clean up on transaction complete or cancel, 
		//do it here.
		ClearStateValue(m_REV_GRID_ID);
		// Besides the display grid id, this drops the paging value and the reviewer and grid ids
		// that InitializeToDoListGrid saves.
		ClearStateValue("CurrentPage");
		ClearStateValue("ReviewerID");
		ClearStateValue("GridID");

	}
	#endregion


	#region Methods for implementing IToDoList interface
	///////////////////////////////////////////////////////////////////////////// 
	public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl) 
	{
		//BusObjPageItem is being created for our own Component.
		BusObjColl = new BusObjPageCollection(); 
		
		// The only item in the collection: the to-do page, paired with the project namespace and
		// the Review component name.
		BusObjPageItem pitem1 = new BusObjPageItem("ProjReviewCheckToDoList.aspx","Welririx.CDR.Project",m_REV);				
		BusObjColl.Add(pitem1);

		return Result.Success;
	}//GetMainBusObjPageCollection

	#endregion

	#region IToDoList Members for Applet


	///////////////////////////////////////////////////////////////////////////// 
	public Result InitView(object key)
	{
		// Nothing is prepared here; the view reports success whatever key is passed.
		Result result = Result.Success;
		return result;
	}
	///////////////////////////////////////////////////////////////////////////// 
	public Result UpdateToDoListGrid(string gridId,GridState gstate,IAccessUser user, StringDictionary parameters)
	{
		// Refresh path: re-queries the reviews assigned to the given user's employee. If the query
		// fails or no grid state is passed, the grid state is left as it is and the query result
		// is returned.
		DataTablePager resultTable				= null;

		//Get the data table for the employee
		Result result = ReturnDataTable( user.Employee.EmployeeID, out resultTable );	 

		// update assigned grid
		if (gstate != null && result.IsSuccess)
		{
			gstate.AddData(resultTable,false);
		}


		return result;
	}//UpdateToDoListGrid 
	///////////////////////////////////////////////////////////////////////////// 
	public Result SetToDoListGridId(string gridId)
	{
		// Stored in state so that later reloads in LoadNotResolvedReview know which grid to fill.
		m_DispGridId = gridId;
		return Result.Success;
	}
	///////////////////////////////////////////////////////////////////////////// 
	public Result InitializeToDoListGrid(Grid grid,IAccessUser user, StringDictionary parameters)
	{
		//Initialize all the grids in here.
		grid.Columns.Clear();
		grid.UseBindForId	= true;
		// Single selection, because OnRecordResult reads one SelectedKey. Sorting defaults to the
		// due date column SUSPDT defined below.
		grid.MultiSelect	= false;
		grid.SortColumn	= "SUSPDT";

		//Save the grid id, it will be used later for refresh the grid
		SaveStateValue("GridID", grid.ID);

		//Save the reviewer to be used for future re-query
		String sReviewer			= user.Employee.EmployeeID;
		SaveStateValue("ReviewerID", sReviewer);
		DataTablePager resultTable	= null;

		// Get the data
		ReturnDataTable( user.Employee.EmployeeID, out resultTable );

		
		//add columns to the grid
		GridColumn gridCol					= new GridColumn( "APPROJREVIEWKEY", "Review #", "Review.ReviewKey" );
		// Integer review key with no decimals; its zoom opens the review viewer applet using the
		// row's APPROJREVIEWKEY value.
		gridCol.DataType					= DataType.Integer;
		gridCol.ZoomColumn					= "APPROJREVIEWKEY";
		gridCol.DecimalPlaces				= 0;
		gridCol.Moniker						= "Welririx.CDR.Project.Review";
		gridCol.Zoom						= "Welririx.CDR.Project.ProjReviewViewerApplet";
		grid.Columns.Add( gridCol );


		// The address column is rendered by the address columns applet in Compact mode.
		gridCol								= new GridColumn( "ADDRKEY", "Address", "Review.ProjectApplication.Address");		
		gridCol.SourceMoniker				= "Welririx.Property.AddressColumnsApplet";
		gridCol.SourceMode					= "Compact";
		gridCol.Moniker						= "Welririx.CDR.Project.Review";
		grid.Columns.Add( gridCol );

		gridCol								= new GridColumn( "REVIEWTYPE", "Review Type", "Review.ReviewType.Code" );
		gridCol.Moniker						= "Welririx.CDR.Project.Review";
		grid.Columns.Add( gridCol );

		gridCol								= new GridColumn( "TYPENO", "#", "Review.ReviewTypeNumber");
		gridCol.Moniker						= "Welririx.CDR.Project.Review";
		grid.Columns.Add( gridCol );

		gridCol								= new GridColumn( "APNO", "A/P #", "Review.ProjectApplication.ApplicationNumber" );
		// Zooms to the project application viewer by APPROJKEY, a value supplied by the hidden
		// column at the end of the grid.
		gridCol.ZoomColumn					= "APPROJKEY";
		gridCol.Zoom						= "Welririx.CDR.Project.ProjApplicationViewerApplet";
		gridCol.Moniker						= "Welririx.CDR.Project.Review";
		gridCol.Width						= 100;
		grid.Columns.Add( gridCol );

		gridCol								= new GridColumn( "APTYPE", "Application Type", "Review.ProjectApplication.ApplicationType.ApplicationType"  );
		gridCol.Moniker						= "Welririx.CDR.Project.Review";
		grid.Columns.Add( gridCol );

		gridCol								= new GridColumn( "ISSDTTM", "Issued", "Review.IssuedDateTime");
		gridCol.Moniker						= "Welririx.CDR.Project.Review";
		grid.Columns.Add( gridCol );

		gridCol								= new GridColumn( "SUSPDT", "Due Date", "Review.DueDate" );
		gridCol.Moniker						= "Welririx.CDR.Project.Review";
		grid.Columns.Add( gridCol );

		//Hidden column to hold the parent key of the review
		gridCol								= new GridColumn( "APPROJKEY", "", "Review.ProjectApplication.ProjectApplicationKey" );
		// Never displayed, but it carries the key the A/P # column zooms on.
		gridCol.HideAlways					= true;
		gridCol.Moniker						= "Welririx.CDR.Project.Review";
		grid.Columns.Add( gridCol );

		//key column should be specified to control the grid
		grid.KeyColumn				= "APPROJREVIEWKEY";
		// Every column above names a field path that ReturnDataTable selects, either directly or
		// through the address search parameters.
		grid.AddData(resultTable);

		//result of the data will be succeed, as long as we have created the grid successfully
		Result result =  Result.Success;
		return result;
	}//InitializeToDoListGrid
	///////////////////////////////////////////////////////////////////////////// 
	public Result PopulateToDoListActionCommands(MenuCommandCollection commands)
	{
		//Add additional action commands for each to do list grid in this function.
		//The first string is the descriptive name of the command.
		//The second string is the event to raise
		commands.Add(new MenuCommand("Record Results", "OnRecordResult"));

		Result result						= Result.Success;
		return result;
	}//PopulateToDoListActionCommands

	///////////////////////////////////////////////////////////////////////////// 
	public Result OnRecordResult(string sGridId) 
	{ 
		// Handler for the Record Results command. It reads the selected key of the grid whose id
		// is passed in, and for a key above 1 opens the record result applet for that review with
		// ReloadReview2 as the callback. With nothing selected the key stays 0 and no applet
		// opens. The method itself returns Success.
		Result result							= Result.Success;

		GridState gstate						= GetControlValue(sGridId) as GridState;

		//Get the review key
		int nReviewKey							= 0;
		object orevKey							= gstate.SelectedKey;

		if (orevKey !=null)
		{
			// Unboxing cast: the selected key must be a boxed int, which matches the integer key
			// column.
			nReviewKey							= (int)orevKey;
		}

		if (nReviewKey > 1)
		{
			// bring up record result page
			EventDelegate dele					= new EventDelegate( ReloadReview2 );
			CallChildApplet ("Welririx.CDR.Project.ProjReviewRecordResultApplet", dele, nReviewKey);	
		}

		return result;
	}//OnRecordResult()
	///////////////////////////////////////////////////////////////////////////// 
	public Result OnValidate() 
	{ 
		Result result						= Result.Success;
		return result;

	}// OnValidate()

	 /////////////////////////////////////////////////////////////////////////////
	public Result ReloadReview()
	{	
		// Reads the reviewer from the ebReviewer control. When that control has no value, null is
		// passed on and LoadNotResolvedReview uses the current user's employee.
		Result result						= Result.Success;
		try
		{
			//Get all the review for this reviewer
			object oRev						= GetControlValue("ebReviewer");     
			string sEmployeeID				= oRev == null ? null : oRev.ToString();

			result							=  LoadNotResolvedReview(sEmployeeID);
		}
		catch (Exception e)
		{
			OpenErrorBox(e);            

		}//catch
		return result;
	}//ReloadReview


	/////////////////////////////////////////////////////////////////////////////
	public Result ReloadReview2(params object[] parameters)
	{	
		// Has the params signature EventDelegate needs, so closing a child applet triggers
		// ReloadReview; the parameters are not passed on.
		Result result						= Result.Success;
		result								= ReloadReview();
		return result;
	}//ReloadReview2

	/////////////////////////////////////////////////////////////////////////////
	public Result ReviewerPopupSearch()
	{
		Result result						= Result.Success;

		// Opens the inspector popup applet over Welririx.Resources.Employee, keyed by
		// Employee.EmployeeID, and calls SystemPopupClosed when the popup closes.
		result					= CallChildApplet("Welririx.Resources.InspectorPopupApplet", new EventDelegate(SystemPopupClosed), true, true, "Welririx.Resources.Employee", "Employee.EmployeeID");
		return result;
	}//ReviewerPopupSearch

	/////////////////////////////////////////////////////////////////////////////
	private Result LoadNotResolvedReview(string sEmployeeID)
	{	
		//Load the grid/grid state with adhoc query results
		Result result						= Result.Success;

		try
		{
			// InViewPage picks the target. When true, the table goes into the Grid control found
			// by id. When false, it goes into that control's GridState value. Both use the grid id
			// saved by SetToDoListGridId.
			bool bPage						= InViewPage;
			DataTablePager resultTable		= null;
			
			if (sEmployeeID == null)
			{
				// A null reviewer means the current user's own reviews.
				sEmployeeID					= CurrentUser.Employee.EmployeeID;
			}

			result							= ReturnDataTable(sEmployeeID, out resultTable );
			if (result.IsSuccess)
			{
				if (bPage)
				{
					result					= LoadDataTableToGrid(resultTable, m_DispGridId );
				}
				else
				{
					result					= LoadDataTableToGridState(resultTable, m_DispGridId );
				}
			}
		}
		catch (Exception e)
		{
			OpenErrorBox(e);            
		}//catch
		return result;
	}//LoadNotResolvedReview
	
	
	/////////////////////////////////////////////////////////////////////////////
	private Result LoadDataTableToGrid(DataTablePager table, string sGridName )
	{	
		//Load the grid/grid state with adhoc query results
		Result result						= Result.Success;

		try
		{
			// Direct cast: a control with this id that is not a Grid throws. The exception is
			// caught below, and result is left as Success.
			Grid resultGrid					= (Grid)FindControl(sGridName); 

			if (table != null && resultGrid != null)
			{
				result						= resultGrid.AddData(table);
			}
			else
			{                
				// Code 32004 is returned both for a null table and for a grid that was not found.
				result						= new Result(32004L, ResultSeverity.Failure, "Invalid data table or grid found while loading search results.");
			}
		}

		catch (Exception e)
		{
			OpenErrorBox(e);            
		}//catch

		return result;
	}//LoadDataTableToGrid

	/////////////////////////////////////////////////////////////////////////////
	private Result LoadDataTableToGridState(DataTablePager table, string sGridName )
	{	
		//Load the grid/grid state with adhoc query results
		Result result						= Result.Success;

		try
		{
			if (sGridName == null)
			{
				// Falls back to the id InitializeToDoListGrid saved when no display grid id is
				// available.
				sGridName					= ( (string)GetStateValue("GridID") );
			}

			GridState gridState				= GetControlValue(sGridName) as GridState;

			if (table != null && gridState != null)
			{	
				result						= gridState.AddData(table);
			}
			else
			{                
				result						= new Result(32004L, ResultSeverity.Failure, "Invalid data table or grid found while loading search results.");
			}
		}

		catch (Exception e)
		{
			OpenErrorBox(e);            
		}//catch

		return result;
	}//LoadDataTableToGridState

	/// <summary>
	/// Gets the data table for this Applet based on what the state of the processing page
	/// </summary>
	private Result ReturnDataTable(String sEmployeeID,out DataTablePager dt )
	{
		// Builds an ad hoc query. sColl1 lists the selected fields and sColl2 the filters. A
		// schema joining the project application, application type, address and review type tables
		// is assembled before the select. dt stays null unless the select succeeds. An exception
		// is shown and turned into a 32004 failure carrying its message.
		Result result						= Result.Success;
		dt									= null;

		try
		{
			//Load the grid/grid state with adhoc query results
			DBOperativeCollection sColl1			= new DBOperativeCollection();
			
			// The grid columns in InitializeToDoListGrid read these same field paths.
			sColl1.Add(							   new IDOperativeByCommonID ( "CDR.Project","Review.ReviewKey" ));
			sColl1.Add(							   new IDOperativeByCommonID ( "CDR.Project","Review.ReviewType.Code" ));
			sColl1.Add(							   new IDOperativeByCommonID ( "CDR.Project","Review.ReviewTypeNumber" ));
			sColl1.Add(							   new IDOperativeByCommonID ( "CDR.Project","Review.DueDate" ));
			sColl1.Add(							   new IDOperativeByCommonID ( "CDR.Project","Review.IssuedDateTime" ));
			sColl1.Add(							   new IDOperativeByCommonID ( "CDR.Project","Review.ProjectApplication.ApplicationNumber" ));
			sColl1.Add(							   new IDOperativeByCommonID ( "CDR.Project","Review.ProjectApplication.ApplicationType.ApplicationType" ));
			sColl1.Add(							   new IDOperativeByCommonID ( "CDR.Project","Review.ProjectApplication.ProjectApplicationKey" ));


			IAddress iAddress							= (IAddress)ServerApplication.NewComponent("Welririx.Property.Address",null,CurrentUser);
			// Hands sColl1 to the address component for the application address path.
			result										= iAddress.GetSearchParams("CDR.Project","Review.ProjectApplication.Address",sColl1,null,null,false,false);

			//Where
			DBOperativeCollection sColl2				= new DBOperativeCollection();
			// Filters: assigned to this employee, and a review result equal to a single space.
			sColl2.Add(							   new IDOperativeByCommonID ( "CDR.Project","Review.AssignedTo",ComparisonOperator.Equals,sEmployeeID)); 
			sColl2.Add(							   new IDOperativeByCommonID ( "CDR.Project","Review.ReviewResult",ComparisonOperator.Equals," ")); 
			
			DBOperativeCollection sColl3				= new DBOperativeCollection();
			// The two expiry tests, after the server's current date or no date at all, form a
			// nested collection added to the filters with the And and Or concatinators.
			sColl3.Add<IReview>						   (x => x.ProjectApplication.ExpireDateTime > ServerApplication.GetDateToday());
			sColl3.Add<IReview>						   (x => x.ProjectApplication.ExpireDateTime == null);
			sColl2.Add								  (new IDOpNestCollection(sColl3,Concatinator.And,Concatinator.Or));
			
			DataSource dataSource						= new DataSource();
			if (dataSource != null)
			{
				SchemaLoader schemaLoader				= ServerApplication.GetSchemaLoader( CurrentUser.GetProvider() ) ;
				CDBSchema schema						= null;
				// The schema starts from the project application tables and grows one step at a
				// time. Any failed step returns at once, with dt still null.
				result                                  = schemaLoader.GenerateSchemaByCommonID( "CDR.Project","Review.ProjectApplication", ref schema );
				if ( !result.IsSuccess )
				{
					return result;
				}
				result                                  = schemaLoader.AddToSchemaByCommonID( "CDR.Project","Review.ProjectApplication.ApplicationType", ref schema );
				if ( !result.IsSuccess )
				{
					return result;
				}

				result									= iAddress.AddTablesToSchema(schemaLoader,"CDR.Project","Review.ProjectApplication.Address", ref schema);
				if ( !result.IsSuccess )
				{
					return result;
				}
				result									= schemaLoader.AddToSchemaByCommonID( "CDR.Project","Review.ReviewType", ref schema );
				if ( !result.IsSuccess )
				{
					return result;
				}
				result										= dataSource.Init( schema, CurrentUser.GetProvider() );
				if ( result.IsSuccess )
				{
					DataSetPager ds							= null;
					// Only the first table of the returned set is handed back.
					result									= dataSource.Select_AsSingleTable(sColl1, sColl2, null, ref ds);
					if ( result.IsSuccess ) 
					{ 
						dt									= ds.Tables[0]; 
					} 
				}
			}
		}

		catch (Exception e)
		{
			OpenErrorBox(e); 
			result = new Result(32004L, ResultSeverity.Failure, e.Message, e);
		}

		return result;
	}
	#endregion

}//class ProjReviewCheckToDoListApplet
} 
