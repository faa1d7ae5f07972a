using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjPlanCopyPopupApplet.
	/// 
	/// Displays a popup window with a grid of plan copies. Will filter out non-published plan copies
	/// and plans copies that already exist on passed in review.  Allows user to select a plan copy
	/// to be added to a plan copy review. Does not save the plan copy.
	/// </summary>
	public class ProjPlanCopyPopupApplet : ChildVisualApplet
	{
		///<summary>The popup title</summary>
		private const string POPUPTITLE = "Plan Copy Popup";

		///<summary>Key of component held in the component list that is the filtered plan copy collection</summary>
		private const string PLANCOPYCOLLECTION = "PlanCopyCollection";
		///<summary>Key of component held in the component list that is the plan copy collection</summary>
		private const string PLANCOPIES = "PlanCopies";
		///<summary>Key of component held in the component list that is the review</summary>
		private const string REVIEW = "Review";

		public ProjPlanCopyPopupApplet()
		{
		}

		/// <summary>
		/// Gets the applet Page's Url. 
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return ( PagePath + "/ProjPlanCopyPopup.aspx" );
			}
		}



		/// <summary>
		/// Cleans up any state setting that have been saved.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
		}
		#region InitView
		/// <summary>
		/// Load Popup and plan copies.
		/// </summary>
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public override Result InitView()
		{
			Result rResult = Result.Success;

			try 
			{
				// The three InitView overloads open the same page at the same size. Only the
				// overload that takes a collection and a review fills the component list, so after
				// these two overloads LoadPlanCopies leaves the grid empty.
				rResult = OpenModalWindow( PageUrl, 625, 296, POPUPTITLE );
			}
			catch ( Exception e ) 
			{
				OpenErrorBox ( e ); 
			} 

			return rResult;
		}

		/// <summary>
		/// Prepare the popup.
		/// </summary>
		/// <param name="key">An object that can be used to get a component</param> 
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public override Result InitView( object key )
		{
			Result rResult = Result.Success;

			try 
			{
				rResult = OpenModalWindow( PageUrl, 625, 296, POPUPTITLE );
			}
			catch ( Exception e ) 
			{
				// If OpenModalWindow throws, the error box is shown and Success is still returned.
				OpenErrorBox ( e ); 
			} 

			return rResult;
		}

		/// <summary>
		/// Prepare the popup.
		/// </summary>
		/// <param name="planCopies">The component collection of the plan copies to load in popup</param>
		/// <param name="review">A component to get the project application from</param>
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public Result InitView( IPlanCopyCollection planCopies, IReview review)
		{
			Result rResult = Result.Success;

			try 
			{
				// Both components must be in the component list before the window opens, because
				// InitialLoad reads them back by these keys when the page loads.
				CompList.Add( planCopies, PLANCOPIES );
				CompList.Add( review, REVIEW );

				rResult = OpenModalWindow( PageUrl, 625, 296, POPUPTITLE );
			}
			catch ( Exception e ) 
			{
				OpenErrorBox ( e ); 
			} 

			return rResult;
		}
		#endregion

		#region OnLoad

		/// <summary>
		/// Add controls to ControlList.
		/// </summary>
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		protected override Result InitialLoad()
		{
			Result rResult = Result.Success;

			// Base loading runs first. Each Result is merged with +=, so a failure in either step
			// shows in the returned value.
			rResult += base.InitialLoad();

			rResult += LoadPlanCopies();

			return rResult;
		}

		#endregion

		#region Rules

		/// <summary>
		/// Close the dialog without closing the parent window.
		/// </summary>
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public Result OnCloseRule()
		{
			Result rResult = Result.Success;

			CloseModalView();

			return rResult;
		}

		/// <summary>
		/// Close the popup pasing in the selected plan copy grid key.
		/// </summary>
		/// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		public Result OnGridSelected()
		{
			// If no grid state is available, the value 1 is passed back instead of a selected key.
			object[] info = new object[1] { 1 };
			GridState gridState = ( GridState ) GetControlValue( "PlanCopyGrid" );
            //if the grid state is not null, then get the select key and pass it back
            //through the close modal.
			if( gridState != null )
			{
				info[0] = gridState.SelectedKey;
			}

			return CloseModalView( info );
		}

		#endregion

		#region Logic
		/// <summary>
		/// Checks to see if a plan copy already exists on the passed in plan copy reviews.
		/// </summary>
		/// <param name="planCopyReviews">Plan copy review collection to search for the plan copy on.</param>
		/// <param name="planCopy">Plan copy to search for.</param>
		/// <returns>Returns true if the plan copy was found on one of the plan copy reviews, false if not found.</returns>
		private bool DoesPlanCopyExist(IPlanCopyReviewCollection planCopyReviews, IPlanCopy planCopy)
		{
			// Matches on PlanCopyKey, not on object identity. An empty review collection returns
			// false.
			bool bPlanCopyFound = false;
            //iterate over the plan copy reviews looking for a match
			foreach( IPlanCopyReview planCopyReview in planCopyReviews )
			{
				if( planCopyReview.PlanCopy.PlanCopyKey == planCopy.PlanCopyKey )
				{
					bPlanCopyFound = true;
					break;
				}
			}

			return bPlanCopyFound;
		}

        /// <summary>
        /// Filters out plan copies that are not Active and are already on the passed in plan copy reviews.
        /// </summary>
        /// <param name="planCopyReviews">The plan copy reviews to check in.</param>
        /// <param name="planCopies">The plan copies to look through and filter out those that can be added.</param>
        /// <param name="planCopyCollection">A blank plan copy collection that will be added to it with the filtered plan copies.</param>
        /// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		private Result FilterPlanCopies(IPlanCopyReviewCollection planCopyReviews, 
			IPlanCopyCollection planCopies, IPlanCopyCollection planCopyCollection )
		{
			Result result = Result.Success;
            //iterate over the plan copies, only adding the ones that are active
            //and do not exist on the plan copy reviews
			foreach( IPlanCopy planCopy in planCopies )
			{
				// Only Active copies qualify, and among those only copies whose key is on none of
				// the given plan copy reviews.
				if( planCopy.CopyStatus == CopyStatus.Active )
				{
					if( DoesPlanCopyExist( planCopyReviews, planCopy ) == false )
					{
						planCopyCollection.Add( planCopy );
					}
				}
			}
			return result;
		}

        /// <summary>
        /// Filters out plan copies that are not Active and exist on a project application's reviews.
        /// </summary>
        /// <param name="app">The project application that owns the plan copies.</param>
        /// <param name="planCopies">The plan copies to look through and filter out those haven't already been added.</param>
        /// <param name="planCopyCollection">A blank plan copy collection that will be added to it with the filtered plan copies.</param>
        /// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		private Result FilterPlanCopies(IProjectApplication app, 
			IPlanCopyCollection planCopies, IPlanCopyCollection planCopyCollection )
		{
			Result result = Result.Success;
			Result subResult = Result.Success;

			bool bPlanCopyFound = false;
            //create new reviews collection and set its project application to passed in project app
			IReviewCollection reviews = (IReviewCollection) ServerApplication.NewComponent(
				"Welririx.CDR.Project.ReviewCollection", null, CurrentUser );
			IPlanCopyReviewCollection planCopyReviews = (IPlanCopyReviewCollection) ServerApplication.NewComponent(
				"Welririx.CDR.Project.PlanCopyReviewCollection", null, CurrentUser );
			IPlanCopyReviewCollection heldPlanCopyReviews = (IPlanCopyReviewCollection) ServerApplication.NewComponent(
				"Welririx.CDR.Project.PlanCopyReviewCollection", null, CurrentUser );
			// If either collection could not be created, no review is checked and the fallback
			// below adds every Active copy.
			if( reviews != null && planCopyReviews != null )
			{
				reviews.ProjectApplication = app.Application.ApplicationKey;
                // A failed load leaves bPlanCopyFound false. The failure stays in result, but the
                // fallback still lists all Active copies.
                result = reviews.Load();
                if (result.IsSuccess)
                {
                    //iterate over the reviews
                    foreach (IReview review in reviews)
                    {
                        // A failed or empty load for one review is skipped, and its subResult is
                        // never merged into result.
                        subResult = Result.Success;
                        //load the plan copy reviews filtering by the review key
                        planCopyReviews.Clear();
                        // One collection is reused for every review. Clear drops the previous
                        // review's entries before it is reloaded by this review's key.
                        planCopyReviews.Review = review.ReviewKey;
                        subResult = planCopyReviews.Load();

                        //filter the plan copies
                        if (subResult.IsSuccess && !subResult.IsNoDataFound)
                        {
                            foreach (IPlanCopyReview planCopyReview in planCopyReviews)
                            {
                                // The held collection accumulates plan copy reviews from all
                                // reviews of the application, so the filter excludes copies used
                                // on any of them.
                                heldPlanCopyReviews.Add(planCopyReview);
                            }
                            bPlanCopyFound = true;
                        }
                    }
                    if (bPlanCopyFound)
                    {
                        result += FilterPlanCopies(heldPlanCopyReviews, planCopies, planCopyCollection);
                    }
                }
			}

            //if no plan copy reviews found, then add all the active plan copies
			if( bPlanCopyFound == false )
			{
				// With no plan copy reviews found, this gives the same output as filtering against
				// an empty set: every Active copy.
				foreach( IPlanCopy planCopy in planCopies )
				{
					if( planCopy.CopyStatus == CopyStatus.Active )
					{
						result += planCopyCollection.Add(planCopy);
					}
				}
			}

			return result;
		}

        /// <summary>
        /// Loads plan copies that are not in plan copy review.
        /// </summary>
        /// <returns>Returns an instance of a Result class representing the status of the method execution</returns>
		private Result LoadPlanCopies()
		{
			Result rResult = Result.Success;
            //create a new plan copy collection
			IPlanCopyCollection planCopyCollection = ( IPlanCopyCollection ) NewComponent(
				"Welririx.CDR.Project.PlanCopyCollection" );
            //add the collection to the component list
			CompList.Add( planCopyCollection, PLANCOPYCOLLECTION );
            //get the components
			IReview review = ( IReview ) CompList.GetByID( REVIEW );
			IPlanCopyCollection planCopies = ( IPlanCopyCollection ) CompList.GetByID( PLANCOPIES );
			if( planCopies != null && review != null && planCopyCollection != null )
			{
                //filter the plan copies
				rResult += FilterPlanCopies( review.ProjectApplication, planCopies, planCopyCollection );
			}
			return rResult;
		}

		#endregion
    }
}
