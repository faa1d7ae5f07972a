using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjPlanCopyReviewerCheckInApplet.
    /// 
	/// Handles the checking in of a selected plan copy.
	/// </summary>
	public class ProjPlanCopyReviewerCheckInApplet : ChildVisualApplet
	{
        /// <summary>This applet's window title for page width and height "650 x 361"</summary>
        private const string WINDOW_TITLE = "Reviewer Check In Plan Copy";
        /// <summary> Key of component held in the component list that is the plan copy </summary>
        private const string PLANCOPY = "PlanCopy";
        /// <summary>Plan Copy component moniker</summary>
        private const string PLANCOPYMONIKER = "Welririx.CDR.Project.PlanCopy";

        /// <summary>Key of component held in the component list that is the review</summary>
        private const string REVIEW = "Review";

        public ProjPlanCopyReviewerCheckInApplet()
		{
		}

		/// <summary>
		/// Gets the applet Page's Url. 
		/// </summary>
        protected override string PageUrl
		{
			get
			{
				return ( PagePath + "/ProjPlanCopyReviewerCheckIn.aspx" );
			}
		}

        /// <summary>
        /// Session source of the SOURCEID of the modal popup for change of ownership target
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                // The key is prefixed with the instance ID so that two open instances of this
                // applet keep separate values. It is removed again in CleanUpStateSettings.
                return VContext.InstanceId + "_SOURCE";
            }
        }


        /// <summary>
        /// Cleans up any state setting that have been saved.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Base state is cleared first. The popup source key is removed here because the base
            // cleanup does not know about it.
            ClearStateValue( SessionPopupSource );
        }

		#region OnLoad
		/// <summary>
		/// Set the default values for the applet.
		/// </summary>
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		protected override Result SetDefaultValues()
		{
			Result rResult = Result.Success;

			try
			{
				rResult = base.SetDefaultValues ();
			}
			catch ( Exception e ) 
			{
				// If the base throws, the error box is shown and Success is still returned.
				OpenErrorBox ( e ); 
			} 

			return( rResult );
		}

		/// <summary>
		/// Loads the plan copy and sets the current location and status date/times
		/// to be the current date and time
		/// </summary>
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		protected override Result InitialLoad()
		{																
			Result rResult = Result.Success;

            rResult = base.InitialLoad();
			
			// This is null when InitView did not add a plan copy, and then both times stay as
			// loaded.
			IPlanCopy planCopy = (IPlanCopy )CompList.GetByID(PLANCOPY);
			if( planCopy != null )
			{
				planCopy.CurrentLocationDateTime = System.DateTime.Now;
				// Now is read twice, so the two times may differ by a few ticks. OnSavePlanCopy
				// overwrites this value with CurrentLocationDateTime in any case.
				planCopy.CopyStatusDateTime = System.DateTime.Now;
			}

			return rResult;
		}

		#endregion

		#region Public InitViews
        /// <summary>
        /// Loads the plan copy and opens up the applet's page in a modal window.
        /// </summary>
        /// <param name="review">The review component.</param>
        /// <param name="planCopyKey">The plan copy key.</param>
        /// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
        public Result InitView(object review, int planCopyKey)
		{
			Result rResult = Result.Success;

			try 
			{
                //create and load the plan copy component
				IPlanCopy planCopy = ( IPlanCopy ) NewComponent( PLANCOPYMONIKER );
				// If no component is created, Success is returned and no window opens.
				if( planCopy != null )
				{
					planCopy.PlanCopyKey = planCopyKey;
					rResult = planCopy.Load();
					// A load that finds no row opens no window. Its result goes back to the
					// caller.
					if( rResult.IsSuccess && !rResult.IsNoDataFound )
					{
                        //add the plan copy and review to component list
						CompList.Add( planCopy, PLANCOPY );
						// OnSavePlanCopy does nothing unless both the plan copy and the review are
						// in the list.
						CompList.Add( ( IReview ) review, REVIEW );
                        //open the page
						rResult = OpenModalWindow( PageUrl, 650, 361, WINDOW_TITLE);
					}
				}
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
        /// Checks in the selected plan copy in component list.
        /// </summary>
        /// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public Result OnSavePlanCopy()
		{
			Result rResult = Result.Success;

			// Failed validation skips the save and returns Success.
			if (ValidatePageControls())
			{
				try
				{
					IPlanCopy planCopy = ( IPlanCopy ) CompList.GetByID( PLANCOPY );
					IReview review = ( IReview ) CompList.GetByID( REVIEW );
					// If either component is missing, nothing is saved and Success is returned.
					if( planCopy != null && review != null )
					{
                        //Set the copy status date time
						planCopy.CopyStatusDateTime = planCopy.CurrentLocationDateTime;
						rResult = planCopy.CheckInCopy();
						if( rResult.IsSuccess )
						{
                            //pass back the plan copy key to the close modal window
							CloseModalView( planCopy.PlanCopyKey );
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

			rResult = CloseModalView();

			return rResult;
		}
		#endregion
	}
}
