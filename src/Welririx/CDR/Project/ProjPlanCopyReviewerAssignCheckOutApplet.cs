using System;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjPlanCopyReviewerAssignCheckOutApplet.
    /// 
    /// Handles the reassigning of assigned plan copies. Also the initial assigning 
    /// and checking out of plan copies.
	/// </summary>
	public class ProjPlanCopyReviewerAssignCheckOutApplet : ChildVisualApplet
	{
        /// <summary> Key of component held in the component list that is the plan copy </summary>
        private const string PLANCOPY = "PlanCopy";

        /// <summary> Key of component held in the component list that is the plan copy location </summary>
        private const string PLANCOPYLOCATION = "PlanCopyLocation";

        /// <summary>This applet's window title for page width and height "800 x 536"</summary>
        private const string WINDOW_TITLE = "Reviewer Assign and Check Out Plan Copy";
        
        /// <summary>Plan Copy component moniker</summary>
		private const string PLANCOPYMONIKER = "Welririx.CDR.Project.PlanCopy";
        
        /// <summary>Plan Copy Location component moniker</summary>
		private const string PLANCOPYLOCATIONMONIKER = "Welririx.CDR.Project.PlanCopyLocation";

        /// <summary>Key of component held in the component list that is the review</summary>
        private const string REVIEW = "Review";

        /// <summary>Holds value if checking out is valid </summary>
		private const string CHECKOUT = "CheckOut";

        /// <summary>Plan Copy Review component moniker</summary>
		private const string PLANCOPYREVIEW = "Welririx.CDR.Project.PlanCopyReview";

        /// <summary> Invalid copy number error message </summary>
		private const string m_InvalidCopyNumber= "Invalid Copy Number";

        //List Control constant
        /// <summary> Holds value for the Plancopy List box </summary>
		private const string PLANCOPIES = "PlanCopies";			
								
		public ProjPlanCopyReviewerAssignCheckOutApplet()
		{
		}

		/// <summary>
		/// Gets the applet Page's Url. 
		/// </summary>
        protected override string PageUrl
		{
			get
			{
				return ( PagePath + "/ProjPlanCopyReviewerAssignCheckOut.aspx" );
			}
		}

        /// <summary>
        /// Session source of the SOURCEID of the modal popup for change of ownership target
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                // The key includes VContext.InstanceId, so each instance id gets its own session
                // entry for the popup source.
                return VContext.InstanceId + "_SOURCE";
            }
        }


        /// <summary>
        /// Cleans up any state setting that have been saved.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Removes the values this applet stores under these keys so that a later run starts
            // without them.
            ClearStateValue( SessionPopupSource );
            ClearStateValue( "bAssignAndCheckOut" );
        }

		#region OnLoad
		/// <summary>
		/// Handles setting the default values.
		/// </summary>
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		protected override Result SetDefaultValues()
		{
			Result rResult = Result.Success;

			try
			{
				// If the base call throws, the error box is shown and Success is returned.
				rResult = base.SetDefaultValues ();
			}
			catch ( Exception e ) 
			{
				OpenErrorBox ( e ); 
			} 

			return ( rResult );
		}

		/// <summary>
		/// Called when the applet loads or the cancel button is clicked.
		/// </summary>
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		protected override Result InitialLoad()
		{																
			Result rResult = Result.Success;

            rResult = base.InitialLoad();
			
			IPlanCopy planCopy = (IPlanCopy )CompList.GetByID(PLANCOPY);
			if( planCopy != null )
			{
                //set the current location and date to now
				planCopy.CurrentLocationDateTime = System.DateTime.Now;
			}

			return rResult;
		}
		#endregion

		#region Public methods
        /// <summary>
        /// Handles the setting up of the applet. Loads the plan copies into a directory applet
        /// and opens up the applet's page in a modal window.
        /// </summary>
        /// <param name="review">The current review component.</param>
        /// <param name="bAssignAndCheckOut">True if check out plan copy, false if just assign a plan copy.</param>
        /// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
        public Result InitView(object review, bool bAssignAndCheckOut)
		{
			Result rResult = Result.Success;

			try 
			{
                //store flag in state
				SaveStateValue("bAssignAndCheckOut", bAssignAndCheckOut );

                //create and add plan copy component
				IPlanCopy planCopy = (IPlanCopy) NewComponent(PLANCOPYMONIKER);
				if (planCopy != null)
				{
					CompList.Add(planCopy,PLANCOPY);
				}

                //create and add plan copy location component
				IPlanCopyLocation planCopyLocation = (IPlanCopyLocation) NewComponent(PLANCOPYLOCATIONMONIKER);
				if (planCopyLocation != null)
				{
					CompList.Add(planCopyLocation,PLANCOPYLOCATION);
				}

                //add review to conponent list
				CompList.Add( ( IReview ) review, REVIEW );

                //create two collections used to load the plan copies in the popup
				IPlanCopyCollection planCopies = ( IPlanCopyCollection ) ServerApplication.NewComponent(
					"Welririx.CDR.Project.PlanCopyCollection", null, CurrentUser );
				IPlanCopyReviewCollection planCopyReviews = ( IPlanCopyReviewCollection ) ServerApplication.NewComponent(
					"Welririx.CDR.Project.PlanCopyReviewCollection", null, CurrentUser );
				if( planCopies != null && planCopyReviews != null )
				{
                    //set the plan copy key to 1
					int assignedPlanCopyKey = 1;
                    //set the planCopyReviews review to the one passed in to the init view
					planCopyReviews.Review = ( ( IReview ) review ).ReviewKey;
					rResult = planCopyReviews.Load();
                    //we need to filter the plan copies in the drop-down so that we do not display the plan copy that
                    //has already been assigned on this review
					if( rResult.IsSuccess && !rResult.IsNoDataFound )
					{
						// Only the first plan copy review of the review is taken as the assigned
						// copy.
						assignedPlanCopyKey = ( ( IPlanCopyReview )( planCopyReviews[0] ) ).PlanCopy.PlanCopyKey;
					}
					foreach( IPlanCopy planCopyItem in ( ( IReview ) review ).ProjectApplication.PlanCopies )
					{
						if( planCopyItem.PlanCopyKey != assignedPlanCopyKey )
						{
                            //only add to collection if user is just assign or if this plan copy status is 'Active'
							if ( !bAssignAndCheckOut )
							{
								planCopies.Add( planCopyItem );
							}
							else if( planCopyItem.CopyStatus == CopyStatus.Active )
							{
								planCopies.Add( planCopyItem );
							}
						}
					}
					CompList.Add( planCopies, PLANCOPIES );
				}

                //open the page
                if ( bAssignAndCheckOut )
				    rResult = OpenModalWindow( PagePath + "/ProjPlanCopyReviewerAssignCheckOut.aspx", 800, 536, WINDOW_TITLE);
				else
                    rResult = OpenModalWindow(PagePath + "/ProjPlanCopyReassign.aspx", 800, 386, "Change Assigned Plan Copy");
			}
			catch ( Exception e ) 
			{
				OpenErrorBox ( e ); 
			} 

			return rResult;
		}
		#endregion

		#region Rule methods
        /// <summary>
        /// Opens up the plan copy log applet and displays the plan copy's log. 
        /// </summary>
        /// <param name="key">Key object passed in helps load the component to load the log against.</param>
        /// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public Result OnLogHistory(object key)
		{
			Result rResult =Result.Success;
			// No close delegate is passed, so nothing comes back from the log applet.
			rResult = CallChildApplet("Welririx.CDR.Project.ProjPlanCopyLogApplet",
				null, key);
			return rResult;
		}

        /// <summary>
        /// Handles retrieving the plan copy selected from its popup.
        /// </summary>
        /// <param name="info">An object collection with selected plan copy key in first position.</param>
        /// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public Result OnAssignPopupClosed(params object[] info)
		{
			Result rResult = Result.Success;

			try
			{
				if(info.Length>0)
				{
                    //set the plan copy key from return object
					SetControlValue(VContext.Session[SessionPopupSource].ToString(), info[0].ToString());
				}
			}
			catch ( Exception ex )
			{
                //handle error
				OpenErrorBox( ex );
			}

			return rResult;
		}

        /// <summary>
        /// Rule that handles the opening of a popup allowing the use to specify an existing plan copy.
        /// </summary>
        /// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public Result OnPlanCopyNoPopupRule()
		{
			Result result = Result.Success;
            //need to pass review and plan copies to the popup, so grab them from the component list and create
            //a modal window
			IReview review = ( IReview ) CompList.GetByID( REVIEW );
			if( review != null )
			{
                //set the VContext session ID
				VContext.Session[SessionPopupSource] = VContext.SourceID;
                //open a modal window
                result = CallChildApplet("Welririx.CDR.Project.ProjPlanCopyPopupApplet",
                    new EventDelegate(OnAssignPopupClosed),
                    review.ProjectApplication.PlanCopies, review);
            }
            return result;
		}

        /// <summary>
        /// Saves the plan copy. Handles reassinging a plan copy to another review
        /// and checking out a plan copy.
        /// </summary>
        /// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public Result OnSavePlanCopy()
		{
			Result rResult = Result.Success;

			// The grid is found by a partial name match.
			GridState gridState = ( GridState ) GetControlValueContaining( "gPlanCopy" );
			bool bAssignAndCheckOut=false;
            //get the values from state and determine if we are assigning and checking out
			if( GetStateValue( "bAssignAndCheckOut" ) != null )
            {
				bAssignAndCheckOut = (bool) GetStateValue( "bAssignAndCheckOut" );
            }

            //grid check
			if( ( gridState != null ) && ( gridState.SelectedRows.Count == 0 ) )
			{
				OpenMessageBox( "Select a row from the grid." );
			}
            else if (ValidatePageControls())
			{
				try
				{
					IReview review = ( IReview ) CompList.GetByID( REVIEW );
					IPlanCopy planCopy = ( IPlanCopy ) CompList.GetByID( PLANCOPY );
					IPlanCopy savedPlanCopy = null;
					IPlanCopyReview planCopyReview = ( IPlanCopyReview ) NewComponent( PLANCOPYREVIEW );
					if( review != null && planCopy != null && planCopyReview != null )
					{
                        //get the selected plan copy key from the grid state value
						int planCopyKey = int.Parse( gridState.SelectedRows[0].Cells[0].Value.ToString() );
						savedPlanCopy = ( IPlanCopy ) ServerApplication.NewComponent( PLANCOPYMONIKER, null, CurrentUser );
						if( savedPlanCopy != null )
						{
							savedPlanCopy.PlanCopyKey = planCopyKey;
							// Reloading by key gives the stored status and reviewer used by the
							// checks below.
							rResult = savedPlanCopy.LoadByKey();
						}
                        //CASE 1: this is plan copy reassignment and checking out, so the user is neither getting 
                        //a new plan copy or the plan copy is not of status 'Active'
						if( bAssignAndCheckOut && savedPlanCopy.CopyStatus == CopyStatus.Active && 
							( savedPlanCopy.Reviewer.EmployeeID.Length > 0 && savedPlanCopy.Reviewer.EmployeeID != " " ) &&
							( review.AssignedTo.EmployeeID.Length > 0 && review.AssignedTo.EmployeeID != " " ) )
						{
							savedPlanCopy.Reviewer = review.AssignedTo;
						}
                        //CASE 2: this is not a checking out, therefore the user is just assigning a plan copy, but
                        //possibly we are just assinging a different plan copy, so our logic needs to check this.
                        else if( !bAssignAndCheckOut )
						{
							bool bPlanCopyFound = false;
                            //iterate over the the review's plan copies looking for the selected one from the grid
							foreach( IPlanCopy planCopyFound in review.ProjectApplication.PlanCopies )
							{
								if( planCopyFound.PlanCopyKey == planCopyKey )
								{
                                    //found our selected plan copy, so now check to see if the user is just renaming
                                    //its number, this will happen when assinging a floading plan copy
									IPlanCopyReviewCollection planCopyReviews = ( IPlanCopyReviewCollection ) NewComponent( 
										"Welririx.CDR.Project.PlanCopyReviewCollection" );
									if( planCopyReviews != null )
									{
										// Plan copy reviews are loaded by the review key. If the
										// review already has one, its plan copy is swapped in
										// place; otherwise a new plan copy review is assigned.
										planCopyReviews.Review = review.ReviewKey;
										rResult = planCopyReviews.Load();
										if( rResult.IsSuccess && !rResult.IsNoDataFound )
										{
											bPlanCopyFound = true;
                                            //we found a plan copy review for our selected plan copy, so we just need to 
                                            //update the plan copyreview's plan copy.
											( ( IPlanCopyReview ) ( planCopyReviews[0] ) ).PlanCopy.PlanCopyKey = planCopyKey;
											rResult = ( ( IPlanCopyReview ) ( planCopyReviews[0] ) ).Update();
											// The return value of CloseModalView is ignored, and
											// the Result of Update is what gets returned.
											CloseModalView( planCopyFound.PlanCopyKey );
											break;
										}
                                        //did not find a plan copy review for our selected plan copy, so we are ready
                                        //to assign a new plan copy
                                        else if (rResult.IsSuccess)
                                        {
                                            //bubble up that we have found our plan copy
                                            bPlanCopyFound = true;
                                            //assign the review and plan copy to our just created plan copy review
                                            //and call the assign review rule
                                            planCopyReview.PlanCopy = planCopyFound;
                                            planCopyReview.Review = review;
                                            rResult = planCopyReview.AssignReview();
                                            //close the modal
                                            CloseModalView(planCopyFound.PlanCopyKey);
                                            break;
                                        }
									}
								}
							}
                            //no plan copy found, so be sure the user knows this
							if( !bPlanCopyFound ) 
							{ 
								// Shown when the key is not among the application's plan copies,
								// or when loading the review's plan copy reviews failed.
								OpenMessageBox( m_InvalidCopyNumber ); 
							}
							return rResult;
						}
                        //starting the section that handles checking out
						IPlanCopyReviewCollection planCopyReviewCollection = ( IPlanCopyReviewCollection ) NewComponent( 
							"Welririx.CDR.Project.PlanCopyReviewCollection" );
						if( planCopyReviewCollection != null )
						{
							planCopyReviewCollection.Review = review.ReviewKey;
                            //CASE 3: we are checking out, so now assinging should be false
							if( bAssignAndCheckOut )
							{
								rResult = planCopyReviewCollection.Load();
								// The new component is reset before it is either replaced by a
								// loaded row or used for a fresh assignment.
								planCopyReview.Clear();
								if( rResult.IsSuccess && !rResult.IsNoDataFound )
								{
									planCopyReview = ( IPlanCopyReview ) planCopyReviewCollection[0];
                                    //we want check in a plan copy, that is not already somewhere in the dept, that was
                                    //loaded and never checked in.
									if( planCopyReview.PlanCopy.CopyStatus == CopyStatus.CheckedOut )
									{
                                        //update the plan copy so it has a current location and signout comments and check in
                                        planCopyReview.PlanCopy.CurrentLocationDateTime = planCopy.CurrentLocationDateTime;
                                        planCopyReview.PlanCopy.CurrentLocation.Code = planCopy.CurrentLocation.Code;
                                        // The form's comments are appended to the existing log
                                        // comments, not substituted for them.
                                        planCopyReview.PlanCopy.LogComments += planCopy.LogComments;
										rResult = planCopyReview.PlanCopy.CheckInCopy();
									}
									if( rResult.IsSuccess )
									{
										// The collection is reloaded after the check-in so that
										// the reassignment works on the stored state.
										planCopyReviewCollection = ( IPlanCopyReviewCollection ) NewComponent( 
											"Welririx.CDR.Project.PlanCopyReviewCollection" );
										if( planCopyReviewCollection != null )
										{
											planCopyReviewCollection.Review = review.ReviewKey;
											rResult = planCopyReviewCollection.Load();
											if( rResult.IsSuccess && !rResult.IsNoDataFound )
											{
                                                //assign the new plan copy to our plan copy review
												( ( IPlanCopyReview ) ( planCopyReviewCollection[0] ) ).PlanCopy.PlanCopyKey = planCopyKey;
												// Only the first plan copy review of the review is
												// reassigned.
												rResult = ( ( IPlanCopyReview ) ( planCopyReviewCollection[0] ) ).ReassignReviewer();
											}
										}
									}
								}
                                //CASE 5: Most likely we are just assinging a plan copy and checking it out.  However, our
                                //approach could lead us here if our original plan copy selection was an unchecked in
                                //plan copy left hanging around on a review.
								else
								{
									planCopyReview.Review = review;
									planCopyReview.PlanCopy = savedPlanCopy;
									// This path runs when the review has no plan copy review, or
									// when the load fails.
									rResult = planCopyReview.AssignReview();
								}
							}
                            //CASE 4: we are just assigning and have a plan copy review in our clean state
							else
							{
								planCopyReviewCollection.PlanCopy = planCopy.PlanCopyKey;
								rResult = planCopyReviewCollection.Load();
								if( rResult.IsSuccess && !rResult.IsNoDataFound )
								{
									planCopyReview = ( IPlanCopyReview ) planCopyReviewCollection[0];
								}
							}
						}
						if( savedPlanCopy == null ) 
						{ 
							OpenMessageBox( m_InvalidCopyNumber ); 
						}
						else
						{
                            //assign the key to be passed back from the modal close
							IPlanCopyLocation planCopyLocation = ( IPlanCopyLocation ) CompList.GetByID( PLANCOPYLOCATION );
							if( planCopyLocation != null )
							{
                                //CASE 6: checking out a plan copy, and we are presuming we have a clean state of the plan
                                //copy review, then we need to load the plan copy.
								if( bAssignAndCheckOut && rResult.IsSuccess )
								{
                                    //re-load the plan copy first to ensure the plan copy is in the same state.
									rResult = savedPlanCopy.Load();
									if( rResult.IsSuccess )
									{
                                        //update the plan copy and check it out
                                        savedPlanCopy.CurrentLocationDateTime = planCopy.CurrentLocationDateTime;
                                        // The status time is set to the same value as the location
                                        // time.
                                        savedPlanCopy.CopyStatusDateTime = savedPlanCopy.CurrentLocationDateTime;
                                        // The location comes from the PlanCopyLocation component.
                                        // The check-in above used the location on the form's plan
                                        // copy instead.
                                        savedPlanCopy.CurrentLocation.Code = planCopyLocation.Code;
                                        savedPlanCopy.LogComments += planCopy.LogComments;
										rResult = savedPlanCopy.ReassignAndCheckOutToReviewer( review.AssignedTo );
									}
								}
                                //CASE 7: just assigning a plan copy, we are presuming that the plan copy review is in a clean
                                //state, therefore we fall back on our generic assign plan copy which is built into the applet
                                else if( rResult.IsSuccess )
								{
									rResult = planCopyReview.ReassignReviewPlanCopy( planCopy, savedPlanCopy, planCopyLocation );
								}
								if( rResult.IsSuccess )
								{
									// The window closes only on success and passes the key back.
									// On failure it stays open.
									CloseModalView( savedPlanCopy.PlanCopyKey );
								}
							}
						}
					}
				}
				catch ( Exception e ) 
				{
					OpenErrorBox ( e ); 
				} 
			}
			return rResult;
		}

		/// <summary>
		/// Closes the modal window.
		/// </summary>
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public Result OnClosePlanCopy()
		{
			Result rResult = Result.Success;
            //close the modal view
			rResult = CloseModalView();
			return rResult;
		}
		#endregion
	}
}
